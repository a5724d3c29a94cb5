/*
 * Holds a PDF attached to a link element in two language slots, Russian and English, and keeps its
 * displayed title in step with the element's UIElement translation table. The slot is chosen by
 * comparing UIElement.currentLang with the Russian name, so pdfByteArray, ReadPDF and the content
 * setter all act on whichever language is current. onLangChanged switches that language and
 * reloads the input field, and EditPDF lets the user replace the current slot's file. The content
 * getter always encodes the Russian slot as Base64, while its setter writes through pdfByteArray
 * into the current slot.
 */
using PygmyMonkey.FileBrowser;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class SimplePDFLink : MonoBehaviour
{
    public InputField inputField;
    public string PdfName;
    public string PdfEngName;

    private byte[] _pdfByteArray;
    private byte[] _pdfByteArrayEng;

    /// <summary>
    /// Any language string other than the exact Russian name reads and writes the English slot.
    /// </summary>
    public byte[] pdfByteArray
    {
        get
        {
            if (GetComponent<UIElement>().currentLang == "Русский") return _pdfByteArray;
            else return _pdfByteArrayEng;
        }
        set
        {
            if (GetComponent<UIElement>().currentLang == "Русский")
                _pdfByteArray = value;
            else
                _pdfByteArrayEng = value;
        }
    }

    public byte[] pdfByteArrayRus
    {
        get { return _pdfByteArray; }
    }

    public byte[] pdfByteArrayEng
    {
        get { return _pdfByteArrayEng; }
    }

    //вынесено, тк свойство только на read/write
    public string content { get { return Convert.ToBase64String(_pdfByteArray); } set { pdfByteArray = Convert.FromBase64String(value); } }

    protected void Awake()
    {
        //для перевода
        var elem = GetComponent<UIElement>();
        // The lambda reads currentLang when it runs, so each finished edit is stored under
        // whichever language is active at that moment.
        inputField.onEndEdit.AddListener((string val) => { elem.langs[elem.currentLang] = val; });
    }

    public void EditPDF()
    {
        FileBrowser.OpenFilePanel("PDF документ", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), new string[] { "pdf" }, "Open", (canceled, filePath) =>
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

    /// <summary>
    /// Loads the whole file into the current language's slot and records its file name as PdfName
    /// or PdfEngName. It also deletes any file with that name from the cache directory, so no older
    /// copy stays there under it.
    /// </summary>
    private void ReadPDF(string path)
    {
        byte[] pdfByteArray = File.ReadAllBytes(path);
        this.pdfByteArray = pdfByteArray;
        if (GetComponent<UIElement>().currentLang == "Русский")
        {
            PdfName = Path.GetFileName(path);
            var cachedFileName = PdfName;
            var cachedFilePath = Path.Combine(EditContent.instance.cacheDir, cachedFileName);
            if (File.Exists(cachedFilePath)) File.Delete(cachedFilePath);
        }
        else
        {
            PdfEngName = Path.GetFileName(path);
            var cachedFileName = PdfEngName;
            var cachedFilePath = Path.Combine(EditContent.instance.cacheDir, cachedFileName);
            if (File.Exists(cachedFilePath)) File.Delete(cachedFilePath);
        }
    }

    public void onLangChanged(bool value)
    {
        UIElement elem = GetComponent<UIElement>();

        // A value of true selects English and false selects Russian. The first visit to a language
        // gets an empty title so the lookup below finds a key.
        elem.currentLang = value ? "English" : "Русский";
        if (!elem.langs.ContainsKey(elem.currentLang)) elem.langs[elem.currentLang] = "";

        inputField.text = elem.langs[elem.currentLang];
        // Clearing before adding leaves one runtime listener instead of adding another on every
        // switch.
        inputField.onEndEdit.RemoveAllListeners();
        inputField.onEndEdit.AddListener((string val) => { elem.langs[elem.currentLang] = val; });
    }
}
