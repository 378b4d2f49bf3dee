/*
 * Holds the streaming assets folder path with a trailing slash appended.
 */
using UnityEngine;
using UnityEngine.UI;

public class FileUtil
{
    public static string streamingAssetPath = Application.streamingAssetsPath + "/";

    public FileUtil()
    {
    }
}
