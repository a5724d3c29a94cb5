using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Switches labels between their wordings.
/// Each entry holds a label and its wordings; SetOption(i) shows wording i on every label (the
/// schedule editors use 0 for school and the even week, 1 for high school and the odd week). A label
/// without wording i keeps its text.
/// </summary>
public class UIVariousTextHelper : MonoBehaviour
{
    [Serializable]
    public class VariousText
    {
        public Text m_Text;
        public string[] m_Options;
    }

    public List<VariousText> m_Texts = new List<VariousText>();

    public void SetOption(int idx)
    {
        foreach (VariousText item in m_Texts)
        {
            if (item.m_Text != null && item.m_Options != null && idx >= 0 && idx < item.m_Options.Length)
            {
                item.m_Text.text = item.m_Options[idx];
            }
        }
    }
}
