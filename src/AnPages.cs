/*
 * Charts one selected page over the calendar range: per bucket, how many page entries match it,
 * and the mean time spent on it as minutes.seconds. FillCharts fills the dropdown from the page
 * names and stores the data and calendar. SelectDropdown reuses what FillCharts stored. Both run
 * CalculatePageChart, which groups records into buckets and calls FillChart once for each chart.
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

public class AnPages : MonoBehaviour
{
	[SerializeField] private SmartChart _countSession;
	[SerializeField] private SmartChart _timeInPage;

	[SerializeField] private Dropdown _dropdownPage;

	private List<UserAnaliticsData> _listAnaliticsData;
	private CalendarController _calendarCtrl;

	private int _selectPage;

	public void FillCharts(List<UserAnaliticsData> listAnaliticsData, List<string> pages, CalendarController calendarCtrl)
	{
		var od = new List<Dropdown.OptionData>();
		//Добавляем в список выбора наименования страниц
		foreach (string page in pages)
		{
			var optionData = new Dropdown.OptionData {text = page};
			od.Add(optionData);
		}

		_dropdownPage.ClearOptions();
		_dropdownPage.AddOptions(od);
		_dropdownPage.value = _selectPage;
		// Each call charts the list it passes; the calendar is kept from the first call only.
		if (listAnaliticsData != null)
			_listAnaliticsData = listAnaliticsData;
		if (!_calendarCtrl)
			_calendarCtrl = calendarCtrl;
		CalculatePageChart(_dropdownPage.options[_selectPage].text);
	}

	public void SelectDropdown(int select)
	{
		_selectPage = select;
		CalculatePageChart(_dropdownPage.options[select].text);
	}

	private void CalculatePageChart(string page)
	{
		var from = _calendarCtrl.DateRange.FromDate;
		var to = _calendarCtrl.DateRange.ToDate;
		// Inclusive window compared on dates only; the query is deferred, so each Where, Count and
		// Sum below enumerates the full list again.
		var elementsTime = _listAnaliticsData.Where(x => x.DateStart.Date >= from.Date && x.DateStart.Date <= to.Date);
		var days = (float)to.Subtract(from).Days;

		if (days == 0)
			days = 24.4f;
		else if (days == 91 || days == 92 || days == 90)
			days = 3.4f;
		else if (days == 365 || days == 366)
			days = 12.4f;
		else
			days++;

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
			// The hourly mode is recognised by the 24.4 marker itself, which a daily count (a
			// whole number) can never equal.
			if (days == 24.4f)
			{
				// Every PagesAndDuration entry whose key equals the page counts once, summed over
				// all sessions whose start hour matches the bucket.
				count = elementsTime.Where(x => x.DateStart.Hour == from.AddHours(i).Hour).Sum(z => z.PagesAndDuration.Count(t => t.Key == page));
				if (count > 0)
				{
					if (count > maxY)
						maxY = count;
					chartCountList.Add(new Vector2(i, count));
				}
				var chartElements = elementsTime.Where(x => x.DateStart.Hour == from.AddHours(i).Hour).Where(x => x.PagesAndDuration.Any(z => z.Key == page));
				if (chartElements.Count() > 0)
				{
					// Each session first averages its own matching entries, then those per-session
					// means are averaged. A session with many short visits therefore weighs the
					// same as one with a single visit.
					var average = chartElements.Average(x => x.PagesAndDuration.Where(t => t.Key == page).Average(t => t.Value.TotalSeconds));
					chartAverageList.Add(new Vector2(i, AverageMinutes(average, maxYTime, out maxYTime)));
				}
			}
			else if (days == 3.4f || days == 12.4f)
			{
				// Bucket i is the month of from plus i months; from in January makes buckets 1 to
				// 3 February, March and April.
				count = elementsTime.Where(x => x.DateStart.Month == from.AddMonths(i).Month).Sum(z => z.PagesAndDuration.Count(t => t.Key == page));
				if (count > 0)
				{
					if (count > maxY)
						maxY = count;
					chartCountList.Add(new Vector2(i, count));
				}
				var chartElements = elementsTime.Where(x => x.DateStart.Month == from.AddMonths(i).Month).Where(x => x.PagesAndDuration.Any(z => z.Key == page));
				if (chartElements.Count() > 0)
				{
					var average = chartElements.Average(x => x.PagesAndDuration.Where(t => t.Key == page).Average(t => t.Value.TotalSeconds));
					chartAverageList.Add(new Vector2(i, AverageMinutes(average, maxYTime, out maxYTime)));
				}
			}
			else
			{
				// Day buckets start at from itself, hence i-1: bucket 1 is the first day of the
				// range.
				count = elementsTime.Where(x => x.DateStart.Date == from.AddDays(i-1).Date).Sum(z => z.PagesAndDuration.Count(t => t.Key == page));
				if (count > 0)
				{
					if (count > maxY)
						maxY = count;
					// Buckets without a match add no point, so the chart shows gaps rather than
					// zeros.
					chartCountList.Add(new Vector2(i, count));
				}
				var chartElements =  elementsTime.Where(x => x.DateStart.Date == from.AddDays(i-1).Date).Where(x => x.PagesAndDuration.Any(z => z.Key == page));
				if (chartElements.Count() > 0)
				{
					var average = chartElements.Average(x => x.PagesAndDuration.Where(t => t.Key == page).Average(t => t.Value.TotalSeconds));
					chartAverageList.Add(new Vector2(i, AverageMinutes(average, maxYTime, out maxYTime)));
				}
			}
		}
		// Casting days to int gives 24, 3 or 12 X points for the marker modes, matching the loop,
		// which stops once i exceeds days.
		FillChart(_countSession, chartCountList.ToArray(), SetMaxY(maxY), (int)days);
		FillChart(_timeInPage, chartAverageList.ToArray(), SetMaxY(maxYTime), (int)days);
	}

	/// <summary>
	/// Replaces the points of the chart's first series and sets Y max and an X range from 1 to maxX
	/// with one value per bucket. Only then does it call the chart's setup, marker removal and
	/// update.
	/// </summary>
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
	/// The seconds part stays below .60, so 3.59 still sorts below 4.00 and values keep their order
	/// within each minute.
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

	private float SetMaxY(float maxY)
	{
		return maxY + (maxY / 100 * 20);
	}
}
