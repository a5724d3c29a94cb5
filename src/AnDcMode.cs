/*
 * Charts one selected mode over the calendar's date range: how often it occurs per bucket, and the
 * mean length of sessions that include it, shown as minutes.seconds. FillCharts rebuilds the
 * dropdown and stores the data list and calendar. SelectDropdown reuses what FillCharts stored, so
 * FillCharts must run first. Both call CalculatePageChart, which groups records by hour, month or
 * day and passes each point list to FillChart.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ToucanSystems;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class AnDcMode : MonoBehaviour
{
	[SerializeField] private SmartChart _countSession;
	[SerializeField] private SmartChart _averageTimeSes;

	[SerializeField] private Dropdown _dropdownDcMode;

	private List<UserAnaliticsData> _listAnaliticsData;
	private CalendarController _calendarCtrl;

	/// <summary>
	/// Index of the chosen mode, kept so the rebuilt dropdown reopens on it; it must stay below the
	/// option count of the next array passed in.
	/// </summary>
	private int _selectPage;

	public void FillCharts(List<UserAnaliticsData> listAnaliticsData, string[] dcMods, CalendarController calendarCtrl)
	{
		var od = new List<Dropdown.OptionData>();
		foreach (var d in dcMods)
		{
			var optionData = new Dropdown.OptionData {text = d};
			od.Add(optionData);
		}

		_dropdownDcMode.ClearOptions();
		_dropdownDcMode.AddOptions(od);
		_dropdownDcMode.value = _selectPage;
		// Each call charts the list it passes; the calendar is kept from the first call only.
		if (listAnaliticsData != null)
			_listAnaliticsData = listAnaliticsData;
		// Unity's bool test on an Object is also false for a destroyed controller, so a destroyed
		// one is replaced by the argument.
		if (!_calendarCtrl)
			_calendarCtrl = calendarCtrl;
		CalculatePageChart(_dropdownDcMode.options[_selectPage].text);
	}

	public void SelectDropdown(int select)
	{
		_selectPage = select;
		CalculatePageChart(_dropdownDcMode.options[select].text);
	}

	private void CalculatePageChart(string dc)
	{
		var from = _calendarCtrl.DateRange.FromDate;
		var to = _calendarCtrl.DateRange.ToDate;
		var elementsTime = _listAnaliticsData.Where(x => x.DateStart.Date >= from.Date && x.DateStart.Date <= to.Date);
		// Whole days between the bounds pick the bucket scheme: 0 gives 24 hourly buckets, 90 to
		// 92 gives 3 monthly, 365 or 366 gives 12 monthly, and anything else gives one bucket per
		// day, so 6 becomes 7. The .4 values can never come from a day count plus one, so they
		// mark the mode.
		var days = (float)to.Subtract(from).Days;
		bool isHourly = false;
		if (days == 0)
		{
			days = 24.4f;
			isHourly = true;
		}
		else if (days == 91 || days == 92 || days == 90)
			days = 3.4f;
		else if (days == 365 || days == 366)
			days = 12.4f;
		else
			days++;

		// A span of 31 whole days becomes 32 and passes; 32 becomes 33, shows an error asking for
		// at most a month and leaves both charts as they were.
		if (days > 32)
		{
			Singleton<MediaControlManager>.Instance.panelError.Show("Выберите промежуток не более месяца.");
			return;
		}
		List<Vector2> chartCountList = new List<Vector2>();
		List<Vector2> chartAverageList = new List<Vector2>();
		float maxY = 0;
		float maxYTime = 0;
		for (int i = 1; i < days+1; i++)
		{
			if (i > days)
				break;
			int count = 0;
			if (isHourly)
			{
				// Bucket i matches the hour of from plus i hours, so with from at midnight bucket
				// 1 is 01:00 and bucket 24 is 00:00. Every occurrence of the mode in a session's
				// list is summed, so a session listing it twice adds 2.
				count = elementsTime.Where(x => x.DateStart.Hour == from.AddHours(i).Hour).Sum(z =>  z.DcMode.Count(t => t == dc));
				if (count > 0)
				{
					if (count > maxY)
						maxY = count;
					chartCountList.Add(new Vector2(i, count));
				}
				var chartElements = elementsTime.Where(x => x.DateStart.Hour == from.AddHours(i).Hour).Where(x => x.DcMode.Any(z => z == dc));
				if (chartElements.Count() > 0)
				{
					var average = chartElements.Average(x => x.Duration.TotalSeconds);
					chartAverageList.Add(new Vector2(i, AverageMinutes(average, maxYTime, out maxYTime)));
				}
			}
			else if (days == 3.4f || days == 12.4f)
			{
				count = elementsTime.Where(x => x.DateStart.Month == from.AddMonths(i).Month).Sum(z => z.DcMode.Count(t => t == dc));
				if (count > 0)
				{
					if (count > maxY)
						maxY = count;
					chartCountList.Add(new Vector2(i, count));
				}
				var chartElements = elementsTime.Where(x => x.DateStart.Month == from.AddMonths(i).Month).Where(x => x.DcMode.Any(z => z == dc));
				if (chartElements.Count() > 0)
				{
					var average = chartElements.Average(x => x.Duration.TotalSeconds);
					chartAverageList.Add(new Vector2(i, AverageMinutes(average, maxYTime, out maxYTime)));
				}
			}
			else
			{
				count = elementsTime.Where(x => x.DateStart.Date == from.AddDays(i-1).Date).Sum(z => z.DcMode.Count(t => t == dc));
				if (count > 0)
				{
					if (count > maxY)
						maxY = count;
					chartCountList.Add(new Vector2(i, count));
				}
				var chartElements =  elementsTime.Where(x => x.DateStart.Date == from.AddDays(i-1).Date).Where(x => x.DcMode.Any(z => z == dc));
				if (chartElements.Count() > 0)
				{
					var average = chartElements.Average(x => x.Duration.TotalSeconds);
					chartAverageList.Add(new Vector2(i, AverageMinutes(average, maxYTime, out maxYTime)));
				}
			}
		}
		FillChart(_countSession, chartCountList.ToArray(), SetMaxY(maxY), (int)days);
		FillChart(_averageTimeSes, chartAverageList.ToArray(), SetMaxY(maxYTime), (int)days);
	
	}

	private void FillChart(SmartChart chart, Vector2[] data, float maxY, int maxX)
	{
		chart.chartData[0].data = data;
		chart.maxYValue = maxY;
		chart.maxXValue = maxX;
		chart.minXValue = 1f;
		chart.xValuesCount = maxX;
		
		chart.SetupValues(true);
		chart.DeleteMarkers(0);
		chart.UpdateChart();
	}

	/// <summary>
	/// Turns seconds into whole minutes plus leftover seconds as hundredths, so 125 s gives 2.05.
	/// It also returns through maxY the larger of max and that value, which keeps the running Y
	/// maximum.
	/// </summary>
	private float AverageMinutes(double seconds, float max, out float maxY)
	{
		var min = 0f;

		while (seconds >= 60)
		{
			min += 1;
			seconds -= 60;
		}

		var average = min + (seconds / 100);
		average = Math.Round(average, 2);
		maxY = max;

		if (average > max)
			maxY = (float) average;
		return (float) average;
	}

	/// <summary>
	/// Adds 20 percent headroom above the highest value, so 10 becomes 12.
	/// </summary>
	private float SetMaxY(float maxY)
	{
		return maxY + (maxY / 100 * 20);
	}
}
