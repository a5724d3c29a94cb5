/*
 * Sets the shared date range picker to preset ranges ending today, which AnSummary reads to choose
 * hourly, daily or monthly charts.
 */
using UI.Dates;
using UnityEngine;
using UnityEngine.UI;

public class CalendarController : MonoBehaviour
{
    [SerializeField] private DatePicker_DateRange _datePickerRange;

    public DatePicker_DateRange DateRange => _datePickerRange;

    /// <summary>
    /// The same start and end give a zero-day span, which is AnSummary's hourly mode.
    /// </summary>
    public void DateToday()
    {
        _datePickerRange.FromDate = System.DateTime.Today;
        _datePickerRange.ToDate = System.DateTime.Today;
    }

    public void DateYesterday()
    {
        _datePickerRange.FromDate = System.DateTime.Today.AddDays(-1);
        _datePickerRange.ToDate = System.DateTime.Today.AddDays(-1);
    }

    /// <summary>
    /// Six days back plus today gives seven daily points.
    /// </summary>
    public void DateWeek()
    {
        _datePickerRange.FromDate = System.DateTime.Today.AddDays(-6);
        _datePickerRange.ToDate = System.DateTime.Today;
    }

    public void DateMonth()
    {
        // Going a month back plus one day keeps the span within the 32 daily points that AnSummary
        // allows.
        _datePickerRange.FromDate = System.DateTime.Today.AddMonths(-1).AddDays(1);
        _datePickerRange.ToDate = System.DateTime.Today;
    }

    public void DateQuarter()
    {
        // Three months back span only 89 days in part of May of a non-leap year, which the tabs refuse: a day more then.
        var from = System.DateTime.Today.AddMonths(-3);
        _datePickerRange.FromDate = System.DateTime.Today.Subtract(from).Days == 89 ? from.AddDays(-1) : from;
        _datePickerRange.ToDate = System.DateTime.Today;
    }

    public void DateYear()
    {
        // AddYears(-1) yields 365 or 366 days, the two spans that AnSummary treats as a year.
        _datePickerRange.FromDate = System.DateTime.Today.AddYears(-1);
        _datePickerRange.ToDate = System.DateTime.Today;
    }
}
