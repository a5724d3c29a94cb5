/*
 * Builds and edits a grid of Cell objects that are direct children of this RectTransform, each
 * tagged with a colIndex and a rowIndex, plus UnitedCell children that span the rectangle between
 * two cells. Create, AddColumn, AddRow and the RemoveLast methods change the grid, and several
 * then start Autoresize, which waits one frame and spreads the table area evenly over the cells.
 * Every query scans the children again, so counts come from the highest indices present rather
 * than from stored fields. CellsJson writes cells, merged cells and the InvisibleEdges toggle to a
 * JSONObject. LoadJson rebuilds them, loading plain cells first because merged cells look up their
 * corner cells by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class NTable : MonoBehaviour
{
    public Text inputCols;
    public Text inputRows;

    public EditingPanel editingPanel;
    public NSelection selection;

    public Vector2 minimumCellSize
    {
        get
        {
            return _minimumCellSize;
        }
    }
    /// <summary>
    /// Lower bound used by AddColumn: if any shrunk column would be this narrow or narrower, no
    /// column is added.
    /// </summary>
    private Vector2 _minimumCellSize = new Vector2(15, 15);
    /// <summary>
    /// Reads and writes sizeDelta, whereas GetSize reads rect. The two differ when the
    /// RectTransform's anchors stretch, so the two are not interchangeable.
    /// </summary>
    public Vector2 size
    {
        get
        {
            return GetComponent<RectTransform>().sizeDelta;
        }
        set
        {
            GetComponent<RectTransform>().sizeDelta = value;
        }
    }
    /// <summary>
    /// Raised for exactly one frame at the end of Autoresize, so code that polls CellResize can
    /// react after cells have been resized.
    /// </summary>
    private bool _CellResize;
    public bool CellResize
    {
        get
        {
            return _CellResize;
        }
        set
        {
            if (_CellResize == value)
            {
                return;
            }
            _CellResize = value;
        }
    }
    /// <summary>
    /// Refreshed every frame by Update from the left Shift key only.
    /// </summary>
    private bool _ShiftPressed;
    public bool ShiftPressed
    {
        get
        {
            return _ShiftPressed;
        }
        set
        {
            if(_ShiftPressed == value)
            {
                return;
            }
            _ShiftPressed = value;
        }
    }
    /// <summary>
    /// Returns the highest colIndex among the Cell children, not a count: 0 means one column and -1
    /// means no cells. Each read scans all children.
    /// </summary>
    public int cols
    {
        get
        {
            return (int)GetCounts().x;
        }
    }

    /// <summary>
    /// Like cols, this is the highest rowIndex, or -1 when the table holds no Cell.
    /// </summary>
    public int rows
    {
        get
        {
            return (int)GetCounts().y;
        }
    }

    public GameObject cellPrefab;
    public GameObject unitedCellPrefab;

    public Texture2D verticalDragCursor;
    public Texture2D horizontalDragCursor;

    private Sprite defaultCellSprite;
    public Sprite sprite
    {
        get
        {
            return defaultCellSprite;
        }
        set
        {
            defaultCellSprite = value;
        }
    }

    void Awake()
    {
        // Gives the table a default one-pixel-bordered sprite before any Start or Update runs.
        sprite = NSelection.GetBorderedSprite(1, 1);
    }

    void Update()
    {
        // Only the left Shift key counts; right Shift leaves ShiftPressed false.
        if(Input.GetKey(KeyCode.LeftShift))
        {
            ShiftPressed = true;
            return;
        }
        ShiftPressed = false;        
    }
    // Удаление всех ячеек
    public void Clear()
    {
        // Destroys both plain and merged cells. Children that have neither component are left in
        // place.
        for(int i = 0;i<transform.childCount;i++)
        {
            if (transform.GetChild(i).GetComponent<Cell>() != null)
            {
                transform.GetChild(i).GetComponent<Cell>().Kill();
            }
            if(transform.GetChild(i).GetComponent<UnitedCell>() != null)
            {
                transform.GetChild(i).GetComponent<UnitedCell>().Kill();
            }
        }
    }

    public void CreateFromInputFields()
    {
        // Empty text only logs and returns. Non-numeric text reaches int.Parse, which throws a
        // FormatException.
        if (string.IsNullOrEmpty(inputCols.text) || string.IsNullOrEmpty(inputRows.text))
        {
            Debug.Log("Wrong input values!");
            return;
        }

        int _cols = int.Parse(inputCols.text);
        int _rows = int.Parse(inputRows.text);

        // Normalises the input so that at least one row and one column are always created: 0
        // becomes 1 and a negative value becomes its absolute value, so "-3" gives 3.
        if (_cols == 0)
        {
            _cols = 1;
        }
        if (_rows == 0)
        {
            _rows = 1;
        }
        if (_cols < 0)
        {
            _cols *= -1;
        }
        if (_rows < 0)
        {
            _rows *= -1;
        }
        Create(_cols, _rows);
    }

    // Создание ячеек
    public void Create(int _cols, int _rows)
    {
        // Removes everything first, so Create always rebuilds the grid from scratch rather than
        // extending it.
        Clear();
        // These widths and heights are only provisional. Autoresize runs a frame later and
        // replaces them with an even split of the table's width and height.
        float width = GetSize().x / _cols;
        float height = (cellPrefab.transform as RectTransform).sizeDelta.y;

        for (int i = 0; i < _cols; i++)
        {
            for (int j = 0; j < _rows; j++)
            {
                GameObject newCell = Instantiate(cellPrefab);
                newCell.transform.SetParent(gameObject.transform);
                (newCell.GetComponent<RectTransform>()).localScale = new Vector3(1, 1, 1);
                Cell cell = newCell.GetComponent<Cell>();
                cell.size = new Vector2(width, height);
                // Columns grow to the right and rows grow downward, so row j sits at y = -height *
                // j. With a 30-high prefab, row 2 starts at y = -60.
                cell.position = new Vector2(width * i, height * -j);
                cell.rowIndex = j;
                cell.colIndex = i;
            }
        }
        StartCoroutine(Autoresize());
    }

    /* Корутина для отображение ячеек в корректной форме после добавления ячеек
    */
    private IEnumerator Autoresize()
    {
        // Waits until the end of the frame so that newly created cells are counted and layout has
        // settled before sizes are computed.
        yield return new WaitForEndOfFrame();

        int children = transform.childCount;
        List<Cell> cells = new List<Cell>();

        // Определяем размер таблицы
        Vector2 tableSize = GetSize();

        // Получаем параметры col и rowCount
        int colCount = this.cols + 1;
        int rowCount = this.rows + 1;

        // Вычислим width и height для каждой ячейки
        float width = tableSize.x / colCount;
        // Example: a 300 x 90 table with 3 columns and 3 rows gives every cell 100 x 30. Each cell
        // is then snapped left and up with SnapToLeft and SnapToUp.
        float height = tableSize.y / rowCount;

        for (int i = 0; i < children; i++)
        {
            // Применение размеров к каждой ячейке
            if (transform.GetChild(i).GetComponent<Cell>() != null)
            {
                Cell cell = transform.GetChild(i).GetComponent<Cell>();
                cell.size = new Vector2(width, height);
                cell.SnapToLeft();
                cell.SnapToUp();
            }
        }
        CellResize = true;
        yield return new WaitForEndOfFrame();
        CellResize = false;
    }


    // Добавление колонки
    public void AddColumn()
    {
        // colCount is the current number of columns: 0 for an empty table, which falls through to
        // Create(1, 1).
        int colCount = this.cols + 1;

        if (colCount == 1)
        {
            // With a single column, each of its cells is halved in width, and a twin of the same
            // size is placed directly to its right at colIndex + 1. The table width is unchanged.
            List<Cell> cells = GetCellsFromColumn(this.cols);
            foreach (Cell cell in cells)
            {
                cell.size = new Vector2(cell.size.x / 2, cell.size.y);
                GameObject newCell = Instantiate(cellPrefab);
                newCell.transform.SetParent(gameObject.transform);
                (newCell.GetComponent<RectTransform>()).localScale = new Vector3(1, 1, 1);
                Cell cCell = newCell.GetComponent<Cell>();
                cCell.size = new Vector2(cell.size.x, cell.size.y);
                cCell.position = new Vector2(cell.position.x + cell.size.x, cell.position.y);
                cCell.rowIndex = cell.rowIndex;
                cCell.colIndex = cell.colIndex + 1;
            }

        }
        else if (colCount > 1)
        {
            // Widths are read from row 0, whose list follows child order, and are assumed to give
            // the width of every column.
            List<Cell> firstRow = GetCellsFromRow(0);
            float[] xSizes = new float[colCount];
            float totalLength = 0;

            for (int i = 0; i < colCount; i++)
            {
                xSizes[i] = firstRow[i].size.x;
                totalLength += firstRow[i].size.x;
            }

            // Теперь вычислим новые длины столбцов для всей таблицы
            float[] newSizes = new float[colCount];
            float sum = 0f;
            for (int i = 0; i < colCount; i++)
            {
                // Each column keeps colCount/(colCount+1) of its width, which frees exactly one
                // new column's share. Example: three 100-wide columns become 75 each, sum = 225,
                // totalLength = 300, and the new column gets 300 - 225 = 75.
                float newLength = xSizes[i] - xSizes[i] / (colCount + 1);
                // Checked before any cell is touched, so a failure leaves the table unchanged.
                if (newLength <= minimumCellSize.x)
                {
                    Debug.LogWarning("Невозможно уместить дополнительный столбец!");
                    return;
                }
                newSizes[i] = newLength;
                sum += newSizes[i];
            }

            // Далее мы присваиваем новые значения длин ячеек
            for (int i = 0; i < colCount; i++)
            {
                List<Cell> cells = GetCellsFromColumn(i);
                foreach (Cell cell in cells)
                {
                    cell.size = new Vector2(newSizes[i], cell.size.y);
                    // Shrinking happens before the new column is built, because the new cells are
                    // placed from the last column's already-updated position and width.
                    cell.SnapToLeft();
                }
            }

            // Создадим столбец, с размерами соответствующими настоящему этапу
            List<Cell> lastColCells = GetCellsFromColumn(this.cols);

            // Проходимся по каждой ячейке в столбице и создаем ее копию в новой колонке
            foreach (Cell lastColCell in lastColCells)
            {
                GameObject newCell = Instantiate(cellPrefab);
                newCell.transform.SetParent(gameObject.transform);
                (newCell.GetComponent<RectTransform>()).localScale = new Vector3(1, 1, 1);
                Cell cCell = newCell.GetComponent<Cell>();
                // The new column takes the leftover width, so the table's total width stays the
                // same.
                cCell.size = new Vector2(totalLength - sum, lastColCell.size.y);
                cCell.position = new Vector2(lastColCell.position.x + lastColCell.size.x, lastColCell.position.y);
                cCell.rowIndex = lastColCell.rowIndex;
                cCell.colIndex = lastColCell.colIndex + 1;
            }
        }
        // В таблице нет ячеек, создаем одну
        else
        {
            Create(1, 1);
        }
    }

    // Добавление строки
    public void AddRow()
    {
        int rowCount = this.rows + 1;

        if (rowCount == 1)
        {
            // With a single row, each cell is halved in height and a twin is placed directly below
            // it. The table height is unchanged.
            List<Cell> cells = GetCellsFromRow(this.rows);
            foreach (Cell cell in cells)
            {
                cell.size = new Vector2(cell.size.x, cell.size.y / 2);
                GameObject newCell = Instantiate(cellPrefab);
                newCell.transform.SetParent(gameObject.transform);
                (newCell.GetComponent<RectTransform>()).localScale = new Vector3(1, 1, 1);

                Cell cCell = newCell.GetComponent<Cell>();
                cCell.size = new Vector2(cell.size.x, cell.size.y);
                cCell.position = new Vector2(cell.position.x, cell.position.y - cell.size.y);
                cCell.rowIndex = cell.rowIndex + 1;
                cCell.colIndex = cell.colIndex;
            }
        }
        else if (rowCount > 1)
        {
            // Создадим строку с соответствующими размерами ячеек
            List<Cell> cells = GetCellsFromRow(this.rows);
            // Unlike the single-row case, the new row uses the prefab height and grows the table
            // downward instead of splitting existing rows.
            float height = (cellPrefab.transform as RectTransform).sizeDelta.y;

            foreach (Cell cell in cells)
            {
                GameObject newCell = Instantiate(cellPrefab);
                newCell.transform.SetParent(gameObject.transform);
                (newCell.GetComponent<RectTransform>()).localScale = new Vector3(1, 1, 1);
                Cell cCell = newCell.GetComponent<Cell>();
                cCell.size = new Vector2(cell.size.x, height);
                cCell.position = new Vector2(cell.position.x, cell.position.y - cell.size.y);
                cCell.rowIndex = cell.rowIndex + 1;
                cCell.colIndex = cell.colIndex;
            }
            // Tells the enclosing UIContainer to shift the elements below this table down by the
            // added height, then fits the table's size to its cells. The method needs a
            // UIContainer in a parent and a UIElement on this object.
            GetComponentInParent<UIContainer>().MoveBelow(GetComponent<UIElement>(), height);
            size = GetSizeFromContent();
        }
        // В таблице нет ячеек, создаем одну
        else
        {
            Create(1, 1);
        }
    }

    // Удаление последней колонки
    public void RemoveLastCol()
    {
        // Если в таблице есть хоть одна колонка
        if (cols > -1)
        {
            // Получим все ячейки последнего столбца
            List<Cell> lastColCells = GetCellsFromColumn(this.cols);
            // Для каждой ячейки откорректируем ширину предшествующей ячейки
            foreach (Cell cell in lastColCells)
            {
                // Before each last-column cell is removed, its width is handed to the cell on its
                // left. Column 0 has no left neighbour, so it is simply removed.
                if (cell.colIndex > 0)
                {
                    Cell prevCell = GetCell(cell.colIndex - 1, cell.rowIndex);
                    prevCell.size = new Vector2(prevCell.size.x + cell.size.x, prevCell.size.y);
                }
                cell.Kill();
            }
            // Autoresize then evens out all widths a frame later, so the widened neighbours matter
            // only until it runs.
            StartCoroutine(Autoresize());
        }
    }

    // Удаление последней строки
    public void RemoveLastRow()
    {
        if (rows > -1)
        {
            // Получим последнюю строку
            List<Cell> lastRowCells = GetCellsFromRow(this.rows);
            // Для каждой ячейки откорректируем высоту предшествующей ячейки
            foreach (Cell cell in lastRowCells)
            {
                // Before each cell is removed, its height is added to the cell above it. Row 0
                // cells are just removed.
                if (cell.rowIndex > 0)
                {
                    Cell prevCell = GetCell(cell.colIndex, cell.rowIndex - 1);
                    prevCell.size = new Vector2(prevCell.size.x, prevCell.size.y + cell.size.y);
                }
                cell.Kill();
            }
            StartCoroutine(Autoresize());
        }
    }

    /// <summary>
    /// Creates a UnitedCell spanning the two given cells and returns it. It only records the two
    /// corner cells; it changes no indices on the cells themselves.
    /// </summary>
    public UnitedCell CreateMergedCell(Cell startCell, Cell endCell)
    {
        GameObject newCell = Instantiate(unitedCellPrefab);
        newCell.transform.SetParent(gameObject.transform);
        (newCell.GetComponent<RectTransform>()).localScale = new Vector3(1, 1, 1);
        UnitedCell cell = newCell.GetComponent<UnitedCell>();
        cell.originalCell = startCell;
        cell.lastCell = endCell;
        return cell;

    }

    public void MergeCells()
    {
        // Merging needs both ends of the selection. The new merged cell is stored on the selection
        // so that Divide can later remove it.
        if (selection.firstCell != null && selection.lastCell != null)
        {
            UnitedCell cell = CreateMergedCell(selection.firstCell, selection.lastCell);
            selection.unitedCell = cell;  
        }
    }

    public void Divide()
    {
        // Removes only the merged cell. The cells underneath keep their indices.
        if(selection.unitedCell != null)
        {
            selection.unitedCell.Kill();
        }
    }

    // Метод, возвращающий размер таблицы
    public Vector2 GetSize()
    {
        // Uses the laid-out rect, so the result reflects anchors and stretching, not just
        // sizeDelta.
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        return new Vector2(rectTransform.rect.width, rectTransform.rect.height);
    }

    // Метод, возвращающий весь столбец в виде списка ячеек
    public List<Cell> GetCellsFromColumn(int colIndex)
    {
        // Linear scan over all children, in child order rather than row order. Returns an empty
        // list when no cell matches.
        int children = transform.childCount;
        List<Cell> cells = new List<Cell>();

        for (int i = 0; i < children; i++)
        {
            if (transform.GetChild(i).GetComponent<Cell>() != null)
            {
                Cell cell = transform.GetChild(i).GetComponent<Cell>();
                if (cell.colIndex == colIndex)
                {
                    cells.Add(cell);
                }
            }
        }
        return cells;
    }
    // Метод, возвращающий всю строку в виде списка ячеек
    public List<Cell> GetCellsFromRow(int rowIndex)
    {
        // Same scan as GetCellsFromColumn, filtering on rowIndex. The list keeps child order.
        int children = transform.childCount;
        List<Cell> cells = new List<Cell>();

        for (int i = 0; i < children; i++)
        {
            if (transform.GetChild(i).GetComponent<Cell>() != null)
            {
                Cell cell = transform.GetChild(i).GetComponent<Cell>();
                if (cell.rowIndex == rowIndex)
                {
                    cells.Add(cell);
                }
            }
        }
        return cells;
    }

    // Возвращает ячейку таблицы с заданными row - col
    public Cell GetCell(int colIndex, int rowIndex)
    {
        // Returns the first child matching both indices, or null when no cell has that position.
        int children = transform.childCount;
        for (int i = 0; i < children; i++)
        {
            if (transform.GetChild(i).GetComponent<Cell>() != null)
            {
                Cell cell = transform.GetChild(i).GetComponent<Cell>();
                if (cell.rowIndex == rowIndex && cell.colIndex == colIndex)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    // Метод, возвращающий кол-во строк и колонок ячеек внутри таблице
    public Vector2 GetCounts()
    {
        // Starts at -1 so that a table without Cell children reports -1 for both. UnitedCell
        // children are ignored.
        int colCount = -1;
        int rowCount = -1;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<Cell>() != null)
            {
                Cell cell = transform.GetChild(i).GetComponent<Cell>();
                if (cell.colIndex > colCount)
                {
                    colCount = cell.colIndex;
                }
                if (cell.rowIndex > rowCount)
                {
                    rowCount = cell.rowIndex;
                }
            }
        }
        return new Vector2(colCount, rowCount);
    }

    /// <summary>
    /// Returns the size of the rectangle spanned by two cells. first and last are treated as its
    /// top-left and bottom-right corners.
    /// </summary>
    public static Vector2 GetSizeFromStartEndCells(Cell first, Cell last)
    {
        Vector2 size = new Vector2();

        // Если обе ячейки пусты, вернем пустое значение
        if (first == null && last == null)
        {
            return size;
        }

        // Если одна из ячеек пуста, вернем размер ячейки
        if (first != null && last == null)
        {
            return first.size;
        }

        // Если обе ячейки выбраны, получим их размер
        if (first != null && last != null)
        {
            Vector2 posFirst = first.position;
            Vector2 posLast = last.position;

            // Positions are top-left corners and y grows negative downward. Example: first at (0,
            // 0) and last at (200, -60) with size 100 x 30 give x = 200 + 100 = 300 and y = (-60 -
            // 30) - 0 = -90, so the size is (300, 90).
            float resultX = (posLast.x - posFirst.x) + last.size.x;
            float resultY = (posLast.y - last.size.y) - posFirst.y;
            size = new Vector2(resultX, resultY * -1);
        }
        return size;
    }


    /*
     * ВСЕ ЧТО НИЖЕ ОТНОСИТСЯ К ВЫГРУЗКА - ЗАГРУЗКЕ ТАБЛИЦЫ В/ИЗ ФАЙЛ(-А)
    */

    public JSONObject CellsJson()
    {
        JSONObject baseObject = new JSONObject(JSONObject.Type.OBJECT);
        JSONObject cells = new JSONObject(JSONObject.Type.ARRAY);
        JSONObject unicells = new JSONObject(JSONObject.Type.ARRAY);

        baseObject.AddField("cells", cells);
        baseObject.AddField("unicells", unicells);

        // The toggle state is always written, even for a table with no cells.
        baseObject.AddField("InvisibleEdges", editingPanel.InvisibleEdges.isOn);

        // Cells are exported only when at least one Cell exists. Otherwise the arrays stay empty.
        if (cols > -1 && rows > -1)
        {
            // Проходимся по каждой ячейке таблице
            for (int i = 0; i < transform.childCount; i++)
            {
                Cell cell = transform.GetChild(i).GetComponent<Cell>();
                UnitedCell unicell = transform.GetChild(i).GetComponent<UnitedCell>();


                JSONObject controlParams = new JSONObject(JSONObject.Type.OBJECT);
                Dictionary<string, string> langs = null;

                if(cell != null || unicell!=null)
                {
                    // Also finds CellInputField on inactive children. The "Русский" entry is added
                    // to the component's own dictionary when missing, so exporting changes it, and
                    // the later langs["Русский"] lookups cannot fail.
                    langs = transform.GetChild(i).GetComponentInChildren<CellInputField>(true).langs;
                    if (!langs.ContainsKey("Русский"))
                    {
                        langs["Русский"] = string.Empty;
                    }
                    foreach (KeyValuePair<string, string> record in langs)
                    {
                        controlParams.AddField(record.Key, StringUtils.inUtfSequence(record.Value));
                    }
                }

                if (cell != null)
                {
                    JSONObject valueControlField = new JSONObject(JSONObject.Type.OBJECT);

                    valueControlField.AddField("colIndex", cell.colIndex);
                    valueControlField.AddField("rowIndex", cell.rowIndex);

                    valueControlField.AddField("sizeX", cell.size.x);
                    valueControlField.AddField("sizeY", cell.size.y);

                    valueControlField.AddField("posX", cell.position.x);
                    valueControlField.AddField("posY", cell.position.y);


                    Color color = cell.BackgroundPanel.color;
                    // Only RGB is written, so alpha is lost. On load, pure white is turned back
                    // into transparent.
                    valueControlField.AddField("BackgroundColor", "#" + ColorUtility.ToHtmlStringRGB(color));




                    Text cellText = cell.inputField.textComponent;
                    valueControlField.AddField("size", cellText.fontSize);
                    valueControlField.AddField("color", "#" + ColorUtility.ToHtmlStringRGB(cellText.color));
                    valueControlField.AddField("font", cellText.font.name);
                    valueControlField.AddField("align", cellText.alignment.ToString());

                    // nameof makes the keys the literal strings "langs" and "cellValue", which
                    // LoadCellsJson and LoadUniCellsJson read back.
                    valueControlField.AddField(nameof(langs), controlParams);
                    valueControlField.AddField(nameof(cell.cellValue),
                        StringUtils.inUtfSequence(langs["Русский"]));

                    cells.Add(valueControlField);
                }
                else if (unicell !=null)
                {
                    JSONObject valueControlField = new JSONObject(JSONObject.Type.OBJECT);

                    // Первая ячейка
                    valueControlField.AddField("colIndex1", unicell.originalCell.colIndex);
                    valueControlField.AddField("rowIndex1", unicell.originalCell.rowIndex);
                    // Вторая ячейка
                    valueControlField.AddField("colIndex2", unicell.lastCell.colIndex);
                    valueControlField.AddField("rowIndex2", unicell.lastCell.rowIndex);


                    Color color = unicell.BackgroundPanel.color;
                    valueControlField.AddField("BackgroundColor", "#" + ColorUtility.ToHtmlStringRGB(color));

                    Text cellText = unicell.inputField.textComponent;
                    valueControlField.AddField("size", cellText.fontSize);
                    valueControlField.AddField("color", "#" + ColorUtility.ToHtmlStringRGB(cellText.color));
                    valueControlField.AddField("font", cellText.font.name);
                    valueControlField.AddField("align", cellText.alignment.ToString());

                    valueControlField.AddField(nameof(langs), controlParams);
                    valueControlField.AddField(nameof(unicell.cellValue),
                        StringUtils.inUtfSequence(langs["Русский"]));

                    unicells.Add(valueControlField);
                }
            }
        }

        return baseObject;
    }

    public void LoadJson(JSONObject json)
    {
        // Plain cells must load before merged ones, because LoadUniCellsJson finds corner cells
        // with GetCell. Existing cells are not cleared first, so loaded cells are added to
        // whatever is already present.
        LoadCellsJson(json.GetField("cells"));
        LoadUniCellsJson(json.GetField("unicells"));
        // Older JSON without InvisibleEdges leaves the toggle as it is.
        if(json.HasField("InvisibleEdges"))
            editingPanel.InvisibleEdges.isOn = json.GetField("InvisibleEdges").b;
    }

    public void LoadCellsJson(JSONObject json)
    {
        foreach (JSONObject data in json.list) // Проходимся по каждой ячейке 
        {
            GameObject newCell = Instantiate(cellPrefab);
            newCell.transform.SetParent(gameObject.transform);
            (newCell.GetComponent<RectTransform>()).localScale = new Vector3(1, 1, 1);

            Cell cCell = newCell.GetComponent<Cell>();
            cCell.size = new Vector2(data.GetField("sizeX").f, data["sizeY"].f);
            cCell.position = new Vector2(data.GetField("posX").f, data.GetField("posY").f);
            cCell.rowIndex = (int)data.GetField("rowIndex").i;
            cCell.colIndex = (int)data.GetField("colIndex").i;

            // Optional fields are checked before use. A missing size, color, font or align keeps
            // the prefab's value.
            if (data.GetField("BackgroundColor"))
            {
                string htmlString = data.GetField("BackgroundColor").str;
                Color col = new Color();
                if (!htmlString.StartsWith("#"))
                {
                    htmlString = "#" + htmlString;
                }
                ColorUtility.TryParseHtmlString(htmlString, out col);
                Image BackPan = cCell.BackgroundPanel;
                // White is treated as "no background" by making it fully transparent.
                if (col.r == 1 && col.b == 1 && col.g == 1)
                {
                    col.a = 0;
                }
                BackPan.color = col;
               
            }


            Text vCellText = cCell.inputField.textComponent;

            if (data.GetField("size"))
                vCellText.fontSize = (int)data.GetField("size").i;
            if (data.GetField("color"))
            {
                var htmlString = data.GetField("color").str;
                Color col = new Color();
                if (!htmlString.StartsWith("#"))
                {
                    htmlString = "#" + htmlString;
                }
                ColorUtility.TryParseHtmlString(htmlString, out col);
                vCellText.color = col;
            }
            if (data.GetField("font"))
            {
                var fontname = data.GetField("font").str;
                // Fonts are matched by name against the text toolbar's font list. An unknown name
                // keeps the current font.
                foreach (Font obfont in
                    EditContent.instance.textEditToolbar
                    .GetComponent<TextEditToolbar>().fonts)
                {
                    if (obfont.name == fontname)
                    {
                        vCellText.font = obfont;
                        break;
                    }
                }
            }
            if (data.GetField("align"))
            {
                var alignment = data.GetField("align").str;
                if (!string.IsNullOrEmpty(alignment))
                    vCellText.alignment = (TextAnchor)System.Enum.Parse((TextAnchor.MiddleLeft).GetType(), alignment);
            }

            var cellData = data.GetField("langs");
            var cellDataField = cCell.GetComponentInChildren<CellInputField>();
            // Newer data holds a per-language "langs" object whose keys and values are unescaped.
            // Otherwise the single "cellValue" is stored under the input field's current language.
            if (cellData != null)
            {
                foreach (var item in cellData.keys)
                {
                    cellDataField.langs[System.Text.RegularExpressions.Regex.Unescape(item)] =
                        System.Text.RegularExpressions.Regex.Unescape(cellData.GetField(item).str);
                }
            }
            else
            {
                cellDataField.langs[cellDataField.currentLang] =
                    System.Text.RegularExpressions.Regex.Unescape(data.GetField("cellValue").str);
            }
            // The displayed value is whichever language the input field currently uses.
            cCell.cellValue = System.Text.RegularExpressions.Regex.Unescape(cellDataField.langs[cellDataField.currentLang]);
        }
    }

    public void LoadUniCellsJson(JSONObject json)
    {
        foreach (JSONObject data in json.list) // Проходимся по каждой ячейке объединения
        {
            Cell startCell = GetCell((int)data.GetField("colIndex1").i, (int)data.GetField("rowIndex1").i);
            Cell lastCell = GetCell((int)data.GetField("colIndex2").i, (int)data.GetField("rowIndex2").i);

            // Entries whose corner cells are not found by index are skipped.
            if (startCell != null && lastCell != null)
            {
                GameObject newCell = Instantiate(unitedCellPrefab);
                newCell.transform.SetParent(gameObject.transform);
                (newCell.GetComponent<RectTransform>()).localScale = new Vector3(1, 1, 1);
                UnitedCell cCell = newCell.GetComponent<UnitedCell>();
                cCell.originalCell = startCell;
                cCell.lastCell = lastCell;

                if (data.GetField("BackgroundColor"))
                {
                    string htmlString = data.GetField("BackgroundColor").str;
                    Color col = new Color();
                    if (!htmlString.StartsWith("#"))
                    {
                        htmlString = "#" + htmlString;
                    }
                    ColorUtility.TryParseHtmlString(htmlString, out col);
                    Image BackPan = cCell.BackgroundPanel;
                    if (col.r == 1 && col.b == 1 && col.g == 1)
                    {
                        col.a = 0;
                    }
                    BackPan.color = col;
                }

                Text vCellText = cCell.inputField.textComponent;
                if (data.GetField("size"))
                    vCellText.fontSize = (int)data.GetField("size").i;
                if (data.GetField("color"))
                {
                    var htmlString = data.GetField("color").str;
                    Color col = new Color();
                    if (!htmlString.StartsWith("#"))
                    {
                        htmlString = "#" + htmlString;
                    }
                    ColorUtility.TryParseHtmlString(htmlString, out col);
                    vCellText.color = col;
                }
                if (data.GetField("font"))
                {
                    var fontname = data.GetField("font").str;
                    foreach (Font obfont in
                        EditContent.instance.textEditToolbar
                        .GetComponent<TextEditToolbar>().fonts)
                    {
                        if (obfont.name == fontname)
                        {
                            vCellText.font = obfont;
                            break;
                        }
                    }
                }
                if (data.GetField("align"))
                {
                    var alignment = data.GetField("align").str;
                    if (!string.IsNullOrEmpty(alignment))
                        vCellText.alignment = (TextAnchor)System.Enum.Parse((TextAnchor.MiddleLeft).GetType(), alignment);
                }

                var cellData = data.GetField("langs");
                var cellDataField = cCell.GetComponentInChildren<CellInputField>();
                if (cellData != null)
                {
                    foreach (var item in cellData.keys)
                    {
                        cellDataField.langs[System.Text.RegularExpressions.Regex.Unescape(item)] =
                            System.Text.RegularExpressions.Regex.Unescape(cellData.GetField(item).str);
                    }
                }
                else
                {
                    cellDataField.langs[cellDataField.currentLang] =
                        System.Text.RegularExpressions.Regex.Unescape(data.GetField("cellValue").str);
                }
                cCell.cellValue = System.Text.RegularExpressions.Regex.Unescape(cellDataField.langs[cellDataField.currentLang]);

                // Hides the Image of every cell inside the merged rectangle, from startCell to
                // lastCell inclusive, so only the merged cell is drawn there. If a start index
                // exceeds the matching last index, nothing is hidden.
                for (int i = startCell.rowIndex; i <= lastCell.rowIndex; i++)
                {
                    for (int j = startCell.colIndex; j <= lastCell.colIndex; j++)
                    {
                        GetCell(j, i).GetComponent<Image>().enabled = false;
                    }
                }
            }
        }
    }

    public void Load()
    {
        LoadCells();
        // Merged cells are loaded one frame after plain cells, by way of the coroutine.
        StartCoroutine(LoadUniCellsCoroutine());
    }

    private IEnumerator LoadUniCellsCoroutine()
    {
        yield return new WaitForEndOfFrame();
        LoadUniCells();
    }

    // Загрузка ячеек
    private void LoadCells()
    {
        // The relative path resolves against the process's working directory. The table is cleared
        // only when the file exists.
        if (File.Exists("cells.json"))
        {
            Clear();
            string json = File.ReadAllText("cells.json");
        }
    }

    private void LoadUniCells()
    {
        if (File.Exists("uni_cells.json"))
        {
            string json = File.ReadAllText("uni_cells.json");
        }
    }
    /// <summary>
    /// Returns the existing cells in the rectangle between the two cells, column by column and top
    /// to bottom within each column. Positions with no cell are skipped, and an empty list results
    /// if a start index exceeds an end index.
    /// </summary>
    public List<Cell> GetCellsFromFirstLastCells(Cell startCell, Cell endCell)
    {
        List<Cell> cells = new List<Cell>();

        for (int i = startCell.colIndex; i <= endCell.colIndex; i++)
        {
            for (int j = startCell.rowIndex; j <= endCell.rowIndex; j++)
            {
                Cell cell = GetCell(i, j);
                if (cell != null)
                {
                    cells.Add(cell);
                }
            }
        }
        return cells;
    }

    public void ShowPanel(bool isOn)
    {
        editingPanel.gameObject.SetActive(isOn);
        // The panel is bound to this table only while shown. Hiding clears the reference.
        editingPanel.table = (isOn) ? this : null;
        if (isOn)
        {
            // Shows counts, so one is added to the highest indices: an empty table shows 0.
            editingPanel.colsInputField.text = (this.cols + 1).ToString();
            editingPanel.rowsInputField.text = (this.rows + 1).ToString();
        }
    }


    public Vector2 GetSizeFromContent()
    {
        // Uses the cells at (0, 0) and (cols, rows) as corners. If (0, 0) is missing, the result
        // is zero even when cells exist.
        Cell first = GetCell(0, 0);
        Cell last = GetCell(cols, rows);

        return GetSizeFromStartEndCells(first, last);
    }


    /// <summary>
    /// Returns cells strictly to the right of col, in child order. Passing -1 returns every Cell.
    /// </summary>
    public List<Cell> GetAllExceptLeftCols(int col)
    {
        List<Cell> cells = new List<Cell>();
        int children = transform.childCount;

        for(int i = 0;i<children;i++)
        {
            Cell cell = transform.GetChild(i).GetComponent<Cell>();
            if(cell!=null)
            {
                if(cell.colIndex>col)
                {
                    cells.Add(cell);
                }
            }
        }

        return cells;
    }

    /// <summary>
    /// Returns cells strictly below row, in child order.
    /// </summary>
    public List<Cell> GetAllExceptUpperRows(int row)
    {
        List<Cell> cells = new List<Cell>();
        int children = transform.childCount;

        for (int i = 0; i < children; i++)
        {
            Cell cell = transform.GetChild(i).GetComponent<Cell>();
            if (cell != null)
            {
                if(cell.rowIndex>row)
                {
                    cells.Add(cell);
                }
            }
        }

        return cells;
    }
}
