/*
 * Runs the main menu. Start restores the music and sound on/off choices from PlayerPrefs, shows
 * them on two toggle buttons and applies them to the AudioManager if one exists. Each toggle flips
 * its flag, swaps the sprite and saves 1 or 0 under its key. The start button hands off to the
 * GameManager and shows the banner ad, after which Escape no longer quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuUI : MonoBehaviour {

    [Header("Music Button")]
    public Image musicButtonImage;
    public Sprite musicOnSprite;
    public Sprite musicOffSprite;

    [Header("Sound Button")]
    public Image soundButtonImage;
    public Sprite soundOnSprite;
    public Sprite soundOffSprite;

    /// <summary>
    /// On by default, so a first launch with no saved key plays both music and sound.
    /// </summary>
    bool isMusicOn = true;
    bool isSoundOn = true;

    bool isMainMenu = true;

    void Start()
    {
        if (PlayerPrefs.HasKey("MusicState"))
        {
            // Any stored value other than 1 counts as off.
            isMusicOn = (PlayerPrefs.GetInt("MusicState") == 1) ? true : false;
        }

        if (PlayerPrefs.HasKey("SoundState"))
        {
            isSoundOn = (PlayerPrefs.GetInt("SoundState") == 1) ? true : false;
        }

        musicButtonImage.sprite = isMusicOn ? musicOnSprite : musicOffSprite;
        soundButtonImage.sprite = isSoundOn ? soundOnSprite : soundOffSprite;

        if (AudioManager.reference != null)
        {
            AudioManager.reference.MuteMusic(!isMusicOn);
            AudioManager.reference.MuteSFX(!isSoundOn);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isMainMenu)
            {
                Application.Quit();
            }
        }
    }

    public void ToggleMusicSprite()
    {
        // The sprite is picked from the value before the flip, so it ends up matching the new
        // state.
        musicButtonImage.sprite = isMusicOn ? musicOffSprite : musicOnSprite;
        isMusicOn = !isMusicOn;

        if (isMusicOn)
        {
            PlayerPrefs.SetInt("MusicState", 1);
        }
        else
        {
            PlayerPrefs.SetInt("MusicState", 0);
        }

        if (AudioManager.reference != null)
        {
            AudioManager.reference.PlaySFX();
            AudioManager.reference.MuteMusic(!isMusicOn);
        }
    }

    public void ToggleSoundSprite()
    {
        soundButtonImage.sprite = isSoundOn ? soundOffSprite : soundOnSprite;
        isSoundOn = !isSoundOn;

        if (isSoundOn)
        {
            PlayerPrefs.SetInt("SoundState", 1);
        }
        else
        {
            PlayerPrefs.SetInt("SoundState", 0);
        }

        if (AudioManager.reference != null)
        {
            AudioManager.reference.PlaySFX();
            AudioManager.reference.MuteSFX(!isSoundOn);
        }
    }

    public void StartButton()
    {
        // Clearing this makes Escape stop quitting once the game has begun.
        isMainMenu = false;

        if (AudioManager.reference != null)
        {
            AudioManager.reference.PlaySFX();
        }

        // GameManager.reference must be set here; it is used without a null check.
        GameManager.reference.StartGame();

        if (Admob.Instance != null)
        {
            Admob.Instance.ShowBannerAd();
        }
    }
}
