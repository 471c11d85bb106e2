/*
 * Static bridge from C# to an Android Java class. PayStart calls its static doPay with an ad type
 * string, and PayCheck calls its static checkPay with the current Unity activity.
 */
using UnityEngine;
/// <summary>
/// cs 接入 Java
/// </summary>
public class AndroidHuaweiPay
{
    public  static void PayStart(string adtype)
    {
        AndroidModel.AdInjectLog("xxz   AndroidHuaweiPay::PayStart");
        // PayStart builds a Java object instance only to make a static call, while PayCheck calls
        // through an AndroidJavaClass.
        AndroidJavaObject jc=new AndroidJavaObject("com.mobbanana.hms.APIApp");
        jc.CallStatic("doPay",new object[]{adtype});
    }
    public static void PayCheck()
    {
        AndroidModel.AdInjectLog("xxz   AndroidHuaweiPay::PayCheck");
        AndroidJavaObject jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass jc=new AndroidJavaClass("com.mobbanana.hms.APIApp");
        jc.CallStatic("checkPay",new object[] {jo});
    }
    public AndroidHuaweiPay()
    {
        AndroidModel.AdInjectLog("xxz   AndroidHuaweiPay::.ctor");
    }
}
