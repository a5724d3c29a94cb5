// Stand-in for the UI.Dates date-range picker asset: keeps the chosen range; no calendar is drawn. Its two
// optional fields stand for picking a day in the calendars: a date typed there (dd.MM.yyyy) sets that end of
// the range and raises OnDateRangeSelected; the fields show the range.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.Dates
{
    public class DatePicker_DateRange : MonoBehaviour
    {
        public InputField FromField, ToField;
        public UnityEvent OnDateRangeSelected = new UnityEvent();
        DateTime from = DateTime.Today, to = DateTime.Today;

        public DateTime FromDate { get => from; set { from = value; if (FromField != null) FromField.text = value.ToString("dd.MM.yyyy"); } }
        public DateTime ToDate { get => to; set { to = value; if (ToField != null) ToField.text = value.ToString("dd.MM.yyyy"); } }

        void Awake()
        {
            FromDate = from;
            ToDate = to;
            if (FromField != null) FromField.onEndEdit.AddListener(s => Pick(s, true));
            if (ToField != null) ToField.onEndEdit.AddListener(s => Pick(s, false));
        }

        void Pick(string text, bool isFrom)
        {
            if (!DateTime.TryParseExact(text, "dd.MM.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)) return;
            if (isFrom) FromDate = date; else ToDate = date;
            OnDateRangeSelected.Invoke();
        }
    }
}
