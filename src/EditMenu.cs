/*
 * Ends text editing when this menu is disabled while a text field element is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditMenu : MonoBehaviour
{
    private void OnDisable()
    {
        if (SelectRect.sChecker != null && SelectRect.sChecker.type == ElementType.TextField)
            SelectRect.instance.EndEditText();
    }
}
