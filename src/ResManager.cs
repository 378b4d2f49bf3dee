using UnityEngine;

/// <summary>
/// Loads resources by path; with debug on, every load is logged.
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
