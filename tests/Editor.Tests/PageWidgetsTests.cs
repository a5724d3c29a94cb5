/*
 * Drives the opened editor through the World harness to build pages holding news, teacher,
 * feedback, schedule and canteen widgets, and checks sizes, positions, texts and the JSON the save
 * writes. Each UI test calls Open, creates a page, sends text commands ("click", "type", "select"
 * followed by a hierarchy path that P builds) through w.Input, and reads page 1's saved content
 * through Save. Most tests then reopen with Open(true) and require the second save to deep-equal
 * the first, so every widget must load back exactly what it saved. The last two tests call the
 * schedule model directly, with no editor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The page widgets (issue 10) in the opened editor: news, teachers, feedback form, schedule, canteen menu; each saved and reopened.</summary>
[Collection("Engine")]
public class PageWidgetsTests : IDisposable
{
    /// <summary>
    /// C is the constructor root under the canvas and E the schedule editing window beneath it;
    /// both are prefixes of command paths.
    /// </summary>
    const string C = "Canvas/Constructor/", E = C + "InteractiveScheludeEditing/";
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own World, released in
    /// Dispose.
    /// </summary>
    readonly World w = new World();
    /// <summary>
    /// Replaced by every Open, so after a reopen the tests look widgets up again through it.
    /// </summary>
    EditContent edit;

    public void Dispose() => w.Dispose();

    // The editor as a licensed install has it open; again: the program started anew on the same server data.
    void Open(bool again = false)
    {
        // Restart comes before OpenEditor so the reopened editor reads what the previous save left
        // on the server.
        if (again) w.Restart();
        edit = w.OpenEditor(30);
    }

    // The editor's save; after a reopen page 0 is on show, so page 1's widgets are saved hidden.
    JToken Save()
    {
        // Hidden first so that the wait below only passes once this save has shown the status
        // window again.
        edit.statusWindow.SetActive(false);
        w.Input("click " + C + "EditorMenu/SaveButton");
        Assert.True(w.Until(() => edit.statusWindow.activeSelf, 30));
        edit.UIMaskWindow.DisableMask();
        // Reads the server's copy rather than editor state, and takes the content of page 1's
        // first layout entry; page 0 exists from the start, so every test builds its widget on
        // page 1.
        return JObject.Parse(File.ReadAllText(Path.Combine(w.ServerDir, "keys", World.Key, "layout.json")))["pages"][1]["layout"][0]["content"];
    }

    // The hierarchy path of an object; a name shared with active siblings before it gets its index ("Name[1]").
    static string P(Transform t)
    {
        if (t.parent == null) return t.name;
        int k = 0;
        // Only earlier siblings that have the same name and are active are counted, so inactive
        // ones don't shift the index: active A, inactive A, then A gives the third one "A[1]".
        for (int i = 0; i < t.GetSiblingIndex(); i++) if (t.parent.GetChild(i).name == t.name && t.parent.GetChild(i).gameObject.activeSelf) k++;
        // Recurses up to the root, which is named alone.
        return P(t.parent) + "/" + t.name + (k > 0 ? "[" + k + "]" : "");
    }

    // A picture as a user picks it; the test starts behind the file dialog, at its result handler.
    void Picture(Component target, string file, int width = 40, int height = 10)
    {
        string path = Path.Combine(w.Dir, file);
        // A real PNG of the asked size is written into the harness folder; the 40×10 default gives
        // a 4:1 wide picture.
        File.WriteAllBytes(path, new Texture2D(width, height).EncodeToPNG());
        // Calls the private FileDialogResult by reflection with the file name and its full path,
        // as the dialog would.
        target.GetType().GetMethod("FileDialogResult", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { file, path });
    }

    [Fact]
    public void NewsAddsItemsAtTopAndBottomWithPicturesInTwoColumns()
    {
        Open();
        edit.ActivatePageItem(edit.CreateNewPage(PageTemplate.Grid));
        w.Input("click " + C + "ComponentsTool/TypicalForms/NewsButton");
        var form = edit.pages[1].GetComponentInChildren<NewsForm>();
        // Height before any entry, the base for the growth checks below.
        float h = ((RectTransform)form.transform).sizeDelta.y;
        string F = P(form.transform) + "/";
        // The unindexed path names the first NewsItem(Clone): the first title goes to the only
        // entry, and after AddTopButton the title and text go to the new top entry.
        w.Input("click " + F + "Controls/AddBottomButton", "type \"" + F + "NewsItem(Clone)/Title\" Нижняя",
            "click " + F + "Controls/AddTopButton", "type \"" + F + "NewsItem(Clone)/Title\" Верхняя", "type \"" + F + "NewsItem(Clone)/Desc\" Текст");
        // GetComponentsInChildren returns hierarchy order, so [0] is the top entry.
        var top = form.GetComponentsInChildren<NewsItem>()[0];
        Picture(top, "news.png");
        // Two entries in one column add 540 to the height, and the 40×10 picture is fitted to
        // 200×50, keeping its 4:1 ratio.
        Assert.Equal((h + 540, new Vector2(200, 50)), (((RectTransform)form.transform).sizeDelta.y, top.icon.rectTransform.sizeDelta));
        w.Input("click " + F + "Controls/Column2Toggle");
        // Two entries share one row of two columns (191 high, 71 apart); the reopened form grows the same.
        Assert.Equal((242f, h + 262), (top.icon.rectTransform.sizeDelta.x, ((RectTransform)form.transform).sizeDelta.y));

        var saved = Save();
        var news = saved[0]["content"];
        Assert.Equal(2, (int)news["columns"]);
        // Top entry first; the bottom one, never given a text or picture, saves an empty desc and
        // noimage.png.
        Assert.Equal(new[] { "Верхняя|Текст|news.png", "Нижняя||noimage.png" }, news["items"].Select(i => i["title"] + "|" + i["desc"] + "|" + i["image"]));
        Open(true);
        // After a reopen page 1 is not on show, so inactive objects must be included.
        form = edit.pages[1].GetComponentInChildren<NewsForm>(true);
        // The form's prefab is itself a NewsItem among its children and is left out.
        var items = form.GetComponentsInChildren<NewsItem>(true).Where(i => i != form.prefab).ToArray();
        Assert.Equal(new[] { "Верхняя", "Нижняя" }, items.Select(i => i.title.text));
        // The picture may arrive after the reopen, so its name is polled.
        Assert.True(form.Column2Toggle.isOn && w.Until(() => items[0].icon.texture.name == "news.png", 30));
        Assert.True(JToken.DeepEquals(saved, Save()));
    }

    [Fact]
    public void TeacherCardsKeepOrderGrowByRowsAndTakeFieldsAndPictures()
    {
        Open();
        edit.ActivatePageItem(edit.CreateNewPage(PageTemplate.Grid));
        w.Input("click " + C + "ComponentsTool/TypicalForms/TeachersButton");
        var form = edit.pages[1].GetComponentInChildren<TeacherForm>();
        // The person popup is shared and lives under the constructor, not inside the form.
        string F = P(form.transform) + "/", Popup = C + "PersonPopup/";
        float h = ((RectTransform)form.transform).sizeDelta.y;
        string[] names = { "Иванова", "Петров", "Сидоров", "Орлова" };
        for (int i = 0; i < 4; i++)
        {
            // Each pass adds a card, opens the newest one by index i, fills name and position, and
            // saves the popup.
            w.Input("click " + F + "Add", "click " + F + "Person(Clone)[" + i + "]/EditButton", "type " + Popup + "Name " + names[i], "type " + Popup + "Position Учитель" + i, "click " + Popup + "SaveButton");
            // The first two cards fit the starting height; the third opens a second row of 390 and
            // the fourth shares it.
            Assert.Equal(h + (i < 2 ? 0 : 390), ((RectTransform)form.transform).sizeDelta.y);
        }
        Assert.Equal(names, form.GetComponentsInChildren<Person>().Select(p => p.personName.text));
        // The popup shows the card's own values, the first one being its name.
        w.Input("click " + F + "Person(Clone)[1]/EditButton");
        // The popup is a sibling of the editor; its four fields hold name, position and two empty
        // ones.
        Assert.Equal(new[] { "Петров", "Учитель1", "", "" }, edit.transform.parent.Find("PersonPopup").GetComponentsInChildren<InputField>().Select(f => f.text));
        // Closing without saving, then deleting the third card (Сидоров), leaves three cards.
        w.Input("click " + Popup + "CloseButton", "click " + F + "Person(Clone)[2]/DeleteButton");
        // A second picture is fitted into the card's own box, not the one the first left.
        var icon = form.GetComponentsInChildren<Person>()[1].icon.rectTransform;
        Picture(icon.GetComponentInParent<Person>(), "tall.png", 10, 40);
        Picture(icon.GetComponentInParent<Person>(), "teacher.png");
        // The wide 40×10 picture takes the full 200 width, so its height is 50 and it starts at x
        // 0.
        Assert.Equal((new Vector2(200, 50), 0f), (icon.sizeDelta, icon.anchoredPosition.x));

        var saved = Save();
        // The card's first data field is the name.
        Assert.Equal(new[] { "Иванова|noimage.png", "Петров|teacher.png", "Орлова|noimage.png" }, saved[0]["content"].Select(c => c["data"][0] + "|" + c["image"]));
        Open(true);
        var loaded = edit.pages[1].GetComponentInChildren<TeacherForm>(true).GetComponentsInChildren<Person>(true);
        // All four field values come back, the empty ones included.
        Assert.Equal(new[] { "Петров", "Учитель1", "", "" }, loaded[1].values);
        Assert.True(w.Until(() => loaded[1].icon.texture.name == "teacher.png", 30));
        Assert.True(JToken.DeepEquals(saved, Save()));
    }

    [Fact]
    public void FeedbackFormCategoriesPlusAndEditPanels()
    {
        Open();
        edit.CreateNewPage(PageTemplate.Feedback);
        const string T = "click " + C + "ComponentsTool/Feedback/", Panel = "click " + C + "EditContent/EditPanel/";
        var content = edit.pages[1].container.content;
        // Picks elements of the page by their type's name, inactive ones included.
        List<Feedback> Of(string type) => content.GetComponentsInChildren<Feedback>(true).Where(f => f.type.ToString() == type).ToList();
        float X(Component c) => ((RectTransform)c.transform).anchoredPosition.x;
        // The second contact block is refused, so one stays and the error panel shows; adding a
        // category brings a plus button with it.
        w.Input(T + "FeedContactData", T + "FeedContactData", T + "FeedCategory");
        Assert.Single(Of("FeedContactData"));
        Assert.True(MediaControlManager.Instance.panelError.gameObject.activeSelf);
        var plus = Of("FeedBtnPlus").Single();
        w.Input("click " + P(plus.transform) + "/Plus", "click " + P(plus.transform) + "/Plus");
        var cats = Of("FeedCategory");
        // Each plus click adds a category where the plus was; elements step 140 from 20, so three
        // categories push the plus to 440.
        Assert.Equal(new[] { 20f, 160f, 300f, 440f }, cats.Concat(new[] { plus }).Select(X));
        for (int i = 0; i < 3; i++) w.Input("type \"" + P(cats[i].transform) + "/Caption\" Категория" + i);
        // The middle category (Категория1) is deleted before name, comment and rating are added.
        w.Input("click " + P(cats[1].transform) + "/DeleteButton", T + "FeedName", T + "FeedComment", T + "FeedRating");
        // One frame lets the row lay itself out again.
        w.Frames(1);
        // The two kept categories and the plus close up to 20, 160 and 300.
        Assert.Equal(new[] { 20f, 160f, 300f }, new[] { cats[0], cats[2], plus }.Select(X));

        // A panel is lifted above the page while its element is edited, and given back when another is.
        var rating = Of("FeedRating").Single();
        var contact = Of("FeedContactData").Single();
        // Opening the rating's editor and choosing scale 10 sets its value.
        w.Input("click " + P(rating.transform) + "/btn_edit", Panel + "Scale/10");
        var panel = edit.transform.Find("EditPanel");
        Assert.True(panel.gameObject.activeSelf);
        w.Input("click " + P(contact.transform) + "/btn_edit", Panel + "Phone/Optional");
        // Opening the contact's editor gives the panel back to the rating, hidden.
        Assert.Equal((rating.transform, false), (panel.parent, panel.gameObject.activeSelf));
        w.Input(Panel + "OkButton");
        // After OK the contact's panel sits under the contact element again.
        Assert.NotNull(contact.transform.Find("EditPanel"));

        var saved = Save();
        // Saved in layout order, with the plus between the two remaining categories.
        Assert.Equal("FeedContactData FeedCategory FeedBtnPlus FeedCategory FeedName FeedComment FeedRating", string.Join(" ", saved.Select(e => e["type"])));
        // Email keeps Required since only Phone was changed; saved[3] is the kept second category,
        // whose caption is Категория2.
        Assert.Equal("Required Optional Категория2 10", saved[0]["Email"] + " " + saved[0]["Phone"] + " " + saved[3]["SaveText"] + " " + saved[6]["Scale"]);
        // Shown again after a reopen, the captions are the saved ones.
        Open(true);
        w.Input("click " + C + "PageMenu/Sidebar/PageItem(Clone)[1]");
        Assert.True(JToken.DeepEquals(saved, Save()));

        // The last category takes the plus along.
        content = edit.pages[1].container.content;
        // A frame after each delete lets the row update before the next click.
        foreach (var category in Of("FeedCategory")) { w.Input("click " + P(category.transform) + "/DeleteButton"); w.Frames(1); }
        Assert.Empty(Of("FeedCategory").Concat(Of("FeedBtnPlus")));
    }

    /// <summary>
    /// A group with an empty week, its filters taken from the given type names.
    /// </summary>
    static CGroup Group(int course, string name, string department, params string[] types) =>
        new CGroup { m_iCourse = course, m_sName = name, m_sDepartment = department, m_listFilters = types.ToList(), m_Schelude = new CSchelude() };

    /// <summary>
    /// Three groups: 5 А (Физмат, Проф), 5 Б (Гум, Баз) and 6 А with no department (Проф); only 5 А
    /// has lessons, a Monday even one with a change note and a Monday uneven one.
    /// </summary>
    static CInteractiveSchedule Sample()
    {
        var s = new CInteractiveSchedule
        {
            m_listLessonTimes = new List<CLessonTime> { new CLessonTime("8:00", "8:45"), new CLessonTime("8:55", "9:40") },
            m_listFilters = new List<CFilter> { new CFilter("Проф"), new CFilter("Баз") },
            m_listDepartments = new List<string> { "Физмат", "Гум" },
            m_listGroups = new List<CGroup> { Group(5, "А", "Физмат", "Проф"), Group(5, "Б", "Гум", "Баз"), Group(6, "А", "", "Проф") }
        };
        s.m_listGroups[0].m_Schelude.m_listMondayLessons.Add(new CLesson("Математика", "101", "Иванова", "Замена"));
        s.m_listGroups[0].m_Schelude.m_listMondayLessonsUneven.Add(new CLesson("Химия", "102", "Петров", ""));
        return s;
    }

    // A new schedule page: the chooser makes the element of that kind, which then shows the sample.
    UIInteractiveSchelude NewSchedule(string kind, CInteractiveSchedule.Type type)
    {
        edit.CreateNewPage(PageTemplate.InteractiveSchelude);
        // Creating the page must open the kind chooser, and the click on a kind must close it.
        Assert.True(edit.m_panelChooseScheludeType.activeSelf);
        w.Input("click " + C + "ChooseScheludeType/" + kind);
        Assert.False(edit.m_panelChooseScheludeType.activeSelf);
        var s = edit.pages.Last().GetComponentInChildren<UIInteractiveSchelude>();
        Assert.Equal(type, s.m_InteractiveSchelude.m_Type);
        (s.m_InteractiveSchelude = Sample()).m_Type = type;
        s.LoadLayout();
        w.Frames(1);
        return s;
    }

    [Fact]
    public void ScheduleIsChosenNarrowsClassesAndShowsAWeek()
    {
        Open();
        var s = NewSchedule("SchoolButton", CInteractiveSchedule.Type.School);
        // Click and select prefixes for the group choice panel of this schedule.
        string S = "click " + P(s.transform) + "/GroupChoice/", Select = "select " + P(s.transform) + "/GroupChoice/";
        void Do(params string[] commands) { w.Input(commands); w.Frames(1); }
        // The chosen type's caption, a colon, then the class buttons in order.
        string Classes() => s.m_txtChosenFilter.text + ":" + string.Join(",", s.m_GridClasses.GetComponentsInChildren<UIInteractiveScheludeClass>().Select(c => c.m_Text.text));
        Assert.Equal(("ВЫБЕРИТЕ КЛАСС", ":5 А,5 Б,6 А"), (s.m_txtHeader.text, Classes()));
        Do(S + "Filters/Filter(Clone)[0]/Button");
        // Type Проф keeps 5 А and 6 А; the course list offers "-" then the courses 5 and 6.
        Assert.Equal(("Проф:5 А,6 А", "-,5,6"), (Classes(), string.Join(",", s.m_dropClassNumber.options.Select(o => o.text))));
        // Shown again after another page, the schedule keeps the chosen type.
        Do("click " + C + "PageMenu/Sidebar/PageItem(Clone)[0]", "click " + C + "PageMenu/Sidebar/PageItem(Clone)[1]");
        Assert.True(s.isActiveAndEnabled);
        Assert.Equal("Проф:5 А,6 А", Classes());
        // Option 1 is course 5, leaving 5 А.
        Do(Select + "ClassNumber 1");
        Assert.Equal("Проф:5 А", Classes());
        // After a reset the type caption reads "нет"; department option 2 is Гум, which only 5 Б
        // has.
        Do(S + "ResetButton", Select + "Departments 2");
        Assert.Equal("нет:5 Б", Classes());
        Do(S + "ResetButton");
        Do(S + "Classes/Class(Clone)[0]/Button");
        var lesson = s.m_gridDay1.GetChild(0).GetComponentInChildren<UIInteractiveScheludeLesson>();
        // The second time row starts at 8:55; the lesson shows subject, room, teacher and change
        // note.
        Assert.Equal(("5 А", "8:55", "Математика 101 Иванова Замена"), (s.m_txtClassWord1.text, s.m_gridTimes.GetChild(1).GetComponentInChildren<UIInteractiveScheludeTimes>().m_txtFrom.text,
            lesson.m_txtSubject.text + " " + lesson.m_txtCabinet.text + " " + lesson.m_txtTeacher.text + " " + lesson.m_txtScheludeChanges.text));
        Assert.Equal(s.m_InteractiveSchelude.GetIsEvenWeek() ? "Сегодня ЧЕТНАЯ неделя" : "Сегодня НЕЧЕТНАЯ неделя", s.m_txtCurrentWeekEven.text);
        // The even-week switch is hidden for the School kind.
        Assert.False(s.m_btnSwitchToEvenWeek.gameObject.activeInHierarchy);

        // High school: group names and labels, today's week, and the week switch.
        s = NewSchedule("HighSchoolButton", CInteractiveSchedule.Type.HighSchool);
        // The first high school group is the sample's 5 А, labelled name before course as "А5".
        Do("click " + P(s.m_GridClasses) + "/Class(Clone)[0]/Button");
        string Subject() => s.m_gridDay1.GetChild(0).GetComponentInChildren<UIInteractiveScheludeLesson>().m_txtSubject.text;
        Assert.Equal(("ВЫБЕРИТЕ ГРУППУ", "Номер курса", "А5"), (s.m_txtHeader.text, s.m_txtClassNumber.text, s.m_txtClassWord1.text));
        // Monday shows the even-week lesson or the uneven one, depending on today's parity.
        Assert.Equal(s.m_InteractiveSchelude.GetIsEvenWeek() ? "Математика" : "Химия", Subject());
        Do("click " + P(s.m_btnSwitchToUnevenWeek.transform));
        Assert.Equal("Химия", Subject());
        Do("click " + P(s.m_btnSwitchToEvenWeek.transform));
        Assert.Equal("Математика", Subject());

        // A new schedule page deleted before its kind is chosen: the chooser closes, nothing is made.
        edit.CreateNewPage(PageTemplate.InteractiveSchelude);
        // Page 3 is the new one, after page 0 and the two schedule pages.
        Do("click " + C + "PageMenu/Sidebar/PageItem(Clone)[3]/DeleteButton");
        Do("click " + C + "ChooseScheludeType/SchoolButton");
        Assert.False(edit.m_panelChooseScheludeType.activeSelf);
        // Only the two schedules made earlier exist.
        Assert.Equal(2, edit.GetComponentsInChildren<UIInteractiveSchelude>(true).Length);
    }

    [Fact]
    public void ScheduleEditorTabsSaveAndCancelAndTheXmlComesBackEqual()
    {
        const string D = "Departments/", T = "Types/", K = "Classes/";
        Open();
        edit.CreateNewPage(PageTemplate.InteractiveSchelude);
        w.Input("click " + C + "ChooseScheludeType/SchoolButton");
        var s = edit.pages[1].GetComponentInChildren<UIInteractiveSchelude>();
        // The editor works on this object, so the assertions read it directly.
        var data = s.m_InteractiveSchelude;
        w.Input("click " + P(s.m_btnEdit.transform));
        // Commands on the editor window, one a frame: "Path" clicks, "Path=text" types, "Path#i" selects.
        void Do(params string[] commands)
        {
            foreach (var c in commands)
            {
                // "=" is checked before "#", so a typed text that holds "#" is still typed.
                w.Input(c.Contains("=") ? "type " + E + c.Replace("=", " ") : c.Contains("#") ? "select " + E + c.Replace("#", " ") : "click " + E + c);
                w.Frames(1);
            }
        }

        // Lesson times: at most 8 rows; cancel drops unsaved rows; a row is deleted.
        Do(Enumerable.Repeat("Times/AddButton", 9).ToArray());
        Assert.Equal(8, edit.m_UIInteractiveScheludeEditing.m_gridLessonTimes.childCount);
        // The row kept after the delete only had its start typed, so its end 9:30 is what a new
        // row brings.
        Do("Times/CancelButton", "Times/AddButton", "Times/AddButton", "Times/Grid/TimesRow(Clone)[0]/From=8:00", "Times/Grid/TimesRow(Clone)[1]/DeleteButton", "Times/SaveButton");
        Assert.Equal(new[] { "8:00-9:30" }, data.m_listLessonTimes.Select(t => t.m_sTimeFrom + "-" + t.m_sTimeTo));

        // Departments and types; a created type waits for the tab's save, and cancel drops it.
        Do("Tabs/DepartmentsTab", D + "Name=Физмат", D + "SaveButton", D + "Name=Гум", D + "SaveButton", "Tabs/TypesTab");
        string[] NewType(string name) => new[] { T + "AddButton", T + "CreateTypePanel/Name=" + name, T + "CreateTypePanel/SaveButton" };
        // Проф and Врем are dropped by the cancel; only the Проф made after it is saved.
        Do(NewType("Проф").Concat(NewType("Врем")).Append(T + "CancelButton").Concat(NewType("Проф")).Append(T + "SaveButton").ToArray());
        Assert.Equal(new[] { "Проф" }, data.GetFiltersList());

        // Classes: added with department and type, edited, one deleted.
        const string A = K + "CreateClassPanel/";
        // Department option 1 is Физмат; the link item gives the class type Проф.
        Do("Tabs/ClassesTab", K + "AddButton", A + "Course=5", A + "Name=А", A + "Cabinet=101", A + "Teacher=Иванова", A + "Department#1", A + "Types",
            A + T + "List/Grid/LinkItem(Clone)", A + "SaveButton", K + "AddButton", A + "Course=6", A + "SaveButton", K + "SaveButton",
            K + "Grid/ClassRow(Clone)[0]", K + "EditButton", K + "EditClassPanel/Cabinet=201", K + "EditClassPanel/SaveButton",
            K + "Grid/ClassRow(Clone)[1]", K + "DeleteButton", K + "SaveButton");
        var g = data.m_listGroups.Single();
        Assert.Equal((5, "А", "201", "Иванова", "Физмат", "Проф"), (g.m_iCourse, g.m_sName, g.m_sCabinet, g.m_sTeacher, g.m_sDepartment, g.m_listFilters.Single()));

        // Renames reach the classes, a department's and a type's; a removed department is gone; links are set per type.
        Do("Tabs/DepartmentsTab", D + "Grid/ListItem(Clone)[0]", D + "Name=ФМ", D + "SaveButton", D + "Grid/ListItem(Clone)[1]",
            D + "RemoveButton", "Tabs/TypesTab", T + "Grid/TypeRow(Clone)", T + "EditButton", T + "EditTypePanel/Name=Профиль",
            T + "EditTypePanel/SaveButton", T + "CancelButton");
        Assert.Equal(("ФМ", "Профиль", "Профиль", "ФМ"), (g.m_sDepartment, g.m_listFilters.Single(), data.m_listFilters.Single().m_sName, data.m_listDepartments.Single()));
        // Toggling the class's link item off in the type's linking panel and saving removes the
        // class's only type.
        Do(T + "LinkButton", T + "LinkingPanel/Grid/Link(Clone)", T + "LinkingPanel/Grid/Link(Clone)/List/Grid/LinkItem(Clone)", T + "LinkingPanel/SaveButton");
        Assert.Empty(g.m_listFilters);

        // One class's timetable: both weeks, a change note (double click), the week copy, the week-offset preview.
        const string L = K + "ClassScheludePanel/";
        Do("Tabs/ClassesTab", K + "Grid/ClassRow(Clone)", K + "ScheludeButton", L + "Day1/Lesson0/Subject=Математика");
        // Two clicks with no frame between make the double click that opens the change note.
        w.Input("click " + E + L + "Day1/Lesson0/Subject", "click " + E + L + "Day1/Lesson0/Subject");
        // The week copy carries Monday's lesson and note into the uneven week; Day6Uneven is
        // Saturday's uneven list.
        Do(L + "Day1/Lesson0/ChangesPanel/Changes=Замена", L + "Day1/Lesson0/ChangesPanel/SaveButton", L + "CopyWeekButton", L + "Day6Uneven/Lesson7/Subject=Труд");
        var preview = edit.m_UIInteractiveScheludeEditing.m_EditClassScheludePanel.m_txtCurrentWeekEven;
        string before = preview.text;
        Do(L + "WeekOffsetToggle");
        Assert.NotEqual(before, preview.text);
        // The toggle only changes the preview until the panel is saved.
        Assert.False(data.m_weekOffset);
        Do(L + "SaveButton", "ExitButton");
        var week = g.m_Schelude;
        // Each day holds eight lessons, so Friday has 8 even though none were filled.
        Assert.Equal((true, "Математика", "Замена", "Труд", 8), (data.m_weekOffset, week.m_listMondayLessons[0].m_sSubject,
            week.m_listMondayLessonsUneven[0].m_sSheludeChanges, week.m_listSaturdayLessonsUneven[7].m_sSubject, week.m_listFridayLessons.Count));

        // Saved inside the page as Base64 of its XML (the kind by name), and loaded back equal.
        string xml = StringSerialize.Serialize(data);
        Assert.Contains("<m_Type>School</m_Type>", xml);
        var saved = Save()[0];
        // The page field is Base64 of the XML's bytes; decoded, it must match the model's XML
        // exactly.
        Assert.Equal(xml, StringSerialize.ByteArrayToStr(Convert.FromBase64String((string)saved["InteractiveScheludeData"])));
        Open(true);
        Assert.Equal(xml, StringSerialize.Serialize(edit.pages[1].GetComponentInChildren<UIInteractiveSchelude>(true).m_InteractiveSchelude));
        // A loaded schedule page doesn't open the kind chooser.
        Assert.False(edit.m_panelChooseScheludeType.activeSelf);
        Assert.True(JToken.DeepEquals(saved, Save()[0]));
    }

    [Fact]
    public void CanteenMenuPageMakesItsElementAndKeepsItsSize()
    {
        Open();
        edit.CreateNewPage(PageTemplate.CanteenMenu);
        var menu = edit.pages[1].container.content.GetComponentsInChildren<UIElement>().Single(e => e.type == ElementType.CanteenMenu);
        // Only the height is checked in the save, as "h".
        menu.rescaleObject.sizeDelta = new Vector2(923, 250);
        var saved = Save();
        Assert.Equal(("CanteenMenu", 250f), ((string)saved[0]["type"], (float)saved[0]["h"]));
        Open(true);
        Assert.Single(edit.pages[1].container.content.GetComponentsInChildren<UIElement>(true), e => e.type == ElementType.CanteenMenu);
        Assert.True(JToken.DeepEquals(saved, Save()));
    }

    [Fact]
    public void WeekParityFollowsTheCultureWeekAndTheOffsetInvertsIt()
    {
        var dtfi = DateTimeFormatInfo.CurrentInfo;
        // Even when the current culture's week number for today is divisible by 2.
        bool even = dtfi.Calendar.GetWeekOfYear(DateTime.Now, dtfi.CalendarWeekRule, dtfi.FirstDayOfWeek) % 2 == 0;
        var s = new CInteractiveSchedule();
        // No argument or false gives the culture's parity; true inverts it.
        Assert.Equal((even, !even, even), (s.GetIsEvenWeek(), s.GetIsEvenWeek(true), s.GetIsEvenWeek(false)));
        s.m_weekOffset = true;
        // The offset inverts the default parity.
        Assert.Equal(!even, s.GetIsEvenWeek());
    }

    [Fact]
    public void GroupFiltersTakeADashAsAny()
    {
        var s = Sample();
        // "-" matches any value in that position.
        string Names(string course, string name, string department, string type) => string.Join(",", s.GetGroups(course, name, department, type));
        // A course "x" matches no group, so the join is empty.
        Assert.Equal(("5 А,5 Б,6 А", "5 А,6 А", "5 А", "5 Б", ""), (Names("-", "-", "-", "-"), Names("-", "А", "-", "-"), Names("5", "-", "-", "Проф"), Names("-", "-", "Гум", "-"), Names("x", "-", "-", "-")));
        // 6 А also has Проф but no department, so only Физмат is listed.
        Assert.Equal(new[] { "Физмат" }, s.GetDepartmentsList(new CFilter("Проф")));
    }
}
