/*
 * Returns Android's SystemClock.elapsedRealtime, the milliseconds since boot including deep sleep,
 * through a JNI call; GetRealTime uses only the Android path.
 */
using UnityEngine;

public class EveryDayTimeTickSystem : MonoBehaviour
{
    public static long GetRealTime()
    {
        return GetDayTimeTickAndroid();
    }

    private static long GetDayTimeTickAndroid()
    {
        AndroidJavaClass vrlSystemClock = new AndroidJavaClass("android.os.SystemClock");
        AndroidJavaObject vrlSysteclockObj = new AndroidJavaObject("android.os.SystemClock");

        long vrlTick = vrlSystemClock.CallStatic<long>("elapsedRealtime");
        return vrlTick;
    }

    private static long GetDayTimeTickIOS()
    {
        return 0;
    }
}
