/*
 * Lays out a page's news entries in a grid of one or two columns and keeps the panel's height in
 * step with the number of rows. A template entry holds the layout of icon, title, description and
 * link for the current mode. Switching modes rewrites the template and copies its layout onto each
 * active entry, and new entries are cloned from it, so they start in that mode. Changes in row
 * count reach the panel through UIElement.ResizeByY as a height difference. Save writes the
 * entries and the column count to JSON. Load rebuilds entries from that form or from a bare array,
 * and fills the given dictionary with each entry's saved link index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NewsForm : MonoBehaviour {
    /// <summary>
    /// Template every entry is cloned from; its child layout is rewritten on each mode switch and
    /// read as the box that icons are fitted into.
    /// </summary>
    public NewsItem prefab;
    /// <summary>
    /// Turned on by Load when the saved form has two columns.
    /// </summary>
    public Toggle Column2Toggle;

    private void Awake() {
        // Width is the great-grandparent's width less 29, and height starts at zero before any row
        // is counted; without a parent the object keeps its own size.
        if(transform.parent) {
            (transform as RectTransform).sizeDelta = new Vector2((transform.parent.parent.parent as RectTransform).sizeDelta.x - 29, 0);
        }

        // Applying one-column mode here also sets up the template's layout before any entry is
        // cloned.
        On1Column(true);
    }

    public void On1Column(bool isOn) {
        if(isOn) {
            var group = GetComponent<GridLayoutGroup>();
            // Measured before the grid changes, so the panel can be resized by the difference.
            float rows = RowsHeight();
            group.constraintCount = 1;
            group.spacing = new Vector2(group.spacing.x, 10);
            // A full-width cell 260 high, which with spacing 10 gives 270 a row.
            group.cellSize = new Vector2((transform as RectTransform).sizeDelta.x, 260);
            // The panel takes the entries' rows of this mode instead of those of the other one; a
            // copy not yet placed on a page is left as it is.
            if(transform.parent && RowsHeight() != rows) GetComponent<UIElement>().ResizeByY(RowsHeight() - rows);

            prefab.icon.rectTransform.sizeDelta = new Vector2(200, 200);
            prefab.icon.rectTransform.anchoredPosition = new Vector2(10, -49);
            (prefab.title.transform as RectTransform).anchoredPosition = new Vector2(10, -17);
            (prefab.title.transform as RectTransform).sizeDelta = new Vector2(-20, 22);
            (prefab.desc.transform as RectTransform).anchoredPosition = new Vector2(215, -56);
            (prefab.desc.transform as RectTransform).sizeDelta = new Vector2(-225, 80);
            prefab.link.anchoredPosition = new Vector2(215, 86);

            // Only active entries are returned here, so an inactive template child is skipped.
            foreach(var newsItem in GetComponentsInChildren<NewsItem>()) {
                // Position is reset to the template's before any centring, so shifts don't pile up
                // over repeated switches.
                newsItem.icon.rectTransform.anchoredPosition = prefab.icon.rectTransform.anchoredPosition;
                var ratioW = newsItem.icon.rectTransform.sizeDelta.x / prefab.icon.rectTransform.sizeDelta.x;
                var ratioH = newsItem.icon.rectTransform.sizeDelta.y / prefab.icon.rectTransform.sizeDelta.y;
                // The icon is scaled to fit inside the template's 200x200 box while keeping its
                // aspect; e.g. 400x200 gives ratios 2 and 1 and becomes 200x100, staying at the
                // top of the box.
                if(ratioW > ratioH){
                    newsItem.icon.rectTransform.sizeDelta = new Vector2(prefab.icon.rectTransform.sizeDelta.x, newsItem.icon.rectTransform.sizeDelta.y / ratioW);
                } else {
                    newsItem.icon.rectTransform.sizeDelta = new Vector2(newsItem.icon.rectTransform.sizeDelta.x / ratioH, prefab.icon.rectTransform.sizeDelta.y);
                    // Narrower icons are centred horizontally: 100x400 gives ratios 0.5 and 2,
                    // becomes 50x200 and moves right by 75.
                    newsItem.icon.rectTransform.anchoredPosition += new Vector2((prefab.icon.rectTransform.sizeDelta.x - newsItem.icon.rectTransform.sizeDelta.x) / 2, 0);
                }

                (newsItem.title.transform as RectTransform).anchoredPosition = (prefab.title.transform as RectTransform).anchoredPosition;
                (newsItem.title.transform as RectTransform).sizeDelta = (prefab.title.transform as RectTransform).sizeDelta;
                (newsItem.desc.transform as RectTransform).anchoredPosition = (prefab.desc.transform as RectTransform).anchoredPosition;
                (newsItem.desc.transform as RectTransform).sizeDelta = (prefab.desc.transform as RectTransform).sizeDelta;
                newsItem.link.anchoredPosition = prefab.link.anchoredPosition;
            }
        }
    }

    public void On2Column(bool isOn) {
        if(isOn) {
            var group = GetComponent<GridLayoutGroup>();
            float rows = RowsHeight();
            group.constraintCount = 2;
            group.spacing = new Vector2(group.spacing.x, 71);
            // Cell width shares the form's width less the gaps between columns; e.g. 1000 wide
            // with spacing 20 gives 490 a cell.
            var size = ((transform as RectTransform).sizeDelta.x - group.spacing.x * (group.constraintCount - 1)) / group.constraintCount;
            group.cellSize = new Vector2(size, 191);
            if(transform.parent && RowsHeight() != rows) GetComponent<UIElement>().ResizeByY(RowsHeight() - rows);

            prefab.icon.rectTransform.sizeDelta = new Vector2(242, 182);
            prefab.icon.rectTransform.anchoredPosition = new Vector2(3, -3);
            (prefab.title.transform as RectTransform).anchoredPosition = new Vector2(270, -31);
            (prefab.title.transform as RectTransform).sizeDelta = new Vector2(-260, 58);
            (prefab.desc.transform as RectTransform).anchoredPosition = new Vector2(270, -87);
            (prefab.desc.transform as RectTransform).sizeDelta = new Vector2(-260, 80);
            prefab.link.anchoredPosition = new Vector2(270, -5);

            foreach(var newsItem in GetComponentsInChildren<NewsItem>()) {
                newsItem.icon.rectTransform.anchoredPosition = prefab.icon.rectTransform.anchoredPosition;
                var ratioW = newsItem.icon.rectTransform.sizeDelta.x / prefab.icon.rectTransform.sizeDelta.x;
                var ratioH = newsItem.icon.rectTransform.sizeDelta.y / prefab.icon.rectTransform.sizeDelta.y;
                if(ratioW > ratioH){
                    newsItem.icon.rectTransform.sizeDelta = new Vector2(prefab.icon.rectTransform.sizeDelta.x, newsItem.icon.rectTransform.sizeDelta.y / ratioW);
                    // Unlike one-column mode, wide icons are also centred vertically: 484x182 in
                    // the 242x182 box becomes 242x91 and moves down by 45.5.
                    newsItem.icon.rectTransform.anchoredPosition -= new Vector2(0, (prefab.icon.rectTransform.sizeDelta.y - newsItem.icon.rectTransform.sizeDelta.y) / 2);
                } else {
                    newsItem.icon.rectTransform.sizeDelta = new Vector2(newsItem.icon.rectTransform.sizeDelta.x / ratioH, prefab.icon.rectTransform.sizeDelta.y);
                    newsItem.icon.rectTransform.anchoredPosition += new Vector2((prefab.icon.rectTransform.sizeDelta.x - newsItem.icon.rectTransform.sizeDelta.x) / 2, 0);
                }

                (newsItem.title.transform as RectTransform).anchoredPosition = (prefab.title.transform as RectTransform).anchoredPosition;
                (newsItem.title.transform as RectTransform).sizeDelta = (prefab.title.transform as RectTransform).sizeDelta;
                (newsItem.desc.transform as RectTransform).anchoredPosition = (prefab.desc.transform as RectTransform).anchoredPosition;
                (newsItem.desc.transform as RectTransform).sizeDelta = (prefab.desc.transform as RectTransform).sizeDelta;
                newsItem.link.anchoredPosition = prefab.link.anchoredPosition;
            }
        }
    }

    public void AddToTop() {
        // Index 1 puts the new entry second among the form's children, behind whatever holds index
        // 0.
        create().transform.SetSiblingIndex(1);
    }

    public void AddToBottom() {
        create().transform.SetAsLastSibling();
    }

    /// <summary>
    /// The height of the entries' rows in the current mode: a cell plus its spacing a row, e.g. 270
    /// a row in one column, and 262 a row of two in two columns.
    /// </summary>
    float RowsHeight() {
        var group = GetComponent<GridLayoutGroup>();
        // Integer division rounds the row count up: 5 entries in two columns give (5+1)/2 = 3
        // rows, 786 high, against 1350 for 5 rows in one column, so switching calls
        // ResizeByY(-564).
        return (EntryCount() + group.constraintCount - 1) / group.constraintCount * (group.cellSize.y + group.spacing.y);
    }

    /// <summary>
    /// The entries on the form, without the inactive template they are copied from.
    /// </summary>
    int EntryCount() {
        // Hidden entries count too, e.g. when the page is not on show; only the template is left
        // out.
        return GetComponentsInChildren<NewsItem>(true).Count(i => i != prefab);
    }

    public NewsItem create() {
        // Grows the panel by one row of the current mode when the entry starts a new row, before
        // the entry is added.
        var group = GetComponent<GridLayoutGroup>();
        // A new row starts when the entries fill whole rows: with no entries, or with 4 in two
        // columns, the panel grows by 262; with 5 it does not.
        if(EntryCount() % group.constraintCount == 0)
            GetComponent<UIElement>().ResizeByY(group.cellSize.y + group.spacing.y);
        var item = Instantiate(prefab);
        item.gameObject.SetActive(true);
        // Passing false keeps the clone's local layout as copied from the template.
        item.transform.SetParent(transform, false);
        return item;
    }

    public JSONObject Save(List<GameObject> pageItems) {
        var items = new JSONObject(JSONObject.Type.ARRAY);
        // Inactive entries too (the page may not be on show); the hidden template is not an entry.
        foreach(var newsItem in GetComponentsInChildren<NewsItem>(true)) {
            if(newsItem == prefab) continue;
            var item = new JSONObject(JSONObject.Type.OBJECT);
            items.Add(item);
            item.AddField("title", StringUtils.inUtfSequence(newsItem.title.text));
            item.AddField("desc", StringUtils.inUtfSequence(newsItem.desc.text));
            // The texture's name is the file name that NewsItem gives it on loading, so this
            // records which image to load back.
            item.AddField("image", newsItem.icon.texture.name);
            item.AddField("w", newsItem.icon.rectTransform.sizeDelta.x);
            item.AddField("h", newsItem.icon.rectTransform.sizeDelta.y);
            // List.IndexOf gives -1 when the linked page item is not in the list.
            item.AddField("link", pageItems.IndexOf(newsItem.pageLink));
        }

        var j = new JSONObject(JSONObject.Type.OBJECT);
        j.AddField("items", items);
        j.AddField("columns", GetComponent<GridLayoutGroup>().constraintCount);
        return j;
    }

    public void Load(JSONObject newsJson, System.Collections.Generic.Dictionary<UIButton, int> indexies) {
        JSONObject jsonItems;

        // A JSON object is the form Save writes; anything else is taken as a bare array of entries
        // with no column count.
        if(newsJson.IsObject) {
            jsonItems = newsJson.GetField("items");
            if(newsJson.GetField("columns").n == 2)
                Column2Toggle.isOn = true;
        } else {
            jsonItems = newsJson;
        }

        foreach(var jsonItem in jsonItems.list) {
            var newsItem = create();
            newsItem.title.text = System.Text.RegularExpressions.Regex.Unescape(jsonItem.GetField("title").str);
            newsItem.desc.text = System.Text.RegularExpressions.Regex.Unescape(jsonItem.GetField("desc").str);
            FileManager.addToRender(jsonItem.GetField("image").str, newsItem.icon);
            // Height is read from every entry; width is read only if present, else the width
            // copied from the template stays.
            newsItem.icon.rectTransform.sizeDelta = new Vector2(newsItem.icon.rectTransform.sizeDelta.x, jsonItem.GetField("h").n);

            if(jsonItem.GetField("w") != null)
                newsItem.icon.rectTransform.sizeDelta = new Vector2(jsonItem.GetField("w").n, jsonItem.GetField("h").n);

            float height = jsonItem.GetField("h").n;
            // Icons over 200 high are scaled down to 200 keeping aspect: 300x400 gives ratio 0.5
            // and becomes 150x200.
            if(height > 200) {
                var ratioH = 200 / height;
                var width = newsItem.icon.rectTransform.sizeDelta.x * ratioH;
                newsItem.icon.rectTransform.sizeDelta = new Vector2(width, 200);
            }

            // Fitted to the template of the current column mode, as in On1Column and On2Column.
            var ratioW = newsItem.icon.rectTransform.sizeDelta.x / prefab.icon.rectTransform.sizeDelta.x;
            var ratioH2 = newsItem.icon.rectTransform.sizeDelta.y / prefab.icon.rectTransform.sizeDelta.y;
            if(ratioW > ratioH2){
                newsItem.icon.rectTransform.sizeDelta = new Vector2(prefab.icon.rectTransform.sizeDelta.x, newsItem.icon.rectTransform.sizeDelta.y / ratioW);
                // Vertical centring applies only in two columns, as in On2Column; horizontal
                // centring below applies in both modes.
                if(GetComponent<GridLayoutGroup>().constraintCount == 2)
                    newsItem.icon.rectTransform.anchoredPosition -= new Vector2(0, (prefab.icon.rectTransform.sizeDelta.y - newsItem.icon.rectTransform.sizeDelta.y) / 2);
            } else {
                newsItem.icon.rectTransform.sizeDelta = new Vector2(newsItem.icon.rectTransform.sizeDelta.x / ratioH2, prefab.icon.rectTransform.sizeDelta.y);
                newsItem.icon.rectTransform.anchoredPosition += new Vector2((prefab.icon.rectTransform.sizeDelta.x - newsItem.icon.rectTransform.sizeDelta.x) / 2, 0);
            }

            // Each entry is a new object, so Add meets no repeated key; the saved index, including
            // -1, is stored as is.
            indexies.Add(newsItem, (int)jsonItem.GetField("link").i);
        }
    }
}
