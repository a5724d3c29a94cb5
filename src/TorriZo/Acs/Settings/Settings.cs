/*
 * Holds the timing, password, language and e-mail values as a serializable object. SettingsView
 * fills it from the UI and from the server, and sends the text from XmlSerialized.
 */
using System.Xml.Serialization;

namespace TorriZo.Acs.Settings
{
    [System.Serializable]
    public class Settings
    {
        public int InactivityDurationForResetInMinutes { get; set; }
        public int InactivityDurationForResetInSeconds { get; set; }
        public int InactivityDurationForScrnSaverInMinutes { get; set; }
        public int InactivityDurationForScrnSaverInSeconds { get; set; }
        public int ImageChangeTimerForScrnSaverInMinutes { get; set; }
        public int ImageChangeTimerForScrnSaverInSeconds { get; set; }
        public string Password { get; set; }
        public string Language { get; set; }
        public string EMail { get; set; }
        /// <summary>
        /// XmlSerializer skips this computed property. Each read serializes the object anew through
        /// StringSerialize, so later edits to the other properties show up.
        /// </summary>
        [XmlIgnore]
        public string XmlSerialized { get { return StringSerialize.Serialize<Settings>(this); } }
    }
}
