// Part of the start: builds the feedback moderation screen (its tabs), as the main scene file would hold it.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneBuilder;

public static class FeedbackScreen
{
    static readonly Color Accept = new Color(0.3f, 0.75f, 0.35f, 1f), Decline = new Color(0.9f, 0.3f, 0.3f, 1f),
        Light = Color.white, Dark = new Color(0.93f, 0.93f, 0.93f, 1f), Blue = new Color(0.05f, 0.7f, 1f, 1f), Grey = new Color(0.565f, 0.565f, 0.565f, 1f);

    /// <summary>The screen's root, hidden until its button in the main menu opens it. Its tabs form a toggle
    /// group with none on: the group turns the first (comments) on when the screen first opens, which loads them.</summary>
    public static GameObject Build(Transform root)
    {
        var screen = Node("FeedbackScreen", root, false);
        var tabs = Node("Tabs", screen.transform).AddComponent<ToggleGroup>();
        var comments = BuildComments(screen.transform);
        var stat = Add<TabStat>("Stat", screen.transform, false);
        BuildStat(stat, comments);
        var setting = Add<TabSetting>("Setting", screen.transform, false);
        BuildSetting(setting);
        var panels = new[] { comments.gameObject, stat.gameObject, setting.gameObject };
        Tab(tabs, "CommentsTab", "Отзывы", panels, 0, comments.LoadComment);
        Tab(tabs, "StatTab", "Статистика", panels, 1, stat.LoadStat);
        Tab(tabs, "SettingTab", "Настройки", panels, 2, setting.TabClick);
        return screen;
    }

    // A tab: on each change it shows its panel and hides the others, recolours its label (TabColorChange) and
    // calls its tab's method, so the method always runs on a shown panel (the group switches the old tab off first).
    static void Tab(ToggleGroup group, string name, string caption, GameObject[] panels, int index, UnityAction open)
    {
        var toggle = Toggle(name, group.transform);
        toggle.group = group;
        for (int i = 0; i < panels.Length; i++) UnityEventTools.AddBoolPersistentListener(toggle.onValueChanged, panels[i].SetActive, i == index);
        var look = toggle.gameObject.AddComponent<TabColorChange>();
        Set(look, "_type", TypeTab(1));
        Set(look, "_textForChange", Label("Label", toggle.transform, caption));
        Set(look, "_changeColorText", Blue);
        Set(look, "_defaultColorText", Grey);
        UnityEventTools.AddPersistentListener(toggle.onValueChanged, look.OpenCloseTab);
        UnityEventTools.AddVoidPersistentListener(toggle.onValueChanged, open);
    }

    static object TypeTab(int value) => Enum.ToObject(typeof(TabColorChange).GetNestedType("TypeTab", BindingFlags.NonPublic), value);

    static TabComment BuildComments(Transform screen)
    {
        var tab = Add<TabComment>("Comments", screen, false);
        var prefabs = Node("Prefabs", tab.transform, false).transform;
        Set(tab, "_lightField", Cell("LightField", prefabs, Light));
        Set(tab, "_darkField", Cell("DarkField", prefabs, Dark));
        var pair = Node("CommentPair", prefabs);
        Label("Key", pair.transform);
        Label("Value", pair.transform);
        Set(tab, "_commentKeyValRati", pair);
        Set(tab, "_colorAcceptStat", Accept);
        Set(tab, "_colorDeclineStat", Decline);
        Set(tab, "_colorLightField", Light);
        Set(tab, "_colorDarkField", Dark);

        // Sort by number (on: newest first) and the status filter: the dropdown sets NumDropStat, then Filtr.
        var controls = Node("Controls", tab.transform).transform;
        Toggle("SortDesc", controls, true, tab.Sorting);
        var filter = Dropdown("Filter", controls, "Все", "На модерации", "Одобренные", "Отклоненные");
        UnityEventTools.AddPersistentListener(filter.onValueChanged, (UnityAction<int>)Delegate.CreateDelegate(typeof(UnityAction<int>), tab, "set_NumDropStat"));
        UnityEventTools.AddVoidPersistentListener(filter.onValueChanged, tab.Filtr);

        // The list: one column per field, each with the container of its cells; the row overlays are made by the code.
        var list = Node("List", tab.transform);
        var columns = Node("Columns", list.transform).transform;
        foreach (var name in new[] { "id", "name", "date", "comment", "rating", "contact", "status" })
            Node("Cells", Node(name, columns).transform);
        Set(tab, "_parentField", columns);
        Set(tab, "_parentPagesControll", Pager(list.transform));

        // The detail view: id first (SendStatus reads it), email as a field to copy from, then the comment and
        // rating pairs, and the status: the moderation buttons (child 0) or the badge.
        var detail = Node("Detail", tab.transform, false);
        var back = Button("BackButton", detail.transform, "Назад");
        Shows(back, detail, false);
        Shows(back, list);
        var fields = Node("Fields", detail.transform).transform;
        Label("id", fields);
        Label("name", fields);
        Label("date", fields);
        Label("contact", fields, "Контакты");
        Field("email", fields);
        Label("phone", fields);
        var pairs = Node("Pairs", detail.transform).AddComponent<VerticalLayoutGroup>();
        var status = Node("Status", detail.transform).transform;
        var moderation = Node("Moderation", status).transform;
        UnityEventTools.AddBoolPersistentListener(Button("AcceptButton", moderation, "Одобрить").onClick, tab.SendStatus, true);
        UnityEventTools.AddBoolPersistentListener(Button("DeclineButton", moderation, "Отклонить").onClick, tab.SendStatus, false);
        var badge = Image("Badge", status);
        Label("Text", badge.transform);
        badge.gameObject.SetActive(false);
        Set(tab, "_inComment", detail);
        Set(tab, "_fieldsInComment", fields);
        Set(tab, "_commentParentInComment", pairs.transform);
        Set(tab, "_statusInComment", badge.transform);
        return tab;
    }

    static GameObject Cell(string name, Transform parent, Color color)
    {
        var cell = Image(name, parent);
        cell.color = color;
        Label("Text", cell.transform);
        return cell.gameObject;
    }

    // The page strip in CtrlPageBtnNavigation's child order: back, first, "...", five numbers, "...", last, forward.
    static Transform Pager(Transform parent)
    {
        var strip = Node("Pager", parent, false);
        var nav = strip.AddComponent<CtrlPageBtnNavigation>();
        Button("Back", strip.transform, "<", nav.BackBtn);
        Button("First", strip.transform, "1", () => nav.ChangePage(0));
        Label("LeftDots", strip.transform, "...");
        for (int i = 1; i <= 5; i++) { int b = i; Button("Page" + i, strip.transform, "", () => nav.ChangePage(b)); }
        Label("RightDots", strip.transform, "...");
        Button("Last", strip.transform, "", () => nav.ChangePage(6));
        Button("Next", strip.transform, ">", nav.NextBtn);
        return strip.transform;
    }

    // One panel per rating criterion (a prefab): its name, the count, the average and the bars for 1 to 5
    // (label, bar 400 wide at 100% with its count, percent).
    static void BuildStat(TabStat stat, TabComment comments)
    {
        var critery = Label("Critery", Node("Prefabs", stat.transform, false).transform);
        Label("Text", Image("Value", Node("Count", critery.transform).transform).transform);
        Label("Text", Image("Value", Node("Average", critery.transform).transform).transform);
        var bars = Node("List", Node("Bars", critery.transform).transform).transform;
        for (int i = 1; i <= 5; i++)
        {
            var bar = Node("Bar" + i, bars).transform;
            Label("Label", bar, i.ToString());
            Label("Text", Image("Fill", bar).transform);
            Label("Percent", bar);
        }
        Set(stat, "_criteryParent", Node("Criteria", stat.transform).transform);
        Set(stat, "_panelCritery", critery.gameObject);
        Set(stat, "_tabComment", comments);
    }

    // The "show to all" switch: TabColorChange in toggle mode shows child 1 when on, child 0 when off, and colours the label.
    static void BuildSetting(TabSetting setting)
    {
        var toggle = Toggle("ViewForAll", setting.transform, false, setting.ViewFeedbackForAll);
        Image("Off", toggle.transform);
        Image("On", toggle.transform).gameObject.SetActive(false);
        Label("Label", toggle.transform, "Показывать отзывы всем");
        var look = toggle.gameObject.AddComponent<TabColorChange>();
        Set(look, "_type", TypeTab(2));
        UnityEventTools.AddPersistentListener(toggle.onValueChanged, look.ToogleOnOff);
        Set(setting, "_viewForAllToggle", toggle);
    }
}
