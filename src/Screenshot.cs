/*
 * Takes an in-app photo: a white flash fades in and out, the discardList objects are hidden, a
 * native plugin saves the screen to the album, and a second screenshot is written under a
 * timestamped name in persistent data. LoadImage polls for that file, turns it into a sprite,
 * restores the hidden objects and opens the polaroid panel with the fader. takingSnap blocks new
 * snaps until ClosePolaroid, and sharingSnap blocks overlapping shares, which send the file
 * through an Android share chooser.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine.UI;

//*********************************************************************************************************************************

//! [ VERSION EN COURS S'APPELLE OFFLINE ] ==> NE PAS SUPP !!! -->  [ VERSION UTILISANT ANDROID NATIVE PLUGINS ] 

//*********************************************************************************************************************************

public class Screenshot : MonoBehaviour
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
    public AspectRatioFitter aspectFitter;
    AspectRatioFitter containerAspect;
    Fader fader;
    RectTransformFlyIn panelAnimator;

    /// <summary>
    /// The flash fades in at this rate and out at a quarter of it: at 6, about 0.17 s up and 0.67 s
    /// down.
    /// </summary>
    public float effectSpeed = 6;

    /// <summary>
    /// Set when a snap starts and cleared only by ClosePolaroid, so Snap does nothing while a photo
    /// is in progress or on screen.
    /// </summary>
    bool takingSnap = false;
    bool sharingSnap = false;

    CaptureAndSave snapShot;

    void Start()
    {
        snapShot = FindObjectOfType<CaptureAndSave>();
        containerAspect = polaroidContainer.GetComponent<AspectRatioFitter>();
        panelAnimator = polaroidContainer.GetComponent<RectTransformFlyIn>();
        fader = faderObj.GetComponent<Fader>();
        faderObj.SetActive(false);

    }

    public void Snap()
    {
        if (!takingSnap)
        {
            StartCoroutine(SnapEffect());
        }
    }

    IEnumerator SnapEffect()
    {
        takingSnap = true;
        float lerpVal = 0;
        effectSprite.gameObject.SetActive(true);

        while (lerpVal < 1)
        {
            lerpVal += Time.deltaTime * effectSpeed;
            effectSprite.color = Color.Lerp(Color.clear, Color.white, lerpVal);
            yield return null;
        }

        // The shutter sound plays at the peak of the flash, between fade-in and fade-out.
        AudioManager.reference.PlaySnapSFX();

        while (lerpVal > 0)
        {
            lerpVal -= Time.deltaTime * (effectSpeed / 4);
            effectSprite.color = Color.Lerp(Color.clear, Color.white, lerpVal);
            yield return null;
        }

        effectSprite.gameObject.SetActive(false);
        // Capture starts only after the overlay is switched off, so the white flash is not in the
        // image.
        StartCoroutine(Capture());

        yield return null;

    }

    IEnumerator Capture()
    {
        for (int i = 0; i < discardList.Length; ++i)
        {
            // Hidden so they are absent from the shot; LoadImage turns them back on.
            discardList[i].SetActive(false);
        }

        // Gives the hidden state time to render before anything is captured.
        yield return new WaitForSeconds(0.1f);

        pathName = "Bag Maker" + System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + ".png";
        // On mobile, CaptureScreenshot writes a relative name under persistentDataPath, so this is
        // where that file appears.
        readPathName = Application.persistentDataPath + "/" + pathName;
        Debug.Log("New path android : " + readPathName);

        //! CaptureSave (Native Android Plugin)
        snapShot = FindObjectOfType<CaptureAndSave>();
        // Looked up again just before use because FindObjectOfType skips inactive objects, and the
        // capture object may have been off when Start ran.
        snapShot.CaptureAndSaveToAlbum();

        DisplayPolaroid();

        yield return null;
    }

    void DisplayPolaroid()
    {
        // The screenshot is taken at the end of the frame, which is why LoadImage polls for the
        // file instead of reading it at once.
        Application.CaptureScreenshot(pathName);

        StartCoroutine(LoadImage());
    }

    IEnumerator LoadImage()
    {
        // >>>>>>> Cree un delay pour que le .png soit tout bien save
        while (!File.Exists(readPathName))
        {
            // Escape ends the wait; the File.Exists check below then skips the sprite, but the
            // hidden objects and the panel are still restored.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                break;
            }
            Debug.Log("File not ready yet");
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        Debug.Log("Reading from : " + readPathName);

        Texture2D tex = null;
        if (File.Exists(readPathName))
        {
            byte[] fileData = File.ReadAllBytes(readPathName);
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the PNG's real
            // dimensions.
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
            Debug.Log("Texture Size : " + tex.height + " X " + tex.width + " | " + "Screen Size : " + Screen.height + " X " + Screen.width);
            screenshotSprite.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            screenshotSprite.color = Color.white;
        }
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < discardList.Length; ++i)
        {
            discardList[i].SetActive(true);
        }

        faderObj.SetActive(true);
        // faderObj is activated first because a coroutine can't start on an inactive object.
        fader.StartFade(true);
        panelAnimator.StartTransition(true, false);
    }


    IEnumerator MailShare()
    {
        // Held for the whole coroutine, so repeated share taps are ignored until the chooser has
        // been launched.
        sharingSnap = true;

        yield return new WaitForSeconds(0.2f);

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "image/*");

        //! Text du message en + de l'image
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "See this bag I made");            // sujet
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Bag Maker !");                   // Title
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "I made this wonderful bag in Bag Maker !");                    // Texte

        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaClass fileClass = new AndroidJavaClass("java.io.File");
        AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", readPathName);
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);

            bool fileExist = fileObject.Call<bool>("exists");

            Debug.Log("File exist : " + fileExist);

        // The stream extra is attached only when the file exists, so a missing file still opens
        // the chooser with just the text.
        if (fileExist)
        {
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        }

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        // Wraps the intent in a chooser titled Share Via, letting the user pick the target app.
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");

        currentActivity.Call("startActivity", jChooser);

        sharingSnap = false;
    }

    public void OnShareTextWithImage()
    {
        AudioManager.reference.PlaySFX();

        Debug.Log("Media Share");
        if (!sharingSnap)
        {            
            StartCoroutine(MailShare());
        }
    }

    public void DeleteSnap()
    {
        // Deletes only the file at readPathName; before any snap the path is null and File.Exists
        // returns false, so nothing happens.
        if (File.Exists(readPathName))
        {
            File.Delete(readPathName);
        }

    }

    public void ClosePolaroid()
    {
        AudioManager.reference.PlaySFX();

        panelAnimator.StartTransition(false, false);
        // A fade-out ends by deactivating the fader object, which the next LoadImage switches back
        // on.
        fader.StartFade(false);

        // Clearing this is what lets the next Snap run.
        takingSnap = false;

    }
}
