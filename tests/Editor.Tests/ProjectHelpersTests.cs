/*
 * Checks project helpers outside the editor: XML and Base64 round trips of media and schedule
 * data, the singleton lookup, deferred child clearing, texture scaling and the playlist window's
 * list boxes. The engine loop is reset before and after every test, so objects one test makes
 * can't reach the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class ProjectHelpersTests : IDisposable
{
    public ProjectHelpersTests() { EngineLoop.Reset(); }
    public void Dispose() { EngineLoop.Reset(); }

    [Fact]
    public void MediaDataGoesThroughXmlAndBadXmlGivesNull()
    {
        var files = new List<MediaFileInfo> { new MediaFileInfo { Name = "Клип", FileName = "clip.mp4" } };
        var data = new MediaData(files, new List<Playlist>());
        // Serialized to XML and read back, the file list keeps its names.
        MediaData back = MediaData.Deserialize(data.XmlSerialized);
        Assert.Equal("Клип", back.mediaFiles[0].Name);
        Assert.Equal("clip.mp4", back.mediaFiles[0].FileName);
        // Broken XML and an empty string both give null rather than throwing.
        Assert.Null(MediaData.Deserialize("<not xml"));
        Assert.Null(StringSerialize.Deserialize<List<MediaFileInfo>>(""));
    }

    [Fact]
    public void ScheduleSurvivesTheBase64FormPageWrites()
    {
        var schedule = new CInteractiveSchedule { m_sDescr = "Расписание", m_Type = CInteractiveSchedule.Type.HighSchool };
        // The same chain the form page uses: XML, its bytes, then Base64, and back the other way.
        string saved = Convert.ToBase64String(StringSerialize.StrToByteArray(StringSerialize.Serialize(schedule)));
        var back = StringSerialize.Deserialize<CInteractiveSchedule>(StringSerialize.ByteArrayToStr(Convert.FromBase64String(saved)));
        Assert.Equal("Расписание", back.m_sDescr);
        Assert.Equal(CInteractiveSchedule.Type.HighSchool, back.m_Type);
    }

    [Fact]
    public void SingletonFindsTheSceneObjectOrMakesOne()
    {
        var manager = new GameObject("Managers").AddComponent<MediaControlManager>();
        // An existing scene object is what Instance returns.
        Assert.Same(manager, MediaControlManager.Instance);
        EngineLoop.Reset();
        // With the scene reset, Instance makes a new object named after the type.
        MediaControlManager made = Singleton<MediaControlManager>.Instance;
        Assert.True(made != null);
        Assert.Equal("MediaControlManager", made.gameObject.name);
        Assert.Same(made, MediaControlManager.Instance);
    }

    [Fact]
    public void ClearChildrenEmptiesTheSlotAtTheEndOfTheFrame()
    {
        var slot = new GameObject("Slot", typeof(RectTransform)).GetComponent<RectTransform>();
        new GameObject("A", typeof(RectTransform)).transform.SetParent(slot);
        new GameObject("B", typeof(RectTransform)).transform.SetParent(slot);
        ClearChildren.Clear(slot);
        // Checked only after one engine step, the point at which the children are gone.
        EngineLoop.Step();
        Assert.Equal(0, slot.childCount);
    }

    [Fact]
    public void TextureScalerMakesTheAskedSizeAndBlendsPixels()
    {
        var source = new Texture2D(4, 2);
        var pixels = new Color[8];
        // In both rows the left two pixels are black and the right two white.
        for (int i = 0; i < 8; i++) pixels[i] = i % 4 < 2 ? Color.black : Color.white;
        source.SetPixels(pixels);
        source.Apply();
        Texture2D half = TextureScaler.ScaleTexture(source, 2, 1);
        Assert.Equal(2, half.width);
        Assert.Equal(1, half.height);
        // Halved to 2×1, the left pixel stays near black and the right near white.
        Assert.True(half.GetPixel(0, 0).r < 0.1f && half.GetPixel(1, 0).r > 0.9f);
        Texture2D wide = TextureScaler.scaled(source, 8, 6, FilterMode.Bilinear);
        Assert.Equal(8, wide.width);
        Assert.Equal(6, wide.height);
        // Scaling leaves the source at its own width.
        Assert.Equal(4, source.width);
    }

    [Fact]
    public void PlaylistWindowAddsTheSelectedFileAndReordersIt()
    {
        var row = new GameObject("Row", typeof(RectTransform));
        var text = new GameObject("Text", typeof(RectTransform)).AddComponent<Text>();
        text.transform.SetParent(row.transform);
        row.AddComponent<StringListBoxItem>().text = text;

        var window = new GameObject("EditPlaylistWindow", typeof(RectTransform)).AddComponent<EditPlaylistWindow>();
        window.listBox_AllFiles = NewListBox("AllFiles", row);
        window.listBox_Files = NewListBox("Files", row);
        foreach (string name in new[] { "a.mp4", "b.mp4", "c.mp4" }) window.listBox_AllFiles.Add(name);
        foreach (string name in new[] { "a.mp4", "c.mp4" })
        {
            // A pointer down selects an item; Add copies the selection into the playlist, so a
            // then c are added.
            window.listBox_AllFiles.Items[name == "a.mp4" ? 0 : 2].OnPointerDown(null);
            window.btn_Add_Click();
        }
        Assert.Equal("c.mp4", window.listBox_AllFiles.SelectedItem.text.text);

        window.listBox_Files.Items[1].OnPointerDown(null);
        // Selecting c at index 1 and moving it up gives c, a.
        window.listBox_Files.MoveUpSelected();
        List<string> kept = window.listBox_Files.StringItems;
        Assert.Equal(new List<string> { "c.mp4", "a.mp4" }, kept);
        window.listBox_Files.RemoveSelected();
        // Removing the selected item clears the selection.
        Assert.Null(window.listBox_Files.SelectedItem);
        Assert.Equal(new List<string> { "a.mp4" }, window.listBox_Files.StringItems);
        window.listBox_Files.Clear();
        Assert.Empty(window.listBox_Files.Items);
        // The list read before Clear still has two items, so StringItems hands back its own list.
        Assert.Equal(2, kept.Count);
    }

    static StringListBox NewListBox(string name, GameObject row)
    {
        var box = new GameObject(name, typeof(RectTransform)).AddComponent<StringListBox>();
        box.itemPrefab = row;
        return box;
    }
}
