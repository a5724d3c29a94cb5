// Stand-in for the project's missing ClickMap: the terminal and route editor of the dynamic map.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Editor of the dynamic map's terminals and routes. A click on the map adds a terminal; a click on
/// a terminal selects it (its description goes to descriptionField) and starts a route from it,
/// later clicks add route points and a click on a terminal ends the route. TerminalClick reports
/// the terminal under the pointer through isTerminal and ClickPoint. Positions are anchored
/// positions on the map, as the layout stores them.
/// </summary>
public class ClickMap : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
    public static ClickMap instance;

    public bool isTerminal;
    public RectTransform ClickPoint;

    public GameObject terminalPrefab;
    public InputField descriptionField;

    private readonly List<TerminalClick> terminals = new List<TerminalClick>();
    private readonly List<List<Vector2>> lines = new List<List<Vector2>>();
    private readonly List<GameObject> lineObjects = new List<GameObject>();
    private List<Vector2> drawing;
    private TerminalClick selected;

    void Awake()
    {
        instance = this;
        descriptionField.onValueChanged.AddListener(text =>
        {
            if (selected)
            {
                selected.TerminalDesc = text;
            }
        });
    }

    // Taking the press makes the click come here rather than go to EditContent's press handler.
    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isTerminal && ClickPoint)
        {
            Select(ClickPoint.GetComponent<TerminalClick>());
            if (drawing == null)
            {
                AddLine(new List<Vector2> { ClickPoint.anchoredPosition }, true);
            }
            else
            {
                drawing.Add(ClickPoint.anchoredPosition);
                DrawLine(lines.Count - 1);
                drawing = null;
            }
            return;
        }

        Vector2 point;
        RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)transform, eventData.position, null, out point);
        if (drawing != null)
        {
            drawing.Add(point);
            DrawLine(lines.Count - 1);
        }
        else
        {
            AddTerminal(point, true, "");
        }
    }

    public void AddTerminal(Vector2 position, bool select, string description)
    {
        GameObject go = Instantiate(terminalPrefab, transform, false);
        RectTransform rt = (RectTransform)go.transform;
        rt.anchorMin = rt.anchorMax = ((RectTransform)transform).pivot;
        rt.anchoredPosition = position;
        TerminalClick terminal = go.GetComponent<TerminalClick>();
        terminal.TerminalDesc = description;
        terminals.Add(terminal);
        if (select)
        {
            Select(terminal);
        }
    }

    /// <summary>
    /// Adds a route through points; with draw it stays open and the next clicks extend it.
    /// </summary>
    public void AddLine(List<Vector2> points, bool draw)
    {
        lines.Add(new List<Vector2>(points));
        lineObjects.Add(null);
        DrawLine(lines.Count - 1);
        drawing = draw ? lines[lines.Count - 1] : null;
    }

    public JSONObject SaveMap()
    {
        JSONObject map = new JSONObject(JSONObject.Type.OBJECT);
        JSONObject points = new JSONObject(JSONObject.Type.ARRAY);
        map.AddField("Points", points);
        foreach (TerminalClick terminal in terminals)
        {
            JSONObject point = Point(((RectTransform)terminal.transform).anchoredPosition);
            if (!string.IsNullOrEmpty(terminal.TerminalDesc))
            {
                point.AddField("Description", StringUtils.inUtfSequence(terminal.TerminalDesc));
            }
            points.Add(point);
        }
        JSONObject jlines = new JSONObject(JSONObject.Type.ARRAY);
        map.AddField("Lines", jlines);
        foreach (List<Vector2> line in lines)
        {
            // A route still being drawn is kept only once it has a segment.
            if (line.Count < 2)
            {
                continue;
            }
            JSONObject jline = new JSONObject(JSONObject.Type.ARRAY);
            foreach (Vector2 p in line)
            {
                jline.Add(Point(p));
            }
            jlines.Add(jline);
        }
        return map;
    }

    static JSONObject Point(Vector2 p)
    {
        JSONObject point = new JSONObject(JSONObject.Type.OBJECT);
        point.AddField("x", p.x);
        point.AddField("y", p.y);
        return point;
    }

    void Select(TerminalClick terminal)
    {
        selected = terminal;
        descriptionField.gameObject.SetActive(true);
        descriptionField.text = terminal.TerminalDesc;
    }

    // One thin rotated Image per segment, under one object per route, drawn below the terminals.
    void DrawLine(int index)
    {
        if (lineObjects[index])
        {
            Destroy(lineObjects[index]);
        }
        Vector2 anchor = ((RectTransform)transform).pivot;
        GameObject route = new GameObject("Route", typeof(RectTransform));
        RectTransform routeRect = (RectTransform)route.transform;
        routeRect.SetParent(transform, false);
        routeRect.SetAsFirstSibling();
        routeRect.anchorMin = Vector2.zero;
        routeRect.anchorMax = Vector2.one;
        routeRect.offsetMin = routeRect.offsetMax = Vector2.zero;
        List<Vector2> points = lines[index];
        for (int i = 1; i < points.Count; i++)
        {
            Vector2 from = points[i - 1], to = points[i] - points[i - 1];
            GameObject segment = new GameObject("Segment", typeof(RectTransform), typeof(Image));
            RectTransform rt = (RectTransform)segment.transform;
            rt.SetParent(route.transform, false);
            rt.anchorMin = rt.anchorMax = anchor;
            rt.pivot = new Vector2(0, 0.5f);
            rt.anchoredPosition = from;
            rt.sizeDelta = new Vector2(to.magnitude, 4);
            rt.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(to.y, to.x) * Mathf.Rad2Deg);
            segment.GetComponent<Image>().color = Color.red;
        }
        lineObjects[index] = route;
    }
}
