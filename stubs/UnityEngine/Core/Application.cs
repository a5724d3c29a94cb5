// Stand-in for Unity's UnityEngine.Application: data paths from settings, Quit asks the frame loop to stop.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        static string ProgramDir()
        {
            string loc = Assembly.GetEntryAssembly()?.Location;
            return string.IsNullOrEmpty(loc) ? AppDomain.CurrentDomain.BaseDirectory : Path.GetDirectoryName(loc);
        }

        static string Dir(string variable, string fallback)
        {
            string dir = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(dir)) dir = Path.Combine(ProgramDir(), fallback);
            dir = Path.GetFullPath(dir);
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string dataPath => Dir("UNITY_DATA_PATH", "Data");
        public static string persistentDataPath => Dir("UNITY_PERSISTENT_DATA_PATH", "PersistentData");
        public static bool isPlaying => true;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.QuitRequested = true;
        }

        /// <summary>
        /// Only logs the address, whereas Unity's OpenURL hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }
}
