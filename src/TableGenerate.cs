using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// Generate table, create elem in editor mode and create elem in playmod
/// 1.First create table in editor,add in scene.
/// 2.Created table broadcasting in method awake and transforms table in array HeaderTable and Table(for example need all element table)
/// 3.Before need create table, instance in another script TableGenerate.cs
/// 4.If need fields is color, set bool(_needColorField) and set color in inspector(_colorEven or _colorOdd). 5.For create fiedls - if id %2 == 0, else
/// 6._childAligmentVertical - you need table to one corner, for example to Down or Top corner.
/// When you complite create object, apply prefab and delete child in table in scene
/// Tip : prefab need set in resource folder, and instance in another script.
/// </summary>
[RequireComponent(typeof(HorizontalLayoutGroup))]
public class TableGenerate : MonoBehaviour
{
    /// <summary>
    /// Count row in the table
    /// </summary>
    [SerializeField] private int _rows;

    /// <summary>
    /// Count elements in a row
    /// </summary>
    [SerializeField] private int _columns;

    /// <summary>
    /// Space between columns
    /// </summary>
    [SerializeField] private int _spacingColums;

    /// <summary>
    /// Space between rows
    /// </summary>
    [SerializeField] private int _spacingRows;

    /// <summary>
    /// Indend header table
    /// </summary>
    [SerializeField] private int _paddingTopHeader;

    /// <summary>
    /// Table cell size
    /// </summary>
    [SerializeField] private Vector2 _sizeCell;

    /// <summary>
    /// Allignment elements in a vertical layout
    /// </summary>
    [SerializeField] private TextAnchor _childAligmentVertical;

    /// <summary>
    /// Color text in cells
    /// </summary>
    [SerializeField] private Color _colorText;

    /// <summary>
    /// Font in cells
    /// </summary>
    [SerializeField] private Font _font;

    /// <summary>
    /// Need color to background elemen table
    /// </summary>
    [SerializeField] private bool _needColorField;

    /// <summary>
    /// Color event fields
    /// </summary>
    [SerializeField] private Color _colorEven;

    /// <summary>
    /// Color odd fields
    /// </summary>
    [SerializeField] private Color _colorOdd;

    /// <summary>
    /// Need button to cell
    /// </summary>
    [SerializeField] private bool _needBtn;

    /// <summary>
    /// All element column table
    /// </summary>
    public GameObject[] HeaderTable { get; set; }

    /// <summary>
    /// All elements table
    /// </summary>
    public GameObject[,] Table { get; set; }


    /// <summary>
    /// Rebuilds HeaderTable and Table from a table that already sits in the scene: each direct
    /// child is a column and its children are the cells of that column.
    /// </summary>
    private void Awake()
    {
        // With no children both arrays stay null, so a later GenerateTable call is allowed to
        // build a new table.
        if (transform.childCount > 0)
        {
            HeaderTable = new GameObject[transform.childCount];
            // The row count is taken from the first column only, so every column must hold at
            // least as many cells as column 0, or the inner loop writes past the array.
            Table = new GameObject[transform.childCount, transform.GetChild(0).childCount];

            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);

                HeaderTable[i] = child.gameObject;

                for (int j = 0; j < child.childCount; j++)
                {
                    Table[i, j] = child.GetChild(j).gameObject;
                }
            }
        }
    }

    /// <summary>
    /// Generate values row, columns and other params table
    /// </summary>
    public void GenerateTable()
    {
        // Uses the row and column counts set in the inspector.
        GenerateTable(_columns, _rows);
    }

    /// <summary>
    /// Genrate component and set values this value: count row, columns
    /// </summary>
    /// <param name="columns">Count elements in row</param>
    /// <param name="rows">Count rows in table</param>
    public void GenerateTable(int columns, int rows)
    {
        // A table that is already built, or found in Awake, is never rebuilt; call DestroyTable
        // first to clear HeaderTable.
        if (HeaderTable != null)
        {
            return;
        }

        // The counts are stored because AddFuncInBtn loops over _rows and _columns later.
        _rows = rows;
        _columns = columns;

        //Save all element header table
        HeaderTable = new GameObject[columns];

        //Save all element table
        Table = new GameObject[columns, rows];

        GetComponent<HorizontalLayoutGroup>().spacing = _spacingColums;

        for (int i = 0; i < columns; i++)
        {
            GameObject go = new GameObject("Column" + i,
                typeof(Text), typeof(VerticalLayoutGroup), typeof(ContentSizeFitter));
            go.transform.SetParent(transform);
            // A zero cell size falls back to 100 by 30; the same fallback is used for fields and
            // their text.
            go.GetComponent<RectTransform>().sizeDelta = _sizeCell == Vector2.zero ?
                new Vector2(100f, 30f) : _sizeCell;
            go.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;

            var vertical = go.GetComponent<VerticalLayoutGroup>();
            // Row heights come from the cell sizeDelta, while the widths stretch to the column.
            vertical.childControlHeight = false;
            vertical.childControlWidth = true;
            vertical.spacing = _spacingRows;
            vertical.childAlignment = _childAligmentVertical;
            vertical.padding.top = _paddingTopHeader;

            Text text = go.GetComponent<Text>();
            text.font = _font;//set front
            text.color = _colorText;//set color font
            text.alignment = TextAnchor.UpperCenter;//set alignment situation text

            HeaderTable[i] = go;

           
            for (int j = 0; j < rows; j++)
            {
                // The row index decides the even or odd background colour of the field.
                Table[i, j] = CreateField(go.transform, j);
            }
        }

        //bool use button to column
        if (_needBtn)
        {
            for (int i = 0; i < rows; i++)
            {
                // Buttons go only into the cells of the last column, one per row; with zero
                // columns this index is -1 and throws.
                GameObject sec = Table[columns - 1, i];

                var button = new GameObject("btn", typeof(Button), typeof(Image));
                button.transform.SetParent(sec.transform);
                // The button is as wide as the whole table and anchored to the cell's top right
                // corner, so it covers the full row. Its height uses _sizeCell.y directly, so it
                // is 0 when the cell size is left at zero.
                button.GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, _sizeCell.y);
                button.GetComponent<RectTransform>().pivot = Vector2.one;
                button.GetComponent<RectTransform>().anchorMin = Vector2.one;
                button.GetComponent<RectTransform>().anchorMax = Vector2.one;
                button.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

                Button component = button.GetComponent<Button>();
                // Light grey at 20% alpha, so the row text stays visible under the button.
                Color color = new Color(95 / 100f, 95 / 100f, 95 / 100f, 0.2f);
                button.GetComponent<Image>().color = color;
                component.targetGraphic = button.GetComponent<Image>();
                ColorBlock c = component.colors;
                c.highlightedColor = new Color(88/100f, 88/100f, 88/100f,1f);
                component.colors = c;
            }
        }
    }

    /// <summary>
    /// Add element table
    /// </summary>
    /// <param name="parent">Parents element(horizontal group)</param>
    private GameObject CreateField(Transform parent, int id)
    {
        GameObject field;

        // Even rows get _colorEven and odd rows get _colorOdd; row 0 counts as even.
        if (id % 2 == 0)
        {
            field = new GameObject("field " + id, typeof(Image));

            //if need set color to background table
            if (_needColorField)
            {
                field.GetComponent<Image>().color = _colorEven;
            }
        }
        else
        {        
            field = new GameObject("field " + id, typeof(Image));

            //if need set color to background table
            if (_needColorField)
            {
                field.GetComponent<Image>().color = _colorOdd;
            }
        }

        field.GetComponent<RectTransform>().sizeDelta = _sizeCell == Vector2.zero ?
            new Vector2(100f, 30f) : _sizeCell;

        field.transform.SetParent(parent);
        // Puts cells in row order inside the column's vertical layout.
        field.transform.SetAsLastSibling();


        GameObject go = new GameObject("Text", typeof(Text));
        go.transform.SetParent(field.transform);

        Text text = go.GetComponent<Text>();
        text.font = _font;//set front
        text.color = _colorText;//set color font

        go.GetComponent<RectTransform>().sizeDelta = _sizeCell == Vector2.zero ?
          new Vector2(100f, 30f) : _sizeCell;

        return field;
    }

    /// <summary>
    /// The callback gets a 1-based row number: the first row passes 1.
    /// </summary>
    public void AddFuncInBtn(UnityAction<int> callback)
    {
        for (int i = 0; i < _rows; i++)
        {
            // A per-iteration copy, so each lambda captures its own row number and not the final
            // loop value.
            int indx = i+1;

            // Needs a built or scanned table, and throws if Table is null. Rows without a button
            // are skipped.
            Button btnComponent = Table[_columns- 1, i].GetComponentInChildren<Button>();
            if (btnComponent != null)
            {
                btnComponent.onClick.AddListener(() => callback(indx));
            }


        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the children still exist until then. The
    /// arrays are cleared at once, so GenerateTable can run again.
    /// </summary>
    public void DestroyTable()
    {
        foreach (Transform blockRow in transform)
        {
            Destroy(blockRow.gameObject);
            
        }
       
        Table = null;
        HeaderTable = null;

    }
}
