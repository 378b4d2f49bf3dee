using UnityEngine;

/// <summary>
/// A popup made from a prefab and laid over the scene's Canvas; Close removes it.
/// </summary>
public class BasePopUp : MonoBehaviour
{
    public static T Show<T>(string prefabPath) where T : BasePopUp
    {
        GameObject go = Instantiate(Resources.Load<GameObject>(prefabPath));
        GameObject canvas = GameObject.Find("Canvas");
        if (canvas != null)
        {
            go.transform.SetParent(canvas.transform, false);
        }
        T popUp = go.GetComponent<T>();
        if (popUp == null)
        {
            popUp = go.AddComponent<T>();
        }
        return popUp;
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
