/*
 * Holds the game's shared static state (money, experience, level, unlocks, meshes, language
 * tables) together with the big-number helpers that price and display it. Costs come from
 * BigIntegerPowMutil, which splits a level into its decimal digits and multiplies fixed-point
 * table entries scaled by one million. The Multiply helpers form scaled products at 10^3, 10^6 and
 * 10^9. getUnitOnePointString and getUnitSpaceString cut digits into groups of three and append a
 * suffix from companyUnitLst, falling back to bare digits when no suffix index fits. Several
 * helpers write to static scratch fields, so concurrent calls would share them.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Security.Cryptography;
using UnityEngine;

public class GameDataUtils
{
    /// <summary>
    /// Fixed-point scale of the production table entries. A product of n entries is divided by it
    /// n-1 times to stay at one scale.
    /// </summary>
    private static BigInteger TPow = 1000000;

    public static BigInteger CurrentExperence;//当前经验
    public static BigInteger CurrentMoney;//当前金钱

    /// <summary>
    /// 等级所有颜色字典
    /// level , colorHex 
    /// </summary>
    public static Dictionary<int, string> allWaterColor = new Dictionary<int, string>();
    /// <summary>
    /// GetBattleCount treats every four strings of a level's list as one battle.
    /// </summary>
    public static List<List<string>> battleList = new List<List<string>>();
    public static List<List<bool>> levelFinishBattleCount = new List<List<bool>>();
    public static Dictionary<string, string> colorDic = new Dictionary<string, string>();

    public static List<Mesh> allBallMesh = new List<Mesh>();
    public static List<BattleMeshData> allBattleMesh = new List<BattleMeshData>();
    public static Material[] allBattleMaterial;

    public static List<bool> allBallUnlock = new List<bool>();
    public static List<bool> allBattleUnlock = new List<bool>();
    public static int unLockBallIndex = 0;
    public static int currentBallMesh = 0;
    public static int currentBattleMesh = 0;

    public static List<BallRotation> allBallRotation = new List<BallRotation>();

    public static List<BigInteger> unlockPay = new List<BigInteger>();
    public static Dictionary<string, int> earnMoney = new Dictionary<string, int>();

    public static int giftSchedule = 0;
    public static long timeD_value = 0;
    public static bool isGuide = false;//是否是引导关卡
    private static string _currentlevel;//当前关卡
    public static bool isHasGuidedScore = false;
    public static int isGuidedScoreClose = 0;
    public static bool isShowGuidedScore = false;

    private static int _LBigger;
    /// <summary>
    /// Digit scratch for BigIntegerPowMutil, overwritten on every call.
    /// </summary>
    private static int _Bigger;
    private static int _NBigger;
    private static int _Normal;
    private static int _Small;
    private int templength;

    /// <summary>
    /// Stored as a string and parsed on every read, so it must be set before the first read,
    /// because int.Parse throws on the initial null.
    /// </summary>
    public static int currentLevel
    {
        get
        {
            return int.Parse(_currentlevel);
        }
        set
        {
            _currentlevel = value + "";
        }
    }

    public static List<string> companyUnitLst = new List<string>();

    public static List<ProductionMathfNew> m_ProductionMathfNew = new List<ProductionMathfNew>();

    public static LanguageInfor _languageInfor;
    public static string CurrentLanguage = "EN";

    /// <summary>
    /// Looks up the key first, then CurrentLanguage inside it. A missing key is logged and the key
    /// itself is returned as the text.
    /// </summary>
    public static string GetUnitLanguageStr(string key)
    {
        if (_languageInfor.UnitStr2.ContainsKey(key))
        {
            return _languageInfor.UnitStr2[key][CurrentLanguage];
        }
        else
        {
            Debug.LogError("key 没有找到  ------------------------- " + key);
        }
        return key;
    }

    public static Dictionary<string, StatisticsData> statisticsDatas = new Dictionary<string, StatisticsData>();

    public static BigInteger SplitLevelGetCost(int level, int productionID = 0)
    {
        return BigIntegerPowMutil(level, productionID);
    }
    public static BigInteger SplitLevelGetCost(BigInteger baseNum, int powindex)
    {
        return BigInteger.Pow(baseNum, powindex);
    }
    /// <summary>
    /// Clamps level to 1..49999 and splits it into thousands, hundreds, tens and units. It
    /// multiplies the table entries for the nonzero parts and divides by TPow once fewer times than
    /// the number of factors. Example: 1234 uses the keys 1000, 200, 30 and 4, so count is 4 and
    /// the product is divided by TPow cubed. The table for productionID must contain every key
    /// used, or the dictionary lookup throws.
    /// </summary>
    public static BigInteger BigIntegerPowMutil(int level, int productionID = 0, int test = 1)
    {
        if (level >= 49999)
        {
            level = 49999;
        }
        else if (level == 0)
        {
            level = 1;
        }
        BigInteger p2 = 1;
        BigInteger p10 = 1;
        BigInteger p100 = 1;
        BigInteger p1000 = 1;
        _Bigger = level / 1000;
        _NBigger = (level - _Bigger * 1000) / 100;
        _Normal = (level - _Bigger * 1000 - _NBigger * 100) / 10;
        _Small = level - _Bigger * 1000 - _NBigger * 100 - _Normal * 10;
        BigInteger tTPow = 1;
        int count = 0;
        if (_Bigger > 0)
        {
            if (m_ProductionMathfNew[productionID].MathfNub.ContainsKey(_Bigger * 1000))
            {
                p2 = m_ProductionMathfNew[productionID].MathfNub[_Bigger * 1000];
            }
            else if (_Bigger.Equals(10))
            {
                p2 = m_ProductionMathfNew[productionID].MathfNub[_Bigger * 10000];
            }
            else if (_Bigger.Equals(20))
            {
                p2 = m_ProductionMathfNew[productionID].MathfNub[_Bigger * 20000];
            }
            else if (_Bigger > 10)
            {
                p2 *= m_ProductionMathfNew[productionID].MathfNub[10000];
                p2 /= TPow;
                for (int i = 0; i < (_Bigger - 10); i++)
                {
                    p2 *= m_ProductionMathfNew[productionID].MathfNub[1000];
                    if (i > 0)
                        p2 /= TPow;
                }
            }
            count += 1;
        }
        if (_NBigger > 0)
        {
            p10 = m_ProductionMathfNew[productionID].MathfNub[_NBigger * 100];
            count += 1;
        }
        if (_Normal > 0)
        {
            p100 = m_ProductionMathfNew[productionID].MathfNub[_Normal * 10];
            count += 1;
        }
        if (_Small > 0)
        {
            p1000 = m_ProductionMathfNew[productionID].MathfNub[_Small];
            count += 1;
        }
        for (int a = 0; a < count - 1; ++a)
        {
            tTPow *= TPow;
        }
        return tTPow == 1 ? p2 * p10 * p100 * p1000 : p2 * p10 * p100 * p1000 / tTPow;
    }
    /// <summary>
    /// Newton iteration for the integer square root, starting at 2^(ceil(log2 n)/2) and stopping
    /// when root² ≤ n &lt; (root+1)². Example: n=10 starts at 4, steps to (4+2)/2=3, and 9 ≤ 10
    /// &lt; 16 returns 3. Negative input throws.
    /// </summary>
    public static BigInteger Sqrt(BigInteger n)
    {
        if (n == 0)
        {
            return 0;
        }
        else if (n > 0)
        {
            int bitLength = Convert.ToInt32(Math.Ceiling(BigInteger.Log(n, 2)));
            BigInteger root = BigInteger.One << (bitLength / 2);

            while (!isSqrt(n, root))
            {
                root += n / root;
                root /= 2;
            }

            return root;
        }
        else
        {
            throw new ArithmeticException("NaN");
        }
    }
    private static bool isSqrt(BigInteger n, BigInteger root)
    {
        BigInteger lowerBound = root * root;
        BigInteger upperBound = (root + 1) * (root + 1);

        return n >= lowerBound && n < upperBound;
    }

    /// <summary>
    /// Formats a number as at most three significant integer digits plus two decimals and a unit
    /// suffix. Example: 1234567 has 7 digits, so it is cut to "1234", becomes "1.234" and is
    /// truncated to "1.23" with unitIndex 1, giving "1.23" plus companyUnitLst[1].
    /// </summary>
    public static string getUnitOnePointString(BigInteger bigNum)
    {
        int point = 3;
        if (bigNum == 0)
        {
            return "0";
        }
        int extremeNum = 0;
        // Values above 10^12 lose six digits per pass, and each pass is worth two three-digit unit
        // steps, recorded in extremeNum.
        while (bigNum > 1000000000000L)
        {
            bigNum = bigNum / 1000000;
            extremeNum += 2;
        }
        str = bigNum.ToString();
        int lengthYuShu = str.Length % 3;
        int unitIndex = (str.Length - lengthYuShu) / 3;
        if (str.Length > 6)
        {
            if (lengthYuShu.Equals(0))
            {
                str = str.Substring(0, str.Length - (unitIndex - 1) * 3 + point);
                unitIndex = unitIndex - 2;
            }
            else
            {
                str = str.Substring(0, str.Length - unitIndex * 3 + point);
                unitIndex = unitIndex - 1;
            }
            if (point != 0 && str.Length > 3)
            {
                str = str.Insert(str.Length - 3, ".");
                // Strips up to three trailing zeros and then a bare dot, so "1.200" becomes "1.2"
                // and "1.000" becomes "1".
                if (str.Substring(str.Length - 1, 1) == "0")
                {
                    str = str.Substring(0, str.Length - 1);
                }
                if (str.Substring(str.Length - 1, 1) == "0")
                {
                    str = str.Substring(0, str.Length - 1);
                }
                if (str.Substring(str.Length - 1, 1) == "0")
                {
                    str = str.Substring(0, str.Length - 1);
                }
                if (str.Substring(str.Length - 1, 1) == ".")
                {
                    str = str.Substring(0, str.Length - 1);
                }
            }
        }
        else
        {
            if (point != 0 && str.Length > 3)
            {
                str = str.Insert(str.Length - 3, ".");
                if (str.Substring(str.Length - 1, 1) == "0")
                {
                    str = str.Substring(0, str.Length - 1);
                }
                if (str.Substring(str.Length - 1, 1) == "0")
                {
                    str = str.Substring(0, str.Length - 1);
                }
                if (str.Substring(str.Length - 1, 1) == "0")
                {
                    str = str.Substring(0, str.Length - 1);
                }
                if (str.Substring(str.Length - 1, 1) == ".")
                {
                    str = str.Substring(0, str.Length - 1);
                }
            }
            else
            {
                // With point fixed at 3 this cut removes nothing, so numbers of up to three digits
                // stay whole.
                str = str.Substring(0, str.Length - (3 - point));
            }
            unitIndex = unitIndex - 2;
        }
        // Numbers of six digits or fewer end at index 0, the first suffix.
        if (unitIndex <= 0)
        {
            unitIndex = 0;
        }
        unitIndex = unitIndex + extremeNum;
        if (unitIndex >= companyUnitLst.Count)
        {
            Debug.LogWarning(">>>>>>>>>>>>>>>out range max unit!!!!!!!!!!!!");
            // When no suffix exists for this size, the digits return without the two-decimal step
            // below.
            return str;
        }
        int index = str.LastIndexOf('.');
        if (index > 0)
        {
            // Pads or cuts the fraction to exactly two digits, so "1.2" becomes "1.20".
            if (str.Length - index >= 3)
            {
                str = str.Substring(0, index + 3);
            }
            else if (str.Length - index == 2)
            {
                str += "0";
            }
            else
            {
                str += "00";
            }
        }
        return str + companyUnitLst[unitIndex];
    }

    private static string str = "";
    private static string tmpStr = "";

    /// <summary>
    /// Drops the last three digits, then keeps needUnitNum three-digit groups with commas and a
    /// suffix. Example: 1234567890 becomes "1234567", which has 3 groups; with needUnitNum 2 the
    /// cut is 1, giving "1,234" plus companyUnitLst[1]. When the cut is zero or less, or has no
    /// suffix, the whole number is returned with commas.
    /// </summary>
    public static string getUnitSpaceString(BigInteger bigNum, int needUnitNum)
    {
        bigNum = bigNum / 1000;
        tmpStr = bigNum.ToString();
        int unitIndex = Mathf.CeilToInt((float)tmpStr.Length / 3);

        int cutIndex = unitIndex - needUnitNum;
        if (cutIndex >= companyUnitLst.Count || cutIndex <= 0)
        {
            if (tmpStr.Length > 3)
            {
                //分割
                for (int i = 0; i < unitIndex - 1; i++)
                {
                    // Each insert position subtracts the commas already added to its right.
                    tmpStr = tmpStr.Insert(tmpStr.Length - (3 * (i + 1) + i), ",");
                }
            }
            return tmpStr;
        }
        tmpStr = tmpStr.Substring(0, tmpStr.Length - cutIndex * 3);

        //分割
        for (int i = 0; i < needUnitNum - 1; i++)
        {
            tmpStr = tmpStr.Insert(tmpStr.Length - (3 * (i + 1) + i), ",");
        }
        return tmpStr + companyUnitLst[cutIndex];
    }

    /// <summary>
    /// 乘法
    /// </summary>
    public static BigInteger MultiplyBigInteger(BigInteger _integer0, BigInteger _integer1)
    {
        return _integer0 * _integer1 / intshift;
    }

    public static BigInteger MultiplyBigInteger_W(BigInteger _integer0, BigInteger _integer1)
    {
        return _integer0 * _integer1 / intshift_W;
    }

    public static BigInteger MultiplyBigInteger_WW(BigInteger _integer0, BigInteger _integer1)
    {
        return _integer0 * _integer1 / intshift_WW;
    }

    private static BigInteger intshift = new BigInteger(1000);
    private static BigInteger intshift_W = new BigInteger(1000000);
    private static BigInteger intshift_WW = new BigInteger(1000000000);

    /// <summary>
    /// 获取公司单位Index的下标
    /// </summary>
    /// <returns></returns>
    public static int getBigIntegerIndex(BigInteger bigNum)
    {
        int bigIntegerIndex = bigNum.ToString().Length - 8;
        bigIntegerIndex = bigIntegerIndex > 0 ? bigIntegerIndex : 0;
        return bigIntegerIndex;
    }

    public static BigInteger GetBigIntegerInString(string strInt)
    {
        return BigInteger.Parse(strInt);
    }

    /// <summary>
    /// Scales num by 1000 per unit, so num 5 with unitNum 2 gives 5,000,000.
    /// </summary>
    public static BigInteger getBigInteger(int num, int unitNum)
    {
        return num * BigInteger.Pow(T, unitNum * 3);
    }
    /// <summary>
    /// Base ten for getBigInteger. Inside GetRes the name T means the type parameter instead.
    /// </summary>
    private static BigInteger T = 10;
    private static Dictionary<string, object> resCache = new Dictionary<string, object>(); 
   /// <summary>
   /// The cache is keyed by name alone, so a later call with the same name but a different path
   /// returns the first asset loaded.
   /// </summary>
   public static T GetRes<T>(string path, string name, bool isCache = true) where T : UnityEngine.Object
    {
        if (!isCache)
        {
            return Resources.Load<T>("Prefabs/" + path);
        }
        if (!resCache.ContainsKey(name))
        {
            resCache.Add(name, Resources.Load<T>("Prefabs/" + path));
        }
        return resCache[name] as T;
    }

    public static int GetBattleCount(int level)
    {
        return battleList[level].Count / 4;
    }
    /// <summary>
    /// Returns rather than sets: levels below 100 map to themselves, and from 100 on they drop by
    /// 75, so 130 gives 55.
    /// </summary>
    public static int SetLevel()
    {
        if (currentLevel < 100)
        {
            return currentLevel;
        }
        return currentLevel - 75;
    }

    public static readonly string _EvaluateUrl = "https://play.google.com/store/apps/details?id=com.freegame.IdleHaircut";

    public static int upgradeCount = 0;
}
