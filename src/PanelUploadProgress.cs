/*
 * Shows the progress and result of an upload. While enabled it listens to the manager's progress
 * and done events, stretching the bar and printing the percentage. When done it swaps to the
 * finished or error view and unlocks the OK button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelUploadProgress : MonoBehaviour
{
    public Text fileName1;
    public Text fileName2;
    public RectTransform panelError;
    public RectTransform panelFinished;
    public RectTransform panelProgress;

    public RectTransform leftBar;
    public RectTransform rightBar;

    public Button btn_ok;

    private string _fileName;

    public string fileName {
        get { return _fileName;}
        set
        {
            _fileName = value;
            fileName1.text = value;
            fileName2.text = value;
        }
    }

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a hidden panel from reacting, and
        // keeps handlers from piling up each time it is shown.
        MediaControlManager.Instance.ProgressChanged += OnWWWProgressChanged;
        MediaControlManager.Instance.NetDone += OnWWWIsDone;

        panelProgress.gameObject.SetActive(true);
        panelFinished.gameObject.SetActive(false);
        panelError.gameObject.SetActive(false);
        // OK stays locked until the done event arrives, whatever the result.
        btn_ok.interactable = false;
    }

    private void OnDisable()
    {
        MediaControlManager.Instance.ProgressChanged -= OnWWWProgressChanged;
        MediaControlManager.Instance.NetDone -= OnWWWIsDone;
    }

    public void OnWWWProgressChanged(float value)
    {
        // Progress arrives as a fraction. With 0.25 and a 400-wide panel, the left part is 100,
        // the right bar shrinks to 300 and the label reads "name - 25%"; the percentage is cut
        // down, not rounded.
        value *= 100;
        float leftWidth = value * panelProgress.rect.width / 100;
        rightBar.sizeDelta = new Vector2(panelProgress.rect.width - leftWidth,rightBar.sizeDelta.y);
        string message = $"{fileName} - {(int)value}%";
        fileName1.text = message;
        fileName2.text = message;
    }

    public void OnWWWIsDone(NetHandleData data)
    {
        if (data.isFail)
        {
            panelProgress.gameObject.SetActive(false);
            panelFinished.gameObject.SetActive(false);
            panelError.gameObject.SetActive(true);
        }
        else
        {
            panelProgress.gameObject.SetActive(false);
            panelFinished.gameObject.SetActive(true);
            panelError.gameObject.SetActive(false);
        }
        btn_ok.interactable = true;
    }

}
