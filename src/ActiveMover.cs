/*
 * Tracks whether the pointer is over this UI object: the event system sets isCursor on enter and
 * clears it on exit, and SetFalseCursor lets other code clear it directly.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class ActiveMover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    #region Public variables

    public bool isCursor = false;

    #endregion Public variables



    #region Public methods

    public void OnPointerEnter(PointerEventData eventData) {
        isCursor = true;
    }

    public void OnPointerExit(PointerEventData eventData) {
        isCursor = false;
    }

    public void SetFalseCursor() {
        isCursor = false;
    }

    #endregion Public methods
}
