using UnityEngine;

/// <summary>
/// The game's resource settings, one for the whole run; the Map turns debug off.
/// </summary>
public class ResManager
{
    private static ResManager _instance;

    public static ResManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResManager();
            }
            return _instance;
        }
    }

    public bool debug = true;
}
