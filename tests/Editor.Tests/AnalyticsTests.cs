/*
 * Drives the analytics screen through its calendar, tabs and session table, then checks the texts
 * its charts and lists show. Each test writes the 23 sessions built by S into statistic.json in
 * the world's server folder and opens the screen with Open. Range types a date range into the
 * calendar, and T and Rows read what was drawn. Chart texts are space-separated "x:value" pairs.
 * Here x is the hour of day, or the day counted from the range start as 1, or the month counted
 * from the start's month, depending on how long the range is.
 */
using System;
using System.IO;
using System.Linq;
using ToucanSystems;
using UI.Dates;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The analytics screen behind the licence check: a stored key, the screen's root activated as a licensed
// install has it open, statistics written by each test into the server's data folder.
[Collection("Engine")]
public class AnalyticsTests
{
    /// <summary>
    /// Path prefix for GameObject.Find lookups. GameObject.Find returns only active objects, so a
    /// hidden control comes back null, and Panel has to use Transform.Find instead.
    /// </summary>
    const string A = "Canvas/AnalyticsScreen/";
    /// <summary>
    /// The error panel's text when a range is longer than a month but shorter than a quarter.
    /// </summary>
    const string Refused = "Выберите промежуток не более месяца.";
    /// <summary>
    /// Read once when the class loads, so the today and yesterday sessions and the preset
    /// assertions all use the same day.
    /// </summary>
    static readonly DateTime Today = DateTime.Today;

    // One session: pages as "name:seconds" (the duration is their sum), then its accessibility modes.
    static string S(DateTime start, string pages, params string[] modes)
    {
        // "Главная:40,О музее:80" becomes [(Главная, 00:00:40), (О музее, 00:01:20)]. A pair
        // without a colon fails on x[1], and a non-numeric second part fails in int.Parse.
        var p = pages.Split(',').Select(x => x.Split(':')).Select(x => (k: x[0], v: TimeSpan.FromSeconds(int.Parse(x[1])))).ToList();
        // Duration is the tick sum, "00:02:00" in that example. Dates use the "s" pattern and
        // TimeSpans their invariant ToString, so the JSON does not depend on the culture.
        return $"{{\"DateStart\":\"{start:s}\",\"Duration\":\"{TimeSpan.FromTicks(p.Sum(x => x.v.Ticks))}\",\"PagesAndDuration\":["
            + string.Join(",", p.Select(x => $"{{\"Key\":\"{x.k}\",\"Value\":\"{x.v}\"}}")) + "],\"DcMode\":["
            + string.Join(",", modes.Select(m => $"\"{m}\"")) + "]}";
    }

    /// <summary>
    /// Every fixed session falls in March 2019. The twelve 4 March sessions below run every half
    /// hour from 8:00 to 13:30, each one a single Главная page of 60+10i seconds, which averages
    /// 115 s.
    /// </summary>
    static DateTime M(int day, int h, int m) => new DateTime(2019, 3, day, h, m, 0);

    // A week, 2-8 March 2019 (18 sessions), two older ones, and today's and yesterday's.
    static readonly string[] Sessions = new[] { S(M(2, 12, 0), "Главная:40,О музее:80", "МГН") }
        .Concat(Enumerable.Range(0, 12).Select(i => S(M(4, 8 + i / 2, 30 * (i % 2)), "Главная:" + (60 + 10 * i))))
        .Concat(new[] {
            S(M(7, 9, 15), "Главная:100"), S(M(7, 11, 30), "Главная:60,Экскурсии:180", "Моно"),
            S(M(8, 10, 5), "Главная:60,Контакты:65", "МГН"), S(M(8, 10, 40), "Главная:61"),
            S(M(8, 14, 20), "Главная:30,О музее:90,Экскурсии:91", "МГН", "Лупа"),
            S(new DateTime(2019, 1, 20, 13, 0, 0), "Контакты:60"), S(new DateTime(2018, 6, 10, 11, 0, 0), "Главная:150", "Синтез речи"),
            S(Today.AddHours(10), "Главная:60,Контакты:65", "МГН"), S(Today.AddHours(14.5), "Главная:30"),
            S(Today.AddDays(-1).AddHours(9), "Главная:100") }).ToArray();

    static World Open(out Analitics analitics)
    {
        var w = new World();
        // The file is written before Start so it is already there when the screen loads. The ",\n"
        // join yields one JSON array of the 23 objects.
        File.WriteAllText(Path.Combine(w.ServerDir, "statistic.json"), "[" + string.Join(",\n", Sessions) + "]");
        var screen = w.Start().transform.Find("AnalyticsScreen").gameObject;
        screen.SetActive(true);
        var a = analitics = screen.GetComponent<Analitics>();
        // Fails the test if the load never sets ContainsPages within World.Until's default bound.
        Assert.True(w.Until(() => a.ContainsPages != null)); // set by the load
        // The refusal is only waited for, with a bound of 2, and not asserted. Closing the panel
        // afterwards leaves it hidden either way, so later Panel checks only see refusals caused
        // by a range.
        w.Until(() => Panel.activeSelf, 2); // the licence check's refusal
        Panel.SetActive(false);
        return w;
    }

    /// <summary>
    /// Transform.Find reaches PanelError while it is inactive, which GameObject.Find would miss.
    /// </summary>
    static GameObject Panel => GameObject.Find("Canvas").transform.Find("PanelError").gameObject;
    static string T(string path) => GameObject.Find(A + path).GetComponent<Text>().text;
    /// <summary>
    /// Each child except those named "Row" becomes "name count", using its first child's Text, in
    /// the order the screen placed them, e.g. "Главная 2, Контакты 1".
    /// </summary>
    static string Rows(string path) => string.Join(", ", GameObject.Find(A + path).transform.Cast<Transform>()
        .Where(r => r.name != "Row").Select(r => r.name + " " + r.GetChild(0).GetComponent<Text>().text));

    // Picks a range in the calendar; the error panel is closed before the last pick.
    static void Range(World w, string from, string to)
    {
        // To is typed first, and the panel is closed before From. Whatever the in-between pair
        // (new end, old start) raised is therefore gone, and Panel.activeSelf afterwards reflects
        // only the full new range. Dates are typed as dd.MM.yyyy.
        w.Input($"type {A}Calendar/DateRange/To {to}");
        Panel.SetActive(false);
        w.Input($"type {A}Calendar/DateRange/From {from}");
    }

    [Fact]
    public void OpeningLoadsTheSessionsCollectsThePagesAndFillsTheSummaryForToday()
    {
        using (var w = Open(out var analitics))
        {
            // All 23 sessions load, including those outside any range chosen later.
            Assert.Equal(Sessions.Length, analitics._listAnaliticsData.Count);
            // Pages appear in order of first appearance: the 2 March session brings Главная and О
            // музее, 7 March brings Экскурсии and 8 March brings Контакты.
            Assert.Equal(new[] { "Главная", "О музее", "Экскурсии", "Контакты" }, analitics.ContainsPages);
            // The default range is today, and the sessions at 10:00 and 14:30 fall into two hour
            // buckets.
            Assert.Equal("10:1 14:1", T("Summary/CountSession"));
            // Views count sessions that visited a page: both of today's visit Главная and one
            // visits Контакты. Unvisited pages still appear, with 0.
            Assert.Equal("Главная 2, Контакты 1, О музее 0, Экскурсии 0", Rows("Summary/TopViews"));
            // Exits count each session's last page: "Главная:60,Контакты:65" leaves at Контакты
            // and "Главная:30" leaves at Главная.
            Assert.Equal("Главная 1, Контакты 1, О музее 0, Экскурсии 0", Rows("Summary/TopExits"));
        }
    }

    [Fact]
    public void SummaryBucketsByHourDayOrMonthWithAveragesAsMinutesDotSeconds()
    {
        using (var w = Open(out _))
        {
            // 8 March holds 10:05 (125 s, 2 pages), 10:40 (61 s, 1 page) and 14:20 (211 s, 3
            // pages).
            Range(w, "08.03.2019", "08.03.2019"); // one day: by hour
            Assert.Equal("10:2 14:1", T("Summary/CountSession"));
            // Averages show minutes plus seconds/100, so 211 s, which is 3 min 31 s, reads "3.31".
            Assert.Equal("10:1.33 14:3.31", T("Summary/AverageDuration")); // (125+61)/2 s = 1 min 33 s
            // Depth is the mean number of pages per session: (2+1)/2 = 1.5 in the 10 bucket.
            Assert.Equal("10:1.5 14:3", T("Summary/Depth"));
            Range(w, "02.03.2019", "08.03.2019"); // by day, the first day is point 1
            // Points 1, 3, 6 and 7 are 2, 4, 7 and 8 March.
            Assert.Equal("1:1 3:12 6:2 7:3", T("Summary/CountSession"));
            // Trailing zeros drop. 7 March averages (100+240)/2 = 170 s = 2 min 50 s, shown as
            // "2.5". 4 March averages 115 s, "1.55". 8 March averages 397/3 s ≈ 2 min 12 s,
            // "2.12".
            Assert.Equal("1:2 3:1.55 6:2.5 7:2.12", T("Summary/AverageDuration"));
            Assert.Equal("1:2 3:1 6:1.5 7:2", T("Summary/Depth"));
            // Every session in the week visits Главная: 1 + 12 + 2 + 3 = 18.
            Assert.Equal("Главная 18, О музее 2, Экскурсии 2, Контакты 1", Rows("Summary/TopViews"));
            // The twelve 4 March sessions, 7 March 9:15 and 8 March 10:40 all end on Главная,
            // giving 14.
            Assert.Equal("Главная 14, Экскурсии 2, О музее 1, Контакты 1", Rows("Summary/TopExits"));
            Range(w, "08.12.2018", "08.03.2019"); // a quarter: by month after the start's
            // Counting from December 2018 as 0, the 20 January session is point 1 and the 18 March
            // sessions are point 3.
            Assert.Equal("1:1 3:18", T("Summary/CountSession"));
            Range(w, "08.03.2018", "08.03.2019"); // a year
            // Counting from March 2018, the June 2018 session is point 3, January 2019 is point 10
            // and March 2019 is point 12.
            Assert.Equal("3:1 10:1 12:18", T("Summary/CountSession"));
            Assert.False(Panel.activeSelf);
            // A span over a month but short of a quarter is refused with the month message.
            Range(w, "01.01.2019", "08.03.2019");
            Assert.True(Panel.activeSelf);
            Assert.Equal(Refused, Panel.GetComponentInChildren<Text>().text);
        }
    }

    [Fact]
    public void PagesTabShowsTheChosenPagesVisitsAndAverageTimeAndKeepsTheChoice()
    {
        using (var w = Open(out _))
        {
            Range(w, "02.03.2019", "08.03.2019");
            w.Input($"click {A}Tabs/PagesTab");
            // With the first page, Главная, chosen, visits per day equal the session counts,
            // because every session that week opens Главная.
            Assert.Equal("1:1 3:12 6:2 7:3", T("Pages/Visits"));
            // Time is for the chosen page only. On 2 March Главная took 40 s, "0.4". On 7 March it
            // was (100+60)/2 = 80 s, "1.2". On 8 March it was (60+61+30)/3 ≈ 50 s, "0.5".
            Assert.Equal("1:0.4 3:1.55 6:1.2 7:0.5", T("Pages/AverageTime"));
            // Option 2, in ContainsPages order, is Экскурсии.
            w.Input($"select {A}Pages/Page 2");
            Assert.Equal("6:1 7:1", T("Pages/Visits"));
            // 180 s on 7 March shows as "3" and 91 s on 8 March as "1.31".
            Assert.Equal("6:3 7:1.31", T("Pages/AverageTime"));
            // The one-day range re-buckets by hour while the dropdown keeps Экскурсии, which 8
            // March visits only at 14:20.
            Range(w, "08.03.2019", "08.03.2019");
            Assert.Equal("Экскурсии", GameObject.Find(A + "Pages/Page").GetComponent<Dropdown>().captionText.text);
            Assert.Equal("14:1", T("Pages/Visits"));
        }
    }

    [Fact]
    public void ModesTabShowsTheChosenModesCountAndAverageSessionDuration()
    {
        using (var w = Open(out _))
        {
            Range(w, "02.03.2019", "08.03.2019");
            // The caption checked next shows that option 1 of the mode dropdown is МГН.
            w.Input($"click {A}Tabs/DcModeTab", $"select {A}DcMode/Mode 1");
            Assert.Equal("МГН", GameObject.Find(A + "DcMode/Mode").GetComponent<Dropdown>().captionText.text);
            // The МГН sessions that week are 2 March 12:00 and 8 March 10:05 and 14:20.
            Assert.Equal("1:1 7:2", T("DcMode/Count"));
            Assert.Equal("1:2 7:2.48", T("DcMode/AverageDuration")); // (125+211)/2 s
        }
    }

    [Fact]
    public void PagesAndModesTabsChartDataLoadedAfterTheirFirstFill()
    {
        using (var w = Open(out var analitics))
        {
            Range(w, "02.03.2019", "08.03.2019");
            // The modes tab is filled and set to МГН before the pages tab opens, so both tabs have
            // been filled when the new data arrives.
            w.Input($"click {A}Tabs/DcModeTab", $"select {A}DcMode/Mode 1", $"click {A}Tabs/PagesTab");
            Assert.Equal("1:1 3:12 6:2 7:3", T("Pages/Visits"));
            // Data loaded again, now without 8 March, as the load hands it to the open tab.
            analitics._listAnaliticsData = analitics._listAnaliticsData.Where(x => x.DateStart.Date != M(8, 0, 0)).ToList();
            // After Refresh(true) the open pages tab drops the 8 March point.
            analitics.Refresh(true);
            Assert.Equal("1:1 3:12 6:2", T("Pages/Visits"));
            // The modes tab, filled before the change, shows the new data when opened again and
            // still uses МГН, leaving only the 2 March session.
            w.Input($"click {A}Tabs/DcModeTab");
            Assert.Equal("1:1", T("DcMode/Count"));
        }
    }

    [Fact]
    public void SessionsTenAPageNewestFirstAndARowOpensItsSession()
    {
        using (var w = Open(out _))
        {
            const string s = A + "Sessions/";
            Range(w, "02.03.2019", "08.03.2019");
            w.Input($"click {A}Tabs/SessionsTab");
            // Newest first: field 5 is 4 March 13:30, after three 8 March rows and two 7 March
            // rows.
            Assert.Equal("08.03.2019 14:20", T("Sessions/Table/Column1/field 0/Text"));
            Assert.Equal("04.03.2019 13:30", T("Sessions/Table/Column1/field 5/Text"));
            Assert.Equal("2", T("Sessions/Pager/LeftLeft/Text")); // two pages: 1 and 2 shown
            // Left is not active here, so GameObject.Find returns null.
            Assert.Null(GameObject.Find(s + "Pager/Left"));
            w.Input($"click {s}Table/Column3/field 0/btn");
            // 211 s is 00:03:31 over 3 pages, and 211/3 ≈ 70 s is 00:01:10 per page.
            Assert.Equal("00:03:31 3 00:01:10", T("Sessions/Detail/Duration") + " " + T("Sessions/Detail/Depth") + " " + T("Sessions/Detail/AveragePerPage"));
            Assert.Equal("14:20:00", T("Sessions/Detail/Timeline/Column3/field 0/Text"));
            // Timeline times add up the page durations: 14:20:00 + 30 s + 90 s = 14:22:00.
            Assert.Equal("14:22:00", T("Sessions/Detail/Timeline/Column3/field 2/Text"));

            w.Input($"click {s}Pager/Next", "wait 1");
            // Numbering continues across pages, so the second page starts at row 11.
            Assert.Equal("11", T("Sessions/Table/Column0/field 0/Text"));
            // Rows 11 to 18 fill fields 0 to 7, ending with the oldest, 2 March. The remaining
            // fields are blank.
            Assert.Equal("02.03.2019 12:00", T("Sessions/Table/Column1/field 7/Text"));
            Assert.Equal("", T("Sessions/Table/Column1/field 8/Text"));
            w.Input($"click {s}Table/Column3/field 2/btn", "wait 1"); // the 13th: 4 March 10:00
            // The 10:00 session is i = 4: one Главная page of 60+40 = 100 s.
            Assert.Equal("00:01:40", T("Sessions/Detail/Duration"));
            Assert.Equal("Главная", T("Sessions/Detail/Timeline/Column1/field 0/Text"));
            w.Input($"click {s}Table/Column3/field 9/btn"); // a blank row
            // A blank row's button leaves the previous detail shown.
            Assert.Equal("00:01:40", T("Sessions/Detail/Duration"));
        }
    }

    [Fact]
    public void PresetsSetTheRangeAndTheOpenTabFollows()
    {
        using (var w = Open(out _))
        {
            // The calendar's range picker, whose FromDate and ToDate are checked after each
            // preset.
            var range = UnityEngine.Object.FindObjectOfType<DatePicker_DateRange>();
            DateTime yesterday = Today.AddDays(-1);
            // Yesterday's only session is at 9:00.
            w.Input($"click {A}Calendar/Yesterday");
            Assert.Equal((yesterday, yesterday), (range.FromDate, range.ToDate));
            Assert.Equal("9:1", T("Summary/CountSession"));
            w.Input($"click {A}Calendar/Today");
            Assert.Equal("10:1 14:1", T("Summary/CountSession"));
            w.Input($"click {A}Calendar/Week");
            Assert.Equal((Today.AddDays(-6), Today), (range.FromDate, range.ToDate));
            // The week ends today, so yesterday is point 6 and today is point 7 with two sessions.
            Assert.Equal("6:1 7:2", T("Summary/CountSession"));
            w.Input($"click {A}Calendar/Month");
            // Month starts the day after the same date one month back.
            Assert.Equal(Today.AddMonths(-1).AddDays(1), range.FromDate);
            // n is today's day point, with yesterday at n - 1.
            int n = (Today - range.FromDate).Days + 1;
            Assert.Equal($"{n - 1}:1 {n}:2", T("Summary/CountSession"));
            // If yesterday is in today's month, all three recent sessions share one month point.
            // Otherwise yesterday's month holds one and today's two. {0} is today's month point
            // and {1} the one before it.
            string months = yesterday.Month == Today.Month ? "{0}:3" : "{1}:1 {0}:2";
            w.Input($"click {A}Calendar/Quarter");
            // A quarter spans 90 to 92 days, depending on month lengths.
            Assert.InRange((Today - range.FromDate).Days, 90, 92);
            // Months count from the start's month, so today's month is point 3 for a quarter and
            // 12 for a year.
            Assert.Equal(string.Format(months, 3, 2), T("Summary/CountSession"));
            w.Input($"click {A}Calendar/Year");
            Assert.Equal(string.Format(months, 12, 11), T("Summary/CountSession"));
            Assert.False(Panel.activeSelf);

            // The preset is chosen while the sessions tab is open, so the table must follow the
            // new range.
            w.Input($"click {A}Tabs/SessionsTab", $"click {A}Calendar/Week");
            // The rows are today 14:30, today 10:00 and yesterday 9:00, so the fourth field is
            // blank.
            Assert.Equal(Today.AddHours(14.5).ToString("dd.MM.yyyy H:mm"), T("Sessions/Table/Column1/field 0/Text"));
            Assert.Equal(yesterday.AddHours(9).ToString("dd.MM.yyyy H:mm"), T("Sessions/Table/Column1/field 2/Text"));
            Assert.Equal("", T("Sessions/Table/Column1/field 3/Text"));
        }
    }

    [Fact]
    public void EveryChartTabPicksTheSameBucketsByRangeLengthAndRefusesOverAMonth()
    {
        using (var w = Open(out _))
        {
            // Every range ends 8 March 2019. One day gives 24 hour points, and 7 or 32 days (5
            // February to 8 March inclusive) give daily points. 33 days is refused, and so is a
            // start of 9 December. 8 December, a quarter, gives 3 monthly points and a year gives
            // 12.
            var cases = new[] { ("08.03.2019", 24), ("02.03.2019", 7), ("05.02.2019", 32), ("04.02.2019", 0),
                ("09.12.2018", 0), ("08.12.2018", 3), ("08.03.2018", 12) }; // from, to 08.03.2019: x points, 0 refused
            foreach (var (tab, chart) in new[] { ("Summary", "CountSession"), ("Pages", "Visits"), ("DcMode", "Count") })
            {
                w.Input($"click {A}Tabs/{tab}Tab");
                foreach (var (from, points) in cases)
                {
                    Range(w, from, "08.03.2019");
                    // Parsed as (points == 0) == Panel.activeSelf, so the panel must be open for
                    // exactly the refused ranges.
                    Assert.True(points == 0 == Panel.activeSelf, tab + " " + from);
                    if (points > 0) Assert.Equal(points, GameObject.Find($"{A}{tab}/{chart}").GetComponent<SmartChart>().xValuesCount);
                }
            }
        }
    }

    [Fact]
    public void OpeningTheScreenLeavesTheProgramsCultureSoEarlierPlaylistDatesStillRead()
    {
        // The string form is taken before any screen has opened.
        var written = new Playlist { StartDateTime = new DateTime(2019, 12, 13, 18, 30, 0) }.ProxyStartDateTime;
        using (var w = Open(out _))
        {
            var playlist = new Playlist { ProxyStartDateTime = written };
            // The same string must parse back to the same moment after the screen opened, so
            // opening must leave the culture that reads it unchanged.
            Assert.Equal(new DateTime(2019, 12, 13, 18, 30, 0), playlist.StartDateTime);
        }
    }
}
