/*
 * Feedback settings tab with one toggle. The first tab click loads settings through DataTransfer,
 * toggle changes mark them changed and save them, and a failed save keeps the change pending so
 * the next click sends it again.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class TabSetting : MonoBehaviour
{
    [SerializeField] private Toggle _viewForAllToggle;

    private SettingFeedback _setting;
    private bool _isChanged = false;
    private bool _loaded = false;

    private void Start()
    {
        _setting = new SettingFeedback();
    }

    /// <summary>
    /// Loading is requested on each click until LoadSetting marks the settings loaded; a pending
    /// change is sent on every click.
    /// </summary>
    public void TabClick()
    {
        if (!_loaded)
        {
            DataTransfer.Loadfeedbacksettings(MediaControlManager.Instance.Key, LoadSetting);
        }

        if (_isChanged)
        {
            DataTransfer.Savefeedbacksettings(MediaControlManager.Instance.Key, SaveSetting(), ServerError);
        }
    }

    private string SaveSetting()
    {
        return JsonConvert.SerializeObject(_setting);
    }

    private void LoadSetting(string data)
    {
        _setting = JsonConvert.DeserializeObject<SettingFeedback>(data);

        _viewForAllToggle.isOn = _setting.viewAll;

        _loaded = true;
    }

    public void ViewFeedbackForAll(bool yes)
    {
        // LoadSetting sets the toggle before _loaded: that is the loaded value, not a change.
        if (!_loaded)
        {
            return;
        }

        _setting.viewAll = yes;

        _isChanged = true;

        TabClick();
    }

    /// <summary>
    /// An empty error means the save succeeded; otherwise _isChanged stays true and an error
    /// message is shown.
    /// </summary>
    private void ServerError(string error)
    {
        if (string.IsNullOrEmpty(error))
        {
            _isChanged = false;

            return;
        }

        MediaControlManager.Instance.panelError.Show("Ошибка. Изменения не сохранены.");
    }
}
