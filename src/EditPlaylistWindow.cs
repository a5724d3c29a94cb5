/*
 * Lets the user edit one Playlist in a form. Open copies the playlist's name, files, weekdays,
 * default flag and start and end date-times into the controls and fills the source list from the
 * manager's media files. The button handlers edit only the controls; the playlist is left alone
 * until btn_Save_Click. That method collects every validation message into one list and shows them
 * in the error panel, or writes the values back with SetValues and starts the upload. Open must
 * run before saving, because the save compares against and writes to the playlist field that Open
 * sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EditPlaylistWindow : MonoBehaviour
{
    /// <summary>
    /// The playlist being edited, set by Open; the name and clash checks skip it by reference so
    /// that it is not compared with itself.
    /// </summary>
    public Playlist playlist;

    public InputField in_Name;
    public Text lbl_NameError;

    public StringListBox listBox_Files;
    public StringListBox listBox_AllFiles;

    public Button btn_Add;
    public Button btn_MoveUp;
    public Button btn_MoveDown;
    public Button btn_Remove;

    public Button btn_Ok;
    public Button btn_Cancel;

    public Toggle chkBox_Default;
    public Toggle chkBox_Monday;
    public Toggle chkBox_Tuesday;
    public Toggle chkBox_Wednesday;
    public Toggle chkBox_Thursday;
    public Toggle chkBox_Friday;
    public Toggle chkBox_Saturday;
    public Toggle chkBox_Sunday;

    public InputField in_StartHours;
    public InputField in_StartMinutes;
    public InputField in_EndHours;
    public InputField in_EndMinutes;

    public InputField in_StartDay;
    public InputField in_StartMonth;
    public InputField in_StartYear;
    public InputField in_EndDay;
    public InputField in_EndMonth;
    public InputField in_EndYear;

    /// <summary>
    /// The save numbers checked days by position in this list, from 1 up, while Open maps 1 to
    /// chkBox_Monday through 7 to chkBox_Sunday, so days survive a round trip only if the list
    /// holds the day boxes in that order.
    /// </summary>
    public List<Toggle> toggles;
    public List<InputField> inputFieldsTimes;
    public List<InputField> inputFieldsDates;

    public PanelErrorEditPlaylist panelErrorEditPlaylist;

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Both list boxes are cleared first, so edits left by an earlier cancelled session do not
    /// carry over.
    /// </summary>
    public void Open(Playlist _playlist)
    {
        gameObject.SetActive(true);

        playlist = _playlist;

        listBox_AllFiles.Clear();
        listBox_Files.Clear();

        foreach (MediaFileInfo file in MediaControlManager.Instance.mediaFiles)
        {
            listBox_AllFiles.Add(file.FileName);
        }

        // Every toggle in the list is reset before the saved days are applied, so boxes from a
        // previously opened playlist stay unchecked; day numbers outside 1 to 7 match no case and
        // are ignored.
        foreach (Toggle t in toggles)
        {
            t.isOn = false;
        }

        foreach (string s in _playlist.fileNames)
        {
            listBox_Files.Add(s);
        }

        in_Name.text = _playlist.Name;

        foreach (int i in _playlist.days)
        {
            switch (i)
            {
                case 1: chkBox_Monday.isOn = true;      break;
                case 2: chkBox_Tuesday.isOn = true;     break;
                case 3: chkBox_Wednesday.isOn = true;   break;
                case 4: chkBox_Thursday.isOn = true;    break;
                case 5: chkBox_Friday.isOn = true;      break;
                case 6: chkBox_Saturday.isOn = true;    break;
                case 7: chkBox_Sunday.isOn = true;      break;
            }
        }

        this.chkBox_Default.isOn = _playlist.IsDefault;

        // Hours, minutes and date parts are written without zero padding, for example 9 and 5
        // rather than 09 and 05; the save parses them back with int.Parse.
        this.in_StartHours.text = _playlist.StartDateTime.Hour.ToString();

        this.in_StartMinutes.text = _playlist.StartDateTime.Minute.ToString();

        this.in_EndHours.text = _playlist.EndDateTime.Hour.ToString();

        this.in_EndMinutes.text = _playlist.EndDateTime.Minute.ToString();

        this.in_StartDay.text = _playlist.StartDateTime.Day.ToString();
        this.in_StartMonth.text = _playlist.StartDateTime.Month.ToString();
        this.in_StartYear.text = _playlist.StartDateTime.Year.ToString();

        this.in_EndDay.text = _playlist.EndDateTime.Day.ToString();
        this.in_EndMonth.text = _playlist.EndDateTime.Month.ToString();
        this.in_EndYear.text = _playlist.EndDateTime.Year.ToString();
    }

    public void btn_Add_Click()
    {
        // With no selection nothing happens; no check is made here against names already in the
        // list.
        if (listBox_AllFiles.SelectedItem != null)
        {
            listBox_Files.Add(listBox_AllFiles.SelectedItem.text.text);
        }
    }

    public void btn_MoveUp_Click()
    {
        listBox_Files.MoveUpSelected();
    }

    public void btn_MoveDown_Click()
    {
        listBox_Files.MoveDownSelected();
    }

    public void btn_Remove_Click()
    {
        listBox_Files.RemoveSelected();
    }

    /// <summary>
    /// Only hides the window, so edits to the controls never reach the playlist.
    /// </summary>
    public void btn_Cancel_Click()
    {
        gameObject.SetActive(false);
    }

    public void btn_Save_Click()
    {
        List<string> errorMessages = new List<string>();

        List<int> chosenDays = new List<int>();

        DateTime startDT = new DateTime();
        DateTime endDT = new DateTime();


        if (String.IsNullOrEmpty(in_Name.text))
        {
            lbl_NameError.text = "Укажите название.";
            errorMessages.Add("Укажите название.");
        }
        else
        {
            // Every other playlist with the same name adds its own message, so two matches give
            // two identical lines.
            foreach (Playlist p in MediaControlManager.Instance.playlists)
            {
                if (p.Name == in_Name.text && p != playlist)
                {
                    lbl_NameError.text = "Плейлист с таким именем уже есть.";
                    errorMessages.Add("Плейлист с таким именем уже есть.");
                }
            }
            // At this point only name errors can be in the list, so the label is cleared only when
            // the name passed both checks.
            if(errorMessages.Count == 0)
            {
                lbl_NameError.text = "";
            }
        }

        if (listBox_Files.Items.Count == 0)
        {
            errorMessages.Add("Пустой список файлов.");
        }

        

        bool checkBoxesCorrect = true;

        int checkedBoxes = 0;
        foreach(Toggle toggle in toggles)
        {
            if (toggle.isOn) checkedBoxes++;
        }
        if (checkedBoxes == 0)
        {
            errorMessages.Add("Выберите по крайней мере 1 день из списка.");
            checkBoxesCorrect = false;
        }

        

        bool timeTextCorrect = true;

        // The loop stops at the first empty field, so at most one time message is added however
        // many fields are blank.
        foreach(InputField input in inputFieldsTimes)
        {
            if (String.IsNullOrEmpty(input.text))
            {
                errorMessages.Add("Время: пустые поля");
                timeTextCorrect = false;
                break;
            }
        }

        bool dateTextCorrect = true;

        foreach (InputField input in inputFieldsDates)
        {
            if (String.IsNullOrEmpty(input.text))
            {
                errorMessages.Add("Дата: пустые поля");
                dateTextCorrect = false;
                break;
            }
        }
        
        // The fields are parsed only after they have all been found non-empty. Text that isn't a
        // number, or a value out of range such as month 13, is listed as an error, and the checks
        // that need the dates are skipped.
        if (dateTextCorrect && timeTextCorrect && checkBoxesCorrect)
        {
            try
            {
                startDT = new DateTime(int.Parse(in_StartYear.text), int.Parse(in_StartMonth.text),
                                        int.Parse(in_StartDay.text), int.Parse(in_StartHours.text),
                                        int.Parse(in_StartMinutes.text), 0);

                endDT = new DateTime(int.Parse(in_EndYear.text), int.Parse(in_EndMonth.text),
                                        int.Parse(in_EndDay.text), int.Parse(in_EndHours.text),
                                        int.Parse(in_EndMinutes.text), 0);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentOutOfRangeException)
            {
                errorMessages.Add("Дата и время: неверные значения");
                dateTextCorrect = false;
            }
        }

        // This block runs only when parsing succeeded, so the int.Parse calls below cannot throw;
        // when it is skipped, chosenDays stays empty, but errors are already listed and the save
        // path is not reached.
        if (dateTextCorrect && timeTextCorrect && checkBoxesCorrect)
        {
            int startHour = int.Parse(in_StartHours.text);
            int startMinute = int.Parse(in_StartMinutes.text);
            int endHour = int.Parse(in_EndHours.text);
            int endMinute = int.Parse(in_EndMinutes.text);

            // Times become minutes since midnight; for example 9:30 gives 570.
            int tmpStartTime = (startHour * 60) + startMinute;
            int tmpEndTime = (endHour * 60) + endMinute;

            int tmpIndex = 1;

            foreach (Toggle toggle in toggles)
            {
                if (toggle.isOn)
                {
                    chosenDays.Add(tmpIndex);
                }

                tmpIndex++;
            }

            foreach (Playlist p in MediaControlManager.Instance.playlists)
            {
                // Default playlists take no part in the clash check, either as the one being
                // edited (as its checkbox now says) or as the other one.
                if (p.IsDefault || chkBox_Default.isOn)
                    continue;

                // Date ranges that do not overlap skip the day check; a range ending exactly at
                // the other's start, or starting exactly at its end, counts as no overlap.
                if (startDT <= p.StartDateTime && endDT <= p.StartDateTime && p != playlist)
                { continue; }

                if (startDT >= p.EndDateTime && endDT >= p.EndDateTime && p != playlist)
                { continue; }

                foreach (int day in chosenDays)
                {
                    if (p.days.Contains(day) && p != playlist)
                    {
                        int pStartTime = (p.StartDateTime.Hour * 60) + p.StartDateTime.Minute;
                        int pEndTime = (p.EndDateTime.Hour * 60) + p.EndDateTime.Minute;

                        // The three branches catch a new range that starts before and reaches into
                        // p, lies inside p, or starts inside p and runs past its end. For example,
                        // new 9:00 to 10:30 (540 to 630) against p 10:00 to 12:00 (600 to 720)
                        // hits the first branch because 540 <= 600 and 630 >= 600. Touching ends
                        // count as a clash, and each shared day adds its own message.
                        if (tmpStartTime <= pStartTime && tmpEndTime >= pStartTime)
                        {
                            errorMessages.Add("Плейлист пересекается по времени с другим.");
                        }
                        else if (tmpStartTime >= pStartTime && tmpEndTime <= pEndTime)
                        {
                            errorMessages.Add("Плейлист пересекается по времени с другим.");
                        }
                        else if (tmpStartTime <= pEndTime && tmpEndTime >= pEndTime)
                        {
                            errorMessages.Add("Плейлист пересекается по времени с другим.");
                        }
                    }
                }

            }
        }

        // On any error the window stays open and the panel shows the full list, replacing its
        // earlier contents.
        if (errorMessages.Count > 0)
        {
            panelErrorEditPlaylist.gameObject.SetActive(true);

            panelErrorEditPlaylist.errorListBox.Clear();

            foreach (string errorMsg in errorMessages)
            {
                panelErrorEditPlaylist.errorListBox.Add(errorMsg);
            }

        }
        else
        {
            // All checks passed, so these fields are known to parse.
            int startHour = int.Parse(in_StartHours.text);
            int startMinute = int.Parse(in_StartMinutes.text);
            int endHour = int.Parse(in_EndHours.text);
            int endMinute = int.Parse(in_EndMinutes.text);

            playlist.SetValues(in_Name.text, listBox_Files.StringItems, 
            chosenDays, startDT, endDT, 
            startHour, startMinute, endHour, endMinute);

            // Only one playlist keeps the default flag: when this one is marked default, every
            // other playlist has its flag cleared before this one's flag is set.
            if(chkBox_Default.isOn)
            {
                foreach (Playlist p in MediaControlManager.Instance.playlists)
                {
                    if(p != playlist)
                    {
                        p.IsDefault = false;
                    }
                }
            }

            playlist.IsDefault = chkBox_Default.isOn;

            // Upload starts only after the playlist and the default flags are updated, and the
            // window closes last.
            MediaControlManager.Instance.StartUploadPlaylists();

            gameObject.SetActive(false);
        }
    }
}
