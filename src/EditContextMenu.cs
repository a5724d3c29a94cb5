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
    /// sChecker is never assigned in this class, so this call depends on it being set elsewhere.
    /// </summary>
    public void deleteElement()
    {
        Debug.Log(sChecker);
        Destroy(sChecker.gameObject);
    }
}
