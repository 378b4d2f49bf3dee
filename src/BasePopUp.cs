using UnityEngine;

/// <summary>
/// A popup made from a prefab and laid over the scene's Canvas; Close removes it.
/// </summary>
public class BasePopUp : MonoBehaviour
{
    public static T Show<T>(string prefabPath) where T : BasePopUp
    {
        GameObject go = Instantiate(Resources.Load<GameObject>(prefabPath));
        go.transform.SetParent(GameObject.Find("Canvas").transform, false);
        return go.GetComponent<T>();
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
