// Stand-in for the ad, analytics and vibration SDK. Ads are ready and none is playing; ShowADS logs
// the ad and calls onFinish at once, as an ad watched to its end. A test may make ads unavailable.
using System;
using UnityEngine;

public class SDKSupervisorDemo
{
    public static SDKSupervisorDemo _ins = new SDKSupervisorDemo();

    public bool HasScreenADS { get; set; } = true;
    public bool HasVideoADS { get; set; } = true;
    public bool ADSPlaying { get; set; }

    public static void GADesignEvent_NoKey(string eventName) => Debug.Log("GA event " + eventName);

    public void ShowADS(int type, int id, Action onFinish, Action onFail)
    {
        Debug.Log("Ad shown: type " + type + ", id " + id);
        onFinish?.Invoke();
    }

    public void Vibrator() => Debug.Log("Vibrate");
}
