using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Saves a screen capture both as a PNG file and as base64 in PlayerPrefs, and shows the stored
/// copy on the game-over screen.
/// </summary>
public class NativeShare : MonoBehaviour
{
    public static NativeShare instance;

    public int resWidth;
    public int resHeight;
    public static string screenShotPath;
    public bool screenIsOriented; //screenin yatay formatdami dikey formatdami oldugunu anlamak icin kullanacagiz.
    static string ScreenshotName = "screenshot.png";
    bool takeHiResShot;
    public Camera camera;
    public Image gameOverScreenShare;
    Sprite shownScreenShot;
    string ssKey = "ssKey"; // kaydetmek icin Key'imizi olusturuyoruz..

    private void Awake()
    {
        // The first instance wins. Later copies still set the shared path but leave instance
        // unchanged.
        if (instance == null)
        {
            instance = this;
        }
        // Set in Awake because Unity APIs such as persistentDataPath cannot be read during field
        // initialization.
        screenShotPath = Application.persistentDataPath + "/" + ScreenshotName;
    }

    public string ScreenShotBytes
    {
        get { return PlayerPrefs.GetString(ssKey); }
        set { PlayerPrefs.SetString(ssKey, value); }
    }

    #region ScreenShot Kaydet
    void Start()
    {
        // These sizes only set the initial texture in SocialPlatformManager.ShareTwitter.
        // LoadImage replaces them with the PNG's own size.
        if (screenIsOriented) //screen yatay formatta ise 
        {
            resHeight = 720;
            resWidth = 1280;
        }
        else //dikey formatta ise
        {
            resHeight = 1280;
            resWidth = 720;
        }
    }

    public void CaptureScreenShot()
    {
        StoreTexture();
    }

    void UIScreenController_OnScreenChange(ScreenType screen, ScreenType prev)
    {
        // Kaybetme skorearı gozukunce sunu yap..
        if (screen == ScreenType.GameOver)
        {
            // Shows whatever UploadPNG last stored. If nothing is stored yet, ReadTexture returns
            // null and the current picture stays.
            StartCoroutine(SSDesign());
        }
    }

    // Game over ekranda screenshot ile ilgili yapısı..
    IEnumerator SSDesign()
    {
        //Texti alıp geçici bir image olusturup verilerimizi set ettik.
        yield return new WaitForSeconds(0.02f);

        Texture2D tex = ReadTexture();

        if (tex != null)
        {
            // The previous match's picture is freed before the new one is shown.
            if (shownScreenShot != null)
            {
                Destroy(shownScreenShot.texture);
                Destroy(shownScreenShot);
            }
            // The rect spans the whole decoded image, for example 720x1280, and pivot (0,0) is the
            // bottom-left corner.
            Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            gameOverScreenShare.sprite = s;
            shownScreenShot = s;
        }
    }

    // Geçici olarak bir PNG olusturup sonrasında Texture2D'den Bueffer olusturup bunlardan String olustururuyoruz 
    IEnumerator UploadPNG()
    {
        // ReadPixels has to wait until the frame has finished rendering, so the capture includes
        // the UI.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        // Uses the live screen size, not resWidth/resHeight. RGB24 drops alpha.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        // Once encoded, only the PNG bytes are kept.
        Destroy(tex);
        File.WriteAllBytes(screenShotPath, bytes);
        // PlayerPrefs stores strings only, so the PNG goes in as base64. A full-screen capture
        // makes this a large value.
        string base64Tex = System.Convert.ToBase64String(bytes);

        // Bu String'i bir keyde kaydediyoruz.. (Basit kullanımı)..
        ScreenShotBytes = base64Tex;
        // Writes to disk now instead of waiting for application quit.
        PlayerPrefs.Save();
    }

    #endregion

    #region Yardımcı Metodlar
    // Ekran goruntusu alıp onu StartCorotineye gonderiyoruz.
    public void StoreTexture()
    {
        StartCoroutine(UploadPNG());
    }

    public Texture2D ReadTexture()
    {
        //kaydedilmis bizim ScreenShotBytes'imizi alıyoruz ve onu gameObject'e ekrelemek icin Texture2d formatına ceviriyoruz Png olarak.
        string tmp = ScreenShotBytes;

        // A missing or empty key returns null, so callers must handle null.
        if (!string.IsNullOrEmpty(tmp))
        {
            // Sonrasında ise encode ettiigimiz degeri tekrar decode edip onu bir bufere ceviriyoruz.
            byte[] bytes = System.Convert.FromBase64String(tmp);

            //Daha sonrasında bunu bizim tex yeni olusturduğumuz Texture2d formatına ceviriyoruz.
            Texture2D tex = new Texture2D(2, 2);
            // The 2x2 size is only a starting size, because LoadImage resizes to the PNG. A failed
            // decode returns null.
            if (tex.LoadImage(bytes))
            {
                return tex;
            }
        }
        return null;
    }

    #endregion

    #region OnEnable - OnDisable
    void OnEnable()
    {
        // Game-over captures are shown only while this component is enabled.
        UIScreenController.OnScreenChange += UIScreenController_OnScreenChange;
    }

    void OnDisable()
    {
        UIScreenController.OnScreenChange -= UIScreenController_OnScreenChange;
    }
    #endregion
}
