/*
 * Connects a cell's text field to the table's selection and to the shared text toolbar. The field
 * belongs to either a plain Cell or a UnitedCell parent. Clicking it selects that cell, with Shift
 * extending the selection, and entering it during a picker drag also extends the selection.
 * Finishing an edit stores the text under the current language key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CellInputField : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
{
    #region Props

    public Cell cell => 
        transform.parent.GetComponent<Cell>();

    public UnitedCell uniCell => 
        transform.parent.GetComponent<UnitedCell>();

    #endregion Props

    #region for lang

    /// <summary>
    /// Text per language; OnEndEdit overwrites the entry for currentLang, adding it if missing.
    /// </summary>
    public Dictionary<string, string> langs = new Dictionary<string, string>();
    public string currentLang = "Русский";

    #endregion

    #region Defult UNITY methods

    private void Start()
    {
        InputField inputField = GetComponent<InputField>();
        // Requires an InputField on the same object.
        inputField.onEndEdit.AddListener(OnEndEdit);
    }

    private void OnEndEdit(string value)
    {
        langs[currentLang] = value;
    }

    #endregion Defult UNITY methods

    #region IPointer methods

    public void OnPointerClick(PointerEventData eventData)
    {
        if (cell != null)
        {
            if (cell.mainTable.ShiftPressed)
            {
                // With Shift held only the end moves; the selection's lastCell setter makes this
                // the first cell instead when none is set yet.
                cell.mainTable.selection.lastCell = cell;
                cell.mainTable.selection.unitedCell = null;
            }
            else
            {
                cell.mainTable.selection.firstCell = cell;
                cell.mainTable.selection.lastCell = null;
                cell.mainTable.selection.unitedCell = null;
            }
            // Points the shared toolbar at this cell's field and background before showing it, so
            // the settings it applies belong to this cell.
            EditContent.instance.textEditToolbar.GetComponent<TextEditToolbar>().inputField = cell.inputField;
            EditContent.instance.textEditToolbar.GetComponent<TextEditToolbar>().BackgroundPanel = cell.BackgroundPanel;
            EditContent.instance.textEditToolbar.SetActive(true);
            EditContent.instance.textEditToolbar.GetComponent<TextEditToolbar>().ApplyTextSettings();
        }
        else if (uniCell != null)
        {
            // A united cell selects the whole block from its original cell to its last cell.
            uniCell.mainTable.selection.firstCell = uniCell.originalCell;
            uniCell.mainTable.selection.lastCell = uniCell.lastCell;
            uniCell.mainTable.selection.unitedCell = uniCell;

            EditContent.instance.textEditToolbar.GetComponent<TextEditToolbar>().inputField = uniCell.inputField;
            EditContent.instance.textEditToolbar.GetComponent<TextEditToolbar>().BackgroundPanel = uniCell.BackgroundPanel;
            EditContent.instance.textEditToolbar.SetActive(true);
            EditContent.instance.textEditToolbar.GetComponent<TextEditToolbar>().ApplyTextSettings();
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (cell != null)
        {
            // Hovering extends the selection only while the selection picker is being dragged.
            if (cell.mainTable.selection.picker.IsDrag)
            {
                cell.mainTable.selection.lastCell = cell;
            }
        }
        else if (uniCell != null)
        {
            if (uniCell.mainTable.selection.picker.IsDrag)
            {
                uniCell.mainTable.selection.firstCell = uniCell.originalCell;
                uniCell.mainTable.selection.lastCell = uniCell.lastCell;
                uniCell.mainTable.selection.unitedCell = uniCell;
            }               
        }
    }

    #endregion IPointer methods
}
