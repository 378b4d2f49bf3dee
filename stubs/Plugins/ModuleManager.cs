// Stand-in for the ad-placement module manager: entering a module is printed, nothing is shown.
using UnityEngine;

public class ModuleManager
{
    static ModuleManager instance;
    public static ModuleManager Instance => instance ?? (instance = new ModuleManager());

    public void EnterModule(string moduleName, bool showAd = true)
    {
        Host.Print("[module] " + moduleName + (showAd ? " (ads on)" : ""));
    }
}
