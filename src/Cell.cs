/*
 * Wraps one table cell: its text lives in a child InputField and its geometry in its own
 * RectTransform, and the properties look these components up again on every access. The owning
 * NTable is taken to be the direct parent, and SnapToLeft and SnapToUp ask it for the adjacent
 * cell so this cell can be butted against that cell's edge.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cell: MonoBehaviour {

    private Vector2 _tempPos;

    /// <summary>
    /// Both accessors search the children for the InputField each time; unlike inputField below,
    /// this lookup skips inactive children.
    /// </summary>
    public string cellValue
    {
        set
        {
            this.transform.GetComponentInChildren<InputField>().text = value;
        }
        get
        {
            return this.transform.GetComponentInChildren<InputField>().text;
        }
    }
    public Vector2 tempPos { get { return _tempPos; } set { _tempPos = value; } }
    public int colIndex;
    public int rowIndex;

    public InputField inputField { get { return this.transform.GetComponentInChildren<InputField>(true); } }
    public Image BackgroundPanel { get { return this.transform.GetComponentInChildren<BackgroundPanel>(true).gameObject.GetComponent<Image>(); } }

    public NTable mainTable { get { return this.transform.parent.GetComponent<NTable>();} }
    public Vector2 size
    {
        set
        {
            this.GetComponent<RectTransform>().sizeDelta = value;
        }
        get
        {
            return this.GetComponent<RectTransform>().sizeDelta;
        }
    }

    public Vector2 position
    {
        set
        {
            this.GetComponent<RectTransform>().anchoredPosition = value;
        }
        get
        {
            return this.GetComponent<RectTransform>().anchoredPosition;
        }
    }

    void Start () {
        inputField.gameObject.GetComponent<Image>().sprite = NSelection.GetBorderedSprite(1, 1);
	}

    public void Kill()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Puts this cell's left edge at the left neighbour's right edge and keeps y. A neighbour at x
    /// 40 that is 80 wide puts this cell at x 120. Column 0 stays put.
    /// </summary>
    public void SnapToLeft()
    {
        if (this.colIndex > 0)
        {
            var leftCell = this.mainTable.GetCell(this.colIndex - 1, this.rowIndex);
            var xPos = leftCell.position.x + leftCell.size.x;
            this.position = new Vector2(xPos, this.position.y);
        }
    }

    /// <summary>
    /// Anchored y falls going down, so the cell moves to the upper cell's y minus that cell's
    /// height. An upper y of -30 with height 25 gives -55. Row 0 stays put.
    /// </summary>
    public void SnapToUp()
    {
        if (this.rowIndex > 0)
        {
            var upCell = this.mainTable.GetCell(this.colIndex, this.rowIndex - 1);
            var yPos = upCell.position.y - upCell.size.y;
            this.position = new Vector2(this.position.x, yPos);
        }
    }
}
