/*
 * Shows the installed editor version and a list of release notes. Start reads the version from the
 * registry, adds it to the child label, and downloads a JSON object of version-to-note pairs. Each
 * pair gets a copy of the template button, which fills and opens the note view when clicked. The
 * template itself is hidden afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Newtonsoft.Json;
using Microsoft.Win32;


public class PathLogs : MonoBehaviour
{
    Dictionary<string, string> _dictPathLogs;

    [SerializeField]
    GameObject _btnVersionNote;
    [SerializeField]
    GameObject _viewPathNote;

    string _url = "http://api.media-editor.example/public/dist/PathLogsEditor.json";
    string _registryKey = @"SOFTWARE\WOW6432Node\VallaNo\Sigma_Editor";

    void Start()
    {
        //Get registry key of the editor
        RegistryKey rk = Registry.LocalMachine;
        rk = rk.OpenSubKey(_registryKey);
        string ver;
        // A missing registry key falls back to version "0.0.0" and logs an error.
        if(rk == null)
        {
            Debug.LogError("Ключ реестра NULL");
            ver = "0.0.0";
        }
        else
        {
            //Get key Version
            ver = (string)rk.GetValue("Version");
        }
        GetComponentInChildren<Text>().text += ver;

        StartCoroutine(GetPathLogs(DeserializePathLogs));
    }

    private void DeserializePathLogs(string pathLogs)
    {
        try
        {
            // Malformed JSON is swallowed and leaves the dictionary null, so no buttons are made;
            // the template is hidden either way.
            _dictPathLogs = JsonConvert.DeserializeObject<Dictionary<string, string>>(pathLogs);
        }
        catch (JsonException) { }
        if (_dictPathLogs != null)
        {
            foreach (KeyValuePair<string, string> kvpVer_Note in _dictPathLogs)
            {
                InstantiateBtnVersionNote(kvpVer_Note);
            }
        }

        _btnVersionNote.SetActive(false);
    }

    private void InstantiateBtnVersionNote(KeyValuePair<string, string> kvpVer_Note)
    {
        //Instantiate _btnVersionNote and add text and event 
        GameObject go = Instantiate(_btnVersionNote);
        go.transform.SetParent(_btnVersionNote.transform.parent);
        // Copies go last under the template's parent, so buttons appear in the dictionary's order
        // of enumeration.
        go.transform.SetAsLastSibling();
        go.GetComponentInChildren<Text>().text = kvpVer_Note.Key;
        // The pair is a parameter, so each button's listener keeps its own version and note.
        go.GetComponent<Button>().onClick.AddListener(delegate
        {
            string value = kvpVer_Note.Key + "\n" + kvpVer_Note.Value;
            _viewPathNote.GetComponentInChildren<Text>().text = value;
            _viewPathNote.SetActive(true);
        });
    }

    private IEnumerator GetPathLogs(System.Action<string> callback)
    {
        WWW www = new WWW(_url);
        yield return www;

        callback(www.text);
    }
}
