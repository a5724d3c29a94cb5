/*
 * Builds three session charts and two page-ranking panels for an analytics screen from a list of
 * user sessions. FillCharts keeps the calendar controller and runs CalculateChart once per metric:
 * session count, average duration and depth. It then ranks pages with InfoPanel. CalculateChart
 * filters sessions to the selected date range and picks hourly, daily or monthly buckets from the
 * span length. It adds one point per non-empty bucket and hands the points to FillChart. InfoPanel
 * counts views and exits per page, and FillPanel writes them as rows under two parents, reusing
 * rows by name.
 */
using System.Collections.Generic;
using System.Linq;
using ToucanSystems;
using UI.Dates;
using UnityEngine;
using UnityEngine.UI;

public class AnSummary : MonoBehaviour
{
    [SerializeField] private SmartChart _countSession;
    [SerializeField] private SmartChart _averageDurotation;
    [SerializeField] private SmartChart _depth;
    /// <summary>
    /// FillPanel copies the first child of each of these parents as its row template.
    /// </summary>
    [SerializeField] private Transform _parentInfoView;
    [SerializeField] private Transform _parentInfoExit;
    /// <summary>
    /// Set once by FillCharts; CalculateChart reads the range bounds from it.
    /// </summary>
    CalendarController _calendarCtrl;

    public void FillCharts(List<UserAnaliticsData> listAnaliticsData, List<string> pages, CalendarController calendarCtrl)
    {
        // Unity's bool conversion also treats a destroyed controller as missing. Once kept, the
        // first controller supplies the chart ranges, while the info panel filter below reads the
        // argument.
        if (!_calendarCtrl)
        {
            _calendarCtrl = calendarCtrl;

        }
        
        CalculateChart(listAnaliticsData, TypeChart.CountSession);
        CalculateChart(listAnaliticsData, TypeChart.Average);
        CalculateChart(listAnaliticsData, TypeChart.Depth);
        #region info panel
        // This is the same inclusive filter as in CalculateChart. It compares dates only, so any
        // time of day on the end date counts.
        System.DateTime start = calendarCtrl.DateRange.FromDate;
        System.DateTime finish = calendarCtrl.DateRange.ToDate;
        var sample = listAnaliticsData.Where(x => x.DateStart.Date >= start.Date && x.DateStart.Date <= finish.Date);

        InfoPanel(pages, sample);
        #endregion
    }

    /// <summary>
    /// Walks bucket indices i from 1 and matches sessions by hour, month or day, depending on the
    /// span encoded in length; length is also passed on as the x range.
    /// </summary>
    void CalculateChart(List<UserAnaliticsData> listdata, TypeChart type)
    {
        System.DateTime start = _calendarCtrl.DateRange.FromDate;
        System.DateTime finish = _calendarCtrl.DateRange.ToDate;
        float length;
        var data = new List<Vector2>();
        float maxY = 0;
        

        var sample = listdata.Where(x => x.DateStart.Date>= start.Date 
                                          && x.DateStart.Date <= finish.Date);

        

        // Whole days between the bounds select the bucket scheme. The .4 values mark the hourly,
        // quarterly and yearly cases. A daily span becomes days + 1 and so stays an integer from 1
        // to 32, which keeps it apart from them. FillChart later rounds 24.4, 3.4 and 12.4 down to
        // 24, 3 and 12 x slots. Example: a week range six days apart gives length 7.
        length = finish.Subtract(start).Days;
        if (length == 0)
        {
            length = 24.4f;
        }
        else if (length == 91 || length == 92 || length == 90)
        {
            length = 3.4f;
        }
        else if (length == 365 || length == 366)
        {
            length = 12.4f;
        }
        else
        {
            length++;
        }

        // Daily spans longer than 32 points (33 to 89, 93 to 364, or over 366 days apart) stop
        // here with an error, leaving the chart as it was.
        if (length > 32)
        {
            MediaControlManager.Instance.panelError.Show("Выберите промежуток не более месяца.");
            return;
        }

        // With a fractional length the loop bound lets i reach the next integer, and the break
        // below stops it there. For 24.4, i runs 1 to 24; for 3.4, 1 to 3; for 12.4, 1 to 12. An
        // integer length such as 7 runs 1 to 7 with no break.
        for (int i = 1; i < length+1; i++)
        {
            int sessionCount;
            if (i> length)
            {
                break;
            }
            sessionCount = 0;
            if (length == 24.4f)
            {
                // Hourly mode: point i takes sessions whose start hour equals the hour of start
                // plus i hours, so with a midnight start i = 24 collects hour 0.
                sessionCount = sample.Where(x => x.DateStart.Hour == start.AddHours(i).Hour).Count();
                // Empty buckets get no point. Skipping them also keeps Average from running on an
                // empty sequence, which throws.
                if (sessionCount == 0)
                {
                    continue;
                }
                switch (type)
                {
                    case TypeChart.CountSession:
                        data.Add(new Vector2(i, sessionCount));
                        if (sessionCount > maxY)
                        {
                            maxY = sessionCount;
                        }
                        break;
                    case TypeChart.Average:
                        var averageSecond = sample.Where(x => x.DateStart.Hour == start.AddHours(i).Hour).Average(x => x.Duration.TotalSeconds);
                        // AverageMinutes returns the point value and passes back the larger of it
                        // and the current maxY.
                        data.Add(new Vector2(i, AverageMinutes(averageSecond, maxY, out maxY)));
                        break;
                    case TypeChart.Depth:
                        var depth = sample.Where(x => x.DateStart.Hour == start.AddHours(i).Hour).Average(x => x.PagesAndDuration.Count);
                        // Depth is the mean number of PagesAndDuration entries per session,
                        // rounded to two decimals for display; maxY keeps the unrounded mean.
                        data.Add(new Vector2(i, (float)System.Math.Round(depth, 2)));
                        if (depth > maxY)
                        {
                            maxY = (float)depth;
                        }
                        break;
                }
                continue;
            }
            if (length == 3.4f || length == 12.4f)
            {
                // Monthly mode compares month numbers only: point i gathers sessions whose start
                // month equals the month i months after start, e.g. points 1 to 3 for a quarter.
                sessionCount = sample.Where(x => x.DateStart.Month == start.AddMonths(i).Month).Count();
                if (sessionCount == 0)
                {
                    continue;
                }
                switch (type)
                {
                    case TypeChart.CountSession:
                        data.Add(new Vector2(i, sessionCount));
                        if (sessionCount > maxY)
                        {
                            maxY = sessionCount;
                        }
                        break;
                    case TypeChart.Average:
                        var averageSecond = sample.Where(x => x.DateStart.Month == start.AddMonths(i).Month).Average(x => x.Duration.TotalSeconds);
                        data.Add(new Vector2(i, AverageMinutes(averageSecond, maxY, out maxY)));
                        break;
                    case TypeChart.Depth:
                        var depth = sample.Where(x => x.DateStart.Month == start.AddMonths(i).Month).Average(x => x.PagesAndDuration.Count);
                        data.Add(new Vector2(i, (float)System.Math.Round(depth, 2)));
                        if (depth > maxY)
                        {
                            maxY = (float)depth;
                        }
                        break;
                }
                continue;
            }

            // Daily mode: point i is day i - 1 counted from start, so point 1 is the start date
            // itself.
            sessionCount = sample.Where(x => x.DateStart.Date == start.AddDays(i-1).Date).Count();
            if (sessionCount == 0)
            {
                continue;
            }
            switch (type)
            {
                case TypeChart.CountSession:
                    data.Add(new Vector2(i, sessionCount));
                    if (sessionCount > maxY)
                    {
                        maxY = sessionCount;
                    }
                    break;
                case TypeChart.Average:
                    var averageSecond = sample.Where(x => x.DateStart.Date == start.AddDays(i-1).Date).Average(x => x.Duration.TotalSeconds);
                    data.Add(new Vector2(i, AverageMinutes(averageSecond, maxY, out maxY)));
                    break;
                case TypeChart.Depth:
                    var depth = sample.Where(x => x.DateStart.Date == start.AddDays(i-1).Date).Average(x => x.PagesAndDuration.Count);
                    data.Add(new Vector2(i, (float)System.Math.Round(depth, 2)));
                    if (depth > maxY)
                    {
                        maxY = (float)depth;
                    }
                    break;
            }
        }
        // Each metric goes to its own chart, and SetMaxY adds headroom above the tallest point.
        switch (type)
        {
            case TypeChart.CountSession:
                FillChart(_countSession, data.ToArray(),SetMaxY(maxY), length);
                break;
            case TypeChart.Average:
                FillChart(_averageDurotation, data.ToArray(), SetMaxY(maxY), length);
                break;
            case TypeChart.Depth:
                FillChart(_depth, data.ToArray(), SetMaxY(maxY), length);
                break;
        }



    }

    /// <summary>
    /// Ranks the given pages by views and by exits over the filtered sessions; pages with no hits
    /// still get a zero row.
    /// </summary>
    void InfoPanel(List<string> pages, IEnumerable<UserAnaliticsData> sample)
    {
        if (pages == null | sample == null)
        {
            return;
        }

        var dictView = new Dictionary<string, int>();
        var dictExit = new Dictionary<string, int>();


        foreach (var item in pages)
        {
            // Views count every entry with this page key in each session, so a page visited twice
            // in one session counts twice. Exits count sessions whose final entry is this page.
            var countViewItem = sample.Sum(x => x.PagesAndDuration.Where(z => z.Key == item).Count());
            var countExitItem = sample.Where(x => x.PagesAndDuration.Last().Key == item).Count();
            // Both branches add the entry. The pages list must be distinct, since Dictionary.Add
            // throws on a repeated key.
            if (countViewItem != 0)
            {
                dictView.Add(item, countViewItem);
            }
            else
            {
                dictView.Add(item, 0);
            }
            if (countExitItem != 0)
            {
                dictExit.Add(item, countExitItem);
            }
            else
            {
                dictExit.Add(item, 0);
            }

        }


        // OrderByDescending is stable, so pages with equal counts keep the order of the pages
        // list.
        var orderByCountView = dictView.OrderByDescending(x => x.Value);
        var orderByCountExit = dictExit.OrderByDescending(x => x.Value);

        FillPanel(_parentInfoView, orderByCountView);
        FillPanel(_parentInfoExit, orderByCountExit);

    }

    /// <summary>
    /// Writes one row per ranked page under parent, using child 0 as the template for pages that
    /// have no row yet.
    /// </summary>
    void FillPanel(Transform parent, IOrderedEnumerable<KeyValuePair<string, int>> dict)
    {
        var template = parent.GetChild(0).gameObject;

        for (int i = 0; i < dict.Count(); i++)
        {
            GameObject newObj = null;
            var key = dict.ElementAtOrDefault(i).Key;
            var value = dict.ElementAtOrDefault(i).Value;
            // An existing child named after the page is reused, so repeated calls update rows
            // instead of adding duplicates.
            foreach (Transform item in parent)
            {
                if (item.gameObject.name == key)
                {
                    newObj = item.gameObject;
                    break;
                }
            }
            if (newObj == null)
            {
                newObj = Instantiate(template, parent);
            }
            // Moving the row to index i puts the rows in rank order.
            newObj.transform.SetSiblingIndex(i);
            newObj.name = key;

            // Each row needs a Text on itself for the page name and a Text on its first child for
            // the count.
            var text = newObj.GetComponent<Text>();
            text.text = key;

            var valueText = newObj.transform.GetChild(0).GetComponent<Text>();
            valueText.text = value.ToString();

        }
    }

    /// <summary>
    /// Replaces series 0 with the points and sets the y ceiling and the x range of 1 to
    /// round(length) before the chart rebuilds.
    /// </summary>
    void FillChart(SmartChart chart, Vector2[] data, float maxY, float length)
    {
        chart.chartData[0].data = data;
        chart.maxYValue = maxY;
        chart.maxXValue = (int)System.Math.Round(length);
        chart.minXValue = 1;
        chart.xValuesCount = (int)System.Math.Round(length);
        chart.SetupValues(true);
        chart.DeleteMarkers(0);
        chart.UpdateChart();
    }

    /// <summary>
    /// Turns seconds into minutes, with the leftover seconds written after the decimal point rather
    /// than as a fraction of a minute. For example, 150 seconds gives 2 minutes and 30 left, so 2 +
    /// 30/100 = 2.3. maxY comes back as the larger of max and the result.
    /// </summary>
    float AverageMinutes(double seconds, float max, out float maxY)
    {
        float minuts = 0;
        while (seconds >= 60)
        {
            seconds -= 60;
            minuts++;
        }
        var result = minuts + (seconds / 100);
        result = System.Math.Round(result, 2);
        maxY = max;
        if (result > max)
        {
            maxY = (float)result;
        }

        return (float)result;
    }

    float SetMaxY(float maxY)
    {
        // Adds 20 percent headroom: a tallest point of 10 gives a ceiling of 12, and zero stays
        // zero.
        return maxY + ((maxY / 100) * 20);
    }

    /// <summary>
    /// Selects both the metric computed per bucket and the chart that receives it.
    /// </summary>
    enum TypeChart
    {
        CountSession,
        Average,
        Depth,
    }
}
