/*
 * Keeps one instance reachable through the static reference, destroying any later copy, and passes
 * a file path and the current Unity activity to a static RefreshGallery method of a native Android
 * class.
 */
using UnityEngine;

public class RefreshGalleryWrapper : MonoBehaviour
{
    public static RefreshGalleryWrapper reference;

    void Awake()
    {
        if(reference == null)
        {
            reference = this;
        }

        else if (reference != this)
        {
            Destroy(gameObject);
        }
    }

    public void RefreshGallery(string path)
    {
        AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityActivity.GetStatic<AndroidJavaObject>("currentActivity");
  
        AndroidJavaClass jc = new AndroidJavaClass("com.example.refresgallery.RefreshFromUnity");
        jc.CallStatic("RefreshGallery", currentActivity, path);

    }
}
