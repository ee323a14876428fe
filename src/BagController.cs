/*
 * Draws a bag from layered Image components, using sprites and visibility flags held in
 * DataManager. While enabled it listens to PullData and PullState. It also pulls both once on
 * enable, so it shows the current design even if those events fired earlier. Sprites and
 * visibility are fetched and applied separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class BagController : MonoBehaviour
{
    [Header("Image Components")]
    public Image baseImg;
    public Image strapImg;
    public Image coverImg;
    public Image pocketImg;
    public Image handleImg;
    public Image beltImg;
    public Image accImg;

    private Sprite bagBase;
    private Sprite bagStrap;
    private Sprite bagCover;
    private Sprite bagPocket;
    private Sprite bagHandle;
    private Sprite bagBelt;
    private Sprite bagAcc;

    private bool beltState;
    private bool handleState;
    private bool accState;
    private bool pocketState;

    private void OnEnable()
    {
        // These subscriptions are paired with removals in OnDisable, so a disabled bag stops
        // reacting to the static events.
        DataManager.PullData += GetData;
        DataManager.PullState += GetState;
        GetData();
        GetState();
    }
    private void OnDisable()
    {
        DataManager.PullData -= GetData;
        DataManager.PullState -= GetState;
    }
    void GetData()
    {
        DataManager.reference.RecieveData(out bagBase, out bagStrap, out bagCover, out bagPocket, out bagHandle, out bagBelt, out bagAcc);
        SetData();
    }
    void SetData()
    {
        // A null sprite leaves the Image's current sprite in place, so parts DataManager hasn't
        // filled keep whatever the scene assigned.
        baseImg.sprite = bagBase != null ? bagBase : baseImg.sprite;
        strapImg.sprite = bagStrap != null ? bagStrap : strapImg.sprite;
        coverImg.sprite = bagCover != null ? bagCover : coverImg.sprite;
        pocketImg.sprite = bagPocket != null ? bagPocket : pocketImg.sprite;
        handleImg.sprite = bagHandle != null ? bagHandle : handleImg.sprite;
        beltImg.sprite = bagBelt != null ? bagBelt : beltImg.sprite;
        accImg.sprite = bagAcc != null ? bagAcc : accImg.sprite;
    }

    public void GetState()
    {
        DataManager.reference.RecieveState(out beltState, out handleState, out accState, out pocketState);
        SetState();
    }
    void SetState()
    {
        // Only the belt, handle, accessory and pocket layers are toggled; base, strap and cover
        // stay as the scene left them.
        beltImg.enabled = beltState;
        handleImg.enabled = handleState;
        accImg.enabled = accState;
        pocketImg.enabled = pocketState;
    }
}
