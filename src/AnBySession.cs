/*
 * Shows the analytics sessions that fall in the calendar's date range as a ten-row paged table,
 * newest first, and opens a detail table when a row is clicked. FillTable registers InElement on
 * the row buttons once, then calls CalculateCount to filter, sort and count pages. FillPage writes
 * one page into the grid, either directly or as the page-button callback. FillPage records the
 * shown page in _selectedPage, which InElement needs to map a clicked row back to a record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AnBySession : MonoBehaviour
{
    [SerializeField]
    TableGenerate _table;
    [SerializeField]
    CtrlPageBtnNavigation _ctrlPage;

    [SerializeField]
    GameObject _inElement;
    [SerializeField]
    Text _inElDurationSes;
    [SerializeField]
    Text _inElDephtSes;
    [SerializeField]
    Text _inElAverageTimePage;
    [SerializeField]
    TableGenerate _tableInElement;

    /// <summary>
    /// Records in the date range, newest first. This stays null until the first FillTable, and
    /// FillPage returns early while it is null.
    /// </summary>
    UserAnaliticsData[] _sortedSampleList;

    int _countPages;
    int _selectedPage;

    /// <summary>
    /// FillTable runs on every refresh, so this flag limits the AddFuncInBtn call to the first run.
    /// </summary>
    bool _buttonAdded;

    // заполняем таблицу
    public void FillTable(List<UserAnaliticsData> listAnalitics, CalendarController calendarCtrl)
    {
        if (!_buttonAdded)
        {
            _table.AddFuncInBtn(InElement);
            _buttonAdded = true;
        }
        CalculateCount(listAnalitics, calendarCtrl);
        if (_countPages > 1)
        {
            _ctrlPage.ActivateBtn(_countPages, FillPage);
        }
        else
        {
            FillPage(1);
            _ctrlPage.DisableBtns();
        }
    }

    // чистим данные в текстовых полях грида
    void ClearTable()
    {
        GameObject[,] table = _table.Table;
        // GetUpperBound gives the last index, not the length, so both loops use <=.
        int rows = table.GetUpperBound(0);
        int columns = table.GetUpperBound(1);
        for (int i = table.GetLowerBound(0); i <= rows; i++)
        {
            for (int j = table.GetLowerBound(1); j <= columns; j++)
            {
                table[i, j].GetComponentInChildren<Text>().text = string.Empty;
            }
        }
    }

    // расчитываем кол-во указанных элементов в выборке
    private void CalculateCount(List<UserAnaliticsData> listAnalitics, CalendarController calendarCtrl)
    {
        DateTime start = calendarCtrl.DateRange.FromDate;
        DateTime finish = calendarCtrl.DateRange.ToDate;

        var beginSample = listAnalitics.Where(x => x.DateStart.Date >= start.Date && x.DateStart.Date <= finish.Date);

        if (beginSample == null)
            return;

        if (beginSample.Count() > 10)
        {
            // Ceiling division: 23 records give 23/10 = 2 plus 1 for the remainder 3, so 3 pages;
            // 20 records give exactly 2. Ten or fewer records, including none, give one page.
            _countPages = (beginSample.Count() % 10 > 0 ? beginSample.Count() / 10 + 1 : beginSample.Count() / 10);
        }
        else
        {
            _countPages = 1;
        }

        // Ties on the date are broken by time of day, so within a day later sessions come first.
        var sortedSample = beginSample.OrderByDescending(x => x.DateStart.Date).ThenByDescending(x => x.DateStart.TimeOfDay);
        _sortedSampleList = sortedSample.ToArray();
    }

    // заполняем таблицу для указанной страницы
    void FillPage(int page)
    {
        _selectedPage = page;
        ClearTable();
        int firstIndex = 0;
        if (page > 0)
        {
            // Pages count from 1: page 3 starts at record 20. A page of 0 or less starts at record
            // 0.
            firstIndex = 10 * page - 10;
        }

        for (int u = 0; u < 10; u++)
        {
            if (_sortedSampleList == null)
                return;

            // ElementAtOrDefault returns null past the end of this slice, so rows after the last
            // record stay blank after ClearTable. The grid is indexed [column, row].
            IEnumerable<UserAnaliticsData> show = _sortedSampleList.Skip(firstIndex).Take(10);

            if (show.ElementAtOrDefault(u) != null)
            {
                // Column 0 shows the overall position, so the first row of page 2 shows 11.
                _table.Table[0, u].GetComponentInChildren<Text>().text = (firstIndex + u + 1).ToString();
                _table.Table[1, u].GetComponentInChildren<Text>().text = show.ElementAtOrDefault(u).DateStart.ToString("dd.MM.yyyy H:mm");
                // Seconds are not zero-padded, and hours count as minutes: 1:05:07 shows as "65:7".
                _table.Table[2, u].GetComponentInChildren<Text>().text = ((int)show.ElementAtOrDefault(u).Duration.TotalMinutes).ToString() + ":" + show.ElementAtOrDefault(u).Duration.Seconds.ToString();
                _table.Table[3, u].GetComponentInChildren<Text>().text = show.ElementAtOrDefault(u).PagesAndDuration.Count.ToString();
            }
        }
    }

    // открываем таблицу с подробным описанием сессии
    void InElement(int i)
    {
        // This equals 10*(page-1)+i-1 when i counts rows from 1: on page 2, i=1 gives index 10. A
        // click on a blank row past the last record returns here.
        int currentElement = Mathf.Abs(_selectedPage * 10 - (10 - i) - 1);
        if (_sortedSampleList.Length - 1  < currentElement)
        {
            return;
        }

        _tableInElement.DestroyTable();

        _inElement.SetActive(true);

        // Substring keeps the "hh:mm:ss" part of the TimeSpan's default text and drops the
        // fraction: "01:02:03.5000000" becomes "01:02:03".
        _inElDurationSes.text = _sortedSampleList.ElementAtOrDefault(currentElement).Duration.ToString().Substring(0, 8);
        _inElDephtSes.text = _sortedSampleList.ElementAtOrDefault(currentElement).PagesAndDuration.Count.ToString();
        TimeSpan t = TimeSpan.FromSeconds(_sortedSampleList.ElementAtOrDefault(currentElement).PagesAndDuration.Average(x => x.Value.TotalSeconds));
        _inElAverageTimePage.text = t.ToString().Substring(0, 8);

        var el = _sortedSampleList.ElementAtOrDefault(currentElement);
        int count = el.PagesAndDuration.Count;
        // The table has four columns and one row per page visited in the session.
        _tableInElement.GenerateTable(4, count);

        _tableInElement.HeaderTable[0].GetComponent<Text>().text = "№";
        ((RectTransform)_tableInElement.HeaderTable[0].transform).sizeDelta = new Vector2(50f, 30f);
        _tableInElement.HeaderTable[1].GetComponent<Text>().text = "Страница";
        ((RectTransform)_tableInElement.HeaderTable[1].transform).sizeDelta = new Vector2(182f, 30f);
        _tableInElement.HeaderTable[2].GetComponent<Text>().text = "Длительность";
        ((RectTransform)_tableInElement.HeaderTable[2].transform).sizeDelta = new Vector2(182f, 30f);
        _tableInElement.HeaderTable[3].GetComponent<Text>().text = "Время начала";
        ((RectTransform)_tableInElement.HeaderTable[3].transform).sizeDelta = new Vector2(182f, 30f);

        // Running total of earlier page durations. With a start at 10:00:00 and pages of 30s and
        // 45s, the start column reads 10:00:00 and 10:00:30.
        TimeSpan sumTime = TimeSpan.Zero;
        for (int row = 0; row < count; row++)
        {
            Text number = _tableInElement.Table[0, row].GetComponentInChildren<Text>();
            number.text = (row + 1).ToString();
            number.alignment = TextAnchor.MiddleCenter;

            Text name = _tableInElement.Table[1, row].GetComponentInChildren<Text>();
            name.text = el.PagesAndDuration[row].Key;
            name.alignment = TextAnchor.MiddleCenter;

            Text time = _tableInElement.Table[2, row].GetComponentInChildren<Text>();
            time.text = el.PagesAndDuration[row].Value.ToString().Substring(0, 8);
            time.alignment = TextAnchor.MiddleCenter;

            Text begin = _tableInElement.Table[3, row].GetComponentInChildren<Text>();
            begin.text = (el.DateStart.TimeOfDay + sumTime).ToString().Substring(0, 8);
            // The total is added after the start text is written, so each row shows when its page
            // began, not when it ended.
            sumTime += el.PagesAndDuration[row].Value;
            begin.alignment = TextAnchor.MiddleCenter;
        }
    }
}
