using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A button's scene change: ChangeScene records the scene being left in preSceneName, then loads
/// sceneName.
/// </summary>
public class ForChangeScene : MonoBehaviour
{
    public static string preSceneName;

    public string sceneName;

    public void ChangeScene()
    {
        preSceneName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(sceneName);
    }
}
