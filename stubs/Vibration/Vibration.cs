// Stand-in for the vibration plugins (AndroidVibration, TapticEngine): there is no device, so each
// vibration is printed.
using UnityEngine;

public static class AndroidVibration
{
    public static void Vibrate(long milliseconds)
    {
        Debug.Log("Vibrate " + milliseconds + " ms");
    }

    public static void Vibrate(long[] pattern, int repeat)
    {
        Debug.Log("Vibrate pattern " + string.Join(", ", pattern) + " repeat " + repeat);
    }
}

public static class TapticEngine
{
    public static void TriggerMedium()
    {
        Debug.Log("Taptic medium");
    }
}
