using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class UserAnaliticsData
{    
    public DateTime DateStart { get; set; }                                      // время начала сессии
    public TimeSpan Duration { get; set; }                                       // длительность сессии
    public List<KeyValuePair<string, TimeSpan>> PagesAndDuration { get; set; }   // страницы и длительность перелистывания страниц в сессии
    public List<string> DcMode { get; set; }                                      // массив с элементами режима ДЦ            
}

public class Analitics : MonoBehaviour
{
    [SerializeField]
    AnSummary _summaryTab;
    [SerializeField]
    AnPages _pagesTab;
    [SerializeField]
    AnDcMode _dcModeTab;
    [SerializeField]
    AnBySession _bySession;
    [SerializeField]
    CalendarController _calendarCtrl;

    // элементы режима доступности
    string[] _Dc =
    {
        "Помошник",
        "МГН",
        "Моно",
        "Лупа",
        "Слабослышащий",
        "Язык",
        "Синтез речи"
    };

    [HideInInspector]
    public List<UserAnaliticsData> _listAnaliticsData;           // список данных с аналитикой
    public List<string> ContainsPages { get; private set; }

    // загружаем данные аналитики
    void Start()
    {
        // загружаем данные аналитик
        DataTransfer.LoadAnaliticData(MediaControlManager.Instance.Key, LoadData);
    }

    // загружаем весь массив 'UserAnaliticsData' с данными
    void LoadData(string data)
    {
        // сохроняем десериализованный массив
        if (string.IsNullOrEmpty(data))
            return;

        // Without a converter, KeyValuePair entries in PagesAndDuration need "Key" and "Value"
        // fields in the JSON.
        _listAnaliticsData = JsonConvert.DeserializeObject<List<UserAnaliticsData>>(data);

        // сохраняем страницы по которым переключались
        if (ContainsPages == null)
        {
            // Kept across loads, so a second load only appends pages not seen before and the order
            // of first appearance holds.
            ContainsPages = new List<string>();
        }
        // перебираем страницы из массива данных и добавляем если нет в листе
        foreach (UserAnaliticsData record in _listAnaliticsData)
        {
            foreach (var p in record.PagesAndDuration)
            {
                // List.Contains makes this quadratic in distinct pages, which is fine for a small
                // page set.
                if (!ContainsPages.Contains(p.Key))
                {
                    ContainsPages.Add(p.Key);
                }
            }
        }
        // заполняем вкладки по данным из массива с аналитикой
        Refresh(true);
    }
        
    // активируем график вкладки выбранной на данный момент
    public void Refresh(bool invoke)
    {
        // Lets UI events that pass false skip the redraw.
        if (!invoke)
            return;

        // Only the first active tab in this order is filled; the others are refilled when they
        // become active and Refresh runs again.
        if (_summaryTab.gameObject.activeInHierarchy)
        {
            _summaryTab.FillCharts(_listAnaliticsData, ContainsPages, _calendarCtrl);
        }
        else if (_pagesTab.gameObject.activeInHierarchy)
        {
            _pagesTab.FillCharts(_listAnaliticsData, ContainsPages, _calendarCtrl);
        }
        else if (_dcModeTab.gameObject.activeInHierarchy)
        {
            _dcModeTab.FillCharts(_listAnaliticsData, _Dc, _calendarCtrl);
        }
        else if (_bySession.gameObject.activeInHierarchy)
        {
            _bySession.FillTable(_listAnaliticsData, _calendarCtrl);
        }
    }
}
