// Stand-in for Unity's UnityEngine.UI.InputField: text with validation, limit, focus, caret/selection, label and events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] ContentType m_ContentType;
        [SerializeField] InputType m_InputType;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] LineType m_LineType;
        [SerializeField] CharacterValidation m_CharacterValidation;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = "";
        [NonSerialized] bool m_AllowInput, m_WasCanceled;
        [NonSerialized] int m_CaretPosition, m_CaretSelectPosition;
        [NonSerialized] string m_OriginalText = "";

        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; WrapLabel(); UpdateLabel(); } }
        public LineType lineType
        {
            get => m_LineType;
            set { m_LineType = value; if (m_ContentType != ContentType.Standard && m_ContentType != ContentType.Autocorrected) m_ContentType = ContentType.Custom; WrapLabel(); }
        }
        public int characterLimit { get => m_CharacterLimit; set => m_CharacterLimit = Math.Max(0, value); }
        public bool isFocused => m_AllowInput;
        public string text { get => m_Text; set => SetText(value, true); }

        public int caretPosition { get => m_CaretSelectPosition; set { selectionAnchorPosition = value; selectionFocusPosition = value; } }
        public int selectionAnchorPosition { get => m_CaretPosition; set => m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        public int selectionFocusPosition { get => m_CaretSelectPosition; set => m_CaretSelectPosition = Mathf.Clamp(value, 0, m_Text.Length); }

        public ContentType contentType
        {
            get => m_ContentType;
            set
            {
                m_ContentType = value;
                var v = CharacterValidation.None;
                var single = true;
                // For Custom this line still resets the input type to Standard before the switch
                // returns. Unity's setter leaves the input type, validation and line type as they
                // were when the content type is Custom.
                m_InputType = value == ContentType.Autocorrected ? InputType.AutoCorrect : value == ContentType.Password || value == ContentType.Pin ? InputType.Password : InputType.Standard;
                switch (value)
                {
                    case ContentType.Standard: case ContentType.Autocorrected: single = false; break;
                    case ContentType.IntegerNumber: case ContentType.Pin: v = CharacterValidation.Integer; break;
                    case ContentType.DecimalNumber: v = CharacterValidation.Decimal; break;
                    case ContentType.Alphanumeric: v = CharacterValidation.Alphanumeric; break;
                    case ContentType.Name: v = CharacterValidation.Name; break;
                    case ContentType.EmailAddress: v = CharacterValidation.EmailAddress; break;
                    case ContentType.Custom: return;
                }
                m_CharacterValidation = v;
                if (single) m_LineType = LineType.SingleLine;
            }
        }

        // The text as shown: asterisks for password fields.
        internal string shownText => m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;

        void SetText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            value = (value ?? "").Replace("\0", "");
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            if (m_CharacterValidation != CharacterValidation.None)
            {
                m_Text = "";
                int limit = m_CharacterLimit > 0 ? Math.Min(m_CharacterLimit, value.Length) : value.Length;
                m_CaretPosition = m_CaretSelectPosition = value.Length;
                for (int i = 0; i < limit; i++) { char c = Validate(m_Text, m_Text.Length, value[i]); if (c != 0) m_Text += c; }
            }
            else m_Text = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
            if (m_CaretPosition > m_Text.Length) m_CaretPosition = m_CaretSelectPosition = m_Text.Length;
            else if (m_CaretSelectPosition > m_Text.Length) m_CaretSelectPosition = m_Text.Length;
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        public void ForceLabelUpdate() => UpdateLabel();
        void UpdateLabel() { if (m_TextComponent != null) m_TextComponent.text = shownText; }
        void WrapLabel() { if (m_TextComponent != null) m_TextComponent.horizontalOverflow = m_LineType == LineType.SingleLine ? HorizontalWrapMode.Overflow : HorizontalWrapMode.Wrap; }

        protected override void OnEnable() { base.OnEnable(); if (m_Text == null) m_Text = ""; UpdateLabel(); }
        protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }

        // Focus selects the whole text, as Unity does on activation.
        public void ActivateInputField()
        {
            // Focus is taken at once here. Unity's ActivateInputField only flags the field and
            // activates it in its next update, so in Unity isFocused stays false until a frame has
            // run.
            if (m_TextComponent == null || !IsActive() || !IsInteractable() || m_AllowInput) return;
            m_AllowInput = true;
            m_OriginalText = m_Text;
            m_WasCanceled = false;
            m_CaretPosition = m_Text.Length;
            m_CaretSelectPosition = 0;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            if (m_TextComponent != null && IsInteractable())
            {
                if (m_WasCanceled) text = m_OriginalText;
                m_OnEndEdit.Invoke(m_Text);
                m_CaretPosition = m_CaretSelectPosition = 0;
            }
        }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable() && !isFocused) ActivateInputField(); }

        // Typing, as the input stand-in feeds it: a character, or a key (Return, KeypadEnter, Backspace, Delete, Escape).
        internal void TypeChar(char c)
        {
            if (!m_AllowInput) return;
            if (c == '\n' && m_LineType != LineType.MultiLineNewline) { DeactivateInputField(); return; }
            // Unity lets an onValidateInput handler take the place of this check. No such handler
            // exists here, so only the built-in character validation applies.
            if (m_CharacterValidation != CharacterValidation.None) c = Validate(m_Text, Math.Min(m_CaretPosition, m_CaretSelectPosition), c);
            if (c == 0) return;
            DeleteSelection();
            if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit) return;
            m_Text = m_Text.Insert(m_CaretPosition, c.ToString());
            m_CaretSelectPosition = ++m_CaretPosition;
            Changed();
        }

        internal void TypeKey(KeyCode key)
        {
            if (!m_AllowInput) return;
            switch (key)
            {
                case KeyCode.Return: case KeyCode.KeypadEnter: TypeChar('\n'); break;
                case KeyCode.Escape: m_WasCanceled = true; DeactivateInputField(); break;
                case KeyCode.Backspace: case KeyCode.Delete:
                    if (m_CaretPosition == m_CaretSelectPosition)
                    {
                        if (key == KeyCode.Backspace && m_CaretPosition > 0) m_CaretPosition--;
                        else if (key == KeyCode.Delete && m_CaretSelectPosition < m_Text.Length) m_CaretSelectPosition++;
                        else return;
                    }
                    DeleteSelection();
                    Changed();
                    break;
            }
        }

        void DeleteSelection()
        {
            int a = Math.Min(m_CaretPosition, m_CaretSelectPosition), b = Math.Max(m_CaretPosition, m_CaretSelectPosition);
            m_Text = m_Text.Remove(a, b - a);
            m_CaretPosition = m_CaretSelectPosition = a;
        }

        void Changed() { m_OnValueChanged.Invoke(m_Text); UpdateLabel(); }

        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                case CharacterValidation.Decimal:
                    if (pos == 0 && text.Length > 0 && text[0] == '-' && Math.Max(m_CaretPosition, m_CaretSelectPosition) == 0) return (char)0;
                    if (ch >= '0' && ch <= '9') return ch;
                    if (ch == '-' && pos == 0 && !text.StartsWith("-")) return ch;
                    if ((ch == '.' || ch == ',') && m_CharacterValidation == CharacterValidation.Decimal && text.IndexOfAny(new[] { '.', ',' }) == -1) return ch;
                    return (char)0;
                case CharacterValidation.Alphanumeric:
                    return (ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') ? ch : (char)0;
                case CharacterValidation.Name:
                    if (char.IsLetter(ch))
                    {
                        bool first = pos == 0 || text[pos - 1] == ' ';
                        return first ? char.ToUpper(ch) : char.ToLower(ch);
                    }
                    if (ch == '\'' && pos > 0 && !text.Contains("'") && text[pos - 1] != ' ') return ch;
                    if (ch == ' ' && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'') return ch;
                    return (char)0;
                case CharacterValidation.EmailAddress:
                    if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9')) return ch;
                    if (ch == '@' && text.IndexOf('@') == -1) return ch;
                    if ("!#$%&'*+-/=?^_`{|}~".IndexOf(ch) != -1) return ch;
                    if (ch == '.' && (pos == 0 || text[pos - 1] != '.') && (pos >= text.Length || text[pos] != '.')) return ch;
                    return (char)0;
            }
            return ch;
        }
    }
}
