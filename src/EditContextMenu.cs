using UnityEngine;
using UnityEngine.UI;

public class EditContextMenu : MonoBehaviour
{
    private static UIElement sChecker;
    private static SelectRect rect;

    void Start()
    {
        rect = SelectRect.instance;
    }

    /// <summary>
    /// Destroys the selected element (SelectRect.sChecker).
    /// </summary>
    public void deleteElement()
    {
        sChecker = SelectRect.sChecker;
        // The frame is a child of the element: it goes back first, or it would be destroyed with it.
        SelectRect.unselect();
        Debug.Log(sChecker);
        Destroy(sChecker.gameObject);
    }
}
