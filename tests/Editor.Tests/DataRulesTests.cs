/*
 * Checks data rules that need no running screen: week parity in CInteractiveSchedule, the name and
 * escape helpers in StringUtils, and a Playlist's round trip through XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Xunit;

public class DataRulesTests
{
    [Fact]
    public void WeekParityFollowsTheCalendarAndTheOffsetInvertsIt()
    {
        var dtfi = DateTimeFormatInfo.CurrentInfo;
        // Parity is computed here from the current culture's calendar and week rule, so the test
        // holds for any culture and date.
        bool even = dtfi.Calendar.GetWeekOfYear(DateTime.Now, dtfi.CalendarWeekRule, dtfi.FirstDayOfWeek) % 2 == 0;
        var schedule = new CInteractiveSchedule();
        Assert.Equal(even, schedule.GetIsEvenWeek());
        schedule.m_weekOffset = true;
        Assert.Equal(!even, schedule.GetIsEvenWeek());
        // Passing false ignores m_weekOffset.
        Assert.Equal(even, schedule.GetIsEvenWeek(false));
    }

    [Fact]
    public void NewNameAddsEightLettersBeforeTheExtension()
    {
        // "song.mp3" gains a hyphen and eight capital letters before ".mp3". An empty name gives
        // null.
        Assert.Matches(new Regex(@"^song-[A-Z]{8}\.mp3$"), StringUtils.NewName("song.mp3"));
        Assert.Null(StringUtils.NewName(""));
        Assert.Equal(@"\u0410\u0431", StringUtils.inUtfSequence("Аб"));
    }

    [Fact]
    public void PlaylistCarriesItsDatesThroughXml()
    {
        var start = new DateTime(2026, 3, 1, 9, 30, 0);
        var list = new Playlist("Morning", new List<string> { "a.mp4" }, new List<int> { 1, 3 }, start, start.AddDays(7), 9, 30, 12, 0);
        var serializer = new XmlSerializer(typeof(Playlist));
        var writer = new StringWriter();
        serializer.Serialize(writer, list);
        var back = (Playlist)serializer.Deserialize(new StringReader(writer.ToString()));
        // Both dates, the day list and EndHours survive serialisation and deserialisation.
        Assert.Equal(start, back.StartDateTime);
        Assert.Equal(start.AddDays(7), back.EndDateTime);
        Assert.Equal(new List<int> { 1, 3 }, back.days);
        Assert.Equal(12, back.EndHours);
    }
}
