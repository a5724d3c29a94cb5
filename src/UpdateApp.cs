/*
 * Checks for a newer release and, if one exists, starts an external updater and quits. GetUpdate
 * downloads a text file and hands it to Restart. Restart pulls a version number from that text and
 * compares it with the version stored in the Windows registry. If they differ, it launches
 * updater.exe from the registry's install path and closes the app after a delay.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using UnityEngine;
using Debug = UnityEngine.Debug;


public class UpdateApp : MonoBehaviour
{
    private void Awake()
    {
                    
    }

    private string _url = "http://sigma-api.updates.example/public/dist/UpdateInfoEditor.txt";
    private string _registryKey = @"SOFTWARE\WOW6432Node\Sigma_Media\Sigma_Editor";
    private string _nameBatFile = "startTask.bat";

    /// <summary>
    /// Set by Restart from the registry's Path value and used to locate updater.exe.
    /// </summary>
    private string path = "";
    private string oldVer = "";

    public void CheckUpdate()
    {
        
            // The downloaded text reaches Restart only after the request finishes.
            StartCoroutine(GetUpdate(Restart));
        
    }

    public void Restart(string info)
    {
        // Takes the first dotted triple of one- or two-digit parts, e.g. "release 2.10.4 notes"
        // gives "2.10.4".
        var matches = new Regex(@"\d{1,2}\.\d{1,2}\.\d{1,2}").Matches(info);
        string newver = string.Empty;

        if (matches.Count > 0)
        {
            newver = matches[0].Value;
        }

        
        Microsoft.Win32.RegistryKey key;

        key = Microsoft.Win32.Registry.LocalMachine;
        key = key.OpenSubKey(_registryKey);

        try
        {
            if (key == null)
            {
                Debug.LogError("Ключ реестра NULL");
                return;
            }

            // The path is joined to the file name with no separator, so it must already end with
            // one.
            path = key.GetValue("Path").ToString();

            oldVer = (string)key.GetValue("Version");
            Debug.Log("Версия из ключа реестра: " + oldVer);

            // If either version is empty, the else branch shows an error and stops.
            if (!String.IsNullOrEmpty(oldVer) && (!String.IsNullOrEmpty(newver)))
            {
                // Versions are compared as plain strings, so any difference, even an older server
                // version, continues to the update.
                if (oldVer == newver)
                {
                    MediaControlManager.Instance.panelError.Show("Программа Обновлена до последней версии.", false);
                    return;
                }
            }
            else
            {
                MediaControlManager.Instance.panelError.Show("serverVersion null");
                return;
            }
        }
        catch (Exception e)
        {
            MediaControlManager.Instance.panelError.Show(e.Message);
            throw;
        }
        finally
        {
            // The finally block also runs on the returns above; key is null on the early-return
            // path, hence the null check.
            key?.Close();
        }

        try
        {
            Process proc = new Process();
            // The "runas" verb asks Windows to start the updater with elevated rights.
            proc.StartInfo.Verb = "runas";
            proc.StartInfo.FileName = path + "updater.exe";
            proc.Start();

        }
        catch (Exception e)
        {
            MediaControlManager.Instance.panelError.Show(e.Message);
            throw;
        }
        

        MediaControlManager.Instance.panelError.Show("Дождитесь установщика.");
        // Quitting is delayed so the message stays visible while the installer starts.
        StartCoroutine(WaitForQuit());
    }

    IEnumerator WaitForQuit()
    {
        Debug.Log("Start update app");
        yield return new WaitForSeconds(5);

        Application.Quit();
    }


    IEnumerator GetUpdate(Action<string> callback)
    {
        WWW www = new WWW(_url);
        yield return www;
        // The callback gets the response text with no check for a failed request.
        callback(www.text);
    }
}
