/*
 * Lets the user pick a PDF from disk and places it on the current page as either a link element or
 * an inline viewer element. OpenPDF opens a file browser at the desktop, takes the chosen path
 * from its callback, reads the whole file into memory and has EditContent.createElement
 * instantiate the pdfLink or pdfView prefab. The new element gets the bytes, a title from the file
 * name and a name from StringUtils.NewName, and its UIElement records the title under the active
 * language.
 */
using PygmyMonkey.FileBrowser;
using System;
using System.IO;
using System.Windows.Forms;
using UnityEngine;
using UnityEngine.UI;

public class SimplePDFEditingPanel : MonoBehaviour
{
    public EditContent editContent;

    public GameObject pdfView;
    public GameObject pdfLink;

    [System.Runtime.InteropServices.DllImportAttribute("user32.dll", EntryPoint = "OpenFileDialog")]
    private static extern void OpenFileDialog();
    /// <summary>
    /// The link flag chooses the prefab: true places a SimplePDFLink that only holds the bytes,
    /// false places a SimplePDFView that also renders them through SetDocument.
    /// </summary>
    public void OpenPDF(bool link)
    {
        //путь пустой, чтобы проверка не прошла
        if (editContent.getCurrentPage() == null) return;

        // Both locals stay empty, and nothing is placed, unless the callback has filled them by
        // the time OpenFilePanel returns.
        string path = "";
        string pdfName = "";

        FileBrowser.OpenFilePanel("PDF документ", Environment.GetFolderPath(Environment.SpecialFolder.Desktop), new string[] { "pdf" }, "Open", (canceled, filePath) =>
        {
            if (canceled)
            {
                Debug.Log("[Open File] Canceled");
                return;
            }

            path = filePath;
            pdfName = Path.GetFileName(path);
            Debug.Log("[Open File] Selected file: " + filePath);
        });

        //если путь не пустой - чтение пдф и добавление в проект
        if (!string.IsNullOrEmpty(path))
        {
            byte[] pdfByteArray = File.ReadAllBytes(path);
            GameObject placed;

            if (link)
            {
                editContent.createElement(pdfLink, out placed);

                // createElement can leave placed null, in which case the bytes read above are
                // dropped.
                if (placed != null)
                {
                    var splink = placed.GetComponent<SimplePDFLink>();
                    //основная информация по пдф                    
                    splink.pdfByteArray = pdfByteArray;
                    splink.inputField.text = Path.GetFileNameWithoutExtension(pdfName);
                    splink.PdfName = StringUtils.NewName(pdfName);

                    //для сохранения перевода
                    var uie = splink.GetComponent<UIElement>();
                    // Stores the title in the translation table under the active language, so a
                    // later language switch can put it back into the input field.
                    uie.langs[uie.currentLang] = splink.inputField.text;
                }
            }
            else
            {
                editContent.createElement(pdfView, out placed);

                if (placed != null)
                {
                    var pdfview = placed.GetComponent<SimplePDFView>();

                    pdfview.inputField.text = Path.GetFileNameWithoutExtension(pdfName);
                    pdfview.PdfName = StringUtils.NewName(pdfName);
                    pdfview.pdfByteArray = pdfByteArray;
                    // SetDocument is given the bytes just stored, so the viewer is loaded with the
                    // chosen file.
                    pdfview.SetDocument(pdfview.pdfByteArray);

                    var uie = pdfview.GetComponent<UIElement>();
                    uie.langs[uie.currentLang] = pdfview.inputField.text;
                }
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
