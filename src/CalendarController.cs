using UI.Dates;
using UnityEngine;
using UnityEngine.UI;

public class CalendarController : MonoBehaviour
{
    [SerializeField] private DatePicker_DateRange _datePickerRange;

    public DatePicker_DateRange DateRange => _datePickerRange;

    public void DateToday()
    {
        _datePickerRange.FromDate = System.DateTime.Today;
        _datePickerRange.ToDate = System.DateTime.Today;
    }

    public void DateYesterday()
    {
        // Subtracting 0.9 days from midnight lands on yesterday at about 02:24, which still counts
        // as yesterday for date-only filtering.
        _datePickerRange.FromDate = System.DateTime.Today.Date.AddDays(-0.9d);
        _datePickerRange.ToDate = System.DateTime.Today.Date.AddDays(-0.9d);
    }

    public void DateWeek()
    {
        _datePickerRange.FromDate = System.DateTime.Today.AddDays(-6);
        _datePickerRange.ToDate = System.DateTime.Today;
    }

    public void DateMonth()
    {
        // One month inclusive of today: on 15 March the range starts on 16 February.
        _datePickerRange.FromDate = System.DateTime.Today.AddMonths(-1).AddDays(1);
        _datePickerRange.ToDate = System.DateTime.Today;
    }

    public void DateQuarter()
    {
        _datePickerRange.FromDate = System.DateTime.Today.AddMonths(-3);
        _datePickerRange.ToDate = System.DateTime.Today;
    }

    public void DateYear()
    {
        _datePickerRange.FromDate = System.DateTime.Today.AddYears(-1);
        _datePickerRange.ToDate = System.DateTime.Today;
    }
}
