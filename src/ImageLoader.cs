using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shows a looping loading animation on the "Icon" child until the sprite named imageName loads
/// from Resources.
/// </summary>
public class ImageLoader : MonoBehaviour
{
    public Sprite[] loadingImages;
    public string imageName;
    Sprite ImageObj;
    Image imageRendeder;

    void Awake()
    {
        //* Cherche la maskImage
        imageRendeder = transform.FindChild("Icon").GetComponent<Image>();
    }

    void Start()
    {
        //* Tuille lance qu'il cherche la correspogdance + met l'animae de cherche par default
        StartCoroutine("LoadingAnimation");

        // Only a null name skips loading; an empty name still starts a load.
        if (imageName == null)
        {
            return;
        }
        //* Cherche la correspondance au start (si le background recek immdt)
        if (ImageObj == null)
        {
            StartCoroutine(LoadImageAsync());
        }
        else
        {
            imageRendeder.sprite = ImageObj;
        }
    }


    public string ImageName
    {
        get
        {
            return imageName;
        }
        set
        {
            imageName = value;
            // Every assignment starts a new load, even when the name is unchanged.
            StartCoroutine(LoadImageAsync());
        }
    }

    IEnumerator LoadImageAsync()
    {   

        //* Suspense
        yield return new WaitForSeconds(0.6f);

        //* Chercher dans resources si sprite coorespodnant au pattern
        ResourceRequest request = Resources.LoadAsync(imageName, typeof(Sprite));

        // If no Sprite matches the name, asset is null and the icon is cleared.
        yield return request;

        //* ARRETER LE CHARGEMENT
        StopCoroutine("LoadingAnimation");

        //* Afficher la nouvelle image
        ImageObj = request.asset as Sprite;
        imageRendeder.sprite = ImageObj;
    }

    //* Animaiton de "recherhce" (pendant que l'image che)
    IEnumerator LoadingAnimation()
    {
        for (int i = 0; i < loadingImages.Length; ++i)
        {
            imageRendeder.sprite = loadingImages[i];

            // Setting i to -1 makes the loop restart at frame 0 after the last frame, so it runs
            // until stopped.
            if(i == loadingImages.Length - 1)
            {
                i = -1;
            }

            yield return null;
        }
    }

}
