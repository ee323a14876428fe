/*
 * Checks the rules that play depends on and the paths taken when input is odd or something fails.
 * It covers paging limits, which covers and handles fit together, hiding a layer with entry zero,
 * lock limits, rewarded videos that do not finish, interstitial fallback, missing sprites, stored
 * settings and unknown part ids. Tests change GamePlayUI's lists through the ToGameplay hook
 * before its Start reads them. They then read the bag back layer by layer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GoogleMobileAds.Common;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and error paths that play rests on.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// The seven bag layers, in the order Bag reports them.
    /// </summary>
    static readonly string[] BagParts = { "Base", "Strap", "Cover", "Pocket", "Handle", "Belt", "Acc" };

    /// <summary>
    /// Each layer reads as its sprite name, plus " hidden" when its Image is disabled, so a
    /// comparison also catches a change in visibility.
    /// </summary>
    static string[] Bag() => BagParts.Select(p => SpriteOf(p) + (Image(p).enabled ? "" : " hidden")).ToArray();

    [Theory]
    [InlineData(12, new[] { 6, 6 })]
    [InlineData(13, new[] { 6, 6, 1 })]
    [InlineData(0, new[] { 0 })]
    public void PagingStopsAtTheListEnd(int count, int[] pages)
    {
        // Each case fills the strap list with count copies. For example, 13 gives pages of 6, 6
        // and 1, while 0 gives a single empty page.
        ToGameplay(ui => ui.strapNames = Enumerable.Repeat("strap1", count).ToList());
        OpenPanel("Strap");
        var seen = new List<int> { Options().Length };
        Assert.False(Find("PreviousButton").GetComponent<Button>().interactable);
        while (Find("NextButton").GetComponent<Button>().interactable)
        {
            Run("click NextButton");
            seen.Add(Options().Length);
        }
        Assert.Equal(pages, seen);
        // Previous is still enabled on the last page only when there was more than one page, that
        // is, when count is over 6.
        Assert.Equal(count > 6, Find("PreviousButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void CompatibilityMatrixRefusesCoversAndHandlesThatDoNotFit()
    {
        ToGameplay();
        OpenPanel("Cover");
        // Handle Front: the Strap covers (2 and 5) do not fit.
        Assert.Equal(new[] { true, true, false, true, true, false }, Interactable());
        Assert.Equal(new Color(0, 0, 0, 0.25f), Options()[2].FindChild("Icon").GetComponent<Image>().color);
        // The third option is one that does not fit. Clicking it is refused with a printed notice,
        // and the cover stays cover0.
        Run("click Option(Clone) 3");
        Assert.Contains("Button Option(Clone) is not interactable", Printed);
        Assert.Equal("cover0", SpriteOf("Cover"));
        // Picking cover1 changes which handles fit.
        Run("click Option(Clone) 2", "wait 1");
        OpenPanel("Handle");
        // Cover Flap: the Top handles (1 and 5) do not fit.
        Assert.Equal(new[] { true, false, true, true, true, false }, Interactable());
    }

    [Fact]
    public void SideHandleRefusesBeltsAndTheNoneHandleHidesTheHandle()
    {
        ToGameplay();
        OpenPanel("Cover");
        // The cover is changed as in the test above before the handle panel is opened.
        Run("click Option(Clone) 2", "wait 1");
        OpenPanel("Handle");
        // The fourth option picks handle2, which leaves every belt disabled.
        Run("click Option(Clone) 3", "wait 1");
        Assert.Equal("handle2", SpriteOf("Handle"));
        Assert.True(Image("Handle").enabled);
        OpenPanel("Belt");
        Assert.DoesNotContain(true, Interactable());
        Run("click CloseButton", "wait 1");
        OpenPanel("Handle");
        // The fifth option hides the Handle layer, and after that every belt is enabled again.
        Run("click Option(Clone) 4", "wait 1");
        Assert.False(Image("Handle").enabled);
        OpenPanel("Belt");
        Assert.DoesNotContain(false, Interactable());
    }

    [Theory]
    [InlineData("Belt")]
    [InlineData("Acc")]
    [InlineData("Pocket")]
    public void EntryZeroHidesTheLayerAndAnyOtherShowsIt(string part)
    {
        ToGameplay();
        OpenPanel(part);
        // The fourth option picks entry 2 and shows the layer; the second option picks entry 0 and
        // hides it again.
        Run("click Option(Clone) 3", "wait 1");
        Assert.True(Image(part).enabled);
        Assert.EndsWith("2", SpriteOf(part));
        OpenPanel(part);
        Run("click Option(Clone) 1", "wait 1");
        Assert.False(Image(part).enabled);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(7)]
    public void LockLimitOfZeroLocksAllAndOfTheListSizeLocksNone(int limit)
    {
        // A limit of 0 locks every pocket option, and a limit of 7 locks none of them.
        ToGameplay(ui => ui._pocketlockItemLimit = limit);
        OpenPanel("Pocket");
        Assert.All(Locks(), locked => Assert.Equal(limit == 0, locked));
        Run("click Option(Clone) 2", "wait 1");
        // When locked, the pick opens the prompt and the Pocket layer stays hidden; otherwise the
        // pick shows it.
        Assert.Equal(limit == 0, Find("AdPrompt") != null);
        Assert.Equal(limit == 0, !Image("Pocket").enabled);
    }

    [Theory]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void RewardedVideoNotFinishedUnlocksNothing(ShowResult result)
    {
        Advertisement.MakeReady("rewardedVideo", result);
        ToGameplay();
        OpenPanel("Base");
        Run("click Option(Clone) 6", "click OkButton", "wait 1");
        // The ad is shown, but any result other than Finished leaves the lock, the flag and the
        // unlock button as they were.
        Assert.Contains("placement rewardedVideo shown: " + result, Printed);
        Assert.False(DonotDestroy._isAddShown);
        Assert.True(Locks()[5]);
        Assert.NotNull(Find("UnlockAllButton"));
    }

    [Fact]
    public void InterstitialFallsBackToTheVideoThenToANewRequest()
    {
        AdsClient.LoadsFail = true;
        ToGameplay();
        var failed = Admob.Instance.interstitial;
        Assert.False(failed.IsLoaded());
        // With loads failing and no video ready, showing the ad sends a new request. Together with
        // the first load, that gives the two no-fill messages.
        Admob.Instance.ShowInterstitialAd();
        Assert.NotSame(failed, Admob.Instance.interstitial);
        Assert.Equal(2, Regex.Matches(Printed, "InterstitialAdLoadFailed event received.No fill").Count);
        Assert.DoesNotContain("placement video", Printed);
        Advertisement.MakeReady("video", ShowResult.Finished);
        // Once the video placement is ready, End shows the video instead of an interstitial and
        // still reaches the end screen.
        Run("click EndButton", "wait 1");
        Assert.Contains("placement video shown", Printed);
        Assert.DoesNotContain("Interstitial ad", Printed);
        Assert.Equal(1, FlyIn("EndScreen"));
    }

    [Fact]
    public void MissingResourceClearsTheIconAndKeepsTheBagSprite()
    {
        // The entry is renamed before Start reads the list, so its icon and its bag sprite have
        // nothing to load.
        ToGameplay(ui => ui.baseNames[1] = "missing");
        OpenPanel("Base");
        Assert.Null(Icons()[1]);
        Run("click Option(Clone) 2", "wait 1");
        Assert.Equal("base0", SpriteOf("Base"));
    }

    [Fact]
    public void SavedValueOtherThanOneReadsAsOff()
    {
        // The values are stored before GameScene loads. Music holds 2 and so reads as off, while
        // sound holds 1 and reads as on.
        PlayerPrefs.SetInt("MusicState", 2);
        PlayerPrefs.SetInt("SoundState", 1);
        ToMenu();
        Assert.Equal("musicOff", SpriteOf("MusicButton"));
        Assert.Equal("soundOn", SpriteOf("SoundButton"));
        Assert.True(AudioManager.reference.musicSource.mute);
        Assert.False(AudioManager.reference.sfxSource.mute);
    }

    [Fact]
    public void UnknownPartIdChangesNothing()
    {
        ToGameplay();
        var before = Bag();
        // The unknown id is fed through the string, the sprite and the state calls, and a short
        // wait lets any change take effect before the bag is compared.
        DataManager.reference.FeedData("base3", "lid");
        DataManager.reference.FeedData(Image("Base").sprite, "lid");
        DataManager.reference.FeedState("lid", true);
        Run("wait 0.1");
        Assert.Equal(before, Bag());
    }
}
