/*
 * Each test starts the program through World on a fresh server folder, waits for the licence
 * refusal, then opens the settings screen or the main menu's button panel and drives it with the
 * same text commands the program reads from standard input. The settings tests check what the view
 * loads from the server, and what it writes to the server's keys/<key>/settings.xml and to
 * PlayerPrefs. The update and release-notes tests put files in the folder that FixedHosts serves
 * on the proxy port. They also set registry values through Installed. The "Engine" collection runs
 * these tests one at a time, which the shared proxy port and engine state rely on.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using TorriZo.Acs.Settings;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Declared in this namespace so the compiler recognises [ModuleInitializer] by its full name
    /// and runs SetProxy when the test assembly loads, before any test.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

/// <summary>The fixed update and release-notes hosts are reached through http_proxy, which the engine's one
/// HttpClient and Mono's default proxy read once a process: it is set as the test assembly loads, to a port that
/// a test opens on its world's server data folder (loopback requests bypass it).</summary>
static class FixedHosts
{
    /// <summary>
    /// Chosen once for the process, because the proxy variable is read once. Every Serve call binds
    /// this same port, so two open at once would compete for it.
    /// </summary>
    public static int Port;

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void SetProxy()
    {
        // FreePort binds port 0 and releases it, so the port is only free at load time; nothing
        // holds it until Serve starts a server on it.
        Port = World.FreePort();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
        // Keeps World's own loopback server reached directly, so only requests to the fixed hosts
        // go to the proxy port.
        Environment.SetEnvironmentVariable("no_proxy", "127.0.0.1");
    }

    /// <summary>The fixed hosts' stand-in: the server stand-in on the proxy port, with the world's data folder.</summary>
    public static IDisposable Serve(World world) => new Stop(ContentServer.Start(Port, world.ServerDir));

    /// <summary>
    /// Lets a using block stop the server that Serve started.
    /// </summary>
    sealed class Stop : IDisposable
    {
        readonly ContentServer server;
        public Stop(ContentServer server) { this.server = server; }
        public void Dispose() => server.Stop();
    }
}

[Collection("Engine")]
public class SettingsTests
{
    /// <summary>
    /// Scene paths used as prefixes of the Input commands below.
    /// </summary>
    const string Panel = "Canvas/MainMenu/ButtonPanel", Screen = "Canvas/SettingsScreen";

    // A tiny updater that leaves a mark beside itself (compiled once; the installer's updater.exe stands here).
    static readonly Lazy<byte[]> Updater = new Lazy<byte[]>(() =>
    {
        // A unique temp name, so parallel runs of the suite cannot overwrite each other's
        // executable. It is compiled to disk, read back into bytes and deleted, and each test
        // writes the bytes into its own folder.
        string exe = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N") + ".exe");
        // The compiled program writes an empty file named "started" in its own folder, which the
        // update test polls for to see that it was launched.
        var result = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe },
            "class U { static void Main() { System.IO.File.WriteAllText(System.AppDomain.CurrentDomain.BaseDirectory + \"started\", \"\"); } }");
        // A compile error fails whichever test first reads Updater.Value; later reads rethrow from
        // the Lazy.
        Assert.Empty(result.Errors);
        byte[] bytes = File.ReadAllBytes(exe);
        File.Delete(exe);
        return bytes;
    });

    /// <summary>The installer's registry values under the key the component names; removed on dispose.</summary>
    sealed class Installed : IDisposable
    {
        /// <summary>
        /// Read from the component's private _registryKey field by reflection, so the values land
        /// exactly where the component looks.
        /// </summary>
        readonly string key;
        public Installed(Component reader, string version, string path = null)
        {
            key = (string)reader.GetType().GetField("_registryKey", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(reader);
            // Clears values left by an earlier run first; DeleteSubKeyTree with false does not
            // throw when the key is absent.
            Dispose();
            // A null version leaves the key missing, the case where the update check logs an error
            // and the release notes show 0.0.0.
            if (version == null) return;
            using (var k = Registry.LocalMachine.CreateSubKey(key))
            {
                k.SetValue("Version", version);
                if (path != null) k.SetValue("Path", path);
            }
        }
        public void Dispose() => Registry.LocalMachine.DeleteSubKeyTree(key, false);
    }

    static Text TextAt(GameObject canvas, string path) => canvas.transform.Find(path).GetComponent<Text>();

    // Behind the licence check: the stored key is refused first (its message), then the screen is opened.
    static GameObject Open(World world, GameObject canvas, string path)
    {
        // Waits until PanelError shows the licence refusal text, which the start shows before the
        // menus can be used, and only then activates the object at path.
        Assert.True(world.Until(() => TextAt(canvas, "PanelError/Text").text == "Ключ активации не найден."));
        var go = canvas.transform.Find(path).gameObject;
        go.SetActive(true);
        return go;
    }

    [Fact]
    public void DialogLoadsTheSettingsSavesThemWithAddressAndProxyLoginAndShowsThemOnReopening()
    {
        using (var world = new World())
        {
            var canvas = world.Start();
            world.Frames(2);
            // Set before the screen opens, so the view shows the AuthProxy login fields.
            PlayerPrefs.SetInt("auth_proxy", 1); // asked for by the main menu when Windows uses a proxy
            var screen = Open(world, canvas, "SettingsScreen");
            var view = screen.GetComponent<SettingsView>();
            Assert.True(world.Until(() => view.Settings != null));
            // Dropdown indices after loading the server's default settings, in the order: reset
            // minutes and seconds, screensaver minutes and seconds, image change minutes and
            // seconds.
            Assert.Equal(new[] { 2, 0, 5, 0, 0, 10 }, new[] { view.drop_InactivityResetUIMin.value, view.drop_InactivityResetUISec.value,
                view.drop_InactivityScrnSaverMin.value, view.drop_InactivityScrnSaverSec.value, view.drop_ImageChangeMin.value, view.drop_ImageChangeSec.value });
            Assert.Equal("127.0.0.1:" + world.Port, view.input_ServerAddress.text);
            Assert.True(view.AuthProxy.activeSelf);

            // "select" takes an option index. Index 7 on InactivityResetMin is saved as 7 minutes,
            // and index 1 on Language is saved as "English".
            world.Input($"select {Screen}/InactivityResetMin 7", $"select {Screen}/ScreenSaverSec 30", $"select {Screen}/ImageChangeMin 3",
                $"select {Screen}/Language 1", $"type {Screen}/Password s3cret", $"type {Screen}/EMail admin@example.org",
                $"type {Screen}/ServerAddress 127.0.0.1:1", $"type {Screen}/AuthProxy/ProxyLogin user", $"type {Screen}/AuthProxy/ProxyPassword pass",
                $"click {Screen}/SaveButton");
            string file = Path.Combine(world.ServerDir, "keys", World.Key, "settings.xml");
            Assert.True(world.Until(() => File.Exists(file)));
            var saved = StringSerialize.Deserialize<Settings>(File.ReadAllText(file));
            // Compared as one string, so a failure shows every saved value at once.
            Assert.Equal("7 0 5 30 3 10 s3cret English admin@example.org", $"{saved.InactivityDurationForResetInMinutes} {saved.InactivityDurationForResetInSeconds} " +
                $"{saved.InactivityDurationForScrnSaverInMinutes} {saved.InactivityDurationForScrnSaverInSeconds} {saved.ImageChangeTimerForScrnSaverInMinutes} " +
                $"{saved.ImageChangeTimerForScrnSaverInSeconds} {saved.Password} {saved.Language} {saved.EMail}");
            Assert.Equal("http://127.0.0.1:1", PlayerPrefs.GetString("address.prop"));
            Assert.Equal("user pass", PlayerPrefs.GetString("login_proxy") + " " + PlayerPrefs.GetString("password_proxy"));

            world.Input($"click {Screen}/CloseButton");
            // Clears the fields and Settings, so the reopen below must reload from the server
            // rather than show what is left in the view; Settings turning non-null is what the
            // wait detects.
            view.input_Password.text = view.input_EmailMessage.text = view.input_ProxyLogin.text = "";
            view.drop_InactivityResetUIMin.value = view.drop_Language.value = 0;
            view.Settings = null;
            screen.SetActive(true);
            Assert.True(world.Until(() => view.Settings != null));
            Assert.Equal("127.0.0.1:" + world.Port, view.input_ServerAddress.text); // the new address counts from the next start
            // Reads the option texts rather than indices, so the check covers the labels the user
            // sees.
            Assert.Equal("7 English s3cret admin@example.org user", $"{view.drop_InactivityResetUIMin.options[view.drop_InactivityResetUIMin.value].text} " +
                $"{view.drop_Language.options[view.drop_Language.value].text} {view.input_Password.text} {view.input_EmailMessage.text} {view.input_ProxyLogin.text}");
        }
    }

    [Fact]
    public void ShowPasswordTogglesSwitchTheContentTypeAndOpeningHidesThePasswordAgain()
    {
        using (var world = new World())
        {
            var canvas = world.Start();
            var screen = Open(world, canvas, "SettingsScreen");
            var view = screen.GetComponent<SettingsView>();
            // Activated by hand, since this test does not set auth_proxy.
            view.AuthProxy.SetActive(true);
            world.Input($"click {Screen}/ShowPassword", $"click {Screen}/AuthProxy/ShowProxyPassword");
            Assert.Equal(InputField.ContentType.Standard, view.input_Password.contentType);
            Assert.Equal(InputField.ContentType.Standard, view.input_ProxyPassword.contentType);
            world.Input($"click {Screen}/AuthProxy/ShowProxyPassword");
            Assert.Equal(InputField.ContentType.Password, view.input_ProxyPassword.contentType);
            // Closing and reopening must turn the show-password toggle off and mask the password
            // again.
            world.Input($"click {Screen}/CloseButton");
            screen.SetActive(true);
            Assert.False(view.toggle_ShowPassword.isOn);
            Assert.Equal(InputField.ContentType.Password, view.input_Password.contentType);
        }
    }

    [Fact]
    public void ProgramsDefaultServerIsShownBlankAndSavingLeavesNoAddress()
    {
        using (var world = new World())
        using (FixedHosts.Serve(world)) // the default host is reached through the proxy as well
        {
            // With no stored address the program uses its default host, which the proxy routes to
            // FixedHosts. That server serves world.ServerDir, so settings.xml still lands there.
            PlayerPrefs.DeleteKey("address.prop");
            var canvas = world.Start();
            var view = Open(world, canvas, "SettingsScreen").GetComponent<SettingsView>();
            Assert.True(world.Until(() => view.Settings != null));
            Assert.Equal("", view.input_ServerAddress.text);
            world.Input($"click {Screen}/SaveButton");
            Assert.True(world.Until(() => File.Exists(Path.Combine(world.ServerDir, "keys", World.Key, "settings.xml"))));
            // Saving with the address field blank stores no address, so the default host stays in
            // use.
            Assert.False(PlayerPrefs.HasKey("address.prop"));
        }
    }

    [Fact]
    public void AnUnreachableServerShowsTheLoadAndTheSaveError()
    {
        using (var world = new World())
        {
            // FreePort releases its probe, so connections to this port are refused.
            PlayerPrefs.SetString("address.prop", "http://127.0.0.1:" + World.FreePort()); // nothing listens there
            var canvas = world.Start();
            // Activated directly rather than through Open, because here the load fails and its
            // error replaces the licence message.
            canvas.transform.Find("SettingsScreen").gameObject.SetActive(true);
            Assert.True(world.Until(() => TextAt(canvas, "PanelError/Text").text == "Ошибка загрузки данных! Возможно проблемы с соединением."));
            world.Input($"click {Screen}/SaveButton");
            Assert.True(world.Until(() => TextAt(canvas, "PanelError/Text").text == "Ошибка сохранения данных! Возможно неполадки с соединением."));
        }
    }

    [Fact]
    public void SettingsXmlRoundTripKeepsEveryValue()
    {
        // Six distinct numbers, so a swapped field shows up. The password mixes Cyrillic with XML
        // special characters to test escaping.
        var settings = new Settings { InactivityDurationForResetInMinutes = 1, InactivityDurationForResetInSeconds = 2, InactivityDurationForScrnSaverInMinutes = 3,
            InactivityDurationForScrnSaverInSeconds = 4, ImageChangeTimerForScrnSaverInMinutes = 5, ImageChangeTimerForScrnSaverInSeconds = 6,
            Password = "п<&>\"'", Language = "English", EMail = "a@b.c" };
        string xml = settings.XmlSerialized;
        // The XmlSerialized property must not serialize itself.
        Assert.DoesNotContain("XmlSerialized", xml);
        var back = StringSerialize.Deserialize<Settings>(xml);
        // Serializing, deserializing and serializing again must give the same text.
        Assert.Equal(xml, back.XmlSerialized);
        Assert.Equal(6, back.ImageChangeTimerForScrnSaverInSeconds);
        Assert.Equal("п<&>\"'", back.Password);
    }

    /// <summary>
    /// Cases: installed 1.2.2 against 1.2.3 on the server starts the updater and quits; the same
    /// version shows the up-to-date message; text without a d.d.d version shows "serverVersion
    /// null"; no registry key only logs an error.
    /// </summary>
    [Theory]
    [InlineData("1.2.2", "1.2.3", "Дождитесь установщика.")]
    [InlineData("1.2.3", "Версия 1.2.3 от 01.02.2026, следующая 1.2.4", "Программа Обновлена до последней версии.")] // the first d.d.d counts
    [InlineData("1.2.3", "версия не указана", "serverVersion null")]
    [InlineData(null, "1.2.3", null)]
    public void UpdateCheckStartsTheUpdaterAndQuitsOnlyForAnotherVersion(string installed, string updateInfo, string message)
    {
        using (var world = new World())
        using (var hosts = FixedHosts.Serve(world))
        {
            // The update check reads this file from the fixed host, which FixedHosts serves from
            // this folder.
            File.WriteAllText(Path.Combine(world.ServerDir, "UpdateInfoEditor.txt"), updateInfo);
            // Ends in a separator because file names are appended directly; Installed stores it as
            // the Path value.
            string dir = Path.Combine(world.Dir, "app") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(dir + "updater.exe", Updater.Value);
            var canvas = world.Start();
            var log = new StringWriter();
            var stderr = Console.Error;
            // Passes true so the component is found even on an inactive child.
            using (new Installed(canvas.GetComponentInChildren<UpdateApp>(true), installed, dir))
            try
            {
                Open(world, canvas, "MainMenu/ButtonPanel");
                // Standard error is captured only around the click and restored in finally, so the
                // log holds the update check's error line.
                Console.SetError(log);
                world.Input($"click {Panel}/UpdateButton");
                // The case with no installed key has no panel message, so it waits for the logged
                // registry error instead.
                Assert.True(world.Until(() => message == null ? log.ToString().Contains("[Error] Ключ реестра NULL") : TextAt(canvas, "PanelError/Text").text == message));
                // Gives the update check frames to launch the updater and request the quit before
                // the asserts.
                world.Frames(400);
            }
            finally { Console.SetError(stderr); }
            bool starts = message == "Дождитесь установщика.";
            Assert.Equal(starts, EngineLoop.QuitRequested);
            // Waits up to 10 seconds when the updater should start, and only 1 second to confirm
            // it did not.
            Assert.Equal(starts, world.Until(() => File.Exists(dir + "started"), starts ? 10 : 1));
        }
    }

    [Theory]
    [InlineData("2.0.1")]
    [InlineData(null)]
    public void ReleaseNotesShowTheInstalledVersionAndOneButtonPerVersionWithItsNote(string installed)
    {
        using (var world = new World())
        using (var hosts = FixedHosts.Serve(world))
        {
            // Two versions, newest first.
            File.WriteAllText(Path.Combine(world.ServerDir, "PathLogsEditor.json"), "{\"2.0.1\":\"Новое\",\"2.0.0\":\"Первая\"}");
            var canvas = world.Start();
            var logs = canvas.GetComponentInChildren<PathLogs>(true).transform;
            using (new Installed(logs.GetComponent<PathLogs>(), installed))
            {
                Open(world, canvas, "MainMenu/ButtonPanel");
                // Three children: the VersionButton template plus one clone per version (1 + 2).
                Assert.True(world.Until(() => logs.Find("Versions").childCount == 3));
            }
            // A missing registry key shows "0.0.0".
            Assert.Equal("Версия: " + (installed ?? "0.0.0"), logs.Find("Version").GetComponent<Text>().text);
            Assert.False(logs.Find("Versions/VersionButton").gameObject.activeSelf);
            // Child 2 is the second clone; the buttons follow the file's order, so it holds 2.0.0.
            Assert.Equal("2.0.0", logs.Find("Versions").GetChild(2).GetComponentInChildren<Text>().text);
            // The [1] suffix picks the second object with that name.
            world.Input($"click {Panel}/PathLogs/Versions/VersionButton(Clone)[1]");
            Assert.Equal("2.0.0\nПервая", logs.Find("Note/Text").GetComponent<Text>().text);
            world.Input($"click {Panel}/PathLogs/Versions/VersionButton(Clone)");
            Assert.Equal("2.0.1\nНовое", logs.Find("Note/Text").GetComponent<Text>().text);
        }
    }
}
