/*
 * Acts as the shared store for the current bag design: a sprite for each of seven parts,
 * visibility for four optional parts, and a background sprite. Callers write through FeedData,
 * FeedState or SetBackground, keyed by part strings such as "base" or "belt". Each write raises
 * PullData, PullState or PullBG, and listeners then read back the whole set through RecieveData,
 * RecieveState or GetBackground. The string-name FeedData overload loads the sprite from Resources
 * in a coroutine and raises PullData only once the load completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DataManager : MonoBehaviour
{
    public static DataManager reference;

    public delegate void DataEvents();

    /// <summary>
    /// The events are static, so subscriptions belong to the class rather than an instance. They
    /// carry no arguments, so listeners pull the values they need.
    /// </summary>
    public static event DataEvents PullData, PullBG, PullState;

    private Sprite bagBase;
    private Sprite bagStrap;
    private Sprite bagCover;
    private Sprite bagPocket;
    private Sprite bagHandle;
    private Sprite bagBelt;
    private Sprite bagAcc;
    private Sprite background;

    private bool stateBelt;
    private bool stateHandle;
    private bool stateAcc;
    private bool statePocket;

    //async stuff
    private string imageName;
    private Sprite ImageObj;
    private Image imageRendeder;

    void Awake()
    {
        if (reference == null)
        {
            reference = this;
        }
        else if (reference != this)
        {
            Destroy(this.gameObject);
        }
        // Turns off multi-touch for the whole app, so only one touch is reported at a time.
        Input.multiTouchEnabled = false;
    }

    public void FeedData(Sprite image, string ID)
    {

        // An unknown ID changes nothing, but PullData still fires, so listeners refresh with
        // unchanged data.
        switch (ID)
        {
            case "base":
                bagBase = image;
                break;
            case "strap":
                bagStrap = image;
                break;
            case "cover":
                bagCover = image;
                break;
            case "pocket":
                bagPocket = image;
                break;
            case "handle":
                bagHandle = image;
                break;
            case "belt":
                bagBelt = image;
                break;
            case "acc":
                bagAcc = image;
                break;
            default:
                break;
        }

        if (PullData != null)
        {
            PullData();
        }
    }

    public void FeedData(Sprite baseSprite, Sprite strapSprite, Sprite coverSprite, Sprite pocketSprite, Sprite handleSprite, Sprite beltSprite, Sprite accSprite)
    {
        // Replaces all seven parts at once; a null argument clears that part here, and
        // BagController then keeps its previous sprite for that slot.
        bagBase = baseSprite;
        bagStrap = strapSprite;
        bagCover = coverSprite;
        bagPocket = pocketSprite;
        bagHandle = handleSprite;
        bagBelt = beltSprite;
        bagAcc = accSprite;

        if (PullData != null)
        {
            PullData();
        }
    }

    public void FeedData(string spriteName, string ID)
    {
        imageName = spriteName;

        // StartCoroutine runs LoadImageAsync up to its first yield immediately, so the load reads
        // this imageName before a later call can overwrite it.
        StartCoroutine(LoadImageAsync(ID));
    }

    public void FeedState(string ID, bool state)
    {
        // Only the four optional parts have state; any other ID leaves state untouched but still
        // raises PullState.
        switch (ID)
        {
            case "belt":
                stateBelt = state;
                break;
            case "handle":
                stateHandle = state;
                break;
            case "acc":
                stateAcc = state;
                break;
            case "pocket":
                statePocket = state;
                break;
            default:
                break;
        }
        if (PullState != null)
        {
            PullState();
        }
    }

    public void FeedState(bool beltState, bool handleState, bool accState, bool pocketState)
    {
        stateBelt = beltState;
        stateHandle = handleState;
        stateAcc = accState;
        statePocket = pocketState;
        if (PullState != null)
        {
            PullState();
        }
    }

    public void RecieveData(out Sprite bBase, out Sprite bStrap, out Sprite bCover, out Sprite bPocket, out Sprite bHandle, out Sprite bBelt, out Sprite bAcc)
    {
        bBase = bagBase;
        bStrap = bagStrap;
        bCover = bagCover;
        bPocket = bagPocket;
        bHandle = bagHandle;
        bBelt = bagBelt;
        bAcc = bagAcc;
    }

    public void RecieveState(out bool beltState, out bool handleState, out bool accState, out bool pocketState)
    {
        beltState = stateBelt;
        handleState = stateHandle;
        accState = stateAcc;
        pocketState = statePocket;
    }

    public void SetBackground(Sprite bg)
    {
        background = bg;
        if (PullBG != null)
        {
            PullBG();
        }
    }

    public Sprite GetBackground()
    {
        return background;
    }

    IEnumerator LoadImageAsync(string ID)
    {
        ResourceRequest request = Resources.LoadAsync(imageName, typeof(Sprite));
        yield return request;
        // If no Sprite exists at that Resources path, the cast gives null and the chosen part is
        // cleared; the ID switch mirrors the sprite overload of FeedData.
        ImageObj = request.asset as Sprite;

        switch (ID)
        {
            case "base":
                bagBase = ImageObj;
                break;
            case "strap":
                bagStrap = ImageObj;
                break;
            case "cover":
                bagCover = ImageObj;
                break;
            case "pocket":
                bagPocket = ImageObj;
                break;
            case "handle":
                bagHandle = ImageObj;
                break;
            case "belt":
                bagBelt = ImageObj;
                break;
            case "acc":
                bagAcc = ImageObj;
                break;
            default:
                break;
        }

        if (PullData != null)
        {
            PullData();
        }
    }
}
