/*
 * Shares the game-over screenshot saved by NativeShare. ShareTwitter opens a tweet intent page
 * with preset text and language. ShareScreenShot decodes the stored screenshot, writes it as a PNG
 * under persistent data and hands its path to an Android share chooser. Both depend on NativeShare
 * having captured a screenshot first.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class SocialPlatformManager : MonoBehaviour
{
    public Text loginText;
    public Texture2D tex;
    bool isProcessing = false;
    string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
    string consumerKey = "YOUR_CONSUMER_KEY";
    string consumerSecret = "YOUR_CONSUMER_SECRET";
    string accessToken = "YOUR_ACCESS_TOKEN";
    string TWEET_LANGUAGE = "en";
    string textToDisplay = "This game is amazing! #battleio";
    string Link = " https://google.com";
    public string subject = " Awesome Game!";
    private void Awake()
    {
    }

    public void ShareTwitter()
    {
        //Twitter'a Screenshot paylasiyoruz.
        byte[] fileData = File.ReadAllBytes(NativeShare.screenShotPath);
        tex = new Texture2D(NativeShare.instance.resWidth, NativeShare.instance.resHeight);
        tex.LoadImage(fileData);

        //KOdu calistir.
        Application.OpenURL(TWITTER_ADDRESS + "?text=" + WWW.EscapeURL(textToDisplay) + "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
    }

    public void ShareScreenShot()
    {
        // Runs as a coroutine so the work happens after the current frame finishes rendering.
        StartCoroutine(ShareCoroutine(textToDisplay));
    }
    // Sharea basıncda paylasma platformu secmemizi saglayacak..
    IEnumerator ShareCoroutine(string text)
    {
        yield return new WaitForEndOfFrame();

        // Screenshot alıp ekrana koyacagımız yeri dolduruyoruz..
        Texture2D screenImage = NativeShare.instance.ReadTexture();

        byte[] imageBytes = screenImage.EncodeToPNG();    //Texture2d'i byte[] formatına ceviriyoruz

        // CreateDirectory leaves an existing folder as it is, so repeated shares overwrite the
        // same DiedScreenShot.png.
        Directory.CreateDirectory(Application.persistentDataPath + "/GameOverScreenShot"); //Ilk once Directory olusturmamiz gerek..
        string path = Application.persistentDataPath + "/GameOverScreenShot/DiedScreenShot.png"; // Sonrasında ise direktoryimize yazi gonderiyoruz..
        File.WriteAllBytes(path, imageBytes);

        ShareScreenshot(textToDisplay, path, string.Empty, "Select Platform ...");
    }
    private static void ShareScreenshot(string shareText, string imagePath, string url, string subject = "Select Platform ...")
    {
        // Builds an ACTION_SEND intent through the Android Java bridge, which needs an Android
        // player at runtime.
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);

        AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");

        // createChooser wraps the intent so the user picks the target app, with subject as the
        // chooser title; UnityPlayer's currentActivity launches it.
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, subject);

        currentActivity.Call("startActivity", chooser);
    }
}
