/*
 * Declares a serializable settings object holding a single viewAll flag.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

[System.Serializable]
public class SettingFeedback
{
    public bool viewAll;
}
