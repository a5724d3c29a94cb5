/*
 * An image element. uploadImage stores this image as Instance and opens the shared upload panel.
 * FileDialogResult then reads the chosen file and scales down wide images. It sizes the element to
 * the image's aspect ratio, stores texture and size for the current language, registers the
 * texture with FileManager and saves the layout. Edit wires the toolbar's sound field and language
 * dropdown to this image, and onLangChanged swaps in that language's stored texture and size.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.IO;
using PygmyMonkey.FileBrowser;

/// <summary>
/// Image element holding one picture and size per language; Instance points at the image whose upload
/// was opened last, which the upload panel hands the picked file to.
/// </summary>
public class UIImage : UIElement
{
    public static UIImage Instance;
    public GameObject uploadButton;
    public string soundText;

    public PanelUploadFile panelUploadImageFile;
    public GameObject panelUploadImageFile_cap;
    public Dictionary<string, ImageLang> imageLangs = new Dictionary<string, ImageLang>();






    /// <summary>
    /// Only an IOException is caught and logged, and then saveLayout is skipped. Other exceptions
    /// pass to the caller.
    /// </summary>
    public void FileDialogResult(string path)    
    {
        try
        {
            using (var fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                Debug.Log(path);

                byte[] fileData = new byte[fs.Length];
                int amount = (int)(fs.Length);
                int offset = 0;

                // Read may return fewer bytes than asked for, so it loops until the whole length
                // is read or a read returns 0.
                while (amount > 0)                     
                { int read = fs.Read(fileData, offset, amount);
                    if (read == 0)
                        break;

                    offset += read;
                    amount -= read;
                }

                // A 1x1 texture that LoadImage resizes to the decoded image's dimensions.
                Texture2D loadedTexture = new Texture2D(1, 1);
                loadedTexture.LoadImage(fileData);

                // Images wider than 1080 are scaled to width 1080 with the same ratio, unless KEY
                // equals the compared literal. For example, 2160x1440 gives a ratio of 0.5 and
                // becomes 1080x720. The unscaled texture is destroyed.
                if (loadedTexture.width > 1080 && EditContent.instance.KEY != "CLIENT_LICENSE_KEY")
                {
                    float ratio = 1080f / loadedTexture.width;
                    int newH = (int)(loadedTexture.height * ratio);
                    int newW = (int)(loadedTexture.width * ratio);
                    Texture2D scaled = TextureScaler.ScaleTexture(loadedTexture, newW, newH);
                    scaled.Apply();
                    GameObject.Destroy(loadedTexture);
                    loadedTexture = scaled;
                }

                loadedTexture.name = StringUtils.NewName(Path.GetFileName(path));
                rescaleObject.GetComponent<RawImage>().texture = loadedTexture;
                // An element named "shop_noimage" keeps its size. Other elements keep their width
                // and take their height from the image ratio. For example, a width of 540 with a
                // 1080x720 texture gives a height of 360, so a current height of 300 calls
                // ResizeByY(60).
                if (rescaleObject.name != "shop_noimage")
                {
                    if (EditContent.instance.KEY == "CLIENT_LICENSE_KEY")
                    {
                        rescaleObject.sizeDelta = new Vector2(1920, rescaleObject.sizeDelta.y);
                    }
                    float widthScale = rescaleObject.sizeDelta.x / loadedTexture.width;
                    float heightDelta = loadedTexture.height * widthScale - rescaleObject.sizeDelta.y;
                    ResizeByY(heightDelta);
                }
                rescaleObject.gameObject.SetActive(true);
                selectable = true;
                uploadButton.SetActive(false);

                // Any earlier entry for the current language is replaced by the new texture and
                // size.
                imageLangs[currentLang] = new UIImage.ImageLang();
                imageLangs[currentLang].texture = loadedTexture;
                imageLangs[currentLang].name = loadedTexture.name;
                imageLangs[currentLang].w = rescaleObject.sizeDelta.x;
                imageLangs[currentLang].h = rescaleObject.sizeDelta.y;

                FileManager.addImage(loadedTexture);

            }
            
            EditContent.instance.saveLayout();
        }
        catch (IOException ex)
        {
            Debug.Log(ex.Message);
        }
    }

    public void EditBtnImage()
    {
    }

    /// <summary>
    /// Instance must be set before the panel opens, because the panel hands its result to Instance.
    /// </summary>
    public void uploadImage()
    {
        Instance = this;
        OpenPanelUploadImageFile();
    }

    public void OpenPanelUploadImageFile()
    {
        Singleton<MediaControlManager>.Instance.OpenPanelUploadImageFile();
    }

    public void ClosePanelUploadImageFile()
    {
        panelUploadImageFile.gameObject.SetActive(false);
        panelUploadImageFile_cap.SetActive(false);
    }

    /// <summary>
    /// The sound field's old listeners are removed before its text is set. Otherwise setting the
    /// text would fire the previously edited image's listener and overwrite that image's soundText.
    /// </summary>
    public void Edit()
    {
        Constructor.instance.imageEditToolbar.SetActive(true);

        InputField soundField = Constructor.instance.imageEditToolbar.transform.Find("SoundInputField").GetComponent<InputField>();
        soundField.onValueChanged.RemoveAllListeners();
        soundField.text = soundText;
        soundField.onValueChanged.AddListener(delegate (string txt) { soundText = txt; });

        Dropdown langs = Constructor.instance.imageEditToolbar.transform.Find("Langs").GetComponent<Dropdown>();
        // Cleared first, like the sound field, so a language switch reaches only this image.
        langs.onValueChanged.RemoveAllListeners();
        langs.onValueChanged.AddListener(onLangChanged);
        
        uploadButton.SetActive(true);

    }


    public void onLangChanged(int value)
    {
        // The language key is the dropdown option's display text at the chosen index.
        string lang = Constructor.instance.imageEditToolbar.transform.Find("Langs").GetComponent<Dropdown>().options[value].text;
        if (!imageLangs.ContainsKey(lang))
        {
            imageLangs.Add(lang, new ImageLang());
        }
        // A language with no texture hides the image but leaves the size as it was. currentLang is
        // switched in both cases.
        if (!imageLangs[lang].texture)
        {
            rescaleObject.gameObject.SetActive(false);

        }
        else
        {
            rescaleObject.gameObject.SetActive(true);
            rescaleObject.GetComponent<RawImage>().texture = imageLangs[lang].texture;
            rescaleObject.sizeDelta = new Vector2(imageLangs[lang].w, imageLangs[lang].h);
        }
        currentLang = lang;
    }

    /// <summary>
    /// The upload button stays visible only on the placeholder named "shop_noimage".
    /// </summary>
    public void PrepareImage(float w, float h)
    {
        rescaleObject.gameObject.SetActive(true);
        selectable = true;
        rescaleObject.sizeDelta = new Vector2(w, h);
        
        uploadButton.SetActive(rescaleObject.name == "shop_noimage");
    }

    /// <summary>
    /// After the height shift, the width is recomputed from the texture's aspect ratio. For
    /// example, a 1000x500 texture at 400x200 with a shift of 100 gets height 300, percent 0.6 and
    /// width 600.
    /// </summary>
    public override void ResizeByY(float shift)
    {
        rescaleObject.sizeDelta += new Vector2(0, shift);
        //деформация изображения
        RawImage img = rescaleObject.GetComponent<RawImage>();
        float percent = rescaleObject.sizeDelta.y / img.texture.height; //в процентах увеличение изображения
        float shiftByX = img.texture.width * percent - rescaleObject.sizeDelta.x; //смещение по x
        rescaleObject.sizeDelta += new Vector2(shiftByX, 0);
        Page currPage = GetComponentInParent<Page>();

        // With no neighbour, the full shift goes to the page. With a neighbour, a shift goes on
        // only when this image is now taller than it. Otherwise nothing moves.
        if (!neighbour)
        {
            if (currPage.pageLeftMenu.gameObject.activeSelf)
            {

                currPage.pageLeftMenu.activeMoveBelow(this, shift);
            }
            else
                currPage.MoveBelow(this, shift);
        }
        else if (rescaleObject.sizeDelta.y> neighbour.rescaleObject.sizeDelta.y)
            {
                // Bottom edges are taken as anchoredPosition.y minus height.
                float this_end = rescaleObject.anchoredPosition.y - rescaleObject.sizeDelta.y;
                float n_end = neighbour.rescaleObject.anchoredPosition.y - neighbour.rescaleObject.sizeDelta.y;

                // When growth pushes this bottom past the neighbour's, the shift becomes the
                // height difference plus 5. Heights of 300 and 250 give a shift of 55.
                if (shift>0 && (this_end+shift) > n_end) shift = rescaleObject.sizeDelta.y - neighbour.rescaleObject.sizeDelta.y+5;
                if (currPage.pageLeftMenu.gameObject.activeSelf) currPage.pageLeftMenu.activeMoveBelow(this, shift);
                
                else
                     currPage.MoveBelow(this, shift);
            }
        

        // Keeps the per-language size current, and creates an entry without a texture if the
        // language had none.
        if (imageLangs.ContainsKey(currentLang))
        {
            imageLangs[currentLang].w = rescaleObject.sizeDelta.x;
            imageLangs[currentLang].h = rescaleObject.sizeDelta.y;
        }
        else
        {
            imageLangs.Add(currentLang, new ImageLang());
            imageLangs[currentLang].w = rescaleObject.sizeDelta.x;
            imageLangs[currentLang].h = rescaleObject.sizeDelta.y;
        }
    }

    /// <summary>
    /// Sets height from the current width and the texture ratio. It hands nothing to the page and
    /// then updates the per-language size.
    /// </summary>
    public override void ResizeByContent()
    {
        RawImage img = rescaleObject.GetComponent<RawImage>();
        float percent = rescaleObject.sizeDelta.x / img.texture.width; //в процентах увеличение изображения
        float newHeight = img.texture.height * percent;
        rescaleObject.sizeDelta = new Vector2(rescaleObject.sizeDelta.x, newHeight);

        if (imageLangs.ContainsKey(currentLang))
        {
            imageLangs[currentLang].w = rescaleObject.sizeDelta.x;
            imageLangs[currentLang].h = rescaleObject.sizeDelta.y;
        }
        else
        {
            imageLangs.Add(currentLang, new ImageLang());
            imageLangs[currentLang].w = rescaleObject.sizeDelta.x;
            imageLangs[currentLang].h = rescaleObject.sizeDelta.y;
        }
    }

    public class ImageLang
    {
        public string name;
        public Texture2D texture;
        public float w;
        public float h;
    }
}
