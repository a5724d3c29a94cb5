/*
 * Runs the feedback screen against feedbacks.json in the world's server folder: the comment list
 * with its pager, sort, filter and detail view, moderation that writes status changes back to that
 * file, rating statistics over accepted rows, and the show-to-all setting. Each test builds rows
 * with Feedbacks, opens the screen with Open and reads the table column by column through Column
 * and Ids. The list shows ten rows a page, newest id first by default.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The feedback screen against the server stand-in: the screen's root is activated as a licensed install
// has it open (its tab group then opens the comments tab, which loads them).
[Collection("Engine")]
public class FeedbackTests : IDisposable
{
    /// <summary>
    /// Path prefixes for World.Input commands.
    /// </summary>
    const string S = "Canvas/FeedbackScreen", C = S + "/Comments";
    /// <summary>
    /// Statuses[i - 1] is row i's status: 1, 5, 7 and 10 are accepted, 2 and 8 are declined, and
    /// the rest are in moderation.
    /// </summary>
    static readonly string[] Statuses = { "accept", "decline", "moderate", "moderate", "accept", "moderate", "accept",
        "decline", "moderate", "accept", "moderate", "moderate", "moderate" };
    /// <summary>
    /// xUnit creates a new instance per test, so each test has its own world, disposed after it.
    /// </summary>
    readonly World world = new World();
    GameObject canvas;
    Transform screen;
    TabComment tab;

    public void Dispose() => world.Dispose();

    // Rows 1..count; ratings "Общая" i%5+1 and "Удобство" 2i%5+1, and row 12 also rates "Навигация" 4.
    static string Feedbacks(int count, Func<int, string> status) => "[" + string.Join(",", Enumerable.Range(1, count).Select(i =>
        $"{{\"id\":{i},\"name\":\"Гость {i}\",\"email\":\"{(i % 2 == 1 ? $"g{i}@example.org" : "")}\",\"phone\":\"{(i % 2 == 0 ? $"7916123{i:0000}" : "")}\"," +
        $"\"datetime\":\"2026-12-{i:00} 10:00:00\",\"status\":\"{status(i)}\",\"comment\":[{{\"Key\":\"Понравилось\",\"Value\":\"Отзыв {i}\"}}," +
        $"{{\"Key\":\"Улучшить\",\"Value\":\"Пожелание {i}\"}}],\"rating\":[{{\"Key\":\"Общая\",\"Value\":{i % 5 + 1}}}," +
        $"{{\"Key\":\"Удобство\",\"Value\":{2 * i % 5 + 1}}}{(i == 12 ? ",{\"Key\":\"Навигация\",\"Value\":4}" : "")}]}}")) + "]";

    string ServerFile => Path.Combine(world.ServerDir, "feedbacks.json");

    void Open(string feedbacks)
    {
        // The file must exist before Start so the comments tab loads these rows.
        File.WriteAllText(ServerFile, feedbacks);
        canvas = world.Start();
        screen = canvas.transform.Find("FeedbackScreen");
        screen.gameObject.SetActive(true);
        // Passing true finds the tab while it is still inactive.
        tab = screen.GetComponentInChildren<TabComment>(true);
        // The load is done once the table exists and the first id cell is filled.
        Assert.True(world.Until(() => tab.Table != null && Column("id")[0] != ""));
    }

    Transform Find(string path) => screen.Find(path);
    string Text(string path) => Find(path).GetComponentInChildren<Text>(true).text;
    /// <summary>
    /// Cell texts of one column in on-screen row order. Blank cells are unused rows of a short
    /// page.
    /// </summary>
    string[] Column(string name) => Find("Comments/List/Columns/" + name + "/Cells").Cast<Transform>().Select(c => c.GetComponentInChildren<Text>(true).text).ToArray();
    string[] Ids() => Column("id").Where(t => t != "").ToArray();
    static string[] Range(params int[] ids) => ids.Select(i => i.ToString()).ToArray();
    /// <summary>
    /// Presses the button in the status cell of that row on the current page by invoking onClick
    /// directly.
    /// </summary>
    void OpenRow(int row) => Find("Comments/List/Columns/status/Cells").GetChild(row).Find("button").GetComponent<Button>().onClick.Invoke();
    string ServerStatus(int id) => (string)JArray.Parse(File.ReadAllText(ServerFile)).First(r => (int)r["id"] == id)["status"];
    /// <summary>
    /// Filter 0 lists all rows, 1 moderation, 2 accepted and 3 declined, as the labels checked in
    /// the filter test show.
    /// </summary>
    void Select(int filter) => world.Input($"select {C}/Controls/Filter {filter}");

    [Fact]
    public void CommentsLoadOnceTenAPageSortBothWaysAndARowOpensItsDetail()
    {
        Open(Feedbacks(13, i => Statuses[i - 1]));
        Assert.Equal(Range(13, 12, 11, 10, 9, 8, 7, 6, 5, 4), Ids());
        // The open comments tab's label is coloured differently from the stats tab's.
        Assert.NotEqual(Find("Tabs/StatTab/Label").GetComponent<Text>().color, Find("Tabs/CommentsTab/Label").GetComponent<Text>().color);
        // Page1 is the second page: buttons are named from 0 and labelled from 1.
        world.Input($"click {C}/List/Pager/Page1");
        Assert.Equal(Range(3, 2, 1), Ids());
        // Row 5 is blank on this three-row page.
        OpenRow(5); // an empty row leaves the list as it is
        Assert.Equal((true, false), (Find("Comments/List").gameObject.activeSelf, Find("Comments/Detail").gameObject.activeSelf));
        // SortDesc flips the order but keeps the page, so ascending page two is 11 to 13.
        world.Input($"click {C}/Controls/SortDesc");
        Assert.Equal(Range(11, 12, 13), Ids());
        world.Input($"click {C}/List/Pager/First");
        Assert.Equal(Range(1, 2, 3, 4, 5, 6, 7, 8, 9, 10), Ids());

        // Loaded once: reopening the tab keeps the rows although the server has none now.
        File.WriteAllText(ServerFile, "[]");
        // The file is emptied, the tab is switched away and back, and 30 waits pass. The rows and
        // the ascending order remain.
        world.Input($"click {S}/Tabs/StatTab", $"click {S}/Tabs/CommentsTab", "wait 30");
        Assert.Equal(13, tab.Table.Rows.Count);
        Assert.Equal("1", Column("id")[0]);

        // Row 2 (declined, a phone and no e-mail): every comment and rating pair, and the badge.
        OpenRow(1);
        world.Frames(2);
        Assert.False(Find("Comments/List").gameObject.activeSelf);
        // The even row has no e-mail, shown as "Не указано". Its phone 79161230002 is formatted,
        // and the date appears without the time.
        Assert.Equal(new[] { "№2", "Гость 2", "2026-12-02", "Контакты", "Не указано", "+7 (916) 123-00-02" },
            Find("Comments/Detail/Fields").Cast<Transform>().Select(f => f.GetComponent<InputField>()?.text ?? f.GetComponent<Text>().text));
        // 2 % 5 + 1 = 3 and 2·2 % 5 + 1 = 5.
        Assert.Equal(new[] { "Понравилось:Отзыв 2", "Улучшить:Пожелание 2", "Общая:3", "Удобство:5" },
            Find("Comments/Detail/Pairs").Cast<Transform>().Select(p => p.GetChild(0).GetComponent<Text>().text + ":" + p.GetChild(1).GetComponent<Text>().text));
        // A decided row hides the moderation buttons and shows the badge instead.
        Assert.False(Find("Comments/Detail/Status/Moderation").gameObject.activeSelf);
        Assert.Equal("Отклонено", Text("Comments/Detail/Status/Badge"));
        world.Input($"click {C}/Detail/BackButton");
        Assert.True(Find("Comments/List").gameObject.activeSelf);
    }

    [Fact]
    public void AcceptAndDeclineChangeTheServerTheRowAndTheBadge()
    {
        Open(Feedbacks(13, i => Statuses[i - 1]));
        var badge = Find("Comments/Detail/Status/Badge").gameObject;
        var cells = Find("Comments/List/Columns/status/Cells");
        // In the default order, row 0 is id 13, which is in moderation.
        OpenRow(0);
        Assert.True(Find("Comments/Detail/Status/Moderation").gameObject.activeSelf);
        world.Input($"click {C}/Detail/Status/Moderation/DeclineButton");
        // The badge appears only once the server's reply has been handled.
        Assert.True(world.Until(() => badge.activeSelf));
        Assert.Equal("decline", ServerStatus(13));
        Assert.Equal("Отклонено", Text("Comments/Detail/Status/Badge"));
        Assert.Equal("Отклонен", Column("status")[0]);
        // The row's status cell takes the badge's colour.
        Assert.Equal(badge.GetComponent<Image>().color, cells.GetChild(0).GetComponent<Image>().color);
        // Statistics count accepted rows only, so a decline leaves NeedCalc false.
        Assert.False(tab.NeedCalc);

        world.Input($"click {C}/Detail/BackButton");
        // Row 1 is id 12, still in moderation, so it has no badge.
        OpenRow(1);
        Assert.False(badge.activeSelf);
        world.Input($"click {C}/Detail/Status/Moderation/AcceptButton");
        Assert.True(world.Until(() => badge.activeSelf));
        Assert.Equal("accept", ServerStatus(12));
        Assert.Equal(new[] { "Отклонен", "Одобрен" }, Column("status").Take(2));
        Assert.Equal("Одобрено", Text("Comments/Detail/Status/Badge"));
        // Row 0 is declined, so its colour differs from the accepted badge.
        Assert.NotEqual(badge.GetComponent<Image>().color, cells.GetChild(0).GetComponent<Image>().color);
        // Accepting sets NeedCalc, and the stats tab recounts when it next opens.
        Assert.True(tab.NeedCalc);

        // The server refuses an id it does not know: nothing changes on the screen.
        File.WriteAllText(ServerFile, "[]");
        world.Input($"click {C}/Detail/BackButton");
        OpenRow(2);
        // Id 11 is in moderation. With the file emptied, the accept gets no change through, so
        // after 40 waits the badge is still hidden and the row unchanged.
        world.Input($"click {C}/Detail/Status/Moderation/AcceptButton", "wait 40");
        Assert.False(badge.activeSelf);
        Assert.Equal("В рассмотрении", Column("status")[2]);
    }

    [Fact]
    public void StatisticsCountAverageAndBarsOverAcceptedCommentsAndANewCriterion()
    {
        Open(Feedbacks(13, i => Statuses[i - 1]));
        var criteria = Find("Stat/Criteria");
        // Panel(i) gives criterion panel i's name, count and average. Bar(c, r) is the bar for
        // rating r from 1 to 5.
        string[] Panel(int i) { var p = criteria.GetChild(i); return new[] { p.GetComponent<Text>().text, p.Find("Count").GetComponentInChildren<Text>().text, p.Find("Average").GetComponentInChildren<Text>().text }; }
        Transform Bar(int criterion, int rating) => criteria.GetChild(criterion).Find("Bars/List").GetChild(rating - 1);
        world.Input($"click {S}/Tabs/StatTab");

        // Accepted rows 1, 5, 7, 10: "Общая" 2, 1, 3, 1 and "Удобство" 3, 1, 5, 1.
        Assert.Equal(2, criteria.childCount);
        // (2+1+3+1)/4 = 1.75, formatted with f1 in the current culture.
        Assert.Equal(new[] { "Общая", "4", $"{1.75:f1}" }, Panel(0));
        Assert.Equal(new[] { "Удобство", "4", $"{2.5:f1}" }, Panel(1));
        // Per rating 1 to 5 there are two 1s, one 2 and one 3. Zero counts are blank.
        Assert.Equal(new[] { "2", "1", "1", "", "" }, Enumerable.Range(1, 5).Select(r => Bar(0, r).GetChild(1).GetComponentInChildren<Text>().text));
        // Width is the vote share times 400, so 2 of 4 gives 200.
        Assert.Equal(new[] { 200f, 100f, 100f, 0f, 0f }, Enumerable.Range(1, 5).Select(r => ((RectTransform)Bar(0, r).GetChild(1)).sizeDelta.x));
        // 2 of 4 votes is 50.0%. Rating 4 has none, so its text is blank.
        Assert.Equal($"{50f:f1}%", Bar(0, 1).GetChild(2).GetComponent<Text>().text);
        Assert.Equal("", Bar(0, 4).GetChild(2).GetComponent<Text>().text);

        // Accepting row 12 brings a new criterion, which gets its own panel.
        world.Input($"click {S}/Tabs/CommentsTab");
        // In the default order, row 1 is id 12.
        OpenRow(1);
        world.Input($"click {C}/Detail/Status/Moderation/AcceptButton");
        // The accept reply sets NeedCalc, and only then is the stats tab reopened.
        Assert.True(world.Until(() => tab.NeedCalc));
        world.Input($"click {S}/Tabs/StatTab");
        // Only row 12 rates Навигация, so accepting it adds a third panel.
        Assert.Equal(3, criteria.childCount);
        // Row 12 adds 12 % 5 + 1 = 3 to Общая: (7+3)/5 = 2.0.
        Assert.Equal(new[] { "Общая", "5", $"{2.0:f1}" }, Panel(0));
        Assert.Equal(new[] { "Навигация", "1", $"{4.0:f1}" }, Panel(2));
        // A single vote takes the whole 400 width and 100.0%.
        Assert.Equal(400f, ((RectTransform)Bar(2, 4).GetChild(1)).sizeDelta.x);
        Assert.Equal($"{100f:f1}%", Bar(2, 4).GetChild(2).GetComponent<Text>().text);
    }

    [Fact]
    public void ShowToAllLoadsFromTheServerAndASuccessfulSaveShowsNoError()
    {
        // The setting is stored per licence key, under keys and World.Key.
        string stored = Path.Combine(world.ServerDir, "keys", World.Key, "feedbacksettings.json");
        Directory.CreateDirectory(Path.GetDirectoryName(stored));
        File.WriteAllText(stored, "{\"viewAll\":true}");
        Open(Feedbacks(3, i => "moderate"));
        var error = canvas.transform.Find("PanelError").gameObject;
        // The refusal is closed so that the error check after saving sees only the save's outcome.
        Assert.True(world.Until(() => error.activeSelf)); // the licence check refuses the stored key
        world.Input("click Canvas/PanelError/CloseButton");
        var toggle = Find("Setting/ViewForAll").GetComponent<Toggle>();
        var setting = Find("Setting").GetComponent<TabSetting>();

        world.Input($"click {S}/Tabs/SettingTab");
        // The toggle turns on once the stored setting has loaded.
        Assert.True(world.Until(() => toggle.isOn));
        world.Input("wait 30");
        Assert.True(Find("Setting/ViewForAll/On").gameObject.activeSelf);
        Assert.False(Find("Setting/ViewForAll/Off").gameObject.activeSelf);
        Assert.Equal("{\"viewAll\":true}", File.ReadAllText(stored)); // loading saves nothing

        // Clicking turns the toggle off, which saves.
        world.Input($"click {S}/Setting/ViewForAll");
        // Polls the file until the save has written false.
        Assert.True(world.Until(() => File.ReadAllText(stored) == "{\"viewAll\":false}"));
        world.Input("wait 30");
        Assert.False(error.activeSelf);
        // The private _isChanged flag is read by reflection. It is cleared after the successful
        // save.
        Assert.False((bool)typeof(TabSetting).GetField("_isChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(setting));
        Assert.True(Find("Setting/ViewForAll/Off").gameObject.activeSelf);
    }

    [Fact]
    public void EachFilterListsOnlyItsStatusTenAPageAndPagesPastTen()
    {
        // 23 rows: 6 accepted, 5 declined, 12 in moderation.
        Func<int, string> status = i => i % 4 == 1 ? "accept" : i % 4 == 3 && i < 20 ? "decline" : "moderate";
        // 23 rows: 6 accepted, 5 declined and 12 in moderation, as the comment above gives.
        Open(Feedbacks(23, status));
        world.Input($"click {C}/List/Pager/Page2");
        // Page2 is the third page, holding the three oldest ids.
        Assert.Equal(Range(3, 2, 1), Ids());
        Assert.Equal("3", Text("Comments/List/Pager/Page2"));

        var expected = new[] { null, "В рассмотрении", "Одобрен", "Отклонен" };
        var names = new[] { null, "moderate", "accept", "decline" };
        for (int filter = 1; filter <= 3; filter++)
        {
            Select(filter);
            // The ids with this filter's status, newest first.
            var ids = Enumerable.Range(1, 23).Where(i => status(i) == names[filter]).OrderByDescending(i => i).Select(i => i.ToString()).ToArray();
            Assert.Equal(ids.Take(10), Ids());
            Assert.All(Column("status").Where(t => t != ""), t => Assert.Equal(expected[filter], t));
            // The second-page button shows only when more than 10 rows match: 12 in moderation,
            // but only 6 accepted and 5 declined.
            Assert.Equal(ids.Length > 10, Find("Comments/List/Pager/Page1").gameObject.activeSelf);
            if (ids.Length > 10)
            {
                world.Input($"click {C}/List/Pager/Page1");
                // Moderation's second page holds ids 4 and 2.
                Assert.Equal(ids.Skip(10), Ids());
            }
        }
        Select(0);
        // Filter 0 shows every row again, newest first.
        Assert.Equal(Range(23, 22, 21, 20, 19, 18, 17, 16, 15, 14), Ids());
    }

    [Fact]
    public void AStatusThatIsNoneOfTheThreeShowsAsAnErrorAndInNoFilter()
    {
        Open(Feedbacks(12, i => i == 12 ? "spam" : Statuses[i - 1]));
        // The unknown status still lists id 12 first.
        Assert.Equal(Range(12, 11, 10, 9, 8, 7, 6, 5, 4, 3), Ids());
        Assert.Equal("Ошибка", Column("status")[0]);
        // 12 rows need a second page, so the pager shows.
        Assert.True(Find("Comments/List/Pager").gameObject.activeSelf);
        for (int filter = 1; filter <= 3; filter++)
        {
            Select(filter);
            Assert.DoesNotContain("12", Ids());
        }
        Select(0);
        // Row 0 is id 12. Its detail offers moderation and shows no badge.
        OpenRow(0);
        Assert.True(Find("Comments/Detail/Status/Moderation").gameObject.activeSelf);
        Assert.False(Find("Comments/Detail/Status/Badge").gameObject.activeSelf);
    }
}
