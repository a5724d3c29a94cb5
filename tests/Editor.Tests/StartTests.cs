/*
 * Start-up behaviour of the program run through World. The tests cover the licence key typed into
 * the form or read from key.lic, modules.json deciding which buttons, templates and options
 * appear, the Windows proxy settings in the registry leading to a login form and proxied requests,
 * and the exit button with the order of the Front node. Each test writes its server or data files
 * first, then calls world.Start or LoadModulesButton, and waits on the result with Until. The
 * proxy test restores ProxyEnable in finally, because the registry outlives the test.
 */
using System;
using System.IO;
using Microsoft.Win32;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class StartTests
{
    /// <summary>
    /// The current user's Windows proxy settings, which the program reads when it starts.
    /// </summary>
    const string InternetSettings = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Internet Settings";

    static GameObject Child(GameObject root, string path) => root.transform.Find(path).gameObject;

    [Fact]
    public void TypedKeyIsRefusedWithTheServersTextAndTheFormStays()
    {
        using (var world = new World(licensed: false))
        {
            var canvas = world.Start();
            var error = Child(canvas, "PanelError");
            world.Frames(5);
            // "wait 30" gives frames for any request the empty key might send.
            world.Input("click Canvas/MainMenu/FormKey/EnterButton", "wait 30");
            Assert.False(error.activeSelf); // an empty key sends nothing

            world.Input("type Canvas/MainMenu/FormKey/InputFieldKey abc-123", "key Return");
            Assert.True(world.Until(() => error.activeSelf));
            Assert.Equal("Ключ активации не найден.", error.transform.Find("Text").GetComponent<Text>().text);
            Assert.True(Child(canvas, "MainMenu/FormKey").activeSelf);
            Assert.False(Child(canvas, "MainMenu/ButtonPanel").activeSelf);
            // A refused key is not stored.
            Assert.False(PlayerPrefs.HasKey(MainMenu.KEY_STRING));

            world.Input("click Canvas/MainMenu/FormKey/CancelButton");
            // Cancel on the key form asks the engine to quit.
            Assert.True(EngineLoop.QuitRequested);
        }
    }

    [Fact]
    public void KeyFromTheLicenceFileIsCheckedOnce()
    {
        using (var world = new World(licensed: false))
        {
            // Replaces the empty key.lic that World's constructor wrote; the key is read trimmed
            // and upper-cased, as the ABC-123 assertion shows.
            File.WriteAllText(Path.Combine(Application.dataPath, "key.lic"), "abc-123\n");
            var log = new StringWriter();
            var stderr = Console.Error;
            // Captures standard error so that requests to /server/edit_auth can be counted; 30
            // extra frames after the error give a repeated check time to appear.
            Console.SetError(log);
            try
            {
                var canvas = world.Start();
                Assert.True(world.Until(() => Child(canvas, "PanelError").activeSelf));
                world.Frames(30);
            }
            finally { Console.SetError(stderr); }
            Assert.Equal("ABC-123", MainMenu.Instance.key);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "/server/edit_auth"));
        }
    }

    /// <summary>
    /// Wraps the given entries in {"modules":{...}}.
    /// </summary>
    static void WriteModules(World world, string modules) =>
        File.WriteAllText(Path.Combine(world.ServerDir, "modules.json"), "{\"modules\":{" + modules + "}}");

    [Fact]
    public void ModulesShowTheirScreensAndFollowTheFile()
    {
        using (var world = new World())
        {
            // The first file turns every module on. Here museumGID false leaves the MGN toggle
            // interactable.
            WriteModules(world, "\"museumGID\":false,\"pageTemplates\":[\"Feedback\",\"CanteenMenu\"],\"Braille\":true,\"LogoCustom\":true,\"DynamicMAP\":true,\"analitics\":true");
            var canvas = world.Start();
            var menu = MainMenu.Instance;
            var settings = menu.constructor.editContent.mainPageSettings;
            var mediumSettings = settings.availableMedium.GetComponent<AvailableMedium>().availableMediumSettings;
            menu.LoadModulesButton();
            Assert.True(world.Until(() => menu.analiticsBtn.activeSelf));
            Assert.Equal(new[] { PageTemplate.Feedback, PageTemplate.CanteenMenu }, menu.constructor.choosePageTemplate.availableTemplates.ToArray());
            Assert.True(menu.feedbackBtn.activeSelf);
            Assert.True(menu.constructor.editContent.DynamicMap.activeSelf);
            Assert.True(settings.tactilePanel.gameObject.activeSelf);
            Assert.True(settings.logoCustomButton.gameObject.activeSelf);
            Assert.True(mediumSettings.MGNToggle.interactable);

            // Turns the modules off; with museumGID true the MGN toggle is locked and Zoom is on.
            WriteModules(world, "\"museumGID\":true,\"pageTemplates\":[\"CanteenMenu\"],\"Braille\":false,\"LogoCustom\":false,\"DynamicMAP\":false,\"analitics\":false");
            menu.LoadModulesButton();
            Assert.True(world.Until(() => !menu.analiticsBtn.activeSelf));
            Assert.Equal(new[] { PageTemplate.CanteenMenu }, menu.constructor.choosePageTemplate.availableTemplates.ToArray());
            Assert.False(menu.constructor.editContent.DynamicMap.activeSelf);
            Assert.False(settings.tactilePanel.gameObject.activeSelf);
            Assert.False(mediumSettings.MGNToggle.interactable);
            Assert.True(mediumSettings.ZoomToggle.isOn);

            // Keys left out of the file are not asserted, only the templates and analytics.
            WriteModules(world, "\"pageTemplates\":[\"Feedback\"],\"analitics\":true"); // no museumGID
            menu.LoadModulesButton();
            Assert.True(world.Until(() => menu.analiticsBtn.activeSelf));
            Assert.Equal(new[] { PageTemplate.Feedback }, menu.constructor.choosePageTemplate.availableTemplates.ToArray());
        }
    }

    [Fact]
    public void WindowsProxyAsksForItsLoginAndCarriesEveryRequest()
    {
        using (var world = new World())
        using (var proxyWorld = new ProxyServer())
        {
            try
            {
                // Points the Windows proxy at ProxyServer's port.
                Registry.SetValue(InternetSettings, "ProxyEnable", 1);
                Registry.SetValue(InternetSettings, "ProxyServer", "127.0.0.1:" + proxyWorld.Port);
                // A host that only the proxy reaches (loopback addresses bypass a proxy).
                PlayerPrefs.SetString("address.prop", "http://content.example");
                var canvas = world.Start();
                world.Frames(2);
                // With a proxy enabled, the menu shows the proxy login form by the second frame.
                Assert.True(Child(canvas, "MainMenu/Authorization").activeSelf);
                world.Input("type Canvas/MainMenu/Authorization/Auth/login user", "type Canvas/MainMenu/Authorization/Auth/password secret",
                    "click Canvas/MainMenu/Authorization/OkButton");
                Assert.False(Child(canvas, "MainMenu/Authorization").activeSelf);
                Assert.Equal("user", PlayerPrefs.GetString("login_proxy"));
                Assert.Equal("http://127.0.0.1:" + proxyWorld.Port, PlayerPrefs.GetString("adress_proxy"));

                // The request reached the content server through the proxy.
                MainMenu.Instance.LoadModulesButton();
                // Analytics on with DynamicMap off is what ProxyServer's modules.json says, and
                // content.example is reachable only through it.
                Assert.True(world.Until(() => MainMenu.Instance.analiticsBtn.activeSelf));
                Assert.False(MainMenu.Instance.constructor.editContent.DynamicMap.activeSelf);

                // Restarting with the proxy turned off removes the stored proxy address and login.
                Registry.SetValue(InternetSettings, "ProxyEnable", 0);
                EngineLoop.Reset();
                world.Start();
                world.Frames(2);
                Assert.False(PlayerPrefs.HasKey("adress_proxy"));
                Assert.False(PlayerPrefs.HasKey("login_proxy"));
            }
            finally
            {
                // Always switches the proxy off again, so later tests and the machine do not keep
                // sending requests to a stopped port.
                Registry.SetValue(InternetSettings, "ProxyEnable", 0);
            }
        }
    }

    /// <summary>A second server stand-in whose modules differ, standing for the proxy.</summary>
    sealed class ProxyServer : IDisposable
    {
        /// <summary>
        /// Its own temp folder, deleted with the server on dispose.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "editor-proxy-" + Guid.NewGuid().ToString("N"));
        readonly ContentServer server;
        /// <summary>
        /// Field initializers run before the constructor body, so Port is set when the server
        /// starts on it.
        /// </summary>
        public readonly int Port = World.FreePort();
        public ProxyServer()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "modules.json"), "{\"modules\":{\"museumGID\":false,\"DynamicMAP\":false,\"analitics\":true}}");
            server = ContentServer.Start(Port, dir);
        }
        public void Dispose() { server.Stop(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void ExitEndsTheProgramAndFrontStaysLast()
    {
        using (var world = new World())
        {
            var canvas = world.Start();
            // Adds a node after Front; within 200 frames Front must be moved back to the last
            // sibling.
            SceneBuilder.Node("Late", canvas.transform);
            world.Frames(200);
            Assert.Equal(canvas.transform.childCount - 1, canvas.transform.Find("Front").GetSiblingIndex());
            world.Input("click Canvas/UpMenu/ExitButton");
            Assert.True(EngineLoop.QuitRequested);
        }
    }
}
