/*
 * One row of the media list: it shows a MediaFileInfo, turns checkbox changes into Checked or
 * Unchecked and pointer presses into Select, and lets the owning MediaListBox set its row and text
 * colours.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MediaListBoxItem : MonoBehaviour, IPointerDownHandler
{
    public Toggle chkSelected;

    public Text textFilename;   // Path (Если есть только имя файла = FileName)
    [SerializeField] private Text dateText;  // Дата
    [SerializeField] private Text resText;   // Разрешение
    [SerializeField] private Text durationText;  //  Длительность
    [SerializeField] private Text sizeText;      // Размер
    [SerializeField] private Text tagsText;      // Теги

    private MediaFileInfo _fileInfo;
    /// <summary>
    /// Shows FileName alone when Name is empty or equal to it, otherwise "Name (FileName)", for
    /// example "Intro (intro.mp4)". Only Date is taken from the data; resolution, duration, size
    /// and tags always show "Неизвестно".
    /// </summary>
    public MediaFileInfo fileInfo 
    {
        get
        {
            return _fileInfo;
        }
        set
        {
            _fileInfo = value;
            if (value.Name == value.FileName || value.Name == "")
            {
                textFilename.text = value.FileName;
            }
            else
            {
                textFilename.text = string.Format("{0} ({1})", value.Name, value.FileName);
            }
            dateText.text = value.Date;
            resText.text = "Неизвестно";
            durationText.text = "Неизвестно";
            sizeText.text = "Неизвестно";
            tagsText.text = "Неизвестно";
        }
    }

    public List<Image> graphics;
    public List<Text> texts;
    public MediaListBox listBox
    {
        get { return GetComponent<MediaListBox>(); }
    }
    
    public event ListBoxItemHandler Checked;
    public event ListBoxItemHandler Unchecked;
    public event ListBoxItemHandler Select;

    /// <summary>
    /// Empty handlers let the events be raised before any list subscribes.
    /// </summary>
    private void Awake()
    {
        Checked += delegate { };
        Unchecked += delegate { };
        Select += delegate { };
        chkSelected.onValueChanged.AddListener(OnCheckboxValueChanged);
    }

    public void OnCheckboxValueChanged(bool value)
    {
        if (value)
        {
            Checked(this);
        }
        else
        {
            Unchecked(this);
        }
    }

    public void SetRowColor(Color color)
    {
        foreach (Image graph in graphics)
        {
            graph.color = color;
        }
    }

    public void SetTextColor(Color color)
    {
        foreach (Text text in texts)
        {
            text.color = color;
        }
    }

    public void OnPointerDown(PointerEventData ed)
    {
        // Presses are ignored while MediaPreviewBox.instance.lbl_loading is enabled, so the
        // selection cannot change then.
        if (MediaPreviewBox.instance.lbl_loading.enabled) return;
        Select(this);
    }
}
