/*
 * Serializable playlist: a name, its file names, a list of day numbers, start and end hours and
 * minutes, plus start and end dates. The XML serializer ignores the two DateTime properties and
 * reads and writes them through the Proxy string properties instead. The constructors and
 * SetValues only assign fields.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml.Serialization;

[Serializable]
public class Playlist
{
    public bool IsDefault;
    public string Name;
    public List<string> fileNames;

    public List<int> days;

    public int StartHours;
    public int StartMinutes;
    public int EndHours;
    public int EndMinutes;

    [XmlIgnore]
    public DateTime StartDateTime { get; set; }

    [XmlIgnore]
    public DateTime EndDateTime { get; set; }

    /// <summary>
    /// Written with the current culture's "G" format and read back with DateTime.Parse, so a file
    /// round-trips only under a culture that parses that format; a bad string throws
    /// FormatException.
    /// </summary>
    [XmlElement]
    public string ProxyStartDateTime
    {
        get
        {
            return StartDateTime.ToString("G");
        }
        set
        {
            StartDateTime = DateTime.Parse(value);
        }
    }

    [XmlElement]
    public string ProxyEndDateTime
    {
        get
        {
            return EndDateTime.ToString("G");
        }
        set
        {
            EndDateTime = DateTime.Parse(value);
        }
    }

    public Playlist()
    {

    }

    /// <summary>
    /// Both dates stay at DateTime's default, and all hours and minutes stay at zero.
    /// </summary>
    public Playlist(string name, List<string> files,List<int> _days)
    {
        this.Name = name;
        this.fileNames = files;
        this.days = _days;
    }

    public Playlist(string name, List<string> files, List<int> _days, string startDate, string EndDate, int startHour, int startMinutes, int endHour, int endMinutes)
    {
        this.Name = name;
        this.fileNames = files;
        this.days = _days;
        // String dates go through the proxy setters, so they must parse or the constructor throws.
        this.ProxyStartDateTime = startDate;
        this.ProxyEndDateTime = EndDate;
        this.StartHours = startHour;
        this.StartMinutes = startMinutes;
        this.EndHours = endHour;
        this.EndMinutes = endMinutes;
    }

    /// <summary>
    /// The lists are kept as given, not copied, so later changes by the caller show up here.
    /// </summary>
    public Playlist(string name, List<string> files, List<int> _days, DateTime startDate, DateTime EndDate, int startHour, int startMinutes, int endHour, int endMinutes)
    {
        this.Name = name;
        this.fileNames = files;
        this.days = _days;
        this.StartDateTime = startDate;
        this.EndDateTime = EndDate;
        this.StartHours = startHour;
        this.StartMinutes = startMinutes;
        this.EndHours = endHour;
        this.EndMinutes = endMinutes;
    }

    public void SetValues(string name, List<string> files, List<int> _days, DateTime startDate, DateTime EndDate, int startHour, int startMinutes, int endHour, int endMinutes)
    {
        this.Name = name;
        this.fileNames = files;
        this.days = _days;
        this.StartDateTime = startDate;
        this.EndDateTime = EndDate;
        this.StartHours = startHour;
        this.StartMinutes = startMinutes;
        this.EndHours = endHour;
        this.EndMinutes = endMinutes;
    }
}
