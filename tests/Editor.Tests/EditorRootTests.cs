/*
 * Exercises editor layout on hand-built GameObjects: a Page that lays elements out in a Grid
 * inside its scroll view, and TextWithEvents, which cuts link markup out of the shown text and
 * records where each link sits. EngineLoop is reset in both the constructor and Dispose, and xUnit
 * builds and disposes a new instance for each test, so each test starts and ends with a fresh
 * loop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class EditorRootTests : IDisposable
{
    public EditorRootTests() { EngineLoop.Reset(); }
    public void Dispose() { EngineLoop.Reset(); }

    /// <summary>
    /// A bare Image element 200 wide whose own RectTransform is the one the page rescales.
    /// </summary>
    static UIElement Element(float height)
    {
        var go = new GameObject("Image", typeof(RectTransform));
        var element = go.AddComponent<UIElement>();
        element.type = ElementType.Image;
        element.rescaleObject = (RectTransform)go.transform;
        element.rescaleObject.sizeDelta = new Vector2(200, height);
        return element;
    }

    [Fact]
    public void PageElementsGoFullWidthOneUnderAnotherAndTheContainerGrows()
    {
        var page = new GameObject("Page", typeof(RectTransform)).AddComponent<Page>();
        var menu = new GameObject("PageLeftMenu", typeof(RectTransform));
        menu.transform.SetParent(page.transform, false);
        page.pageLeftMenu = menu.AddComponent<PageLeftMenu>();
        menu.SetActive(false);
        var view = new GameObject("Scroll View", typeof(RectTransform), typeof(Image));
        view.transform.SetParent(page.transform, false);
        ((RectTransform)view.transform).sizeDelta = new Vector2(1000, 600);
        var content = new GameObject("Content", typeof(RectTransform));
        content.transform.SetParent(view.transform, false);
        page.container = view.AddComponent<ScrollRect>();
        page.container.content = (RectTransform)content.transform;
        var box = view.AddComponent<UIContainer>();
        page.template = PageTemplate.Grid;
        // Taken before any element is added, so the growth can be measured against it.
        float height = box.container.sizeDelta.y;

        UIElement first = Element(100), second = Element(50);
        page.addElement(first.gameObject, Vector2.zero);
        page.addElement(second.gameObject, Vector2.zero);

        Assert.Same(content.transform, second.transform.parent);
        Assert.Equal(new Vector2(0, Page.INITIAL_TOP_OFFSET), first.trans.anchoredPosition);
        // Each element goes below the previous one by that one's height plus 5: 100 + 5 = 105.
        Assert.Equal(new Vector2(0, Page.INITIAL_TOP_OFFSET - 105), second.trans.anchoredPosition);
        // The Grid template replaces the 200 width set by Element with the page width, 971 here.
        Assert.Equal(971, second.rescaleObject.sizeDelta.x);
        // The content grows 100 + 5 + 50 + 5 = 160, and GetOffset gives the y where a next element
        // would go.
        Assert.Equal(height + 160, box.container.sizeDelta.y);
        Assert.Equal(Page.INITIAL_TOP_OFFSET - 160, box.GetOffset());

        // Two elements on one row become neighbours; a deleted one no longer takes place.
        second.trans.anchoredPosition = new Vector2(500, first.trans.anchoredPosition.y);
        // With second moved to x 500 on first's row, gatherNeighbour pairs the two.
        box.gatherNeighbour();
        Assert.Same(second, first.neighbour);
        page.deleteElement(first);
        Assert.Null(second.neighbour);
        // After the deletion only second's 50 + 5 counts toward the offset.
        Assert.Equal(Page.INITIAL_TOP_OFFSET - 55, box.GetOffset());
    }

    [Fact]
    public void LinksAreCutFromTheShownTextAndKeptByTheirName()
    {
        var output = new GameObject("Output", typeof(RectTransform)).AddComponent<TextWithEvents>();
        var input = new GameObject("Input", typeof(RectTransform));
        var field = input.AddComponent<InputField>();
        field.lineType = InputField.LineType.MultiLineNewline;
        input.AddComponent<ExampleInputText>().output_text = output;
        // One step lets ExampleInputText copy the input field's starting text to the output.
        EngineLoop.Step();

        Assert.Equal(field.text, output.text);
        string shown = "Привет! Вот <color=#ffffffff>ссылка!</color>\nА вот еще <color=#ffffffff>одна...</color>";
        int[] first = output.linksList["link1"][0].linkStartAt;
        int[] second = output.linksList["link2"][0].linkStartAt;
        // linkStartAt holds [start, end) indexes into the text including its colour tags.
        Assert.Equal("ссылка!", shown.Substring(first[0], first[1] - first[0]));
        Assert.Equal("одна...", shown.Substring(second[0], second[1] - second[0]));

        // The form the text toolbar writes, keyed by the whole address.
        output.text = "Сайт: <color=#00D8D8FF><a href=http://example.org>тут</a></color>";
        // An <a> tag's link is keyed by its href value. The shown text keeps the colour tag and
        // drops <a>: "Сайт: " is 6 characters and the colour tag 17, so "тут" spans 23 to 26.
        List<Link> site = output.linksList["http://example.org"];
        Assert.Single(site);
        Assert.Equal(new[] { 23, 26 }, site[0].linkStartAt);
        // One quad per shown character is what HyperButton's hit test indexes by linkStartAt.
        Assert.Equal(34 * 4, output.cachedTextGenerator.verts.Count);
    }
}
