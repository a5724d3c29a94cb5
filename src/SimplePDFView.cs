/*
 * Holds two PDF byte buffers, one for the "Русский" language and one for any other language, and
 * shows the buffer that matches UIElement.currentLang in the PDFViewer on the same GameObject.
 * EditPDF opens a file picker. Its callback reads the chosen file into the active buffer, displays
 * it, fills an empty name field, records the file name and deletes any file with that name in
 * EditContent's cache directory. onLangChanged switches currentLang, loads that language's name
 * text and rewires the input field so that edits go to the new language's entry in
 * UIElement.langs.
 */
using Paroxe.PdfRenderer;
using UnityEngine;
using System;
using Paroxe.PdfRenderer.Internal;
using UnityEngine.Events;
using UnityEngine.UI;
using PygmyMonkey.FileBrowser;

public class SimplePDFView : MonoBehaviour
{
    public InputField inputField;

    public PDFViewer pdfViewer
    {
        get
        {
            return GetComponent<PDFViewer>();
        }
    }

    private string _pdfName;

    public string PdfEngName;

    private byte[] _pdfByteArray;
    private byte[] _pdfByteArrayEng;

    /// <summary>
    /// Chooses the buffer from UIElement.currentLang on every access. Exactly "Русский" maps to
    /// _pdfByteArray, and any other value, including "English", maps to _pdfByteArrayEng. The
    /// setter follows the same rule, so the buffer it writes depends on the language at the moment
    /// of the call.
    /// </summary>
    public byte[] pdfByteArray
    {
        get
        {
            if (GetComponent<UIElement>().currentLang != "Русский")
            {
                return _pdfByteArrayEng;
            }
            return _pdfByteArray;
        }
        set
        {
            if (GetComponent<UIElement>().currentLang == "Русский")
            {
                _pdfByteArray = value;
            }
            else
            {
                _pdfByteArrayEng = value;
            }
        }
    }

    public byte[] pdfByteArrayRus
    {
        get
        {
            return _pdfByteArray;
        }
        set
        {
            _pdfByteArray = value;
        }
    }


    public byte[] pdfByteArrayEng
    {
        get
        {
            return _pdfByteArrayEng;
        }
        set
        {
            _pdfByteArrayEng = value;
        }
    }


    public string PdfName
    {
        get
        {
            return _pdfName;
        }

        set
        {
            _pdfName = value;
        }
    }

    public string content
    {
        get
        {
            return Convert.ToBase64String(_pdfByteArray);
        }
        set
        {
            pdfByteArray = Convert.FromBase64String(value);
        }
    }


    protected void Awake()
    {
        UIElement elem = GetComponent<UIElement>();
        // The lambda reads elem.currentLang when editing ends, so the name is stored under
        // whichever language is current at that time.
        inputField.onEndEdit.AddListener(val =>
        {
            elem.langs[elem.currentLang] = val;
        });
    }


    public void SetDocument(byte[] bytes)
    {
        // Null or empty buffers are skipped, so switching to a language with no PDF leaves the
        // viewer untouched.
        if (bytes == null || bytes.Length == 0)
        {
            return;
        }
        pdfViewer.LoadDocumentWithBuffer(bytes, "", 0);
    }

    private void OnEnable()
    {
        // Reloads the current language's buffer each time the object becomes active.
        SetDocument(pdfByteArray);
    }

    public void EditPDF()
    {
        FileBrowser.OpenFilePanel("PDF документ", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), new[] { "pdf" }, "Open", (bool canceled, string filePath) =>
        {
            if (canceled)
            {
                Debug.Log("[Open File] Canceled");
                return;
            }

            ReadPDF(filePath);
            Debug.Log("[Open File] Selected file: " + filePath);
        });
    }


    private void ReadPDF(string path)
    {
        // Any IO exception from ReadAllBytes propagates out of the file browser callback.
        var pdfByteArray = System.IO.File.ReadAllBytes(path);
        this.pdfByteArray = pdfByteArray;

        SetDocument(this.pdfByteArray);

        UIElement element = GetComponent<UIElement>();
        {
            // The file name without its extension becomes the display name only if the field is
            // empty. It is also stored in langs directly, because assigning text from code doesn't
            // raise onEndEdit.
            if (string.IsNullOrEmpty(inputField.text))
            {
                inputField.text = System.IO.Path.GetFileNameWithoutExtension(path);
                element.langs[element.currentLang] = inputField.text;
            }
        }

        string fn;
        if(element.currentLang == "Русский")
        {
            PdfName = System.IO.Path.GetFileName(path);
            fn = PdfName;
        }
        else
        {
            PdfEngName = System.IO.Path.GetFileName(path);
            fn = PdfEngName;
        }
        // Deletes any file already in the cache directory under the new name, for example a cached
        // "manual.pdf" left from an earlier pick.
        var tmpPath = System.IO.Path.Combine(EditContent.instance.cacheDir, fn);
        if (System.IO.File.Exists(tmpPath))
        {
            System.IO.File.Delete(tmpPath);
        }
    }


    public void onLangChanged(bool value)
    {
        var elem = GetComponent<UIElement>();
        // true selects "English" and false selects "Русский". A missing langs entry is created as
        // "" so that the indexer read below can't throw KeyNotFoundException.
        elem.currentLang = value ? "English" : "Русский";
        if (!elem.langs.ContainsKey(elem.currentLang)) elem.langs[elem.currentLang] = "";
        inputField.text = elem.langs[elem.currentLang];
        // Clears every onEndEdit listener, including the one added in Awake, before adding the
        // replacement, so each edit is stored once.
        inputField.onEndEdit.RemoveAllListeners();
        inputField.onEndEdit.AddListener(val =>
        {
            Debug.Log("new name " + val);
            elem.langs[elem.currentLang] = val;
        });


        // Uses the explicit buffers, which resolve to the same arrays as pdfByteArray for these
        // two language values.
        if (value)
        {
            SetDocument(pdfByteArrayEng);
        }
        else
        {
            SetDocument(pdfByteArrayRus);
        }
    }
}
