/*
 * Mirrors the background sprite held by DataManager onto this object's Image: it reads the sprite
 * once when enabled, again each time PullBG fires, and unsubscribes when disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundController : MonoBehaviour
{
    private Sprite bgImage;

    private void OnEnable()
    {
        DataManager.PullBG += GetBackground;
        GetBackground();
    }
    private void OnDisable()
    {
        DataManager.PullBG -= GetBackground;
    }

    void GetBackground()
    {
        bgImage = DataManager.reference.GetBackground();
        SetBackground();
    }
    void SetBackground()
    {
        this.gameObject.GetComponent<Image>().sprite = bgImage;
    }
}
