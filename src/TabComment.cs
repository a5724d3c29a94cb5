/*
 * Shows a paged table of feedback entries and lets the user open one entry and accept or decline
 * it. LoadComment fetches the JSON once, AddComments parses it into _table, and RenderFields
 * creates the cell objects for the first ten rows under each column that Awake found. Sorting,
 * Filtr and paging never create cells: Sorting clears the existing slots and refills them from
 * _table through FillingField. A click on a row's status cell opens the detail view through
 * FillingFieldInComment. From there SendStatus reads the id back from that view, and ChangeStatus
 * updates the row and redraws the current page.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using System.Linq;

public class TabComment : MonoBehaviour
{
    /// <summary>
    /// Member names are matched against GameObject names by Enum.Parse in Awake and
    /// FillingFieldInComment, so renaming a member means renaming the matching scene object too.
    /// Phone, email and category are not list columns; they only pick a format in FormatTextField
    /// or a detail field.
    /// </summary>
    public enum FieldType
    {
        id,
        name,
        date,
        comment,
        rating,
        phone,
        email,
        status,
        category,
        contact
    }

    [SerializeField] private GameObject _lightField;
    [SerializeField] private GameObject _darkField;
    /// <summary>
    /// Prefab for one key/value line in the detail view; FillingFieldInComment writes the key into
    /// its child 0 and the value into its child 1, both holding a Text.
    /// </summary>
    [SerializeField] private GameObject _commentKeyValRati;
    [SerializeField] private Transform _parentField;
    [SerializeField] private GameObject _inComment;
    /// <summary>
    /// Children are named after FieldType members; child 0 must show the id as "№" plus the number,
    /// because SendStatus strips the first character to get the id back.
    /// </summary>
    [SerializeField] private Transform _fieldsInComment;
    [SerializeField] private Transform _commentParentInComment;
    /// <summary>
    /// Badge with an Image and a Text; it is shown in place of the first child of its own parent
    /// whenever the entry is accepted or declined, and hidden otherwise.
    /// </summary>
    [SerializeField] private Transform _statusInComment;
    [SerializeField] private Transform _parentPagesControll;
    [SerializeField] private Color _colorAcceptStat;
    [SerializeField] private Color _colorDeclineStat;
    [SerializeField] private Color _colorLightField;
    [SerializeField] private Color _colorDarkField;
    private int _curretPage = 1;
    private int _countPage = 1;
    /// <summary>
    /// Status filter used by Sorting: 1 keeps moderate rows, 2 accepted, 3 declined; 0 or any other
    /// value shows every row.
    /// </summary>
    private int _numDropStat = 0;
    private bool _sortByDesc = true;
    /// <summary>
    /// Column type paired with the container that holds that column's cells, in the child order of
    /// _parentField; FillingFieldInComment assumes entry 0 is the id column.
    /// </summary>
    private List<KeyValuePair<FieldType, Transform>> _fields;
    /// <summary>
    /// Raised in ChangeStatus when an entry is accepted; other code reads and resets it through
    /// NeedCalc.
    /// </summary>
    private bool _needCalc;
    private FeedCommentTable _table;
    public int NumDropStat { get { return _numDropStat; } set { _numDropStat = value; } }
    public FeedCommentTable Table { get { return _table; } }
    public int CurretPage { get { return _curretPage; } set { _curretPage = value; } }
    public Transform ParentPagesControll { get { return _parentPagesControll; } }
    public bool SortByDesc { get { return _sortByDesc; } }
    public int CountPage { get { return _countPage; } }
    public bool NeedCalc { get { return _needCalc; } set { _needCalc = value; } }

    private void Awake()
    {
        _fields = new List<KeyValuePair<FieldType, Transform>>();
        // Each child name must parse to a FieldType or Enum.Parse throws. A column's cells live
        // under the child's first child. Names that parse but have no case here (phone, email,
        // category) are skipped, so they get no column.
        foreach (Transform curretParrent in _parentField)
        {
            switch ((FieldType)Enum.Parse(typeof(FieldType), curretParrent.name))
            {
                case FieldType.id: _fields.Add(new KeyValuePair<FieldType, Transform>(FieldType.id, curretParrent.GetChild(0))); break;
                case FieldType.name: _fields.Add(new KeyValuePair<FieldType, Transform>(FieldType.name, curretParrent.GetChild(0))); break;
                case FieldType.date: _fields.Add(new KeyValuePair<FieldType, Transform>(FieldType.date, curretParrent.GetChild(0))); break;
                case FieldType.comment: _fields.Add(new KeyValuePair<FieldType, Transform>(FieldType.comment, curretParrent.GetChild(0))); break;
                case FieldType.rating: _fields.Add(new KeyValuePair<FieldType, Transform>(FieldType.rating, curretParrent.GetChild(0))); break;
                case FieldType.contact: _fields.Add(new KeyValuePair<FieldType, Transform>(FieldType.contact, curretParrent.GetChild(0))); break;
                case FieldType.status: _fields.Add(new KeyValuePair<FieldType, Transform>(FieldType.status, curretParrent.GetChild(0))); break;
            }
        }
    }

    public void SendStatus(bool accept)
    {
        // The id text looks like "№42"; dropping the first character leaves "42", which
        // ChangeStatus later parses with int.Parse.
        string idText = _fieldsInComment.GetChild(0).GetComponentInChildren<Text>().text;

        if (!string.IsNullOrEmpty(idText))
        {
            idText = idText.Substring(1, idText.Length - 1);
        }

        // ChangeStatus runs as the callback, receiving the accept flag and the id string.
        DataTransfer.SendFeedbackStatus(MediaControlManager.Instance.Key, idText, accept, ChangeStatus);
    }

    /// <summary>
    /// Finds the row by id and writes the new status into _table, then updates the detail badge and
    /// redraws the list page. An id with no row returns before any UI change. SingleOrDefault
    /// throws if two rows share the id, and int.Parse throws if sId is not a number.
    /// </summary>
    private void ChangeStatus(bool accept, string sId)
    {
        if (accept)
        {
            int id = int.Parse(sId);
            Row row = _table.Rows.SingleOrDefault(t => t.id == id);
            if (row != null)
            {
                row.status = StatusComment.accept.ToString();
            }
            else
            {
                return;
            }

            // Hides the first child under the badge's parent and shows the badge in its place, the
            // same swap that FillingFieldInComment makes for an already decided entry.
            _statusInComment.parent.GetChild(0).gameObject.SetActive(false);
            _statusInComment.gameObject.SetActive(true);
            _statusInComment.GetComponent<Image>().color = _colorAcceptStat;
            _statusInComment.GetComponentInChildren<Text>().text = "Одобрено";
            // Only this accept branch raises NeedCalc; the decline branch leaves it as it is.
            _needCalc = true;
        }
        else
        {
            int id = int.Parse(sId);
            Row row = _table.Rows.SingleOrDefault(t => t.id == id);
            if (row != null)
            {
                row.status = StatusComment.decline.ToString();
            }
            else
            {
                return;
            }
            _statusInComment.parent.GetChild(0).gameObject.SetActive(false);
            _statusInComment.gameObject.SetActive(true);
            _statusInComment.GetComponent<Image>().color = _colorDeclineStat;
            _statusInComment.GetComponentInChildren<Text>().text = "Отклонено";
        }

        // Redraws the list with the current order and page so the changed status cell gets its new
        // text and colour.
        Sorting(_sortByDesc, _curretPage);
    }
    public void LoadComment()
    {
        // Data is fetched once: a table with at least one row makes later calls do nothing, while
        // a missing or empty table triggers a new request.
        if (_table != null && _table.Rows.Count > 0)
        {
            return;
        }

        DataTransfer.LoadFeedbackData(MediaControlManager.Instance.Key, AddComments);
    }
    private void AddComments(string data)
    {
        // An empty or null response shows the error panel and leaves _table unchanged, so
        // LoadComment will request again on its next call.
        if (string.IsNullOrEmpty(data))
        {
            MediaControlManager.Instance.panelError.Show("Ошибка загрузки отзывов.");
            return;
        }

        // RenderFields must come after the table is filled, because it builds the cells that
        // Sorting later only refills.
        _table = FeedCommentTable.FillFromJsonArray(data);

        RenderFields();
    }
    
    /// <summary>
    /// Creates one cell per column for each of the first ten rows, newest id first, and puts a
    /// click button over each status cell. The page controls appear only when there are more than
    /// ten rows. With 23 rows, ten rows of cells are made and CountPages gives 3 pages.
    /// </summary>
    private void RenderFields()
    {
        GameObject field;
        IOrderedEnumerable<Row> sortedRows = _table.Rows.OrderByDescending(t => t.id);
        GameObject tmpForNav = null;

        for (int i = 0; i < (sortedRows.Count() > 10 ? 10 : sortedRows.Count()); i++)
        {
            foreach (KeyValuePair<FieldType, Transform> kvp in _fields)
            {
                switch (kvp.Key)
                {
                    case FieldType.id:
                        field = CreateField(kvp.Value, sortedRows.ElementAtOrDefault(i).id);
                        field.GetComponentInChildren<Text>().text = sortedRows.ElementAtOrDefault(i).id.ToString();
                        break;
                    case FieldType.name:
                        field = CreateField(kvp.Value, sortedRows.ElementAtOrDefault(i).id);
                        field.GetComponentInChildren<Text>().text = FormatTextField(sortedRows.ElementAtOrDefault(i).name, kvp.Key, true);
                        break;
                    case FieldType.date:
                        field = CreateField(kvp.Value, sortedRows.ElementAtOrDefault(i).id);
                        field.GetComponentInChildren<Text>().text = FormatTextField(sortedRows.ElementAtOrDefault(i).datetime, kvp.Key, true);
                        break;
                    case FieldType.comment:
                        field = CreateField(kvp.Value, sortedRows.ElementAtOrDefault(i).id);
                        field.GetComponentInChildren<Text>().text = FormatTextField(sortedRows.ElementAtOrDefault(i).comment.FirstOrDefault().Value, kvp.Key, true);
                        break;
                    case FieldType.rating:
                        field = CreateField(kvp.Value, sortedRows.ElementAtOrDefault(i).id);
                        field.GetComponentInChildren<Text>().text = FormatTextField(sortedRows.ElementAtOrDefault(i).rating.FirstOrDefault().Value.ToString(), kvp.Key, true);
                        break;
                    case FieldType.contact:
                        field = CreateField(kvp.Value, sortedRows.ElementAtOrDefault(i).id);
                        if (string.IsNullOrEmpty(sortedRows.ElementAtOrDefault(i).phone))
                        {
                            field.GetComponentInChildren<Text>().text = FormatTextField(sortedRows.ElementAtOrDefault(i).email, FieldType.email, true);
                        }
                        else
                        {
                            field.GetComponentInChildren<Text>().text = FormatTextField(sortedRows.ElementAtOrDefault(i).phone, FieldType.phone, true);
                        }
                        break;
                    case FieldType.status:
                        field = CreateField(kvp.Value, sortedRows.ElementAtOrDefault(i).id);

                        if (sortedRows.ElementAtOrDefault(i).status == StatusComment.accept.ToString())
                        {
                            field.GetComponent<Image>().color = _colorAcceptStat;
                        }
                        else if (sortedRows.ElementAtOrDefault(i).status == StatusComment.decline.ToString())
                        {
                            field.GetComponent<Image>().color = _colorDeclineStat;
                        }

                        field.GetComponentInChildren<Text>().text = FormatTextField(sortedRows.ElementAtOrDefault(i).status, kvp.Key, true);

                        // Copies the loop index so each click handler keeps its own row number;
                        // capturing i directly would give every handler the value i has after the
                        // loop ends.
                        int numFeed = i;
                        // The first button is built from scratch and styled. Each later one is
                        // cloned from the previous one and moved under the current status cell, so
                        // all buttons share that styling.
                        if (!tmpForNav)
                        {
                            tmpForNav = new GameObject("button", typeof(Button), typeof(Image));
                            tmpForNav.transform.SetParent(field.transform);
                            // With pivot and anchors at (1,1), the 880-unit-wide button hangs from
                            // the cell's top-right corner and stretches leftward across the row,
                            // at the cell's height.
                            tmpForNav.GetComponent<RectTransform>().sizeDelta = new Vector2(880, field.transform.GetComponent<RectTransform>().sizeDelta.y);
                            tmpForNav.GetComponent<RectTransform>().pivot = Vector2.one;
                            tmpForNav.GetComponent<RectTransform>().anchorMin = Vector2.one;
                            tmpForNav.GetComponent<RectTransform>().anchorMax = Vector2.one;

                            Button tmpButton = tmpForNav.GetComponent<Button>();
                            Color currentColor = new Color(0.95f, 0.95f, 0.95f, 0.2f);
                            tmpForNav.GetComponent<Image>().color = currentColor;
                            tmpButton.targetGraphic = tmpForNav.GetComponent<Image>();
                            ColorBlock colors = tmpButton.colors;
                            colors.highlightedColor = new Color(0.88f, 0.88f, 0.88f, 1f);
                            tmpButton.colors = colors;
                        }
                        else
                        {
                            GameObject g = Instantiate(tmpForNav);
                            g.name = "button";
                            g.transform.SetParent(field.transform);
                            tmpForNav = g;
                        }

                        tmpForNav.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                        // A clone copies the listeners of the button it was made from, so they are
                        // removed before this row's own handler is added.
                        tmpForNav.GetComponent<Button>().onClick.RemoveAllListeners();
                        tmpForNav.GetComponent<Button>().onClick.AddListener(delegate
                        {
                            // Passes the slot index, not the row id. FillingFieldInComment reads
                            // the id from the id cell in that slot, so after a re-sort the click
                            // opens whatever row the slot now shows.
                            FillingFieldInComment(numFeed);
                        });

                        break;
                }
            }
        }

        if (sortedRows.Count() > 10)
        {
            _countPage = CountPages(sortedRows.Count());
            EnablePagesControll(_countPage);
        }
    }
    /// <summary>
    /// Picks the light prefab for an even id and the dark one for an odd id, then puts the new cell
    /// last under its column so cells stack in creation order.
    /// </summary>
    private GameObject CreateField(Transform parent, int id)
    {
        GameObject field;
        if (id % 2 == 0)
        {
            field = Instantiate(_lightField);
        }
        else
        {
            field = Instantiate(_darkField);
        }

        field.transform.SetParent(parent);
        field.transform.SetAsLastSibling();

        return field;
    }
    /// <summary>
    /// Clearing blanks the text but keeps the cells. Status backgrounds go back to alternating
    /// light and dark by child index, because the accept and decline colours would otherwise stick
    /// to a reused slot. The cells' texts are found also while the detail view hides the list.
    /// </summary>
    private void ClearFields()
    {
        foreach (KeyValuePair<FieldType, Transform> curretKVP in _fields)
        {
            for (int i = 0; i < curretKVP.Value.childCount; i++)
            {
                if (curretKVP.Key == FieldType.status)
                {
                    if (i % 2 == 0)
                    {
                        curretKVP.Value.GetChild(i).GetComponent<Image>().color = _colorLightField;
                    }
                    else
                    {
                        curretKVP.Value.GetChild(i).GetComponent<Image>().color = _colorDarkField;
                    }
                }

                curretKVP.Value.GetChild(i).GetComponentInChildren<Text>(true).text = string.Empty;
            }
        }
    }
    /// <summary>
    /// Keeps the current sort order and changes only the page.
    /// </summary>
    public void Sorting(int curretPage)
    {
        Sorting(_sortByDesc, curretPage);
    }
    /// <summary>
    /// Keeps the current page and changes only the sort order.
    /// </summary>
    public void Sorting(bool sortByDesc)
    {
        Sorting(sortByDesc, _curretPage);
    }
    /// <summary>
    /// Stores the page and order, blanks all existing cells, then fills slots 0 to 9 from the
    /// selected page. FillingField addresses cells by child index, so the slots must already exist
    /// from RenderFields. Page 3 gives numElement 20: rows 21 to 30 of the filtered, ordered list
    /// are shown, or fewer on a short last page.
    /// </summary>
    public void Sorting(bool sortByDesc, int curretPage)
    {
        if (_table == null) { return; }

        if (_table.Rows.Count == 0) { return; }

        _curretPage = curretPage;
        _sortByDesc = sortByDesc;

        ClearFields();

        IEnumerable<Row> pageRows;
        int numElement = (curretPage * 10) - 10;
        pageRows = (sortByDesc ? _table.Rows.OrderByDescending(t => t.id).Skip(numElement).Take(10) : _table.Rows.OrderBy(t => t.id).Skip(numElement).Take(10));
        // The unfiltered query above is replaced when a status filter is set; nothing runs until
        // the loop below enumerates pageRows.
        if (_numDropStat == 1)
        {
            pageRows = (sortByDesc ? _table.Rows.Where(t => t.status == StatusComment.moderate.ToString()).OrderByDescending(t => t.id).Skip(numElement).Take(10) : _table.Rows.Where(t => t.status == StatusComment.moderate.ToString()).OrderBy(t => t.id).Skip(numElement).Take(10));
        }
        else if (_numDropStat == 2)
        {
            pageRows = (sortByDesc ? _table.Rows.Where(t => t.status == StatusComment.accept.ToString()).OrderByDescending(t => t.id).Skip(numElement).Take(10) : _table.Rows.Where(t => t.status == StatusComment.accept.ToString()).OrderBy(t => t.id).Skip(numElement).Take(10));
        }
        else if (_numDropStat == 3)
        {
            pageRows = (sortByDesc ? _table.Rows.Where(t => t.status == StatusComment.decline.ToString()).OrderByDescending(t => t.id).Skip(numElement).Take(10) : _table.Rows.Where(t => t.status == StatusComment.decline.ToString()).OrderBy(t => t.id).Skip(numElement).Take(10));
        }

        foreach (KeyValuePair<FieldType, Transform> currentField in _fields)
        {
            // pageRows is a deferred query, so Count and ElementAtOrDefault run the ordering again
            // on each call.
            for (int i = 0; i < pageRows.Count(); i++)
            {
                FillingField(i, pageRows.ElementAtOrDefault(i).id, currentField);
            }
        }
    }
    /// <summary>
    /// Writes one cell: childId picks the slot in the column and dictId picks the row in _table.
    /// Each value is found by a fresh SingleOrDefault lookup. The contact column shows the phone,
    /// or the email when the phone is empty.
    /// </summary>
    private void FillingField(int childId, int dictId, KeyValuePair<FieldType, Transform> kvp)
    {
        Transform targetField = kvp.Value.GetChild(childId);
        string dictValue = string.Empty;

        switch (kvp.Key)
        {
            case FieldType.name: dictValue = _table.Rows.SingleOrDefault(t => t.id == dictId).name; break;
            case FieldType.date: dictValue = _table.Rows.SingleOrDefault(t => t.id == dictId).datetime; break;
            case FieldType.comment: dictValue = _table.Rows.SingleOrDefault(t => t.id == dictId).comment.FirstOrDefault().Value; break;
            case FieldType.rating: dictValue = _table.Rows.SingleOrDefault(t => t.id == dictId).rating.FirstOrDefault().Value.ToString(); break;
            case FieldType.status: dictValue = _table.Rows.SingleOrDefault(t => t.id == dictId).status; break;
            // Category has no source value here, so it stays empty and FormatTextField turns it
            // into "Не указано".
            case FieldType.category: break;
        }

        if (kvp.Key == FieldType.id)
        {
            targetField.GetComponentInChildren<Text>(true).text = dictId.ToString();
        }
        else if (kvp.Key == FieldType.contact)
        {
            if (string.IsNullOrEmpty(_table.Rows.SingleOrDefault(t => t.id == dictId).phone))
            {
                targetField.GetComponentInChildren<Text>(true).text = FormatTextField(_table.Rows.SingleOrDefault(t => t.id == dictId).email, FieldType.email, true);
            }
            else
            {
                targetField.GetComponentInChildren<Text>(true).text = FormatTextField(_table.Rows.SingleOrDefault(t => t.id == dictId).phone, FieldType.phone, true);
            }
        }
        else
        {
            targetField.GetComponentInChildren<Text>(true).text = FormatTextField(dictValue, kvp.Key, true);

            // Only accepted and declined rows get a status colour; any other status keeps the
            // light or dark colour ClearFields has just reset.
            if (kvp.Key == FieldType.status)
            {
                if (dictValue == StatusComment.accept.ToString())
                {
                    targetField.GetComponent<Image>().color = _colorAcceptStat;
                }
                else if (dictValue == StatusComment.decline.ToString())
                {
                    targetField.GetComponent<Image>().color = _colorDeclineStat;
                }
            }
        }
    }

    /// <summary>
    /// Recounts pages for the chosen status filter and rebuilds the page buttons.
    /// EnablePagesControll resets the page to 1 before Sorting runs, so a filter change always
    /// lands on page 1 when the page controls are assigned.
    /// </summary>
    public void Filtr()
    {
        if (_table == null) { return; }

        if (_table.Rows.Count == 0) { return; }

        if (_numDropStat == 0)
        {
            _countPage = CountPages(_table.Rows.Count);
        }
        else
        {
            // Casts the filter number to StatusComment and compares its name with each row's
            // status, while Sorting matches the numbers 1 to 3 to fixed statuses.
            _countPage = CountPages(_table.Rows.Where(t => t.status == ((StatusComment)_numDropStat).ToString()).Count());
        }
        EnablePagesControll(_countPage);
        Sorting(_sortByDesc, _curretPage);
    }
    /// <summary>
    /// Turns a raw value into display text. Empty text mostly becomes "Не указано", and with
    /// shorting true long text is cut. For example, a 30-character name becomes its first 25
    /// characters plus "...". Dates are cut to their first 10 characters without "...", so a
    /// 19-character timestamp keeps its first 10.
    /// </summary>
    private string FormatTextField(string txt, FieldType type, bool shorting)
    {
        string result = string.Empty;

        switch (type)
        {
            case FieldType.name:
                result = string.IsNullOrEmpty(txt) ? "Не указано" : txt;

                if (shorting)
                {
                    result = result.Substring(0, (result.Length > 25 ? 25 : result.Length)) + (result.Length > 25 ? "..." : "");
                }

                break;

            case FieldType.date:
                result = string.IsNullOrEmpty(txt) ? "Не указано" : txt;

                if (shorting)
                {
                    result = result.Substring(0, (result.Length > 10 ? 10 : result.Length));
                }

                break;

            case FieldType.comment:
                result = string.IsNullOrEmpty(txt) ? "Не указано" : txt;

                if (shorting)
                {
                    result = result.Substring(0, (result.Length > 25 ? 25 : result.Length)) + (result.Length > 25 ? "..." : "");
                }

                break;

            case FieldType.rating:
                // Rating text is passed through unchanged, with no placeholder and no cutting.
                result = txt;
                break;

            case FieldType.phone:
                if (string.IsNullOrEmpty(txt))
                {
                    result = "Не указано";
                }
                else
                {
                    // long.Parse throws on spaces, brackets or other non-digit characters. The
                    // custom format fills digits from the right, so 12345678901 becomes "+1 (234)
                    // 567-89-01".
                    result = long.Parse(txt).ToString("+# (###) ###-##-##");
                }
                break;

            case FieldType.email:
                result = string.IsNullOrEmpty(txt) ? "Не указано" : txt;

                if (shorting)
                {
                    result = result.Substring(0, (result.Length > 25 ? 25 : result.Length)) + (result.Length > 25 ? "..." : "");
                }

                break;

            case FieldType.status:
                // A status text that does not name a StatusComment member, or null, leaves 0 and
                // shows "Ошибка".
                StatusComment sc;
                Enum.TryParse(txt, out sc);
                result = sc == StatusComment.decline ? "Отклонен" : sc == StatusComment.moderate ? "В рассмотрении" : sc == StatusComment.accept ? "Одобрен" : "Ошибка";
                break;

            case FieldType.category:

                result = string.IsNullOrEmpty(txt) ? "Не указано" : txt;

                if (shorting)
                {
                    result = result.Substring(0, (result.Length > 25 ? 25 : result.Length)) + (result.Length > 25 ? "..." : "");
                }

                break;

        }

        return result;
    }

    /// <summary>
    /// Opens the detail view for the list slot numField: it removes old key/value lines, hides the
    /// list and fills the detail fields by their names. It sets the status badge, then adds one
    /// key/value line per comment entry and per rating entry.
    /// </summary>
    private void FillingFieldInComment(int numField)
    {
        foreach (Transform curretChild in _commentParentInComment)
        {
            // Destroy takes effect at the end of the frame, so the old lines are still children
            // while this method runs.
            Destroy(curretChild.gameObject);
        }

        int id = -1;
        // The row is identified by reading the id text back from the id column at the same child
        // index, not from the data. This relies on the id column being the first entry of _fields,
        // which follows the child order under _parentField. An empty row has no id and opens
        // nothing: the list stays as it is.
        if (!int.TryParse(_fields[0].Value.GetChild(numField).GetComponentInChildren<Text>().text, out id)) { return; }

        // The detail panel is optional; the list is hidden either way.
        if (_inComment)
        {
            _inComment.SetActive(true);
        }
        _parentField.parent.gameObject.SetActive(false);

        foreach (Transform detailField in _fieldsInComment)
        {
            // Every detail child name must parse to a FieldType or Enum.Parse throws.
            FieldType typeField = (FieldType)Enum.Parse(typeof(FieldType), detailField.gameObject.name);

            // The contact child is a heading: it is skipped, and the fields after it are filled.
            if (typeField == FieldType.contact)
            {
                continue;
            }
            string dictValue = string.Empty;

            switch (typeField)
            {
                case FieldType.name: dictValue = _table.Rows.SingleOrDefault(t => t.id == id).name; break;
                case FieldType.date: dictValue = _table.Rows.SingleOrDefault(t => t.id == id).datetime; break;
                case FieldType.email: dictValue = _table.Rows.SingleOrDefault(t => t.id == id).email; break;
                case FieldType.phone: dictValue = _table.Rows.SingleOrDefault(t => t.id == id).phone; break;
            }

            if (typeField == FieldType.id)
            {
                detailField.GetComponentInChildren<Text>().text = "№" + id;
            }
            else if (typeField == FieldType.email)
            {
                // Email goes into an InputField untruncated, while other detail texts are cut by
                // FormatTextField.
                detailField.GetComponent<InputField>().text = FormatTextField(dictValue, typeField, false);
            }
            else
            {
                detailField.GetComponentInChildren<Text>().text = FormatTextField(dictValue, typeField, true);
            }
        }

        string statusComment = _table.Rows.SingleOrDefault(t => t.id == id).status;
        if (statusComment == StatusComment.accept.ToString())
        {
            _statusInComment.parent.GetChild(0).gameObject.SetActive(false);
            _statusInComment.gameObject.SetActive(true);

            _statusInComment.GetComponent<Image>().color = _colorAcceptStat;
            _statusInComment.GetComponentInChildren<Text>().text = "Одобрено";
        }
        else if (statusComment == StatusComment.decline.ToString())
        {
            _statusInComment.parent.GetChild(0).gameObject.SetActive(false);
            _statusInComment.gameObject.SetActive(true);

            _statusInComment.GetComponent<Image>().color = _colorDeclineStat;
            _statusInComment.GetComponentInChildren<Text>().text = "Отклонено";
        }
        else
        {
            // An undecided status shows the first sibling again and hides the badge, undoing the
            // swap left by a previously opened entry.
            _statusInComment.parent.GetChild(0).gameObject.SetActive(true);
            _statusInComment.gameObject.SetActive(false);
        }

        foreach (KeyValuePair<string, string> kvp in _table.Rows.SingleOrDefault(t => t.id == id).comment)
        {
            GameObject field = Instantiate(_commentKeyValRati);
            field.transform.SetParent(_commentParentInComment);

            field.transform.GetChild(0).GetComponent<Text>().text = FormatTextField(kvp.Key, FieldType.comment, false);
            field.transform.GetChild(1).GetComponent<Text>().text = FormatTextField(kvp.Value, FieldType.comment, false);
        }

        foreach (KeyValuePair<string, int> kvp in _table.Rows.SingleOrDefault(t => t.id == id).rating)
        {
            GameObject field = Instantiate(_commentKeyValRati);
            field.transform.SetParent(_commentParentInComment);

            field.transform.GetChild(0).GetComponent<Text>().text = FormatTextField(kvp.Key, FieldType.rating, false);
            field.transform.GetChild(1).GetComponent<Text>().text = FormatTextField(kvp.Value.ToString(), FieldType.rating, false);
        }

        StartCoroutine(WaitForEndOfFrame(() =>
        {
            // Setting spacing marks the layout group dirty, so the newly added lines are laid out
            // again. The value alternates between 15 and 14 so each opening makes a real change.
            _commentParentInComment.GetComponent<VerticalLayoutGroup>().spacing = (_commentParentInComment.GetComponent<VerticalLayoutGroup>().spacing == 15 ? (15 - 1) : 15);
        }));
    }
    /// <summary>
    /// Runs the callback once, after the current frame has finished rendering.
    /// </summary>
    private IEnumerator WaitForEndOfFrame(Action callback)
    {
        yield return new WaitForEndOfFrame();
        callback();
    }

    /// <summary>
    /// Does nothing without page controls. Otherwise it makes sure they are active, resets the
    /// current page to 1 and builds the buttons, with Sorting as the handler for page changes. The
    /// object needs a CtrlPageBtnNavigation component.
    /// </summary>
    private void EnablePagesControll(int countPages)
    {
        if (_parentPagesControll == null) { return; }

        if (!_parentPagesControll.gameObject.activeInHierarchy)
        {
            _parentPagesControll.gameObject.SetActive(true);
        }
        _curretPage = 1;
        _parentPagesControll.GetComponent<CtrlPageBtnNavigation>().ActivateBtn(countPages, Sorting);
    }
    /// <summary>
    /// Rounds up to whole pages of ten: 0 gives 0, 20 gives 2, 23 gives 3.
    /// </summary>
    public int CountPages(int elements)
    {
        int result = elements / 10;
        if (elements % 10 != 0)
        {
            result++;
        }
        return result;
    }
}
