// Stand-in for the project's missing ClickMap: the terminal and route editor of the dynamic map.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Editor of the dynamic map's terminals and routes. A click on the map adds a terminal; a click on
/// a terminal starts a route from it, later clicks add route points and a click on a terminal ends
/// it; a right click removes the terminal under the pointer or drops the route being drawn.
/// TerminalClick reports the terminal under the pointer through isTerminal and ClickPoint.
/// Positions are anchored positions on the map, as the layout stores them.
/// </summary>
public class ClickMap : MonoBehaviour, IPointerClickHandler
{
    public static ClickMap instance;

    public bool isTerminal;
    public RectTransform ClickPoint;

    public GameObject terminalPrefab;
    public InputField descriptionField;
    public Color lineColor = Color.red;
    public float lineWidth = 4;

    private readonly List<TerminalClick> terminals = new List<TerminalClick>();
    private readonly List<List<Vector2>> lines = new List<List<Vector2>>();
    private readonly List<GameObject> lineObjects = new List<GameObject>();
    private List<Vector2> drawing;
    private TerminalClick selected;

    void Awake()
    {
        instance = this;
        if (descriptionField)
        {
            descriptionField.onValueChanged.AddListener(text =>
            {
                if (selected)
                {
                    selected.TerminalDesc = text;
                }
            });
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        bool onTerminal = isTerminal && ClickPoint;
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            if (drawing != null)
            {
                RemoveLine(lines.Count - 1);
            }
            else if (onTerminal)
            {
                RemoveTerminal(ClickPoint.GetComponent<TerminalClick>());
            }
            return;
        }

        if (onTerminal)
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

    /// <summary>
    /// Places a terminal; with select its description goes to descriptionField for editing.
    /// </summary>
    public void AddTerminal(Vector2 position, bool select, string description)
    {
        GameObject go = Instantiate(terminalPrefab, transform, false);
        go.SetActive(true);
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
            Vector2 p = ((RectTransform)terminal.transform).anchoredPosition;
            JSONObject point = Point(p);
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
        if (descriptionField)
        {
            descriptionField.gameObject.SetActive(true);
            descriptionField.text = terminal.TerminalDesc;
        }
    }

    void RemoveTerminal(TerminalClick terminal)
    {
        terminals.Remove(terminal);
        if (selected == terminal)
        {
            selected = null;
            if (descriptionField)
            {
                descriptionField.gameObject.SetActive(false);
            }
        }
        isTerminal = false;
        Destroy(terminal.gameObject);
    }

    void RemoveLine(int index)
    {
        if (lineObjects[index])
        {
            Destroy(lineObjects[index]);
        }
        if (drawing == lines[index])
        {
            drawing = null;
        }
        lines.RemoveAt(index);
        lineObjects.RemoveAt(index);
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
        routeRect.pivot = anchor;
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
            rt.sizeDelta = new Vector2(to.magnitude, lineWidth);
            rt.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(to.y, to.x) * Mathf.Rad2Deg);
            segment.GetComponent<Image>().color = lineColor;
        }
        lineObjects[index] = route;
    }
}
