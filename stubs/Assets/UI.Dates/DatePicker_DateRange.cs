// Stand-in for the UI.Dates date-range picker asset: keeps the chosen range; no calendar is drawn.
using System;
using UnityEngine;

namespace UI.Dates
{
    public class DatePicker_DateRange : MonoBehaviour
    {
        public DateTime FromDate = DateTime.Today;
        public DateTime ToDate = DateTime.Today;
    }
}
