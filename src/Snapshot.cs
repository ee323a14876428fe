/*
 * Takes an in-app photo: a white flash, the discardList objects hidden, then a native plugin saves
 * the screen directly to a timestamped file in a fixed pictures folder. LoadImage polls for that
 * file, shows it on the polaroid panel and restores the hidden objects. The plugin's static error
 * and success events are logged, and an error also brings the hidden objects back. Sharing sends
 * the saved file as a plain send intent with no chooser and no text. Snap and share keep no
 * in-progress flag, so each call starts a new coroutine.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine.UI;

//*********************************************************************************************************************************


//! [ VERSION OFFLINE ] ==> NE PAS SUPP !!! -->  [ VERSION UTILISANT ANDROID NATIVE PLUGINS ] 

//*********************************************************************************************************************************

public class Snapshot : MonoBehaviour
{
    string pathName;
    string readPathName;
    string myFolderLocation;
    string myScreenshotLocation;

    public GameObject polaroidContainer;
    public GameObject faderObj;

    public GameObject[] discardList;
    public Image screenshotSprite;
    public Image effectSprite;


    /// <summary>
    /// Same flash timing: at 6, about 0.17 s in and 0.67 s out.
    /// </summary>
    public float effectSpeed = 6;


    CaptureAndSave snapShot;
    Fader fader;
    RectTransformFlyIn panelAnimator;

    void Start()
    {
        snapShot = FindObjectOfType<CaptureAndSave>();
        panelAnimator = polaroidContainer.GetComponent<RectTransformFlyIn>();
        fader = faderObj.GetComponent<Fader>();
        faderObj.SetActive(false);
    }


    //*********************************************************************************************************************************
    //! [ DEBUG SAVE ]
    //*********************************************************************************************************************************

    void OnEnable()
    {
        // Subscribed on enable and removed on disable, so a disabled or destroyed component gets
        // no plugin callbacks.
        CaptureAndSaveEventListener.onError += OnError;
        CaptureAndSaveEventListener.onSuccess += OnSuccess;
    }

    void OnDisable()
    {
        CaptureAndSaveEventListener.onError -= OnError;
        CaptureAndSaveEventListener.onSuccess -= OnSuccess;
    }


    //*********************************************************************************************************************************


    public void Snap()
    {
            // With no guard, each call starts another flash and capture.
            StartCoroutine(SnapEffect());
    }

    IEnumerator SnapEffect()
    {
        float lerpVal = 0;
        effectSprite.gameObject.SetActive(true);

        while (lerpVal < 1)
        {
            lerpVal += Time.deltaTime * effectSpeed;
            effectSprite.color = Color.Lerp(Color.clear, Color.white, lerpVal);
            yield return null;
        }

        while (lerpVal > 0)
        {
            lerpVal -= Time.deltaTime * (effectSpeed / 4);
            effectSprite.color = Color.Lerp(Color.clear, Color.white, lerpVal);
            yield return null;
        }

        effectSprite.gameObject.SetActive(false);

        // Capture waits for the flash to end so the white overlay is not saved.
        StartCoroutine(Capture());

        yield return null;

    }

    IEnumerator Capture()
    {
        for (int i= 0; i < discardList.Length; ++i)
        {            
            // Hidden for the capture; turned back on by LoadImage, or by OnError if saving fails.
            discardList[i].SetActive(false);
        }

        yield return new WaitForSeconds(0.1f);

        //! readpaths: the fixed folder and a timestamped file name, read by LoadImage and MailShare
        readPathName = "/storage/emulated/0/Pictures/BagMaker/" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".png";

        // The CaptureAndSave object is only active after the first tap, which comes after Start.
        snapShot = FindObjectOfType<CaptureAndSave>();
        snapShot.CaptureAndSaveAtPath(readPathName);
        // LoadImage starts at once and polls the same path given to the plugin until the file
        // exists.
        StartCoroutine(LoadImage());
        yield return null;
    }

    IEnumerator LoadImage()
    {
        // Waits frame by frame; Escape stops waiting, and the file check below may then skip the
        // sprite.
        while (!File.Exists(readPathName))
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                break;
            }
            Debug.Log("File not ready yet");
            yield return null;
        }

        Debug.Log("Reading from : " + readPathName);

        Texture2D tex = null;
        if (File.Exists(readPathName))
        {
            byte[] fileData = File.ReadAllBytes(readPathName);
            tex = new Texture2D(2, 2);
            // LoadImage replaces the 2x2 placeholder size with the PNG's own dimensions.
            tex.LoadImage(fileData);


            yield return new WaitForSeconds(0.2f);


            // The rect uses the screen size, so the saved PNG is expected to match the screen's
            // pixel dimensions.
            screenshotSprite.sprite = Sprite.Create(tex, new Rect(0, 0, Screen.width, Screen.height), Vector2.zero);
            screenshotSprite.color = Color.white;
        }

        // The hidden objects return half a second later whether or not an image was loaded.
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < discardList.Length; ++i)
        {                       
            discardList[i].SetActive(true);
        }

        faderObj.SetActive(true);
        // faderObj is switched on first since a coroutine can't start on an inactive object; a
        // finished fade-out turns it off again.
        fader.StartFade(true);
        panelAnimator.StartTransition(true, false);
    }

    IEnumerator MailShare()
    {
        // Builds the intent only after the current frame has been rendered.
        yield return new WaitForEndOfFrame();

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "image/*");

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaClass fileClass = new AndroidJavaClass("java.io.File");

        //! Take file at path
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", readPathName);        // File path + file name
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

        //! Check file exist
        bool fileExist = fileObject.Call<bool>("exists");

        Debug.Log("File exist : " + fileExist);

        // Without the file the intent is still sent, just with no stream extra.
        if (fileExist)
        {
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        }

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // Launched without a chooser wrapper, unlike a createChooser intent.
        currentActivity.Call("startActivity", intentObject);
    }

    public void OnShareTextWithImage()
    {
        Debug.Log("Media Share");
        StartCoroutine(MailShare());
    }

    public void ClosePolaroid()
    {
        // The fade-out deactivates the fader object when done, and LoadImage switches it on again
        // for the next photo.
        panelAnimator.StartTransition(false, false);
        fader.StartFade(false);

    }


    //*********************************************************************************************************************************
    //! [ DEBUG SAVE ]
    //*********************************************************************************************************************************

    void OnError(string error)
    {
        Debug.Log("Error : " + error);
        // On a save error the hidden discard objects are restored.
        for (int x = 0; x < discardList.Length; ++x)
        {
            discardList[x].SetActive(true);
        }
    }
    void OnSuccess(string msg)
    {
        Debug.Log("Success : " + msg);
    }


    //*********************************************************************************************************************************

}
