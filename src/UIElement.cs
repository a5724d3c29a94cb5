/*
 * Base for page elements. A pointer press either selects the element or zooms, depending on
 * EditContent's global mouse state. Text fields keep their text per language in langs. Edits are
 * measured one frame later, and only growth counts: ResizeByY grows rescaleObject and hands the
 * same shift to the parent Page. EditBtn loads a picked PDF into a link or view component on the
 * same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Runtime.InteropServices;
using PygmyMonkey.FileBrowser;

public class UIElement : MonoBehaviour, IPointerDownHandler
{
    [NonSerialized] public bool selected = false;
    public bool selectable = true;
    [NonSerialized] public RectTransform trans;
    public RectTransform rescaleObject;
    public ElementType type;

    /// <summary>
    /// Maps a language name to this element's text, and Awake seeds the entry for currentLang.
    /// SaveLangCor overwrites it after each edit.
    /// </summary>
    public Dictionary<string, string> langs = new Dictionary<string, string>();
    public string currentLang = "Русский";
    public UIElement neighbour;

    /// <summary>
    /// Created on first use by cachedInputTextGenerator and then reused for every height
    /// measurement.
    /// </summary>
    private TextGenerator m_InputTextCache;
    [DllImport("user32.dll")]
    private static extern void OpenFileDialog();

    protected virtual void Awake()
    {
        trans = GetComponent<RectTransform>();
        if (type == ElementType.TextField && rescaleObject)
        {
            langs[currentLang] = rescaleObject.GetComponent<Text>().text;
        }
    }

    protected TextGenerator cachedInputTextGenerator
    {
        get
        {
            if (m_InputTextCache == null)
            {
                m_InputTextCache = new TextGenerator();
            }
            return m_InputTextCache;
        }
    }

    public virtual void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Selection happens only in arrow mode, only for selectable elements, and only once. Zoom
        // modes act whatever the selection state is.
        if (EditContent.currState == EditContent.MouseState.arrow && !selected && selectable)
        {
            SelectRect.select(this);
            selected = true;
        }
        else if (EditContent.currState == EditContent.MouseState.zoomIn)
        {
            EditContent.ZoomIn();
        }
        else if (EditContent.currState == EditContent.MouseState.zoomOut)
        {
            EditContent.ZoomOut();
        }
    }

    /// <summary>
    /// The selection frame is cleared first, before the parent Page removes this element.
    /// </summary>
    public virtual void Delete()
    {
        SelectRect.unselect();
        GetComponentInParent<Page>().deleteElement(this);
    }

    /// <summary>
    /// Does nothing without a current page. The dialog callback fills the captured path and
    /// pdfName, and the file is read only if path is non-empty by the time OpenFilePanel returns.
    /// </summary>
    public void EditBtn(bool link)
    {
        if (EditContent.instance.getCurrentPage() == null) return;
        string path = string.Empty;
        string pdfName = string.Empty;
        FileBrowser.OpenFilePanel("PDF документ", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), new string[] { "pdf" }, "Open",
                        delegate (bool canceled, string filePath)
                        {
                            if (canceled)
                            {
                                Debug.Log("[Open File] Canceled");
                                return;
                            }
                            path = filePath;
                            pdfName = StringUtils.NewName(System.IO.Path.GetFileName(path));
                            Debug.Log("[Open File] Selected file: " + filePath);
                        });

        if (!string.IsNullOrEmpty(path))
        {

            var data = System.IO.File.ReadAllBytes(path);

            // When link is true, the bytes go to SimplePDFLink. Otherwise they go to
            // SimplePDFView, which is also handed the document to display.
            if (link)
            {
                SimplePDFLink pdf_link = GetComponent<SimplePDFLink>();
                pdf_link.pdfByteArray = data;
                // pdfName already carries a suffix from the callback, so this adds a second one,
                // for example "doc-ABCDEFGH-IJKLMNOP.pdf".
                pdf_link.PdfName = StringUtils.NewName(pdfName);
            }
            else
            {
                SimplePDFView pdf_view = GetComponent<SimplePDFView>();
                pdf_view.pdfByteArray = data;
                pdf_view.PdfName = StringUtils.NewName(pdfName);
                pdf_view.SetDocument(pdf_view.pdfByteArray);
            }
        }    
    }

    /// <summary>
    /// After growing its own height, the element passes the same shift to the left menu's
    /// activeMoveBelow when that menu is active, and otherwise to Page.MoveBelow.
    /// </summary>
    public virtual void ResizeByY(float shift)
    {
        rescaleObject.sizeDelta += new Vector2(0, shift);
        Page currPage = GetComponentInParent<Page>();
        if (currPage.pageLeftMenu.gameObject.activeSelf)
        {
            currPage.pageLeftMenu.activeMoveBelow(this, shift);
        }
        else
        {
            currPage.MoveBelow(this, shift);
        }

    }


    /// <summary>
    /// StopAllCoroutines cancels the resize and save still pending from the previous keystroke, so
    /// only the latest value is applied a frame later.
    /// </summary>
    public void onValueChanged(string value)
    {
        StopAllCoroutines();
        StartCoroutine(UpdateSizeCor(value));
        StartCoroutine(SaveLangCor(value));
    }

    public virtual void UpdateSize(string value)
    {
        StopAllCoroutines();
        StartCoroutine(UpdateSizeCor(value));
    }

    IEnumerator UpdateSizeCor(string value)
    {
        // Waits one frame before measuring the Text.
        yield return null;
        Text text = rescaleObject.GetComponent<Text>();

        Vector2 extents = text.rectTransform.rect.size;
        var settings = text.GetGenerationSettings(extents);
        float preferedHeight = cachedInputTextGenerator.GetPreferredHeight(value, settings);
        // Only growth is applied, and shrinking is ignored. A preferred height of 80 against a
        // current 60 grows the element by 20.
        float addHeight = preferedHeight - text.rectTransform.sizeDelta.y;
        if (addHeight > 0)
        {
            ResizeByY(addHeight);
            // If the selection frame is parented to this element, it grows by the same amount so
            // it keeps covering it.
            if (SelectRect.instance.trans.parent == trans)
            {
                SelectRect.instance.trans.sizeDelta += new Vector2(0, addHeight);
            }
        }
    }

    IEnumerator SaveLangCor(string value)
    {
        yield return null;
        Text text = rescaleObject.GetComponent<Text>();
        langs[currentLang] = text.text;
    }

    public virtual void UpdateSize()
    {
        Text text = rescaleObject.GetComponent<Text>();
        UpdateSize(text.text);
    }

    /// <summary>
    /// Measures the same way as UpdateSizeCor, but at once, and changes only this element's height
    /// without handing any shift to the page.
    /// </summary>
    public virtual void ResizeByContent(string value)
    {
        Text text = rescaleObject.GetComponent<Text>();
        Vector2 extents = text.rectTransform.rect.size;
        var settings = text.GetGenerationSettings(extents);
        float preferedHeight = cachedInputTextGenerator.GetPreferredHeight(value, settings);
        float addHeight = preferedHeight - text.rectTransform.sizeDelta.y;
        if (addHeight > 0)
        {
            rescaleObject.sizeDelta = rescaleObject.sizeDelta + new Vector2(0, addHeight);
        }
    }
    public virtual void ResizeByContent()
    {
        Text text = rescaleObject.GetComponent<Text>();
        ResizeByContent(text.text);
    }

}
