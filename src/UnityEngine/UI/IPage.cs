/*
 * Contract for UI elements that can be told to show a page by integer index.
 */
namespace UnityEngine.UI{
    public interface IPage{
        void ShowPage(int index);
    }
}
