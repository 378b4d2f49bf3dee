// Stand-in for the Android helper: reached only on Android, where it would hand out the Java IAP manager.
using UnityEngine;

public static class AndroidHelper
{
    public static AndroidJavaObject getIapManagerAndroidObject() => new AndroidJavaObject("IapManager");
}
