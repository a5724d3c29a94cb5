// Part of the start: builds the analytics screen (Analitics and its tabs), as the main scene file would hold it.
using ToucanSystems;
using UI.Dates;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Builds the analytics screen in code: each part is created under the screen, handed to Analitics
/// or its tab component through Set by field name, and wired with persistent listeners.
/// </summary>
public static class AnalyticsScreen
{
    /// <summary>The screen's root, hidden until its button in the main menu opens it.</summary>
    public static GameObject Build(Transform root)
    {
        var screen = Node("AnalyticsScreen", root, false);
        var analitics = screen.AddComponent<Analitics>();
        // Every date change, whether by range or by preset, calls analitics.Refresh(true); the
        // calendar is handed to Analitics only at the end.
        var calendar = Calendar(screen.transform, analitics);

        // Summary is created active while the other three tabs pass false, matching SummaryTab,
        // the only toggle that starts on.
        var summary = Add<AnSummary>("Summary", screen.transform);
        Set(summary, "_countSession", Chart("CountSession", summary.transform));
        Set(summary, "_averageDurotation", Chart("AverageDuration", summary.transform));
        Set(summary, "_depth", Chart("Depth", summary.transform));
        Set(summary, "_parentInfoView", TopList("TopViews", summary.transform));
        Set(summary, "_parentInfoExit", TopList("TopExits", summary.transform));

        var pages = Add<AnPages>("Pages", screen.transform, false);
        var page = Dropdown("Page", pages.transform);
        // Choosing another page calls pages.SelectDropdown with the new option index.
        UnityEventTools.AddPersistentListener(page.onValueChanged, pages.SelectDropdown);
        Set(pages, "_dropdownPage", page);
        Set(pages, "_countSession", Chart("Visits", pages.transform));
        Set(pages, "_timeInPage", Chart("AverageTime", pages.transform));

        var modes = Add<AnDcMode>("DcMode", screen.transform, false);
        var mode = Dropdown("Mode", modes.transform);
        UnityEventTools.AddPersistentListener(mode.onValueChanged, modes.SelectDropdown);
        Set(modes, "_dropdownDcMode", mode);
        Set(modes, "_countSession", Chart("Count", modes.transform));
        Set(modes, "_averageTimeSes", Chart("AverageDuration", modes.transform));

        var sessions = Add<AnBySession>("Sessions", screen.transform, false);
        Sessions(sessions);

        var tabs = Node("Tabs", screen.transform).AddComponent<ToggleGroup>();
        // The ToggleGroup keeps one tab on, and each toggle shows or hides its own panel through
        // SetActive, so a switch from Summary to Pages hides Summary and shows Pages.
        Tab("SummaryTab", tabs, summary.gameObject, analitics, true);
        Tab("PagesTab", tabs, pages.gameObject, analitics);
        Tab("DcModeTab", tabs, modes.gameObject, analitics);
        Tab("SessionsTab", tabs, sessions.gameObject, analitics);

        Set(analitics, "_summaryTab", summary);
        Set(analitics, "_pagesTab", pages);
        Set(analitics, "_dcModeTab", modes);
        Set(analitics, "_bySession", sessions);
        Set(analitics, "_calendarCtrl", calendar);
        return screen;
    }

    // A chart keeps its points; its Text shows them (see the SmartChart stand-in).
    static SmartChart Chart(string name, Transform parent)
    {
        var chart = Add<SmartChart>(name, parent);
        chart.gameObject.AddComponent<Text>();
        return chart;
    }

    // Ranked page list: child 0 is the row template (page name, child 0 its count).
    static Transform TopList(string name, Transform parent)
    {
        var list = Node(name, parent).transform;
        Label("Value", Label("Row", list).transform);
        return list;
    }

    static void Tab(string name, ToggleGroup group, GameObject tab, Analitics analitics, bool on = false)
    {
        var toggle = Toggle(name, group.transform, on, tab.SetActive);
        // Refresh receives the toggle's new state, so a tab switch calls it twice: with false from
        // the tab turned off and with true from the one turned on.
        UnityEventTools.AddPersistentListener(toggle.onValueChanged, analitics.Refresh);
        toggle.group = group;
    }

    static CalendarController Calendar(Transform parent, Analitics analitics)
    {
        var calendar = Add<CalendarController>("Calendar", parent);
        var range = Add<DatePicker_DateRange>("DateRange", calendar.transform);
        // FromField and ToField are assigned directly rather than through Set, so they are public
        // members of DatePicker_DateRange.
        range.FromField = Field("From", range.transform);
        range.ToField = Field("To", range.transform);
        // Picking a range refreshes with a fixed true rather than a value taken from the event.
        UnityEventTools.AddBoolPersistentListener(range.OnDateRangeSelected, analitics.Refresh, true);
        Set(calendar, "_datePickerRange", range);
        Preset("Today", "Сегодня", calendar.DateToday, calendar, analitics);
        Preset("Yesterday", "Вчера", calendar.DateYesterday, calendar, analitics);
        Preset("Week", "Неделя", calendar.DateWeek, calendar, analitics);
        Preset("Month", "Месяц", calendar.DateMonth, calendar, analitics);
        Preset("Quarter", "Квартал", calendar.DateQuarter, calendar, analitics);
        Preset("Year", "Год", calendar.DateYear, calendar, analitics);

        // The calendar's corner button fades with its slider.
        var button = Button("CalendarButton", calendar.transform, "Календарь");
        var alpha = button.gameObject.AddComponent<AlphaChanger>();
        var slider = Add<Slider>("Alpha", calendar.transform);
        // The slider starts at 1, the top of its default 0 to 1 range.
        slider.value = 1;
        Set(alpha, "slider", slider);
        Set(alpha, "buttonBG", button.GetComponent<Image>());
        Set(alpha, "buttonIcon", RawImage("Icon", button.transform));
        // Needs the Button helper to create a child named Text; otherwise Find returns null and
        // GetComponent throws.
        Set(alpha, "buttonText", button.transform.Find("Text").GetComponent<Text>());
        // Void listeners pass no slider value to ChangeAlphaBG and ChangeAlphaIcon.
        UnityEventTools.AddVoidPersistentListener(slider.onValueChanged, alpha.ChangeAlphaBG);
        UnityEventTools.AddVoidPersistentListener(slider.onValueChanged, alpha.ChangeAlphaIcon);
        return calendar;
    }

    static void Preset(string name, string caption, UnityAction preset, CalendarController calendar, Analitics analitics)
    {
        var button = Button(name, calendar.transform, caption, preset);
        // Each preset button both sets its date range through the calendar and refreshes the
        // screen.
        UnityEventTools.AddBoolPersistentListener(button.onClick, analitics.Refresh, true);
    }

    // The sessions grid (4 columns of 10 cells, a row button in the last), its pager and the detail view.
    static void Sessions(AnBySession sessions)
    {
        var table = Add<TableGenerate>("Table", sessions.transform);
        string[] headers = { "№", "Дата", "Длительность", "Глубина" };
        // Each of the 4 columns is a header label holding 10 cells, 40 in all; only column 3,
        // Depth, gets a button in each cell.
        for (int c = 0; c < 4; c++)
        {
            var column = Label("Column" + c, table.transform, headers[c]).transform;
            for (int r = 0; r < 10; r++)
            {
                var cell = Image("field " + r, column).transform;
                Label("Text", cell);
                if (c == 3) Button("btn", cell, null);
            }
        }
        // These counts must match the loop bounds above: 4 columns and 10 rows.
        Set(table, "_columns", 4);
        Set(table, "_rows", 10);
        Set(sessions, "_table", table);

        var pager = Add<CtrlPageBtnNavigation>("Pager", sessions.transform);
        Button("Back", pager.transform, "<", pager.BackBtn);
        string[] names = { "First", "LeftDots", "LeftLeft", "Left", "Center", "Right", "RightRight", "RightDots", "Last" };
        // btn counts only real buttons, so the Dots entries become plain labels and ChangePage
        // gets First 0, LeftLeft 1, Left 2, Center 3, Right 4, RightRight 5, Last 6.
        for (int i = 0, btn = 0; i < names.Length; i++)
        {
            if (names[i].EndsWith("Dots")) { Label(names[i], pager.transform, "..."); continue; }
            UnityEventTools.AddIntPersistentListener(Button(names[i], pager.transform, "").onClick, pager.ChangePage, btn++);
        }
        Button("Next", pager.transform, ">", pager.NextBtn);
        Set(sessions, "_ctrlPage", pager);

        // The detail view of one session starts hidden; its labels and Timeline table are handed
        // to AnBySession.
        var detail = Node("Detail", sessions.transform, false);
        Set(sessions, "_inElement", detail);
        Set(sessions, "_inElDurationSes", Label("Duration", detail.transform));
        Set(sessions, "_inElDephtSes", Label("Depth", detail.transform));
        Set(sessions, "_inElAverageTimePage", Label("AveragePerPage", detail.transform));
        Set(sessions, "_tableInElement", Add<TableGenerate>("Timeline", detail.transform));
        Shows(Button("CloseButton", detail.transform, "X"), detail, false);
    }
}
