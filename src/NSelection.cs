/*
 * Draws the table's selection as a rectangle over a range of cells. Clicks and drags set firstCell
 * and lastCell. Update then moves and sizes this RectTransform every frame to cover one cell or
 * the range, and Correct swaps or remaps the pair so that firstCell holds the lowest column and
 * row indices. When firstCell is not set, the rectangle collapses to zero size.
 */
using UnityEngine;
using UnityEngine.UI;

public class NSelection : MonoBehaviour
{
    #region Fields

    public Cell _firstCell;
    public Cell _lastCell;
    public UnitedCell _unitedCell;

    public NTable mainTable => transform.parent.GetComponent<NTable>();

    public Cell firstCell
    {
        get => _firstCell;
        set
        {
            _firstCell = value;
        }
    }

    public Cell lastCell
    {
        get => _lastCell;
        set
        {
            // Setting lastCell with no first cell, or with the first cell itself, stores the value
            // as firstCell and leaves the stored lastCell unchanged.
            if (firstCell == null || firstCell == value)
                firstCell = value;
            else
                _lastCell = value;
        }
    }

    public UnitedCell unitedCell
    {
        get => _unitedCell;

        set
        {
            _unitedCell = value;
        }
    }

    public Vector2 size
    {
        get => GetComponent<RectTransform>().sizeDelta;
        set
        {
            GetComponent<RectTransform>().sizeDelta = value;
        }
    }

    public Vector2 position
    {
        get => GetComponent<RectTransform>().anchoredPosition;
        set => GetComponent<RectTransform>().anchoredPosition = value;
    }

    public SelectionPicker picker
    {
        get => transform.GetChild(0).GetComponent<SelectionPicker>();
    }

    #endregion Fields

    #region Methods 

    /// <summary>
    /// Swaps the two ends; firstCell is assigned first so the lastCell setter sees the new first
    /// cell and stores the old one as lastCell.
    /// </summary>
    private void Reorder()
    {
        Cell oldfirstCell = firstCell;
        Cell oldlastCell = lastCell;
        firstCell = oldlastCell;
        lastCell = oldfirstCell;
    }

    private void Correct()
    {
        // Example: first at column 3, row 0 and last at column 1, row 2 become first (1,0) and
        // last (3,2). When both indices are reversed, the ends are simply swapped.
        if (firstCell.colIndex > lastCell.colIndex && firstCell.rowIndex > lastCell.rowIndex)
            Reorder();
        else if (firstCell.colIndex > lastCell.colIndex && firstCell.rowIndex < lastCell.rowIndex)
        {
            Cell firstCellTemp = firstCell;
            Cell lastCellTemp = lastCell;

            firstCell = mainTable.GetCell(lastCellTemp.colIndex, firstCellTemp.rowIndex);
            lastCell = mainTable.GetCell(firstCellTemp.colIndex, lastCellTemp.rowIndex);
        }
        else if (firstCell.colIndex < lastCell.colIndex && firstCell.rowIndex > lastCell.rowIndex)
        {
            Cell firstCellTemp = firstCell;
            Cell lastCellTemp = lastCell;

            firstCell = mainTable.GetCell(firstCellTemp.colIndex, lastCellTemp.rowIndex);
            lastCell = mainTable.GetCell(lastCellTemp.colIndex, firstCellTemp.rowIndex);
        }

        else if (firstCell.colIndex > lastCell.colIndex && firstCell.rowIndex == lastCell.rowIndex)
            Reorder();
        else if (firstCell.colIndex == lastCell.colIndex && firstCell.rowIndex > lastCell.rowIndex)
            Reorder();
    }

    #endregion Methods

    #region Defult UNITY methods

    // Start is called before the first frame update
    void Start()
    {
        gameObject.GetComponent<Image>().sprite = GetBorderedSprite(10, 10, new Vector4(3, 3, 3, 3));
    }

    // Update is called once per frame
    void Update()
    {        
        // Moved to the end of its siblings every frame so it draws over the cells.
        transform.SetAsLastSibling();

        if (firstCell != null && lastCell == null)
        {
            Vector2 newSize = firstCell.size;

            if (position != firstCell.position)
                position = firstCell.position;

            if (size != newSize)
                size = newSize;
        }
        else if (firstCell != null && lastCell != null)
        {
            // Size and position use the pair before Correct runs, so a reversed pair is drawn
            // correctly on the next frame.
            Vector2 newSize = NTable.GetSizeFromStartEndCells(firstCell, lastCell);

            if (position != firstCell.position)
                position = firstCell.position;

            if (size != newSize)
                size = newSize;

            Correct();
        }
        else
        {
            position = Vector2.zero;
            size = Vector2.zero;
        }
    }
    #endregion Defult UNITY methods

    #region static methods

    /// <summary>
    /// Builds a sprite one pixel larger than the given border widths, with a bottom border of
    /// borderY and a right border of borderX, in Sprite.Create's left, bottom, right, top order.
    /// </summary>
    public static Sprite GetBorderedSprite(int borderX, int borderY)
    {
        Texture2D texture = new Texture2D(borderX+1, borderY+1, TextureFormat.RGB24, false);
        texture.filterMode = FilterMode.Point;
        texture.wrapMode = TextureWrapMode.Clamp;
        texture.SetPixel(1, 1, Color.black);
        for (int i = 1; i < texture.height; i++)
        {
            for (int j = 1; j < texture.width; j++)
            {
                texture.SetPixel(j, i, Color.white);
            }
        }
        texture.Apply();

        Vector4 borders = new Vector4(0, borderY, borderX, 0); ;
        return Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f, 0, SpriteMeshType.FullRect, borders);
    }

    /// <summary>
    /// Makes a fully white texture of the given size and slices it with the given borders, so an
    /// Image drawn as sliced keeps those edges at a fixed pixel width while the centre stretches.
    /// Start uses 10 by 10 pixels with 3-pixel borders on every side.
    /// </summary>
    public static Sprite GetBorderedSprite(int width, int height, Vector4 borders)
    {
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.filterMode = FilterMode.Point;
        texture.wrapMode = TextureWrapMode.Clamp;
        texture.SetPixel(1, 1, Color.white);
        for (int i = 0; i < texture.height; i++)
        {
            for (int j = 0; j < texture.width; j++)
            {
                texture.SetPixel(j, i, Color.white);
            }
        }
        texture.Apply();
        return Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f, 0, SpriteMeshType.Tight, borders);
    }

    #endregion fields
}
