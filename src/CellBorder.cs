/*
 * Lets the user resize table cells by dragging a border handle that sits on a cell inside an
 * NTable. OnPointerDown captures the start mouse position, the cells to move and their starting
 * geometry. Update then applies the mouse offset every frame while isDrag is set, and OnPointerUp
 * ends the drag and has the table recompute its size. A right border widens one column and narrows
 * the next, rolling both back to the last valid widths when either would reach the table minimum;
 * a down border sets the height of one row and shifts the cells below it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CellBorder : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    #region Fields

    public BorderType borderType;
    public bool isDrag;

    private Vector2 startDragMousePos;
    private Vector2 deltaDragMousePos;
    private Vector2 startCellSize;
    /// <summary>
    /// Last geometry that kept both columns above the minimum width; Update restores it when a drag
    /// step goes too far.
    /// </summary>
    private Vector2 lastPossibleCellSize;
    private Vector2 startNearestCellSize;
    private Vector2 startNearestCellPos;

    private Vector2 lastPossibleNearestCellSize;
    private Vector2 lastPossibleNearestCellPos;

    private Cell nearestDownCell;
    private Cell nearestRightCell;
    private List<Cell> draggedCells;
    private List<Cell> draggedNearestCells;


    private List<Cell> sp_draggedCells;
    private List<Cell> sp_remainingCells;

    /// <summary>
    /// Looked up on every access, so the border must stay a child of its Cell and a grandchild of
    /// the NTable.
    /// </summary>
    public NTable mainTable => transform.parent.parent.GetComponent<NTable>();
    public Cell cell => transform.parent.GetComponent<Cell>();
    Texture2D cursorX => transform.parent.parent.GetComponent<NTable>().horizontalDragCursor;
    Texture2D cursorY => transform.parent.parent.GetComponent<NTable>().verticalDragCursor;

    #endregion Fields

    #region Defult UNITY methods

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (isDrag)
        {
            // The offset is always measured from the pointer-down position, not from the previous
            // frame, and Unity's mouse y grows upward.
            deltaDragMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - startDragMousePos;

            if (borderType == BorderType.right)
            {
                // The column takes this cell's start width plus the offset, while the next column
                // moves and shrinks by the same amount. Example: widths 100 and 80 with an offset
                // of +30 give 130 and 50.
                foreach (Cell c in draggedCells)
                {
                    c.size = new Vector2(startCellSize.x + deltaDragMousePos.x, c.size.y);
                }

                foreach (Cell c in draggedNearestCells)
                {
                    c.position = new Vector2(startNearestCellPos.x + deltaDragMousePos.x, c.position.y);
                    c.size = new Vector2(startNearestCellSize.x - deltaDragMousePos.x, c.size.y);
                }
                
                // Only this cell and the next column's row-0 cell are checked. Example: with a
                // minimum of 20, an offset of +65 leaves the neighbor at 15, so both columns
                // return to the last accepted values.
                if (cell.size.x <= mainTable.minimumCellSize.x)
                {
                    foreach (Cell c in draggedCells)
                    {
                        c.size = new Vector2(lastPossibleCellSize.x, c.size.y);
                    }

                    foreach (Cell c in draggedNearestCells)
                    {
                        c.position = new Vector2(lastPossibleNearestCellPos.x, c.position.y);
                        c.size = new Vector2(lastPossibleNearestCellSize.x, c.size.y);
                    }
                }
                else if (nearestRightCell != null && nearestRightCell.size.x <= mainTable.minimumCellSize.x)
                {
                    foreach (Cell c in draggedCells)
                    {
                        c.size = new Vector2(lastPossibleCellSize.x, c.size.y);

                    }

                    foreach (Cell c in draggedNearestCells)
                    {
                        c.position = new Vector2(lastPossibleNearestCellPos.x, c.position.y);
                        c.size = new Vector2(lastPossibleNearestCellSize.x, c.size.y);
                    }
                    
                }
                else
                {
                    lastPossibleCellSize = cell.size;

                    if (nearestRightCell != null)
                    {
                        lastPossibleNearestCellSize = nearestRightCell.size;
                        lastPossibleNearestCellPos = nearestRightCell.position;
                    }
                }
            }
            else if (borderType == BorderType.down)
            {
                // A downward drag gives a negative offset and so a taller row. Example: a start
                // height of 50 with the mouse moved down 30 gives 80.
                float height = startCellSize.y - deltaDragMousePos.y;

                foreach (Cell c in sp_draggedCells)
                {
                    if (height > mainTable.minimumCellSize.y)
                        c.size = new Vector2(c.size.x, height);
                }

                // Cells move from the positions saved at pointer down. At or below the minimum
                // height neither loop writes, so the row keeps its last size and position.
                foreach (Cell c in sp_remainingCells)
                {
                    if (height > mainTable.minimumCellSize.y)
                        c.position = new Vector2(c.position.x, c.tempPos.y + deltaDragMousePos.y);
                }
            }
        }
    }

    #endregion Defult UNITY methods

    #region IPointer methods

    public void OnPointerUp(PointerEventData eventData)
    {
        isDrag = false;
        mainTable.transform.parent.parent.parent.GetComponent<ScrollRect>().enabled = true;
        mainTable.CellResize = false;
        mainTable.size = mainTable.GetSizeFromContent();
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isDrag = true;
        // The ScrollRect three levels above the table is turned off so the drag does not also
        // scroll the view; OnPointerUp turns it back on and refits the table.
        mainTable.transform.parent.parent.parent.GetComponent<ScrollRect>().enabled = false;
        mainTable.CellResize = true;

        startDragMousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        startCellSize = new Vector2(cell.size.x, cell.size.y);

        startNearestCellPos = Vector2.zero;
        startNearestCellSize = Vector2.zero;

        if (borderType == BorderType.right)
        {
            // The row-0 cell of the next column serves as the width check for that whole column;
            // when it is null, its start values stay zero.
            nearestRightCell = mainTable.GetCell(cell.colIndex + 1, 0);

            draggedCells = mainTable.GetCellsFromColumn(cell.colIndex);
            draggedNearestCells = mainTable.GetCellsFromColumn(cell.colIndex + 1);

            if (nearestRightCell != null)
            {
                startNearestCellPos = nearestRightCell.position;
                startNearestCellSize = nearestRightCell.size;
            }
            // The start is the fallback until Update records a valid frame of this drag.
            lastPossibleCellSize = startCellSize;
            lastPossibleNearestCellSize = startNearestCellSize;
            lastPossibleNearestCellPos = startNearestCellPos;
        }
        else
        {
            sp_draggedCells = mainTable.GetCellsFromRow(cell.rowIndex);
            sp_remainingCells = mainTable.GetAllExceptUpperRows(cell.rowIndex);

            foreach (Cell c in sp_remainingCells)
            {
                // Saved so that Update can offset from fixed values each frame instead of
                // accumulating movement.
                c.tempPos = c.position;
            }
        }
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Cursor.SetCursor(borderType == BorderType.right ? cursorX : cursorY, Vector2.zero, CursorMode.Auto);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    #endregion IPointer methods

    public enum BorderType
    {
        right,
        down
    }
}
