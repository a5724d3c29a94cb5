/*
 * When the pointer leaves this object, it calls Hide on the assigned SelectButton menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DropdownExit : MonoBehaviour, IPointerExitHandler
{
    public SelectButton menu;
    
    
    public void OnPointerExit(PointerEventData eventData)
    {
        menu.Hide();
    }
}
