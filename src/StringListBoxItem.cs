using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A row of StringListBox: one text row; pressing it selects it.
/// </summary>
public class StringListBoxItem : MonoBehaviour, IPointerDownHandler
{
    public Text text;

    public void OnPointerDown(PointerEventData eventData)
    {
        StringListBox listBox = GetComponentInParent<StringListBox>();
        if (listBox != null)
        {
            listBox.Select(this);
        }
    }
}
