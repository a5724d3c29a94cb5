/*
 * A drag handle on the right or bottom edge of a merged cell; it expects UnitedCell as its parent
 * and NTable as the grandparent. OnPointerDown records the mouse and cell sizes and collects the
 * cells to move. It also disables the enclosing ScrollRect and sets the table's CellResize, which
 * makes UnitedCells follow the corner cells. While isDrag is set, Update applies the mouse offset
 * each frame. OnPointerUp undoes the flags and refits the table to its content.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UnitedCellBorder : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public enum BorderType
    {
        right,
        down
    }
    public BorderType borderType;

    public NTable mainTable => transform.parent.parent.GetComponent<NTable>();
    public UnitedCell cell => transform.parent.GetComponent<UnitedCell>();

    public bool isDrag;

    private Vector2 startDragMousePos;
    private Vector2 deltaDragMousePos;

    private Vector2 startCellSize;
    /// <summary>
    /// The last-frame sizes and positions at which both columns stayed above the minimum width;
    /// Update rolls back to them.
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

    private void Start()
    {

    }

    private void Update()
    {
        if (isDrag)
        {
            deltaDragMousePos = (Vector2)Input.mousePosition - startDragMousePos;
            if (borderType == BorderType.right)
            {
                // The last cell's column widens by delta.x, and the next column moves right and
                // narrows by the same amount, so their total width stays the same. For example,
                // with a start width of 100 and the next column at x 100 with width 80, a drag of
                // +30 gives 130, and the next column sits at 130 with width 50.
                foreach (var cell in draggedCells)
                {
                    cell.size = new Vector2(startCellSize.x + deltaDragMousePos.x, cell.size.y);
                }

                foreach (var cell in draggedNearestCells)
                {
                    cell.position = new Vector2(startNearestCellPos.x + deltaDragMousePos.x, cell.position.y);
                    cell.size = new Vector2(startNearestCellSize.x - deltaDragMousePos.x, cell.size.y);
                }

                // Only lastCell and the next column's row-0 cell are tested. Reaching the minimum
                // restores the last valid frame; otherwise this frame becomes the new fallback.
                if (this.cell.lastCell.size.x <= mainTable.minimumCellSize.x)
                {
                    foreach (var cell in draggedCells)
                    {
                        cell.size = new Vector2(lastPossibleCellSize.x, cell.size.y);
                    }
                    foreach (var cell in draggedNearestCells)
                    {
                        cell.position = new Vector2(lastPossibleNearestCellPos.x, cell.position.y);
                        cell.size = new Vector2(lastPossibleNearestCellSize.x, cell.size.y);
                    }
                }
                else if (nearestRightCell != null && nearestRightCell.size.x <= mainTable.minimumCellSize.x)
                {
                    foreach (var cell in draggedCells)
                    {
                        cell.size = new Vector2(lastPossibleCellSize.x, cell.size.y);
                    }
                    foreach (var cell in draggedNearestCells)
                    {
                        cell.position = new Vector2(lastPossibleNearestCellPos.x, cell.position.y);
                        cell.size = new Vector2(lastPossibleNearestCellSize.x, cell.size.y);
                    }
                }
                else
                {
                    lastPossibleCellSize = this.cell.lastCell.size;
                    if (nearestRightCell != null)
                    {
                        lastPossibleNearestCellSize = nearestRightCell.size;
                        lastPossibleNearestCellPos = nearestRightCell.position;
                    }

                }
            }
            else if (borderType == BorderType.down)
            {
                // Screen y grows upward, so dragging down makes the cell taller. For example, with
                // a start height of 40, dragging down 20 gives delta.y -20 and a height of 60, and
                // the other cells move 20 lower from tempPos. At or below the minimum, the frame
                // is skipped and cells keep their last sizes.
                var height = (startCellSize.y - deltaDragMousePos.y);
                foreach (var cell in sp_draggedCells)
                {
                    if (height > mainTable.minimumCellSize.y)
                        cell.size = new Vector2(cell.size.x, height);
                }
                foreach (var cell in sp_remainingCells)
                {
                    if (height > mainTable.minimumCellSize.y)
                        cell.position = new Vector2(cell.position.x, cell.tempPos.y + deltaDragMousePos.y);
                }
            }
        }
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        isDrag = false;
        // The ScrollRect three levels above the table is restored here, after being disabled
        // during the drag so the drag does not scroll.
        mainTable.transform.parent.parent.parent.GetComponent<ScrollRect>().enabled = true;
        mainTable.CellResize = false;
        mainTable.size = mainTable.GetSizeFromContent();
        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isDrag = true;
        mainTable.transform.parent.parent.parent.GetComponent<ScrollRect>().enabled = false;
        mainTable.CellResize = true;
        startDragMousePos = Input.mousePosition;
        // Copied at press time so Update measures from a fixed start while the cell's size
        // changes.
        startCellSize = new Vector2(cell.lastCell.size.x, cell.lastCell.size.y);
        startNearestCellPos = Vector2.zero;
        startNearestCellSize = Vector2.zero;

        if (borderType == BorderType.right)
        {
            // Row 0 of the next column; null when lastCell is in the last column, in which case
            // the neighbor start values stay zero.
            nearestRightCell = mainTable.GetCell(cell.lastCell.colIndex + 1, 0);
            draggedCells = mainTable.GetCellsFromColumn(cell.lastCell.colIndex);
            draggedNearestCells = mainTable.GetCellsFromColumn(cell.lastCell.colIndex + 1);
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
            sp_draggedCells = mainTable.GetCellsFromRow(cell.lastCell.rowIndex);
            sp_remainingCells = mainTable.GetAllExceptUpperRows(cell.lastCell.rowIndex);
            foreach (var cell in sp_remainingCells)
            {
                // A snapshot, so Update offsets from the drag's start rather than adding the
                // offset up frame after frame.
                cell.tempPos = cell.position;
            }
        }

        Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

    }

    public void OnPointerExit(PointerEventData eventData)
    {

    }
}
