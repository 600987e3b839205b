/*
 * Checks on Android whether the running app still has its expected identity. ComPare gathers three
 * facts through Unity's Java bridge: the package name, an MD5 of the first signing certificate,
 * and the permissions the manifest requests. It returns true only when the name and hash match the
 * values it assembles itself and READ_PHONE_STATE is not requested. Each helper fetches the
 * current activity from UnityPlayer on its own, so the helpers can run in any order but need the
 * Android player classes at runtime.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class EndGame
{
    /// <summary>
    /// 获取应有权限
    /// </summary>
    /// <param name="permissionStr">AndroidManifest中的应有权限</param>
    private static bool hasPermission(string permissionStr)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass pm = new AndroidJavaClass("android.content.pm.PackageManager");
        string PackageName = currentActivity.Call<String>("getPackageName");
        int GET_PERMISSIONS = pm.GetStatic<int>("GET_PERMISSIONS");
        string[] permissionArray = currentActivity.Call<AndroidJavaObject>("getPackageManager")
            .Call<AndroidJavaObject>("getPackageInfo", PackageName, GET_PERMISSIONS)
            .Get<string[]>("requestedPermissions");
        if (permissionArray == null || permissionArray.Length <= 0)
        {
            return false;
        }
        else
        {
            for (int i = 0; i < permissionArray.Length; i++)
            {
                Debug.LogError("has permission " + permissionArray[i]);
                if (permissionStr.ToLower().Equals(permissionArray[i].ToLower()))
                {
                    return true;
                }
            }
        }
        return false;
    }


    private static string GetAndroidPackageName()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass pm = new AndroidJavaClass("android.content.pm.PackageManager");
        return currentActivity.Call<String>("getPackageName");
    }

    /// <summary>
    /// Writes each hash byte as two lowercase hex digits, padding single digits with a leading
    /// zero, so 16 MD5 bytes give a 32-character string.
    /// </summary>
    private static String Md5Func(byte[] data)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] result = md5.ComputeHash(data, 0, data.Length);
        md5.Clear();

        string md5Str = string.Empty;
        for (int i = 0; i < result.Length; i++)
        {
            md5Str += Convert.ToString(result[i], 16).PadLeft(2, '0');
        }
        md5Str = md5Str.PadLeft(32, '0');
        return md5Str;
    }
    /// <summary>
    /// /方法：获取签名的hashvalue
    /// </summary>
    /// <returns></returns>
    private static String GetSignatureMD5Hash()
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass pm = new AndroidJavaClass("android.content.pm.PackageManager");
        string PackageName = currentActivity.Call<String>("getPackageName");
        int GET_SIGNATURES = pm.GetStatic<int>("GET_SIGNATURES");
        AndroidJavaObject[] arrayOfsign = currentActivity.Call<AndroidJavaObject>("getPackageManager")
            .Call<AndroidJavaObject>("getPackageInfo", PackageName, GET_SIGNATURES).Get<AndroidJavaObject[]>("signatures");
        if (arrayOfsign != null && arrayOfsign.Length != 0)
        {
            return Md5Func(arrayOfsign[0].Call<byte[]>("toByteArray"));
        }
        return null;
    }

    public static bool ComPare()
    {

        // The expected package name and hash are built from appended pieces, and the hash comes
        // out as 32 uppercase hex characters.
        StringBuilder packageName = new StringBuilder();
        packageName.Append("com").Append(".freegame").Append(".IdleHaircut");

        StringBuilder md5 = new StringBuilder();
        md5.Append("B4").Append("C7").Append("DB").Append("76").Append("DF").Append("8B")
            .Append("4C").Append("35").Append("21").Append("71").Append("63").Append("07")
            .Append("1D").Append("C6").Append("47").Append("38");

        string localPkg = GetAndroidPackageName();

        string localMd5 = GetSignatureMD5Hash();

        bool hasPhoneRight = hasPermission("android.permission.READ_PHONE_STATE");

        // A null local hash is compared as an empty string, so a missing signature counts as a
        // mismatch. Case is ignored because Md5Func emits lowercase.
        bool ss = md5.ToString().ToLower().Equals(localMd5 == null ? "" : localMd5.ToLower());
        bool s = !packageName.ToString().ToLower().Equals(localPkg == null ? "" : localPkg.ToLower());

        // Any one failure makes the result false: a wrong hash, a different package name, or the
        // phone-state permission being declared.
        if (!ss || s || hasPhoneRight)
        {
            return false;
        }
        return true;
    }
}
