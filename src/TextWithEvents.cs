// Stand-in for the project's missing TextWithEvents: the text with clickable links.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Text with links written as &lt;a href=NAME&gt;...&lt;/a&gt; (TextEditToolbar.insertHyperlink writes
/// them). text keeps the markup; the text shown has the a-tags removed, and linksList holds the
/// spans of each NAME, the name of the HyperButton that handles them. The text may be bent along
/// m_CurveData scaled by curveMultiplier; HyperButton undoes that bend for clicks.
/// </summary>
public class TextWithEvents : Text
{
    public static int lastClickedIndex = -1;

    public AnimationCurve m_CurveData = new AnimationCurve();
    public float curveMultiplier;

    [SerializeField]
    private string m_MarkedText;
    private string parsedText;
    private Dictionary<string, List<Link>> links = new Dictionary<string, List<Link>>();

    private static readonly Regex LinkTag = new Regex(@"<a\s+href\s*=\s*[""']?([^""'>]*)[""']?\s*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase);

    public RectTransform rectT
    {
        get { return rectTransform; }
    }

    public override string text
    {
        get { return m_MarkedText ?? base.text; }
        set
        {
            m_MarkedText = value;
            base.text = Parse(value);
        }
    }

    public Dictionary<string, List<Link>> linksList
    {
        get
        {
            // A copy made by Instantiate carries the marked text but no parsed links.
            if (parsedText != text)
            {
                Parse(text);
            }
            return links;
        }
    }

    string Parse(string marked)
    {
        parsedText = marked;
        links = new Dictionary<string, List<Link>>();
        if (string.IsNullOrEmpty(marked))
        {
            return marked;
        }
        StringBuilder shown = new StringBuilder();
        int last = 0;
        foreach (Match m in LinkTag.Matches(marked))
        {
            shown.Append(marked, last, m.Index - last);
            Link link = new Link();
            link.linkStartAt[0] = shown.Length;
            shown.Append(m.Groups[2].Value);
            link.linkStartAt[1] = shown.Length;
            string name = m.Groups[1].Value;
            if (!links.ContainsKey(name))
            {
                links[name] = new List<Link>();
            }
            links[name].Add(link);
            last = m.Index + m.Length;
        }
        shown.Append(marked, last, marked.Length - last);
        return shown.ToString();
    }
}
