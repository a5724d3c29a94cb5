// Stand-in for the ToucanSystems SmartChart asset: keeps the series, axis range and labels it is given; drawing is plain:
// UpdateChart writes the points as "x:y" into a Text on the chart's object, if it has one (the screen stand-in shows Texts).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace ToucanSystems
{
    [Serializable]
    public class SmartChartData
    {
        public Vector2[] data = new Vector2[0];
    }

    public class SmartChart : MonoBehaviour
    {
        public SmartChartData[] chartData = { new SmartChartData() };
        public float minXValue, maxXValue, maxYValue;
        public int xValuesCount;
        public string[] xLabels = new string[0];

        // Labels the x axis with xValuesCount evenly spaced values from minXValue to maxXValue.
        public void SetupValues(bool updateLabels)
        {
            if (!updateLabels) return;
            xLabels = new string[Math.Max(xValuesCount, 0)];
            for (int k = 0; k < xLabels.Length; k++)
                xLabels[k] = (xLabels.Length == 1 ? minXValue : minXValue + (maxXValue - minXValue) * k / (xLabels.Length - 1)).ToString("0.##");
        }

        public void DeleteMarkers(int from) { }

        public void UpdateChart()
        {
            var text = GetComponent<Text>();
            if (text != null) text.text = string.Join(" ", Array.ConvertAll(chartData[0].data, p => p.x.ToString(CultureInfo.InvariantCulture) + ":" + p.y.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
