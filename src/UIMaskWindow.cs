/*
 * A mask shown behind one window at a time. It stores the window's parent and sibling index, and
 * DisableMask restores both and then hides the window.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIMaskWindow : MonoBehaviour, IPointerUpHandler, IPointerClickHandler
{
    private Transform _windowParent;
    private GameObject _window;
    /// <summary>
    /// Set to -1 when no window is held.
    /// </summary>
    private int _windowSiblingIndex = -1;

    public void EnableMask(Transform window)
    {
        this.gameObject.SetActive(true);
        _windowSiblingIndex = window.GetSiblingIndex();
        _windowParent = window.parent;
        _window = window.gameObject;
        
        if (!window.gameObject.activeInHierarchy)
        {
            window.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The mask is hidden even when no window is held, and then it returns early. After restoring
    /// the window, all stored state is cleared, so a second call only hides the mask.
    /// </summary>
    public void DisableMask()
    {
        this.gameObject.SetActive(false);

        if (!_window)
        {
            return;
        }
        _window.transform.SetParent(_windowParent);
        _window.transform.SetSiblingIndex(_windowSiblingIndex);
        _window.SetActive(false);
        _window = null;
        _windowParent = null;
        _windowSiblingIndex = -1;
        
    }

    /// <summary>
    /// Releasing a pointer on the mask closes it together with its window.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData)
    {
        DisableMask();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("CLICK");
    }    
}
