// Part of the start: builds the page widgets' prefabs and windows (news, teachers, feedback form, schedule, canteen menu), as the main scene file would hold them.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Every method here is static and builds objects with the SceneBuilder helpers imported by using
/// static, then assigns each new component's fields to the objects just made for it.
/// </summary>
public static class WidgetScene
{
    /// <summary>
    /// Widget prefabs go under the constructor's Prefabs child and their tool buttons under
    /// ComponentsTool; the windows that pop up (the person popup, the schedule type chooser and the
    /// schedule editor) are made directly under the constructor instead.
    /// </summary>
    public static void Build(Constructor constructor, EditContent edit)
    {
        var c = constructor.transform;
        // Transform.Find returns null for a missing child, so the constructor must already hold
        // Prefabs and ComponentsTool, with TypicalForms and Feedback beneath the latter, or the
        // builders get a null parent.
        var prefabs = c.Find("Prefabs");
        var tools = c.Find("ComponentsTool");
        BuildNews(edit, prefabs, tools.Find("TypicalForms"));
        BuildTeachers(c, edit, prefabs, tools.Find("TypicalForms"));
        BuildFeedback(edit, prefabs, tools.Find("Feedback"));
        BuildSchedule(c, edit, prefabs);
        // The canteen menu is a plain UIElement of 923 by 600 with no children; only its
        // GameObject is stored on EditContent.
        edit.m_prefCanteenMenuElement = Element<UIElement>("CanteenMenu", prefabs, ElementType.CanteenMenu, 923, 600).gameObject;
    }

    // News: the form holds its hidden item template first (NewsForm styles it per column mode), then its controls.
    static void BuildNews(EditContent edit, Transform prefabs, Transform tool)
    {
        var box = Element<UIElement>("News", prefabs, ElementType.News, 923, 60);
        // Only the constraint kind is set here; no column count is given.
        box.gameObject.AddComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        var form = box.gameObject.AddComponent<NewsForm>();
        // The buttons below are bound to methods of this template item itself (OpenImage,
        // ShowAttachPage), not to the form.
        var item = form.prefab = Add<NewsItem>("NewsItem", box.transform, false);
        item.selectable = false;
        // The icon starts with the placeholder texture from Blank.
        item.icon = Blank(RawImage("Icon", item.transform));
        Button("ImageButton", item.transform, "Изображение", item.OpenImage);
        item.title = Field("Title", item.transform);
        item.desc = Field("Desc", item.transform);
        // The cast assumes Button made a UI object with a RectTransform; a plain Transform would
        // make it throw.
        item.link = (RectTransform)Button("Link", item.transform, "Ссылка", item.ShowAttachPage).transform;
        var controls = Node("Controls", box.transform).transform;
        // One ToggleGroup on Controls makes the two column toggles exclusive: Column1 starts on
        // and Column2 off, and turning one on turns the other off. Only Column2Toggle is kept on
        // the form.
        var columns = controls.gameObject.AddComponent<ToggleGroup>();
        Toggle("Column1Toggle", controls, true, form.On1Column).group = columns;
        (form.Column2Toggle = Toggle("Column2Toggle", controls, false, form.On2Column)).group = columns;
        // Both add buttons have the same "+" caption; they differ only in the handler, AddToTop or
        // AddToBottom.
        Button("AddTopButton", controls, "+", form.AddToTop);
        Button("AddBottomButton", controls, "+", form.AddToBottom);
        edit.newsBox = box.gameObject;
        // The tool button is made last, after the box is finished and stored in edit.newsBox,
        // which is what it receives.
        Create(tool, "NewsButton", edit, edit.newsBox);
    }

    // Teachers: a grid of cards ending with "Add"; a card's fields are edited in the PersonPopup window.
    static void BuildTeachers(Transform c, EditContent edit, Transform prefabs, Transform tool)
    {
        // One popup, under the constructor and made with the false flag, serves every teacher
        // card.
        var popup = Add<PersonPopup>("PersonPopup", c, false);
        // Four input fields named Name, Position, Subject and About, made in that order; none of
        // them is assigned to a field here.
        foreach (var name in new[] { "Name", "Position", "Subject", "About" }) Field(name, popup.transform);
        Button("SaveButton", popup.transform, "OK", popup.SaveValues);
        // Close passes false to Shows for the popup itself, while Save only calls SaveValues.
        Shows(Button("CloseButton", popup.transform, "X"), popup.gameObject, false);

        // The card prefab, stored below as the form's personPrefab.
        var person = Add<Person>("Person", prefabs);
        person.icon = Blank(RawImage("Icon", person.transform));
        // A fixed 200 by 200 icon inside the 290 by 380 cell set on the grid below.
        person.icon.rectTransform.sizeDelta = new Vector2(200, 200);
        person.personName = Label("Name", person.transform);
        Button("ImageButton", person.transform, "Фото", person.OpenImage);
        // A persistent listener with the card as its object argument: Instantiate remaps
        // references inside the copied hierarchy, so each copied card's Edit passes that copy to
        // the single shared popup's LoadValues.
        UnityEventTools.AddObjectPersistentListener(Button("EditButton", person.transform, "Изменить").onClick, popup.LoadValues, person);
        Button("DeleteButton", person.transform, "X", person.Delete);

        var box = Element<UIElement>("Teachers", prefabs, ElementType.Teachers, 923, 390);
        // Three columns of 290 plus two gaps of 10 make 890, which fits the 923 width; the 390
        // height holds one 380 row plus a 10 gap.
        var grid = box.gameObject.AddComponent<GridLayoutGroup>();
        grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        grid.constraintCount = 3;
        grid.cellSize = new Vector2(290, 380);
        grid.spacing = new Vector2(10, 10);
        var form = box.gameObject.AddComponent<TeacherForm>();
        form.personPrefab = person;
        // Add is a child of the grid box, so it takes a 290 by 380 cell like any card.
        Button("Add", box.transform, "+", form.AddPerson);
        edit.teachersBox = box.gameObject;
        Create(tool, "TeachersButton", edit, edit.teachersBox);
    }

    // Feedback form: captions are edited in place (SaveText); btn_edit shows the element's EditPanel with its options.
    static void BuildFeedback(EditContent edit, Transform prefabs, Transform tool)
    {
        // FeedName gets neither a caption nor an edit panel, so it has no EditPanel child and no
        // toggle groups.
        edit.FeedName = Feed("FeedName", prefabs, ElementType.FeedName, 900, 80, null, false).gameObject;
        // Contact data has no caption but has an edit panel; its two groups go inside that panel,
        // which exists only because panel is true here.
        var contact = Feed("FeedContactData", prefabs, ElementType.FeedContactData, 900, 200, null, true);
        Group(contact, "Email", contact.transform.Find("EditPanel"), "Required", "Optional");
        Group(contact, "Phone", contact.transform.Find("EditPanel"), "Required", "Optional");
        edit.FeedContactData = contact.gameObject;
        var comment = Feed("FeedComment", prefabs, ElementType.FeedComment, 900, 200, "Комментарий", true);
        // The comment's single-option group sits on the element itself, not in its EditPanel; with
        // one option, switch-off is allowed and Required works as an on/off box.
        Group(comment, "Required", comment.transform, "Required");
        edit.FeedComment = comment.gameObject;
        var rating = Feed("FeedRating", prefabs, ElementType.FeedRating, 900, 120, "Оценка", true);
        // The rating scale has two exclusive options, with 5 on and 10 off at first.
        Group(rating, "Scale", rating.transform.Find("EditPanel"), "5", "10");
        edit.FeedRating = rating.gameObject;
        // Category is 130 by 130, unlike the 900-wide parts, and has a delete button calling its
        // own DeleteCategory.
        var category = Feed("FeedCategory", prefabs, ElementType.FeedCategory, 130, 130, "Категория", true);
        Button("DeleteButton", category.transform, "X", category.DeleteCategory);
        edit.FeedCategory = category.gameObject;
        var plus = Feed("FeedPlusBtn", prefabs, ElementType.FeedBtnPlus, 130, 130, null, false);
        // The plus button's argument is edit.FeedCategory, assigned two lines above, so it must be
        // built after the category; moved earlier, it would get null.
        UnityEventTools.AddObjectPersistentListener(Button("Plus", plus.transform, "+").onClick, plus.CategoryPlus, edit.FeedCategory);
        edit.FeedPlusBtn = plus.gameObject;
        // One tool button for each of the five prefabs (the plus button excluded), named and
        // captioned with the prefab's name, e.g. "FeedRating"; each calls that prefab's own
        // CreateElementFeedback with the prefab as argument.
        foreach (var prefab in new[] { edit.FeedContactData, edit.FeedCategory, edit.FeedName, edit.FeedComment, edit.FeedRating })
            UnityEventTools.AddObjectPersistentListener(Button(prefab.name, tool, prefab.name).onClick, prefab.GetComponent<Feedback>().CreateElementFeedback, prefab);
    }

    /// <summary>
    /// Makes one feedback element of w by h. A null caption means no Caption field and no SaveText;
    /// panel false means no EditPanel, btn_edit or OK button.
    /// </summary>
    static Feedback Feed(string name, Transform prefabs, ElementType type, float w, float h, string caption, bool panel)
    {
        var f = Element<Feedback>(name, prefabs, type, w, h);
        // SaveText keeps the input's text component, not the input field itself.
        if (caption != null) f.SaveText = Field("Caption", f.transform, caption).textComponent;
        if (panel)
        {
            var editPanel = Node("EditPanel", f.transform, false);
            Shows(Button("btn_edit", f.transform, "..."), editPanel);
            // OK is placed inside EditPanel and calls the element's Unselect; no Shows call is
            // bound to it.
            Button("OkButton", editPanel.transform, "OK", f.Unselect);
        }
        return f;
    }

    /// <summary>
    /// Adds a ToggleGroup named name under parent, one toggle per option, and records the group in
    /// the element's SaveToggleGroup list.
    /// </summary>
    static void Group(Feedback f, string name, Transform parent, params string[] options)
    {
        var group = Add<ToggleGroup>(name, parent);
        // With two or more options one must stay on; only a lone option can be cleared. E.g. for
        // Email, clicking Required again leaves it on, while the comment's single Required can be
        // turned off.
        group.allowSwitchOff = options.Length == 1;
        // The option equal to options[0] starts on, compared as a string, so a repeated first
        // option would also start on; the group is set after each toggle is made.
        foreach (var option in options) Toggle(option, group.transform, option == options[0]).group = group;
        f.SaveToggleGroup.Add(group);
    }

    // The interactive schedule: the type chooser, the element with its cells, and its editor with four tabs.
    static void BuildSchedule(Transform c, EditContent edit, Transform prefabs)
    {
        // The type chooser window keeps its two kind buttons; no handlers are bound to them here.
        var chooser = Add<UIEditorChooseScheludeType>("ChooseScheludeType", c, false);
        chooser.m_btnChooseSchool = Button("SchoolButton", chooser.transform, "Школа");
        chooser.m_btnChooseHighSchool = Button("HighSchoolButton", chooser.transform, "ВУЗ");
        edit.m_panelChooseScheludeType = chooser.gameObject;

        // The filter, class, lesson-time and lesson objects are stored on the schedule as its
        // m_pref fields further down.
        var filter = Add<UIInteractiveScheludeFilter>("Filter", prefabs);
        // The button gets an empty caption; its Text is searched with includeInactive true, so it
        // is found even under an inactive object, and both the button and the label are stored.
        filter.m_Text = (filter.m_Button = Button("Button", filter.transform, "")).GetComponentInChildren<Text>(true);
        var cls = Add<UIInteractiveScheludeClass>("Class", prefabs);
        cls.m_Text = (cls.m_Button = Button("Button", cls.transform, "")).GetComponentInChildren<Text>(true);
        var time = Add<UIInteractiveScheludeTimes>("LessonTime", prefabs);
        time.m_txtFrom = Label("From", time.transform);
        time.m_txtTo = Label("To", time.transform);
        var lesson = Add<UIInteractiveScheludeLesson>("Lesson", prefabs);
        lesson.m_txtSubject = Label("Subject", lesson.transform);
        lesson.m_txtCabinet = Label("Cabinet", lesson.transform);
        lesson.m_txtTeacher = Label("Teacher", lesson.transform);
        lesson.m_txtScheludeChanges = Label("Changes", lesson.transform);

        var element = Element<UIElement>("InteractiveSchelude", prefabs, ElementType.InteractiveSchelude, 923, 900);
        element.selectable = false;
        var s = element.gameObject.AddComponent<UIInteractiveSchelude>();
        s.m_txtHeader = Label("Header", element.transform);
        s.m_btnEdit = Button("EditButton", element.transform, "Редактировать");
        // The element has two parts: GroupChoice, holding the filters, class dropdowns and class
        // grid, and the week view Schelude, made with the false flag.
        var choice = s.m_PanelGroupChoice = Rect("GroupChoice", element.transform);
        s.m_GridFilters = Rect("Filters", choice);
        s.m_btnResetFilters = Button("ResetButton", choice, "Сбросить");
        s.m_txtChosenFilter = Label("ChosenFilter", choice);
        s.m_txtClassNumber = Label("ClassNumberLabel", choice);
        // Drop adds the template object a Dropdown needs to show its list.
        s.m_dropClassNumber = Drop("ClassNumber", choice);
        s.m_txtClassWord = Label("ClassWordLabel", choice);
        s.m_dropClassWord = Drop("ClassWord", choice);
        s.m_dropClassDepartments = Drop("Departments", choice);
        s.m_GridClasses = Rect("Classes", choice);
        s.m_prefFilter = filter.gameObject;
        s.m_prefClass = cls.gameObject;
        var week = s.m_PanelInteractiveSchelude = Rect("Schelude", element.transform, false);
        s.m_txtClassWord1 = Label("ClassName", week);
        s.m_txtDescr = Label("Descr", week);
        s.m_txtDateTime = Label("DateTime", week);
        s.m_txtCurrentWeekEven = Label("CurrentWeek", week);
        s.m_btnSwitchToEvenWeek = Button("EvenWeekButton", week, "Четная");
        s.m_btnSwitchToUnevenWeek = Button("UnevenWeekButton", week, "Нечетная");
        // m_HighSchoolObjects holds exactly the two week buttons.
        s.m_HighSchoolObjects = new[] { s.m_btnSwitchToEvenWeek.gameObject, s.m_btnSwitchToUnevenWeek.gameObject };
        // Normal colour is RGB (0.2, 0.4, 0.8); disabled is gray.
        s.m_NormalColor = new Color(0.2f, 0.4f, 0.8f);
        s.m_DisabledColor = Color.gray;
        // Seven grids of eight slots each, one for times and one per day from Day1 to Day6, which
        // is 56 slots.
        s.m_gridTimes = Slots("Times", week);
        s.m_gridDay1 = Slots("Day1", week);
        s.m_gridDay2 = Slots("Day2", week);
        s.m_gridDay3 = Slots("Day3", week);
        s.m_gridDay4 = Slots("Day4", week);
        s.m_gridDay5 = Slots("Day5", week);
        s.m_gridDay6 = Slots("Day6", week);
        s.m_prefLessonTime = time.gameObject;
        s.m_prefLesson = lesson.gameObject;
        // Only the element goes on EditContent; the smaller prefabs are reachable only through the
        // element's own fields.
        edit.m_prefInteractiveScheludeElement = element.gameObject;

        // The editor is built next but receives none of the objects made above.
        BuildScheduleEditing(c, edit, prefabs);
    }

    static void BuildScheduleEditing(Transform c, EditContent edit, Transform prefabs)
    {
        // Stored on EditContent and made under the constructor with the false flag; ExitButton
        // passes false to Shows for it.
        var ed = edit.m_UIInteractiveScheludeEditing = Add<UIInteractiveScheludeEditing>("InteractiveScheludeEditing", c, false);
        var e = ed.transform;
        ed.colorSelectedTab = Color.black;
        ed.colorUnselectedTab = Color.gray;
        // names and captions are parallel arrays: 0 Times, 1 Classes, 2 Types, 3 Departments. The
        // code below takes panels by these indexes, so reordering names moves each section's
        // content to another panel.
        string[] names = { "Times", "Classes", "Types", "Departments" }, captions = { "Время уроков", "Классы", "Типы", "Отделения" };
        var tabs = Node("Tabs", e).transform;
        var panels = new Transform[4];
        ed.m_Tabs = new Text[4];
        // The panels are made before the tabs because each tab refers to all four; only panel 0
        // gets the true flag, matching tab 0.
        for (int i = 0; i < 4; i++) panels[i] = Node(names[i], e, i == 0).transform;
        for (int i = 0; i < 4; i++)
        {
            var tab = Button(names[i] + "Tab", tabs, captions[i]);
            ed.m_Tabs[i] = tab.GetComponentInChildren<Text>(true);
            // Persistent listeners are saved with the object, unlike ones added with AddListener;
            // the int argument tells SetTabColor which tab was clicked.
            UnityEventTools.AddIntPersistentListener(tab.onClick, ed.SetTabColor, i);
            // Each tab registers all four panels with Shows, true only for its own, e.g. the Types
            // tab, i = 2, passes true for panels[2] and false for the other three.
            for (int j = 0; j < 4; j++) Shows(tab, panels[j].gameObject, j == i);
        }
        // Must come after the loop, since it reads m_Tabs[0] and m_Tabs[1], which are null until
        // the tabs exist; each entry gives a tab two alternative captions.
        var wording = e.gameObject.AddComponent<UIVariousTextHelper>();
        wording.m_Texts.Add(new UIVariousTextHelper.VariousText { m_Text = ed.m_Tabs[0], m_Options = new[] { "Время уроков", "Время пар" } });
        wording.m_Texts.Add(new UIVariousTextHelper.VariousText { m_Text = ed.m_Tabs[1], m_Options = new[] { "Классы", "Группы" } });
        ed.m_btnExit = Button("ExitButton", e, "Выход");
        Shows(ed.m_btnExit, ed.gameObject, false);

        // Lesson times.
        var times = panels[0];
        // The times, classes and types panels share one shape: a Grid, an add button and a
        // Save/Cancel pair numbered 1, 2 and 3 in that order.
        ed.m_gridLessonTimes = Rect("Grid", times);
        ed.m_btnAddLessonTimes = Button("AddButton", times, "+");
        ed.m_btnSave1 = Button("SaveButton", times, "Сохранить");
        ed.m_btnCancel1 = Button("CancelButton", times, "Отменить");
        // Row prefab for one lesson time: its number, the From and To fields and a delete button
        // calling the row's DeleteLessonTime.
        var timeRow = Add<UIInteractiveScheludeTimesEditor>("TimesRow", prefabs);
        timeRow.m_txtLessonNumber = Label("Number", timeRow.transform);
        timeRow.m_inputFrom = Field("From", timeRow.transform);
        timeRow.m_InputTo = Field("To", timeRow.transform);
        Button("DeleteButton", timeRow.transform, "X", timeRow.DeleteLessonTime);
        ed.m_prefUIInteractiveScheludeTimesEditor = timeRow.gameObject;

        // Types, their rename and their links to classes.
        var linkItem = Add<UIInteractiveScheludeLinkItem>("LinkItem", prefabs);
        // linkItem and typeRow each carry an Image and a gray/white colour pair for their selected
        // and unselected states.
        linkItem.gameObject.AddComponent<Image>();
        linkItem.m_txtClassName = Label("Text", linkItem.transform);
        linkItem.m_colorSelected = Color.gray;
        linkItem.m_colorUnselected = Color.white;
        var types = panels[2];
        ed.m_gridTypes = Rect("Grid", types);
        ed.m_btnAddType = Button("AddButton", types, "+");
        ed.m_btnEditType = Button("EditButton", types, "Переименовать");
        ed.m_btnDeleteType = Button("DeleteButton", types, "Удалить");
        ed.m_btnEditLinking = Button("LinkButton", types, "Классы типов");
        ed.m_btnSave3 = Button("SaveButton", types, "Сохранить");
        ed.m_btnCancel3 = Button("CancelButton", types, "Отменить");
        var typeRow = Add<UIInteractiveScheludeTypeEditor>("TypeRow", prefabs);
        typeRow.gameObject.AddComponent<Image>();
        typeRow.m_txtText = Label("Text", typeRow.transform);
        typeRow.m_colorSelected = Color.gray;
        typeRow.m_colorUnselected = Color.white;
        ed.m_prefUIInteractiveScheludeTypeEditor = typeRow.gameObject;
        // The create panel keeps a reference back to the editor, and AddButton shows it; the
        // rename panel gets neither a back reference nor a button here.
        var create = ed.m_CreateFilterPanel = Add<UIInteractiveScheludeCreateFilterPanel>("CreateTypePanel", types, false);
        create.interactiveScheludeEditing = ed;
        create.m_input = Field("Name", create.transform);
        create.m_btnSave = Button("SaveButton", create.transform, "OK");
        Shows(ed.m_btnAddType, create.gameObject);
        var rename = ed.m_EditFilterPanel = Add<UIInteractiveScheludeEditFilterPanel>("EditTypePanel", types, false);
        rename.m_input = Field("Name", rename.transform);
        rename.m_btnSave = Button("SaveButton", rename.transform, "OK");
        var linking = ed.m_EditLinkingPanel = Add<UIInteractiveScheludeLinkingEditingPanel>("LinkingPanel", types, false);
        linking.m_GridFilters = Rect("Grid", linking.transform);
        linking.m_btnSave = Button("SaveButton", linking.transform, "OK");
        // The linking panel's OK passes false to Shows for the panel itself.
        Shows(linking.m_btnSave, linking.gameObject, false);
        // A second Link object is made under prefabs and serves as the linking panel's link
        // prefab, next to linkItem as its item prefab.
        linking.m_prefUIInteractiveScheludeLink = Link("Link", prefabs).gameObject;
        linking.m_prefUIInteractiveScheludeLinkItem = linkItem.gameObject;

        // Classes, their panels and one class's timetable.
        var classes = panels[1];
        ed.m_gridClasses = Rect("Grid", classes);
        ed.m_btnAddClass = Button("AddButton", classes, "+");
        ed.m_btnEditClass = Button("EditButton", classes, "Изменить");
        ed.m_btnDeleteClass = Button("DeleteButton", classes, "Удалить");
        ed.m_btnEditClassSchelude = Button("ScheludeButton", classes, "Расписание");
        ed.m_btnSave2 = Button("SaveButton", classes, "Сохранить");
        ed.m_btnCancel2 = Button("CancelButton", classes, "Отменить");
        var classRow = Add<UIInteractiveScheludeClassEditor>("ClassRow", prefabs);
        // The row's own Image is the only entry added to m_ColorItems; m_color1 and m_color2 are
        // white and light gray.
        classRow.m_ColorItems.Add(classRow.gameObject.AddComponent<Image>());
        classRow.m_Toggle = Toggle("Toggle", classRow.transform);
        classRow.m_txtClassNumber = Label("Course", classRow.transform);
        classRow.m_txtClassWord = Label("Name", classRow.transform);
        classRow.m_txtClassCabinet = Label("Cabinet", classRow.transform);
        classRow.m_txtClassTeacher = Label("Teacher", classRow.transform);
        classRow.m_color1 = Color.white;
        classRow.m_color2 = new Color(0.9f, 0.9f, 0.9f);
        ed.m_prefUIInteractiveScheludeClassEditor = classRow.gameObject;
        // Both class panels get the same linkItem prefab and the same set of fields from
        // ClassPanel.
        ed.m_CreateClassPanel = ClassPanel(Add<UIInteractiveScheludeCreateClassPanel>("CreateClassPanel", classes, false), linkItem.gameObject);
        ed.m_EditClassPanel = ClassPanel(Add<UIInteractiveScheludeEditClassPanel>("EditClassPanel", classes, false), linkItem.gameObject);

        var cs = ed.m_EditClassScheludePanel = Add<UIInteractiveScheludePanelClassScheludeEditing>("ClassScheludePanel", classes, false);
        cs.m_txtClassName = Label("ClassName", cs.transform);
        // Twelve grids, days 1 to 6, each once plain and once "Uneven", with eight lesson editors
        // each, 96 editors in all.
        for (int day = 1; day <= 6; day++)
            foreach (var uneven in new[] { "", "Uneven" })
            {
                var grid = Rect("Day" + day + uneven, cs.transform);
                for (int i = 0; i < 8; i++) LessonEditor("Lesson" + i, grid);
                // The field name is built from the loop, e.g. day 3 with "Uneven" gives
                // "m_gridLessonsDay3Uneven", and day 1 with "" gives "m_gridLessonsDay1".
                Set(cs, "m_gridLessonsDay" + day + uneven, grid);
            }
        cs.m_btnSave = Button("SaveButton", cs.transform, "Сохранить");
        cs.m_btnCancel = Button("CancelButton", cs.transform, "Отменить");
        // The button's caption is empty here; the helper added to it holds its two possible
        // captions.
        cs.m_btnSwitchWeek = Button("SwitchWeekButton", cs.transform, "");
        cs.m_btnSwitchWeek.gameObject.AddComponent<UIVariousTextHelper>().m_Texts.Add(new UIVariousTextHelper.VariousText
            { m_Text = cs.m_btnSwitchWeek.GetComponentInChildren<Text>(true), m_Options = new[] { "Четная неделя", "Нечетная неделя" } });
        cs.m_btnCopyWeek = Button("CopyWeekButton", cs.transform, "Копировать неделю");
        cs.m_toggleWeekEvenOffset = Toggle("WeekOffsetToggle", cs.transform);
        cs.m_txtCurrentWeekEven = Label("CurrentWeek", cs.transform);
        Shows(Button("CloseButton", cs.transform, "X"), cs.gameObject, false);

        // Departments.
        var departments = panels[3];
        ed.m_gridDepartments = Rect("Grid", departments);
        // Departments are edited through one name field and two buttons, with no Save/Cancel pair
        // like the other panels.
        ed.m_inputDepartmentName = Field("Name", departments);
        ed.m_btnCreateEditDepartment = Button("SaveButton", departments, "Добавить");
        ed.m_btnRemoveDepartment = Button("RemoveButton", departments, "Удалить");
        // Row prefab for the departments list: a toggle and a text.
        var item = Add<UIInteractiveScheludeListItem>("ListItem", prefabs);
        item.m_Toggle = Toggle("Toggle", item.transform);
        item.m_txtItemText = Label("Text", item.transform);
        ed.m_prefUIInteractiveSheludeListItem = item.gameObject;
    }

    // The class create and edit panels share their fields; the types list is an expandable link whose grid they fill.
    static T ClassPanel<T>(T panel, GameObject linkItem) where T : MonoBehaviour
    {
        // T is constrained only to MonoBehaviour, so the panel's fields cannot be named in code;
        // Set assigns them by field-name string, and the same names are used for both class panel
        // types.
        var t = panel.transform;
        Set(panel, "m_inputClassNumber", Field("Course", t));
        Set(panel, "m_inputClassWord", Field("Name", t));
        Set(panel, "m_inputClassCabinet", Field("Cabinet", t));
        Set(panel, "m_inputClassTeacher", Field("Teacher", t));
        Set(panel, "m_dropdownClassDepartment", Dropdown("Department", t));
        Set(panel, "m_prefUIInteractiveScheludeLinkItem", linkItem);
        // Built by Link; its inner Grid becomes the panel's m_GridFilters.
        var types = Link("Types", t);
        Set(panel, "m_dropdownTypes", types);
        Set(panel, "m_GridFilters", types.m_GridItems);
        Set(panel, "m_btnSave", Button("SaveButton", t, "OK"));
        Shows(Button("CloseButton", t, "X"), panel.gameObject, false);
        return panel;
    }

    static UIInteractiveScheludeLink Link(string name, Transform parent)
    {
        // An expandable header: an Image, a name label, an arrow, and a List node that holds the
        // Grid.
        var link = Add<UIInteractiveScheludeLink>(name, parent);
        link.gameObject.AddComponent<Image>();
        link.m_txtFilterName = Label("Name", link.transform);
        link.m_imgArrow = Image("Arrow", link.transform);
        link.m_ScrollView = Node("List", link.transform);
        link.m_GridItems = Rect("Grid", link.m_ScrollView.transform);
        link.m_colorSelected = Color.gray;
        link.m_colorUnselected = Color.white;
        return link;
    }

    static void LessonEditor(string name, Transform grid)
    {
        // One lesson cell editor.
        var l = Add<UIInteractiveScheludeLessonEditor>(name, grid);
        l.m_inputSubject = Field("Subject", l.transform);
        l.m_inputCabinet = Field("Cabinet", l.transform);
        l.m_inputTeacher = Field("Teacher", l.transform);
        // Each of the three inputs gets its own OnPointerDownSender.
        foreach (var f in new[] { l.m_inputSubject, l.m_inputCabinet, l.m_inputTeacher }) f.gameObject.AddComponent<OnPointerDownSender>();
        // The changes panel is made with the false flag and holds the Changes field and its OK
        // button.
        l.m_PanelScheludeChanges = Rect("ChangesPanel", l.transform, false);
        l.m_inputScheludeChanges = Field("Changes", l.m_PanelScheludeChanges);
        l.m_btnSaveScheludeChanges = Button("SaveButton", l.m_PanelScheludeChanges, "OK");
    }

    // An element prefab anchored at the page's top left, as Page.addElement places elements.
    // The placeholder picture of a news item or a card until one is chosen (its name is saved).
    static RawImage Blank(RawImage icon)
    {
        // A new 2 by 2 texture for each icon; only its name is set.
        icon.texture = new Texture2D(2, 2) { name = "noimage.png" };
        return icon;
    }


    // Eight cells, one per lesson of a day.
    static RectTransform Slots(string name, Transform parent)
    {
        var grid = Rect(name, parent);
        // Eight plain nodes, named Slot0 to Slot7.
        for (int i = 0; i < 8; i++) Node("Slot" + i, grid);
        return grid;
    }

    static Dropdown Drop(string name, Transform parent)
    {
        var dropdown = Dropdown(name, parent);
        // Made with the false flag.
        dropdown.template = Rect("Template", dropdown.transform, false);
        return dropdown;
    }
}
