/*
 * Builds per-criterion rating statistics from the accepted rows of a TabComment table. LoadStat
 * groups each accepted row's ratings by criterion key. CreatePanel fills or creates one panel per
 * criterion with the rating count, the average and a bar for each of the ratings 1 to 5. Panels
 * are matched to criteria by child index, and after the first build the statistics are rebuilt
 * only when the comment tab reports NeedCalc.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TabStat : MonoBehaviour
{
    [SerializeField] private Transform _criteryParent;
    [SerializeField] private GameObject _panelCritery;
    [SerializeField] private TabComment _tabComment;

    private bool _created = false;

    public void LoadStat()
    {
        // After the first build, a rebuild happens only when NeedCalc is set; a missing or empty
        // table leaves the panels as they are.
        if (_created && !_tabComment.NeedCalc)
        {
            return;
        }

        if (_tabComment.Table == null)
        {
            return;
        }

        if (_tabComment.Table.Rows.Count == 0)
        {
            return;
        }

        // Only rows whose status is the accept value count; ratings from all other rows are
        // ignored.
        var acceptedRows = _tabComment.Table.Rows.Where(t => t.status == StatusComment.accept.ToString());
        var criteryDict = new Dictionary<string, List<int>>();
        List<int> listCriterys;
        foreach (var row in acceptedRows)
        {
            foreach (var item in row.rating)
            {
                // Each list is created with its first value, so no list in the dictionary is ever
                // empty and Average below cannot throw.
                if (criteryDict.ContainsKey(item.Key))
                {
                    criteryDict.TryGetValue(item.Key, out listCriterys);
                    listCriterys.Add(item.Value);
                }
                else
                {
                    criteryDict.Add(item.Key, new List<int>());

                    criteryDict.TryGetValue(item.Key, out listCriterys);
                    listCriterys.Add(item.Value);
                }
            }
        }

        // Panel order follows the dictionary's enumeration order.
        for (int i = 0; i < criteryDict.Count; i++)
        {
            CreatePanel(criteryDict.ElementAtOrDefault(i), i);
        }

        _created = true;
    }

    /// <summary>
    /// With ratings [5, 4, 4] the panel shows 3 ratings and average 4.3, and the bars for ratings 4
    /// and 5 are 266.7 and 133.3 wide, labelled 66.7% and 33.3%.
    /// </summary>
    private void CreatePanel(KeyValuePair<string, List<int>> critery, int index)
    {
        GameObject goCritery;
        if (index >= _criteryParent.childCount)
        {
            goCritery = Instantiate(_panelCritery);
            goCritery.transform.SetParent(_criteryParent);
        }
        else
        {
            // Reuse takes the existing child of a criterion; a criterion added after the first
            // build gets a new panel above.
            goCritery = _criteryParent.transform.GetChild(index).gameObject;
        }

        var textCritery = goCritery.GetComponent<Text>();
        textCritery.text = critery.Key;

        // Child indices are fixed: child 0 holds the count, child 1 the average and child 2 the
        // bar list.
        var imagePersent = goCritery.transform.GetChild(0).GetChild(0);
        var textPersent = imagePersent.GetComponentInChildren<Text>();

        int all = critery.Value.Count;

        textPersent.text = all.ToString();

        var criteryAverage = goCritery.transform.GetChild(1).GetChild(0);
        var textAverage = criteryAverage.GetComponentInChildren<Text>();

        double average = critery.Value.Average();
        textAverage.text = $"{average:f1}";

        List<float> countRatings = new List<float>();

        // countRatings[i] holds how many ratings equal i + 1; ratings outside 1 to 5 count in the
        // total and the percentages but get no bar.
        for (int i = 1; i <= 5; i++)
        {
            var count = critery.Value.Count(t => t == i);
            countRatings.Add(count);
        }

        for (int i = 0; i < goCritery.transform.GetChild(2).GetChild(0).childCount; i++)
        {
            var bar = goCritery.transform.GetChild(2).GetChild(0).GetChild(i);

            // Filling stops after five bars, however many bar children exist.
            if (countRatings.Count == 0 | i == countRatings.Count)
            {
                return;
            }

            var textBar = bar.GetChild(1).GetComponentInChildren<Text>();
            textBar.text = $"{countRatings[i]:f0}";

            var onePercent = countRatings[i] / critery.Value.Count * 100f;

            // A rating that no one gave gets a zero-width bar and empty labels.
            if (onePercent == 0)
            {
                var percent = bar.GetChild(1).GetComponentInChildren<Text>();
                percent.text = string.Empty;

                var percent2 = bar.GetChild(2).GetComponent<Text>();
                percent2.text = string.Empty;

                var panel = (RectTransform)bar.GetChild(1);
                panel.sizeDelta = new Vector2(400f * onePercent / 100, 25.5f);
            }
            else
            {
                var panel = (RectTransform)bar.GetChild(1);
                panel.sizeDelta = new Vector2(400f * onePercent / 100, 25.5f);
                var percent = bar.GetChild(2).GetComponent<Text>();
                percent.text = $"{onePercent:f1}" + "%";
            }
        }
    }
}
