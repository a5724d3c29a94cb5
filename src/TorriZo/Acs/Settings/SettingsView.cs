/*
 * Connects a Unity settings panel to a server. Each time the panel is enabled, it posts the key to
 * /server/loadsettings, deserializes the reply into a Settings object and pushes the values into
 * the dropdowns and inputs. The Save button does the reverse: it reads the controls into a new
 * Settings object, stores the server address and proxy login in PlayerPrefs, and posts the
 * serialized settings to /server/savesettings. When the "adress_proxy" key exists, both requests
 * go through a proxy built from PlayerPrefs. Both load and save replace the shared _settings
 * object, and each result is reported through MediaControlManager.Instance.panelError.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TorriZo.Acs.Settings
{
    public class SettingsView : MonoBehaviour
    {
        /// <summary>
        /// The option texts of the six timing dropdowns must parse as integers, because both
        /// FindDropdownIndexByItem and UpdateSettingsByView call int.Parse on them.
        /// </summary>
        public Dropdown drop_InactivityResetUIMin;
        public Dropdown drop_InactivityResetUISec;
        public Dropdown drop_InactivityScrnSaverMin;
        public Dropdown drop_InactivityScrnSaverSec;
        public Dropdown drop_ImageChangeMin;
        public Dropdown drop_ImageChangeSec;
        /// <summary>
        /// On load, index 1 is chosen for "English" and index 0 for any other value. On save, the
        /// selected option text is sent as it is.
        /// </summary>
        public Dropdown drop_Language;
        /// <summary>
        /// Shown in Awake only when the "auth_proxy" PlayerPrefs key exists.
        /// </summary>
        public GameObject AuthProxy;
        public InputField input_ProxyLogin;
        public InputField input_ProxyPassword;
        public Toggle toggle_ShowProxyPassword;
        public InputField input_Password;
        public Toggle toggle_ShowPassword;
        public InputField input_EmailMessage;
        public InputField input_Message;
        /// <summary>
        /// Holds the server address without its scheme prefix. When it is left empty on save, the
        /// stored "address.prop" key is deleted.
        /// </summary>
        public InputField input_ServerAddress;
        public Button btn_SendMessage;
        public Button btn_Save;

        private Settings _settings;

        private void Awake()
        {

            // Visibility is decided once per Awake, so adding or removing the key later does not
            // change the panel until the object is created again.
            if (PlayerPrefs.HasKey("auth_proxy"))
            {
                AuthProxy.SetActive(true);
            }
            else
            {
                AuthProxy.SetActive(false);
            }

            // Listeners are added in Awake rather than OnEnable, so showing the panel again does
            // not register them twice.
            toggle_ShowPassword.onValueChanged.AddListener(SwitchPasswordVisibility);
            toggle_ShowProxyPassword.onValueChanged.AddListener(SwitchProxyPasswordVisibility);
            btn_Save.onClick.AddListener(SaveSettingsToServer);
        }

        private void OnEnable()
        {
            // The request starts here but finishes later, so the toggle reset below runs before
            // any data arrives. Setting isOn fires onValueChanged only when the value actually
            // changes, and that change masks the password again.
            LoadSettingsFromServer();
            toggle_ShowPassword.isOn = false;
        }
        public Settings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }

        /// <summary>
        /// Selects the dropdown option whose text equals each stored number. For example, with
        /// options "0", "15", "30", a value of 30 selects index 2, while 45 falls back to index 0.
        /// </summary>
        private void SettingsLoaded(Settings settings)
        {
            Settings = settings;

            drop_InactivityResetUIMin.value = FindDropdownIndexByItem(drop_InactivityResetUIMin, Settings.InactivityDurationForResetInMinutes);
            drop_InactivityResetUISec.value = FindDropdownIndexByItem(drop_InactivityResetUISec, Settings.InactivityDurationForResetInSeconds);
            drop_InactivityScrnSaverMin.value = FindDropdownIndexByItem(drop_InactivityScrnSaverMin, Settings.InactivityDurationForScrnSaverInMinutes);
            drop_InactivityScrnSaverSec.value = FindDropdownIndexByItem(drop_InactivityScrnSaverSec, Settings.InactivityDurationForScrnSaverInSeconds);
            drop_ImageChangeMin.value = FindDropdownIndexByItem(drop_ImageChangeMin, Settings.ImageChangeTimerForScrnSaverInMinutes);
            drop_ImageChangeSec.value = FindDropdownIndexByItem(drop_ImageChangeSec, Settings.ImageChangeTimerForScrnSaverInSeconds);
            drop_Language.value = Settings.Language == "English" ? 1 : 0;
            input_Password.text = Settings.Password;
            Debug.Log("passAdmin loaded");
            input_EmailMessage.text = Settings.EMail;
        }
        public void LoadSettingsFromServer()
        {
            // Proxy fields are prefilled only when both the login and the password are stored.
            if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
            {

                input_ProxyLogin.text = PlayerPrefs.GetString("login_proxy");
                input_ProxyPassword.text = PlayerPrefs.GetString("password_proxy");
            }
            LoadSettingsFromServer_(MediaControlManager.Instance.Key, DataTransfer.AdressServer);
        }

        /// <summary>
        /// Runs as async void, so callers cannot wait for it. The controls update only when the
        /// response arrives.
        /// </summary>
        private async void LoadSettingsFromServer_(string key, string url)
        {
            string shortAdress = DataTransfer.AdressServer;
            if (shortAdress.IndexOf("https") == 0)
            {
                shortAdress = DataTransfer.AdressServer.Substring(8);
            }
            else if (shortAdress.IndexOf("http") == 0)
            {
                shortAdress = DataTransfer.AdressServer.Substring(7);
            }
            // The field stays blank when the stripped address equals "media-api.example".
            input_ServerAddress.text = shortAdress == "media-api.example" ? "" : shortAdress;

            Debug.Log(url);
            var client = new HttpClient();

            // Если выставлены настройки прокси, получаем эти настройки
            if (PlayerPrefs.HasKey("adress_proxy"))
            {
                var proxy = new WebProxy();
                var proxyuri = new System.Uri(PlayerPrefs.GetString("adress_proxy"));
                proxy.Address = proxyuri;
                if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
                {
                    proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"),
                                                                  PlayerPrefs.GetString("password_proxy"));
                }
                // Passing true makes the client own and dispose the handler. PreAuthenticate sends
                // the proxy credentials with the first request.
                client = new HttpClient(new HttpClientHandler() { Proxy = proxy, UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false }, true);
            }

            MultipartFormDataContent form = new MultipartFormDataContent();

            var byteArrayContent = new ByteArrayContent(Encoding.UTF8.GetBytes(key));
            form.Add(byteArrayContent, "key"); //здесь передаем ключ

            byteArrayContent = new ByteArrayContent(Encoding.UTF8.GetBytes("1"));
            // The "forceLoad" field is always "1" for this request.
            form.Add(byteArrayContent, "forceLoad"); //здесь передем 1 на загрузку формы

            HttpResponseMessage response = null;
            string content = null;
            try
            {
                // An HttpRequestException is swallowed and leaves response null. The status check
                // below then treats it as a failed load.
                response = await client.PostAsync(url + @"/server/loadsettings", form);
                content = await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException) { }
            // Compares the enum name, so only HttpStatusCode.OK passes. A null response gives
            // null, which also differs from "OK".
            if (response?.StatusCode.ToString() != "OK")
            {
                MediaControlManager.Instance.panelError.Show("Ошибка загрузки данных! Возможно проблемы с соединением.");
            }
            else if (string.IsNullOrEmpty(content))
            {
                MediaControlManager.Instance.panelError.Show("Полученные с сервера данные пусты! Если вы уверены, что сохраняли данные, закройте окно и повторите попытку.");
            }
            else
            {
                Settings settings = new Settings();
                bool isException = false;
                try
                {
                    // A null result is turned into an exception so that it follows the same error
                    // path as a parse failure.
                    settings = StringSerialize.Deserialize<Settings>(content) ?? throw new System.FormatException();
                }
                catch (System.Exception)
                {
                    isException = true;
                    MediaControlManager.Instance.panelError.Show("Не удалось преобразовать полученные данные!");
                }
                if (!isException)
                {
                    MediaControlManager.Instance.panelError.Show("Данные успешно загружены.", false);
                }
                // Runs even after a parse failure. In that case it applies a fresh Settings object
                // with zero numbers and null strings: each timing dropdown moves to its "0" option
                // or to index 0, and the language dropdown moves to index 0.
                SettingsLoaded(settings);
            }
        }

        public void SaveSettingsToServer()
        {
            // Credentials are stored only when both fields are non-empty. Clearing the fields
            // never removes credentials that were saved earlier.
            if (input_ProxyLogin.text != "" && input_ProxyPassword.text != "")
            {
                PlayerPrefs.SetString("login_proxy", input_ProxyLogin.text);
                PlayerPrefs.SetString("password_proxy", input_ProxyPassword.text);
            }
            Debug.Log(PlayerPrefs.GetString("login_proxy"));
            Debug.Log(DataTransfer.AdressServer + @"/server/savesettings");
            SaveSettingsToServer_(MediaControlManager.Instance.Key);
        }
            
        private async void SaveSettingsToServer_(string key)
        {
            // Builds the settings from the controls before any request is made. A non-numeric
            // option text makes int.Parse throw here, so nothing is sent.
            UpdateSettingsByView();
            if (!string.IsNullOrEmpty(input_ServerAddress.text))
            {
                Debug.Log(input_ServerAddress.text);
                if (input_ServerAddress.text.IndexOf("https") == 0)
                {
                    PlayerPrefs.SetString("address.prop", input_ServerAddress.text);
                }
                else if (input_ServerAddress.text.IndexOf("http") == 0)
                {
                    PlayerPrefs.SetString("address.prop", input_ServerAddress.text);
                }
                else
                {
                    Debug.Log("нету http");
                    PlayerPrefs.SetString("address.prop", $"http://{input_ServerAddress.text}");
                }
            }
            else
            {
                PlayerPrefs.DeleteKey("address.prop");
            }
            // Read after UpdateSettingsByView, so the text reflects the current controls.
            string settingsXml = Settings.XmlSerialized;
            var client = new HttpClient();

            // Если выставлены настройки прокси, получаем эти настройки
            if (PlayerPrefs.HasKey("adress_proxy"))
            {
                var proxy = new WebProxy();
                var proxyuri = new System.Uri(PlayerPrefs.GetString("adress_proxy"));
                proxy.Address = proxyuri;
                if (PlayerPrefs.HasKey("login_proxy") && PlayerPrefs.HasKey("password_proxy"))
                {
                    proxy.Credentials = new NetworkCredential(PlayerPrefs.GetString("login_proxy"),
                                                                  PlayerPrefs.GetString("password_proxy"));
                }
                client = new HttpClient(new HttpClientHandler() { Proxy = proxy, UseProxy = true, PreAuthenticate = true, UseDefaultCredentials = false }, true);
            }

            MultipartFormDataContent form = new MultipartFormDataContent();

            var byteArrayContent = new ByteArrayContent(Encoding.UTF8.GetBytes(key));
            form.Add(byteArrayContent, "key");

            // The serialized settings go in the "settings" form field, next to the key.
            byteArrayContent = new ByteArrayContent(Encoding.UTF8.GetBytes(settingsXml));
            form.Add(byteArrayContent, "settings");

            HttpResponseMessage response = null;
            string content = null;
            try
            {
                response = await client.PostAsync(DataTransfer.AdressServer + @"/server/savesettings", form);
                content = await response.Content.ReadAsStringAsync();
            }
            catch (HttpRequestException) { }
            // Uses the same check as loading: a missing response or any status other than OK
            // counts as failure. The response body is not examined.
            if (response?.StatusCode.ToString() != "OK")
            {
                MediaControlManager.Instance.panelError.Show("Ошибка сохранения данных! Возможно неполадки с соединением.");
            }
            else
            {
                MediaControlManager.Instance.panelError.Show("Данные отправлены на сервер.", false);
            }
        }

        /// <summary>
        /// Replaces _settings instead of changing it, so the object from the last load is dropped.
        /// Each number comes from the text of the selected option, not from its index.
        /// </summary>
        private void UpdateSettingsByView()
        {
            Settings = new Settings();
            Settings.InactivityDurationForResetInMinutes = int.Parse(drop_InactivityResetUIMin.options[drop_InactivityResetUIMin.value].text);
            Settings.InactivityDurationForResetInSeconds = int.Parse(drop_InactivityResetUISec.options[drop_InactivityResetUISec.value].text);
            Settings.InactivityDurationForScrnSaverInMinutes = int.Parse(drop_InactivityScrnSaverMin.options[drop_InactivityScrnSaverMin.value].text);
            Settings.InactivityDurationForScrnSaverInSeconds = int.Parse(drop_InactivityScrnSaverSec.options[drop_InactivityScrnSaverSec.value].text);
            Settings.ImageChangeTimerForScrnSaverInMinutes = int.Parse(drop_ImageChangeMin.options[drop_ImageChangeMin.value].text);
            Settings.ImageChangeTimerForScrnSaverInSeconds = int.Parse(drop_ImageChangeSec.options[drop_ImageChangeSec.value].text);
            Settings.Language = drop_Language.options[drop_Language.value].text;
            Settings.Password = input_Password.text;
            Settings.EMail = input_EmailMessage.text;
        }

        /// <summary>
        /// When the toggle is on, the password shows as plain text. ForceLabelUpdate redraws the
        /// existing text with the new content type right away.
        /// </summary>
        private void SwitchPasswordVisibility(bool value)
        {
            input_Password.contentType = value ? InputField.ContentType.Standard : InputField.ContentType.Password;
            input_Password.ForceLabelUpdate();
        }

        private void SwitchProxyPasswordVisibility(bool value)
        {
            input_ProxyPassword.contentType = value ? InputField.ContentType.Standard : InputField.ContentType.Password;
            input_ProxyPassword.ForceLabelUpdate();
        }

        /// <summary>
        /// Searches the options in order and returns the first whose parsed text matches. It
        /// returns 0 when nothing matches or the list is empty, and it throws on non-numeric option
        /// text.
        /// </summary>
        private int FindDropdownIndexByItem(Dropdown dropdown, int item)
        {
            for (int i = 0; i < dropdown.options.Count; i++)
            {
                if (int.Parse(dropdown.options[i].text) == item)
                {
                    return i;
                }
            }
            return 0;
        }
    }
}
