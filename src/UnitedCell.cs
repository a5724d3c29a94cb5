/*
 * A merged cell that covers the rectangle of table Cells from originalCell to lastCell. Start
 * moves and sizes it over that rectangle and hides the Cells it covers. While the parent NTable is
 * resizing, Update keeps it following the two corner cells. If either corner is destroyed, Kill
 * shows the covered cells again and destroys the merged cell. The properties look up their
 * components on every access.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnitedCell : MonoBehaviour
{
    /// <summary>
    /// Filled in Start and read by Kill; stays empty if Start found a null corner.
    /// </summary>
    private List<Cell> _cells = new List<Cell>();
    public Cell originalCell;
    public Cell lastCell;

    public string cellValue
    {
        // Reads and writes the first active InputField child; inputField below also finds inactive
        // ones.
        get { return GetComponentInChildren<InputField>().text; }
        set { GetComponentInChildren<InputField>().text = value; }
    }

    public InputField inputField => GetComponentInChildren<InputField>(true);

    public Image BackgroundPanel
    {
        get { return GetComponentInChildren<BackgroundPanel>(true).gameObject.GetComponent<Image>(); }
    }

    public NTable mainTable => transform.parent.GetComponent<NTable>();

    public Vector2 size
    {
        get => GetComponent<RectTransform>().sizeDelta;
        set => GetComponent<RectTransform>().sizeDelta = value;
    }

    public Vector2 position
    {
        get => GetComponent<RectTransform>().anchoredPosition;
        set => GetComponent<RectTransform>().anchoredPosition = value;
    }

    public void Kill()
    {
        if (_cells.Count > 0)
        {
            foreach (var cell in _cells)
            {
                // Unity's null test also skips covered cells that have already been destroyed.
                if (cell != null)
                {
                    cell.gameObject.SetActive(true);
                    // A loaded merge also turned their images off (NTable.LoadUniCellsJson).
                    cell.GetComponent<Image>().enabled = true;
                }
            }
        }
        Destroy(gameObject);
    }

    private void Start()
    {
        if (originalCell != null && lastCell != null)
        {
            var size = NTable.GetSizeFromStartEndCells(originalCell, lastCell);
            if (position != originalCell.position)
                position = originalCell.position;
            if (this.size != size)
                this.size = size;

            // Captured once. Cells later added inside the rectangle are not hidden, and Kill does
            // not restore them.
            _cells = mainTable.GetCellsFromFirstLastCells(originalCell, lastCell);
            _cells.ForEach(x => x.gameObject.SetActive(false));
        }

        inputField.gameObject.GetComponent<Image>().sprite = NSelection.GetBorderedSprite(1, 1);
    }

    private void Update()
    {
        if (mainTable.CellResize == true)
        {
            if (originalCell != null && lastCell != null)
            {
                var size = NTable.GetSizeFromStartEndCells(originalCell, lastCell);
                if (position != originalCell.position)
                    position = originalCell.position;
                if (this.size != size)
                    this.size = size;
            }
            else
            {
                Kill();
            }
        }

        // Checked every frame, whether or not a resize is in progress; a destroyed corner counts
        // as null here.
        if (originalCell == null || lastCell == null)
        {
            Kill();
        }

    }
}
