/*
 * Runs the startup activation-key check and then sets up the editor from the server's list of
 * licensed modules. Start looks for a key in PlayerPrefs, then in the first line of key.lic, and
 * otherwise shows the key form. The key is posted with the machine's MAC address, and a "good"
 * reply saves it and opens the menu. Opening the menu requests the modules, whose JSON reply sets
 * page templates, buttons and the main-page layout of the constructor. Start also reads the
 * Windows proxy setting, and every key check reads the proxy address and optional credentials it
 * keeps in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Microsoft.Win32;
using UnityEngine;
using System.Text;
using System.Linq;
using System.Net.NetworkInformation;
using System.IO;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the last MainMenu that woke.
    /// </summary>
    public static MainMenu Instance;

    /// <summary>
    /// Used both as the PlayerPrefs name of the saved key and as the form field name in the
    /// activation request.
    /// </summary>
    public static string KEY_STRING = "key";

    [SerializeField] private GameObject _formKey;
    [SerializeField] private GameObject _buttonPanel;
    [SerializeField] private InputField _inputFieldKey;
    public Constructor constructor;
    public GameObject feedbackBtn;
    public GameObject analiticsBtn;

    public GameObject Authorization;

    /// <summary>
    /// Holds the uppercased first line of key.lic when no key was saved yet; it stays null if the
    /// file is never read.
    /// </summary>
    public string key;



    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The key check runs before the proxy setup below, so a request started here uses whatever
        // proxy prefs were left from an earlier run.
        CheckKey();

        using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
        if (rk.GetValue("ProxyEnable", 0).ToString() == "1")
        {
            // auth_proxy marks that the user already answered the proxy prompt, so the panel
            // appears only once while the proxy stays enabled.
            if (!PlayerPrefs.HasKey("auth_proxy"))
                {
                // ProxyServer is stored as a bare host:port, so a scheme is prepended to make it a
                // valid Uri for CheckKeyOnServer.
                PlayerPrefs.SetString("adress_proxy", "http://" + rk.GetValue("ProxyServer"));
                Authorization.SetActive(true);
            }

        }
        else
        {
            // With the proxy off, all four proxy prefs are dropped, so key checks go direct and
            // the prompt returns if a proxy is enabled later.
            PlayerPrefs.DeleteKey("auth_proxy");
            PlayerPrefs.DeleteKey("login_proxy");
            PlayerPrefs.DeleteKey("password_proxy");
            PlayerPrefs.DeleteKey("adress_proxy");

            Authorization.SetActive(false);
        }

    }

    /// <summary>
    /// Called from the proxy panel; it saves the typed login and password so CheckKeyOnServer
    /// attaches them as NetworkCredential.
    /// </summary>
    public void AuthorizationProxy()
    {

        PlayerPrefs.SetInt("auth_proxy", 1);
        PlayerPrefs.SetString("login_proxy", Authorization.transform.Find("Auth").Find("login").GetComponent<InputField>().text);
        PlayerPrefs.SetString("password_proxy", Authorization.transform.Find("Auth").Find("password").GetComponent<InputField>().text);

        Authorization.SetActive(false);
    }

    public void NotAuthorizationProxy()
    {
        // Marks the prompt as answered without storing credentials, so the proxy is still used but
        // without authentication.
        PlayerPrefs.SetInt("auth_proxy", 1);
        Authorization.SetActive(false);
    }

    void Update()
    {
        // Enter submits the key only while the key input is shown and enabled, so the same keys do
        // nothing elsewhere in the menu.
        if (_inputFieldKey && _inputFieldKey.isActiveAndEnabled)
        {
            if (Input.GetKeyDown(KeyCode.Return) | Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                EnterKey();
            }
        }
    }

    /// <summary>
    /// Picks the key source in order: saved key, then key.lic, then the manual form. Nothing
    /// happens if any of the three serialized references is unassigned.
    /// </summary>
    private void CheckKey()
    {        
        Debug.Log(GetMACAddress());

        if (_formKey && _buttonPanel && _inputFieldKey)
        {
            if (PlayerPrefs.HasKey(KEY_STRING))
            {
                // The saved key is uppercased again here, so the server always gets uppercase
                // whatever was stored.
                CheckKeyOnServer(PlayerPrefs.GetString(KEY_STRING).ToUpper());
            }
            else
            {
                // The file must exist in Application.dataPath; its absence makes the StreamReader
                // constructor throw before the form can be shown.
                StreamReader sr = new StreamReader(Path.Combine(Application.dataPath, "key.lic"));
                using (sr)
                {
                    // ReadLine returns null on an empty file, and the null-conditional keeps
                    // ToUpper from running on it.
                    key = sr.ReadLine()?.ToUpper();               
                    
                    sr.Close();
                }
                if (!String.IsNullOrEmpty(key))
                {
                    CheckKeyOnServer(key);
                }
                else
                {
                    // No usable key: the menu buttons are hidden and the key form is shown
                    // instead.
                    _buttonPanel.SetActive(false);
                    _formKey.SetActive(true);
                }
            }
        }
    }

    public void EnterKey()
    {
        
        // An empty field sends nothing; otherwise the typed key is uppercased like the other
        // sources.
        if (!String.IsNullOrEmpty(_inputFieldKey.text))
        {

            CheckKeyOnServer(_inputFieldKey.text.ToUpper());
        }
    }

    /// <summary>
    /// Returns the physical address of the first adapter whose address string is not empty. For
    /// example, if the first adapter's address string is empty, the loop keeps going and takes the
    /// next one. It returns an empty string if none has an address.
    /// </summary>
    public static string GetMACAddress()
    {
        NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

        string sMacAddress = string.Empty;

        foreach (NetworkInterface adapter in nics)
        {
            if (sMacAddress == String.Empty)// only return MAC Address from first card  
            {
                IPInterfaceProperties properties = adapter.GetIPProperties();
                sMacAddress = adapter.GetPhysicalAddress().ToString();
            }
        }

        return sMacAddress;
    }

    /// <summary>
    /// The parameter key hides the field of the same name, so the value saved on success is
    /// whatever was passed in, not the field.
    /// </summary>
    private async void CheckKeyOnServer(string key) // ключ регистрации приложения
    {
        Debug.Log(DataTransfer.AdressServer + "/server/edit_auth");

        HttpClient client = new HttpClient();

        // The handler is built only when a proxy address was stored; otherwise the plain client
        // above connects directly.
        if (PlayerPrefs.HasKey("adress_proxy"))
        {
            WebProxy proxy = new WebProxy();
            Uri myUri = new Uri(PlayerPrefs.GetString("adress_proxy"));
            proxy.Address = myUri;

            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {
                proxy.Credentials = new NetworkCredential(
                    userName: PlayerPrefs.GetString("login_proxy"),
                    password: PlayerPrefs.GetString("password_proxy"));
            }

            // Passing true lets the client dispose the handler along with itself.
            client = new HttpClient(new HttpClientHandler()
            {
                Proxy = proxy,
                UseProxy = true,
                PreAuthenticate = true,
                UseDefaultCredentials = false,
            }, true);
        }

        // The server receives two url-encoded fields, the key and mac_adress, tying the key to
        // this machine's first adapter address.
        List<KeyValuePair<string, string>> formContent = new List<KeyValuePair<string, string>>();
        formContent.Add(new KeyValuePair<string, string>(KEY_STRING, key));
        formContent.Add(new KeyValuePair<string, string>("mac_adress", GetMACAddress()));
        FormUrlEncodedContent content = new FormUrlEncodedContent(formContent);

        var response = await (await client.PostAsync(DataTransfer.AdressServer + "/server/edit_auth", content)).Content.ReadAsStringAsync();


        Debug.Log(response);
        if (!String.IsNullOrEmpty(response))
        {
            // Only the exact text "good" counts as success; any other non-empty reply is shown to
            // the user as the error message.
            if (response == "good")
            {
                // Saving the key means later starts skip key.lic and the form and go straight to
                // the server check.
                PlayerPrefs.SetString(KEY_STRING, key);
                PlayerPrefs.Save();
                Singleton<MediaControlManager>.Instance.Key = key;
                Debug.Log("Записали новый ключ");
                ShowMenu();
            }
            else
            {
                Singleton<MediaControlManager>.Instance.panelError.Show(response);
            }
        }
        else
        {
            Debug.Log(response);
            Singleton<MediaControlManager>.Instance.panelError.Show("Не верный ключ активации.");
        }
    }



    /// <summary>
    /// Re-runs the key lookup and quits if the form is still visible, which happens when there is
    /// no saved key and key.lic gives none.
    /// </summary>
    public void CancelBtn()
    {
        CheckKey();
        if (_formKey.activeInHierarchy)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Reached only after a successful activation, so MediaControlManager already holds the key
    /// that LoadModulesButton sends.
    /// </summary>
    private void ShowMenu()
    {
        _formKey.SetActive(false);
        _buttonPanel.SetActive(true);
        LoadModulesButton();
    }

    public void LoadModulesButton()
    {
        MultipartFormDataContent content = new MultipartFormDataContent();

        ByteArrayContent key = new ByteArrayContent(Encoding.UTF8.GetBytes(Singleton<MediaControlManager>.Instance.Key));

        content.Add(key, "key");

        // The key goes both as a multipart field and as the first argument. loadModules is passed
        // as the callback for the response text.
        DataTransfer.ServerRequest(Singleton<MediaControlManager>.Instance.Key, "/server/loadmodules", content, loadModules);
    }

    public void loadModules(string text)
    {
        Debug.Log("Загрузка модулей");
        if (!String.IsNullOrEmpty(text))
        {
            Debug.Log(text);

            // Expected shape: a "modules" object with optional "pageTemplates" (array of names)
            // and boolean flags museumGID, Braille, LogoCustom, DynamicMAP and analitics.
            JSONObject data = new JSONObject(text);

            JSONObject modules = data.GetField("modules");

            // True only when museumGID exists and is true. When museumGID is present but false,
            // the layout block below still runs and takes its else branch.
            bool setPositions = modules && modules.HasField("museumGID") && modules.GetField("museumGID").b;

            if (modules)
            {

                JSONObject pageTempates = modules.GetField("pageTemplates");

                if (pageTempates)
                {
                    // Clearing first keeps repeated loads from piling up duplicate templates.
                    constructor.choosePageTemplate.availableTemplates.Clear();
                    foreach (JSONObject page in pageTempates.list)
                    {
                        // Each string must match a PageTemplate member name exactly, or Enum.Parse
                        // throws and the rest of the module setup is skipped.
                        PageTemplate p = (PageTemplate)Enum.Parse(typeof(PageTemplate), page.str);

                        constructor.choosePageTemplate.availableTemplates.Add(p);

                        if (p == PageTemplate.Feedback)
                        {
                            feedbackBtn.SetActive(true);
                        }
                    }
                }
                // Without museumGID the layout, toggles and logo settings below are left as they
                // are.
                if (modules.HasField("museumGID"))
                {
                    GameObject medium = constructor.editContent.mainPageSettings.GetComponent<MainPageSettings>().availableMedium.gameObject;
                    RectTransform rectAvaliableMedium = medium.GetComponent<RectTransform>();
                    RectTransform rectInfo = constructor.editContent.mainPageSettings.infoScreen.GetComponent<RectTransform>();

                    AvailableMediumSettings availableMediumSettings = medium.GetComponent<AvailableMedium>().availableMediumSettings;

                    rectInfo.Find("Horizontal").Find("Logo").gameObject.SetActive(true);

                    if (constructor.editContent.orientation == Orientation.Vertical)
                    {
                        // Vertical: the info block, 289 high, sits 189 up, right above the
                        // 189-high medium strip at 0. If the strip is hidden, the info block drops
                        // to y = 0.
                        rectInfo.anchoredPosition = new Vector2(0, 189);
                        rectInfo.sizeDelta = new Vector2(1080, 289);

                        rectAvaliableMedium.anchoredPosition = new Vector2(0, 0);
                        rectAvaliableMedium.sizeDelta = new Vector2(1080, 189);

                        if (!medium.activeSelf)
                            rectInfo.anchoredPosition -= new Vector2(0, 189);
                    }
                    else if (constructor.editContent.orientation == Orientation.Horizontal)
                    {
                        // Horizontal: the 532-wide info column sits at x = 0 and the 1388-wide
                        // strip is offset 266 to its right.
                        rectInfo.anchoredPosition = new Vector2(0, 0);
                        rectInfo.sizeDelta = new Vector2(532, 517);

                        rectAvaliableMedium.anchoredPosition = new Vector2(266, 0);
                        rectAvaliableMedium.sizeDelta = new Vector2(1388, 189);



                        rectInfo.Find("Horizontal").Find("TorriZo").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -15);
                        rectInfo.Find("Horizontal").Find("Sigma-Media").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 20);
                    }

                    // Museum mode turns on the medium strip, fixes the zoom, language and
                    // monochrome toggles on, and locks the other four toggles off.
                    if (setPositions)
                    {
                        medium.SetActive(setPositions);

                        availableMediumSettings.ZoomToggle.isOn = true;
                        availableMediumSettings.LangToggle.isOn = true;
                        availableMediumSettings.MonohrToggle.isOn = true;
                        availableMediumSettings.freePositionToggle.isOn = false;

                        availableMediumSettings.MGNToggle.isOn = false;
                        availableMediumSettings.EarToggle.isOn = false;
                        availableMediumSettings.HelpToggle.isOn = false;
                        availableMediumSettings.SpeakToggle.isOn = false;

                        

                        availableMediumSettings.MGNToggle.interactable = false;
                        availableMediumSettings.EarToggle.interactable = false;
                        availableMediumSettings.HelpToggle.interactable = false;
                        availableMediumSettings.SpeakToggle.interactable = false;


                        // Horizontal museum layout: the background becomes 1388x1080, the info
                        // block moves up 189 and shrinks to 328, the logo is hidden, and the strip
                        // moves to x = -694 at width 532.
                        if (constructor.editContent.orientation == Orientation.Horizontal)
                        {
                            constructor.editContent.mainPageSettings.background.GetComponent<RectTransform>().sizeDelta = new Vector2(1388, 1080);

                            rectInfo.anchoredPosition = new Vector2(0, 189);
                            rectInfo.sizeDelta = new Vector2(532, 328);
                            rectInfo.Find("Horizontal").Find("Logo").gameObject.SetActive(false);
                            rectInfo.Find("Horizontal").Find("TorriZo").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -55);
                            rectInfo.Find("Horizontal").Find("Sigma-Media").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 70);

                            rectAvaliableMedium.anchoredPosition = new Vector2(-694, 0);
                            rectAvaliableMedium.sizeDelta = new Vector2(532, 189);
                        }


                        if (modules.HasField("Braille"))
                        {
                            if (modules.GetField("Braille").b)
                            {
                                // Braille adds a 100-unit tactile panel by shifting both blocks up
                                // 100. In the horizontal museum layout the info height goes from
                                // 328 to 228 and its two labels return to their tighter offsets.
                                rectInfo.anchoredPosition += new Vector2(0, 100);
                                rectAvaliableMedium.anchoredPosition += new Vector2(0, 100);

                                constructor.editContent.mainPageSettings.tactilePanel.gameObject.SetActive(true);

                                if (constructor.editContent.orientation == Orientation.Horizontal)
                                {
                                    rectInfo.sizeDelta -= new Vector2(0, 100);
                                    rectInfo.Find("Horizontal").Find("TorriZo").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -15);
                                    rectInfo.Find("Horizontal").Find("Sigma-Media").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 20);
                                }
                            }
                            else
                            {
                                constructor.editContent.mainPageSettings.tactilePanel.gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        // Without museum mode, all four toggles are switched on and unlocked, and
                        // free positioning is enabled.
                        availableMediumSettings.MGNToggle.isOn = true;
                        availableMediumSettings.EarToggle.isOn = true;
                        availableMediumSettings.HelpToggle.isOn = true;
                        availableMediumSettings.SpeakToggle.isOn = true;

                        availableMediumSettings.MGNToggle.interactable = true;
                        availableMediumSettings.EarToggle.interactable = true;
                        availableMediumSettings.HelpToggle.interactable = true;
                        availableMediumSettings.SpeakToggle.interactable = true;

                        availableMediumSettings.freePositionToggle.isOn = true;


                        if (modules.HasField("LogoCustom"))
                        {
                            // In this branch setPositions is false, so only the LogoCustom flag
                            // decides; a missing flag hides the button, as below.
                            if (modules.GetField("LogoCustom").b && (!setPositions || constructor.editContent.orientation == Orientation.Vertical))
                            {
                                constructor.editContent.mainPageSettings.logoCustomButton.gameObject.SetActive(true);
                            }
                            else
                            {
                                constructor.editContent.mainPageSettings.logoCustomButton.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            constructor.editContent.mainPageSettings.logoCustomButton.gameObject.SetActive(false);
                        }

                        if (constructor.editContent.orientation == Orientation.Vertical)
                        {
                            // The custom-logo button takes the info block's size for each
                            // orientation: 289x289 at x = 400 vertically, and 532x518 filling the
                            // column horizontally.
                            constructor.editContent.mainPageSettings.logoCustomButton.GetComponent<RectTransform>().sizeDelta = new Vector2(289, 289);
                            constructor.editContent.mainPageSettings.logoCustomButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(400, 0);
                        }
                        else if(constructor.editContent.orientation == Orientation.Horizontal)
                        {
                            constructor.editContent.mainPageSettings.logoCustomButton.GetComponent<RectTransform>().sizeDelta = new Vector2(532, 518);
                            constructor.editContent.mainPageSettings.logoCustomButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                        }
                        if (modules.HasField("Braille"))
                        {

                            if (modules.GetField("Braille").b)
                            {
                                // Same Braille shift as in museum mode. In the horizontal layout
                                // the logo button also loses 100 in height, from 518 to 418, so it
                                // stays matched to the info block.
                                rectInfo.anchoredPosition += new Vector2(0, 100);
                                rectAvaliableMedium.anchoredPosition += new Vector2(0, 100);

                                constructor.editContent.mainPageSettings.tactilePanel.gameObject.SetActive(true);

                                if (constructor.editContent.orientation == Orientation.Horizontal)
                                {
                                    rectInfo.sizeDelta -= new Vector2(0, 100);
                                    constructor.editContent.mainPageSettings.logoCustomButton.GetComponent<RectTransform>().sizeDelta -= new Vector2(0, 100) ;

                                }
                            }
                            else
                            {
                                constructor.editContent.mainPageSettings.tactilePanel.gameObject.SetActive(false);
                            }
                        }
                    }
                }

                // DynamicMAP and analitics each default to hidden when the flag is absent or
                // false, so a reload can turn them off again.
                if (modules.HasField("DynamicMAP") && modules.GetField("DynamicMAP").b)
                {
                    constructor.editContent.DynamicMap.gameObject.SetActive(true);
                }
                else
                {
                    constructor.editContent.DynamicMap.gameObject.SetActive(false);
                }

                if(modules.HasField("analitics") && modules.GetField("analitics").b)
                {
                    analiticsBtn.SetActive(true);
                }
                else
                {
                    analiticsBtn.SetActive(false);
                }
            }
        }
    }
}
