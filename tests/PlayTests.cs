/*
 * Plays the game the way a player would and checks what appears: the loading screen, the first
 * tap, the sound toggles, the screen swaps, the part panels with their paging and locks, the ads,
 * the screenshot and snapshot flows, and the reset. Each test reaches its starting point through
 * the GameTest shortcuts. It then issues timed commands and asserts on the scene objects, their
 * sprites and fly-in transitions, the files on disk, and the text the fakes print. Waits are
 * chosen to land before or after a transition ends, so they bound its timing from both sides.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each thing the player does, played through the scenes as the example builds them.</summary>
public class PlayTests : GameTest
{
    [Fact]
    public void LoadingScreenFillsTheBarAndLoadsGameScene()
    {
        Player.Load("Preloader");
        var texts = new List<string>();
        float scale = 0;
        // The loop stops as soon as the scene changes or after 300 frames. That way scale holds
        // the last bar width seen on the Preloader.
        for (int i = 0; i < 300 && SceneManager.GetActiveScene().name == "Preloader"; i++)
        {
            Player.Frame();
            var bar = Find("ProgressBar");
            if (bar != null) scale = bar.transform.localScale.x;
            if (Find("LoadingText") != null) texts.Add(Find("LoadingText").GetComponent<Text>().text);
        }
        // Distinct keeps the order in which texts first appear, so this checks the order of the
        // texts as well as which ones appeared.
        Assert.Equal(new[] { "", "LOADING...", "Almost done..." }, texts.Distinct());
        Assert.Equal(1f, scale);
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find("GradualLoader"));
    }

    [Fact]
    public void FirstTapWakesTheCanvas()
    {
        Player.Load("GameScene");
        // Even a full second without a tap leaves no Canvas, only the UIManager, so the tap is
        // what brings up the menu.
        Run("wait 1");
        Assert.Null(Find("Canvas"));
        Assert.NotNull(Find("UIManager"));
        Run("tap");
        Assert.NotNull(Find("MainMenu"));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<CaptureAndSave>());
    }

    [Fact]
    public void MusicAndSoundTogglesAreSavedAndRestored()
    {
        ToMenu();
        Run("click MusicButton", "click SoundButton");
        Assert.Equal("musicOff", SpriteOf("MusicButton"));
        Assert.Equal("soundOff", SpriteOf("SoundButton"));
        Assert.True(AudioManager.reference.musicSource.mute && AudioManager.reference.sfxSource.mute);
        // ToMenu loads GameScene again, so the sprites and mute flags here can only come from the
        // saved settings.
        ToMenu();
        Assert.Equal("musicOff", SpriteOf("MusicButton"));
        Assert.Equal("soundOff", SpriteOf("SoundButton"));
        Assert.True(AudioManager.reference.musicSource.mute && AudioManager.reference.sfxSource.mute);
        // A second press turns music back on; after another reload it reads as on and unmuted.
        Run("click MusicButton");
        ToMenu();
        Assert.Equal("musicOn", SpriteOf("MusicButton"));
        Assert.False(AudioManager.reference.musicSource.mute);
    }

    [Fact]
    public void EscapeQuitsOnTheMenuOnly()
    {
        ToGameplay();
        Run("key Escape");
        Assert.False(Player.HasQuit);
        // The same key does nothing in gameplay but quits once GameScene is back on its menu.
        ToMenu();
        Run("key Escape");
        Assert.True(Player.HasQuit);
    }

    [Fact]
    public void StartSwapsTheScreensAndShowsTheBanner()
    {
        ToMenu();
        Run("click StartButton", "wait 0.2");
        // At 0.2 s the menu is mid fly-out. By 1.2 s it is gone and Gameplay has fully flown in.
        Assert.InRange(FlyIn("MainMenu"), 0.01f, 0.99f);
        Run("wait 1");
        Assert.Null(Find("MainMenu"));
        Assert.Equal(1, FlyIn("Gameplay"));
        Assert.Contains("Banner (SmartBanner, Top) ad YOUR_BANNER_AD_UNIT_ID shown", Printed);
    }

    [Fact]
    public void PartPanelPagesAndAPickRedrawsTheBag()
    {
        ToGameplay();
        Run("click BaseButton", "wait 0.3");
        // At 0.3 s the panel still shows loading sprites; the real icons appear by 1.3 s.
        Assert.All(Icons(), icon => Assert.StartsWith("loading", icon));
        Run("wait 1");
        Assert.Equal(new[] { "base0", "base1", "base2", "base3", "base4", "base5" }, Icons());
        Assert.Equal(1, FlyIn("Options"));
        var fader = Image("Fader");
        Assert.Equal(new Color(0, 0, 0, 0.8f), fader.color);
        Run("click NextButton", "wait 1");
        // Seven base entries at six per page leave base6 alone on page two, so Next is disabled
        // there and Previous is disabled back on page one.
        Assert.Equal(new[] { "base6" }, Icons());
        Assert.False(Find("NextButton").GetComponent<Button>().interactable);
        Run("click PreviousButton", "wait 1");
        Assert.Equal(6, Icons().Length);
        Assert.False(Find("PreviousButton").GetComponent<Button>().interactable);
        // Option numbers count from 1 while entries count from 0, so the second option picks
        // base1.
        Run("click Option(Clone) 2", "wait 1");
        Assert.Equal("base1", SpriteOf("Base"));
        Assert.Equal(0, FlyIn("Options"));
        Assert.Equal(Color.clear, fader.color);
        Assert.False(fader.gameObject.activeSelf);
    }

    [Fact]
    public void BackgroundPickRedrawsTheBackground()
    {
        ToGameplay();
        Assert.Equal("background0", SpriteOf("Background"));
        OpenPanel("Background");
        Assert.Equal("backgroundIcon2", Icons()[2]);
        // The fourth option picks background2, and its icon comes from the backgroundIcon list
        // rather than the background list.
        Run("click Option(Clone) 3");
        Assert.Equal("background2", SpriteOf("Background"));
    }

    [Fact]
    public void LockedOptionOpensThePromptAndChangesNothing()
    {
        ToGameplay();
        OpenPanel("Base");
        // Only the sixth option on the first base page shows a lock.
        Assert.Equal(new[] { false, false, false, false, false, true }, Locks());
        Run("click Option(Clone) 6");
        Assert.NotNull(Find("AdPrompt"));
        // With no rewarded video made ready, OK just closes the prompt: the base is unchanged, the
        // lock stays and _isAddShown stays false.
        Run("click OkButton", "wait 1");
        Assert.Null(Find("AdPrompt"));
        Assert.Equal("base0", SpriteOf("Base"));
        Assert.True(Locks()[5]);
        Assert.False(DonotDestroy._isAddShown);
    }

    [Fact]
    public void FinishedRewardedVideoUnlocksEveryOptionAndRefreshesThePage()
    {
        Advertisement.MakeReady("rewardedVideo", ShowResult.Finished);
        ToGameplay();
        OpenPanel("Handle");
        // The seventh handle is on page two, so the sixth option on page one is the locked one
        // that opens the prompt.
        Run("click Option(Clone) 6", "click OkButton", "wait 1");
        Assert.True(DonotDestroy._isAddShown);
        Assert.DoesNotContain(true, Locks());
        Assert.Null(Find("UnlockAllButton"));
        // After the unlock, the same option picks handle5 straight away instead of opening the
        // prompt.
        Run("click Option(Clone) 6", "wait 1");
        Assert.Equal("handle5", SpriteOf("Handle"));
    }

    [Fact]
    public void ShowAdShowsTheDefaultPlacementOnlyWhenItIsReady()
    {
        ToGameplay();
        Run("send UIManager ShowAd");
        // Before the placement is ready, ShowAd prints nothing from Unity Ads.
        Assert.DoesNotContain("Unity Ads", Printed);
        Advertisement.MakeReady("video", ShowResult.Finished);
        Run("send UIManager ShowAd");
        Assert.Contains("Unity Ads: placement video shown: Finished", Printed);
    }

    [Fact]
    public void AdFailedNoticeShowsForTwoSeconds()
    {
        ToGameplay();
        // The notice is still there at 1.9 s and gone by 2.1 s, which brackets its two-second
        // life.
        Run("send UIManager AdFailedToShow", "wait 1.9");
        Assert.NotNull(Find("AdFailed"));
        Run("wait 0.2");
        Assert.Null(Find("AdFailed"));
    }

    [Fact]
    public void EndShowsTheInterstitialThenTheEndScreen()
    {
        ToGameplay();
        var shown = Admob.Instance.interstitial;
        Run("click EndButton", "wait 1");
        Assert.Contains("Interstitial ad YOUR_INTERSTITIAL_AD_UNIT_ID shown", Printed);
        Assert.Contains("InterstitialAdClosed event received.", Printed);
        // Closing the interstitial replaces it with a new one that has already loaded, ready for
        // the next End press.
        Assert.NotSame(shown, Admob.Instance.interstitial);
        Assert.True(Admob.Instance.interstitial.IsLoaded());
        Assert.Equal(1, FlyIn("EndScreen"));
        Assert.Null(Find("Gameplay"));
    }

    [Fact]
    public void ScreenshotSnapsSharesDeletesAndCloses()
    {
        ToEndScreen();
        // At 0.5 s the flash is up and the snap clip has played. By 0.9 s the Buttons object is
        // gone, and it returns by 2.4 s.
        Run("click SnapButton", "wait 0.5");
        Assert.NotNull(Find("Flash"));
        Assert.Equal("snap", AudioManager.reference.sfxSource.clip.name);
        Run("wait 0.4");
        Assert.Null(Find("Buttons"));
        Run("wait 1.5");
        Assert.NotNull(Find("Buttons"));
        // One PNG goes to the data folder and one to Pictures under HOME; Single fails if either
        // count is not exactly one.
        string saved = Directory.GetFiles(dataPath, "*.png").Single();
        Assert.Single(Directory.GetFiles(Path.Combine(dataPath, "Pictures"), "*.png"));
        Assert.Equal(1280f, Image("Photo").sprite.rect.height);
        Assert.Equal(1, FlyIn("Polaroid"));
        Run("click ShareButton", "wait 0.5");
        Assert.Matches("startActivity: Intent { act=android.intent.action.CHOOSER .*STREAM=file://" + Regex.Escape(saved) + ".*TITLE=Share Via", Printed);
        Run("click DeleteButton");
        Assert.False(File.Exists(saved));
        Run("click ClosePolaroidButton", "wait 1");
        Assert.Equal(0, FlyIn("Polaroid"));
        // After closing, the snap button works again and brings back the flash.
        Run("click SnapButton");
        Assert.NotNull(Find("Flash"));
    }

    [Fact]
    public void SnapshotSnapsIntoItsFolderSharesAndCloses()
    {
        ToEndScreen();
        Run("click SnapshotSnapButton", "wait 2.5");
        // The saved path is parsed from the printed Success line so that the later asserts and the
        // cleanup use the same file.
        string saved = Regex.Match(Printed, "Success : (.*)").Groups[1].Value.Trim();
        try
        {
            Assert.StartsWith("/storage/emulated/0/Pictures/BagMaker/", saved);
            Assert.True(File.Exists(saved));
            Assert.Contains("Reading from : " + saved, Printed);
            Assert.Equal(720f, Image("Photo").sprite.rect.width);
            Assert.Equal(1, FlyIn("Polaroid"));
            Assert.NotNull(Find("Buttons"));
            Run("click SnapshotShareButton");
            Assert.Contains("startActivity: Intent { act=android.intent.action.SEND typ=image/* extras={android.intent.extra.STREAM=file://" + saved + "} }", Printed);
            Run("click SnapshotCloseButton", "wait 1");
            Assert.Equal(0, FlyIn("Polaroid"));
        }
        finally
        {
            // The file lies outside dataPath, where Dispose does not reach, so it is deleted here
            // even if an assert fails.
            File.Delete(saved);
        }
    }

    [Fact]
    public void EndScreenClosesAPanelAndOpensItASecondAfterThePress()
    {
        ToEndScreen();
        // The Polaroid is forced fully in so that the close has something to fly out.
        Find("Polaroid").GetComponent<RectTransformFlyIn>().transition = 1;
        Run("click ClosePanelButton", "wait 1");
        Assert.Equal(0, FlyIn("Polaroid"));
        // Opening waits a second: at 0.9 s there is no Polaroid, at 1.1 s it exists, and by 1.7 s
        // it has fully flown in.
        Run("click OpenPanelButton", "wait 0.9");
        Assert.Null(Find("Polaroid"));
        Run("wait 0.2");
        Assert.NotNull(Find("Polaroid"));
        Run("wait 0.6");
        Assert.Equal(1, FlyIn("Polaroid"));
    }

    [Fact]
    public void ResetReloadsTheSceneWithOneAdmobAndOneDonotDestroy()
    {
        ToGameplay();
        var admob = Admob.Instance;
        var keeper = DonotDestroy.Instance;
        OpenPanel("Base");
        // The pick of base1 should be lost when the reset reloads the scene, which the base0
        // assert confirms.
        Run("click Option(Clone) 2", "click EndButton", "wait 1", "click ResetButton", "wait 1", "tap", "click StartButton", "wait 1");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal("base0", SpriteOf("Base"));
        Assert.Same(admob, Admob.Instance);
        Assert.Same(keeper, DonotDestroy.Instance);
        // A reload that created a second Admob or DonotDestroy would break Single even though
        // Instance stays the same.
        Assert.Single(Player.objects, o => o.name == "Admob");
        Assert.Single(Player.objects, o => o.name == "DonotDestroy");
    }

    [Fact]
    public void RefreshGalleryAsksTheGalleryToScanTheFile()
    {
        ToMenu();
        string file = Path.Combine(dataPath, "saved.png");
        // A real PNG is written first so the gallery refresh is given an existing file.
        File.WriteAllBytes(file, Player.CaptureScreen());
        Run("send RefreshGallery RefreshGallery " + file);
        Assert.Contains("Gallery: " + file + " is now in the gallery", Printed);
    }
}
