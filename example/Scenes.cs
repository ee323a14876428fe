using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code, with every component and its inspector values, as Unity
/// builds them from scene files.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Player.Scenes["Preloader"] = BuildPreloader;
        Player.Scenes["GameScene"] = BuildGameScene;
        // Returns null for any other component. ToString("0.##") keeps at most two decimals, so a
        // transition of 0.333 reads "FlyIn 0.33" and a transition of 1 reads "FlyIn 1".
        Player.Describe = component => component is RectTransformFlyIn flyIn ? "FlyIn " + flyIn.transition.ToString("0.##") : null;
    }

    static void BuildPreloader()
    {
        var preloaderObject = Make("Preloader");
        var preloader = preloaderObject.AddComponent<Preloader>();
        // The bar is an Image child of the preloader, and only its Transform is kept. Whatever
        // reads progressBar can then change its scale.
        preloader.progressBar = MakeImage("ProgressBar", preloaderObject.transform, Sprite("progressBar")).transform;
        // A zero x scale gives the bar no width until something sets localScale.x, while y and z
        // stay at 1.
        preloader.progressBar.localScale = new Vector3(0, 1, 1);
        preloader.progressBar.gameObject.SetActive(false);
        preloader.loadingText = Make("LoadingText", preloaderObject.transform).AddComponent<Text>();
    }

    static void BuildGameScene()
    {
        var loader = Make("GradualLoader").AddComponent<GradualLoader>();
        // Make with active false builds the object at the root and switches it off at once.
        var managers = Make("Managers", null, false);
        var uiManager = Make("UIManager", null, false);
        var canvas = Make("Canvas", null, false);
        var captureSave = Make("CaptureAndSave", null, false);
        captureSave.AddComponent<CaptureAndSave>();
        var refreshGallery = Make("RefreshGallery", null, false);
        refreshGallery.AddComponent<RefreshGalleryWrapper>();
        Make("Admob").AddComponent<Admob>();
        Make("DonotDestroy").AddComponent<DonotDestroy>();
        loader.GameManagerGO = managers;
        loader.UIManagerGO = uiManager;
        loader.CanvasGO = canvas;
        loader.CaptureSaveGO = captureSave;
        loader.RefreshGalleryGO = refreshGallery;

        var gameManager = managers.AddComponent<GameManager>();
        managers.AddComponent<DataManager>();
        var audio = managers.AddComponent<AudioManager>();
        // AddComponent is called twice here, so musicSource and sfxSource are two separate
        // AudioSources on the same object.
        audio.musicSource = managers.AddComponent<AudioSource>();
        audio.sfxSource = managers.AddComponent<AudioSource>();
        audio.musicClip = new AudioClip { name = "music" };
        audio.sfxClip = new AudioClip { name = "click" };
        audio.snapClip = new AudioClip { name = "snap" };

        var menuUI = uiManager.AddComponent<MainMenuUI>();
        var gameUI = uiManager.AddComponent<GamePlayUI>();
        var endUI = uiManager.AddComponent<EndScreenUI>();
        var ads = uiManager.AddComponent<UnityAdsExample>();
        var screenshot = uiManager.AddComponent<Screenshot>();
        var snapshot = uiManager.AddComponent<Snapshot>();
        // The ads component and the gameplay UI each hold a reference to the other, and both must
        // be set before either one uses the other.
        ads.gamePlayUI = gameUI;
        gameUI.unityAds = ads;

        // Main menu
        var menu = Make("MainMenu", canvas.transform);
        // With transition 1 the menu starts at its own place. Gameplay and the end screen pass 0,
        // so they start just past the right edge of the screen.
        AddFlyIn(menu, RectTransformFlyIn.Side.Left, 1);
        // MakeButton returns the button's GameObject. The Image on it is the one whose sprite the
        // menu swaps between the on and off sprites below.
        menuUI.musicButtonImage = MakeButton("MusicButton", menu, menuUI.ToggleMusicSprite).GetComponent<Image>();
        menuUI.soundButtonImage = MakeButton("SoundButton", menu, menuUI.ToggleSoundSprite).GetComponent<Image>();
        MakeButton("StartButton", menu, menuUI.StartButton);
        menuUI.musicOnSprite = Sprite("musicOn");
        menuUI.musicOffSprite = Sprite("musicOff");
        menuUI.soundOnSprite = Sprite("soundOn");
        menuUI.soundOffSprite = Sprite("soundOff");

        // Gameplay
        var gameplay = Make("Gameplay", canvas.transform);
        AddFlyIn(gameplay, RectTransformFlyIn.Side.Right, 0);
        gameUI.backgroundImage = MakeImage("Background", gameplay.transform);
        gameUI.backgroundImage.gameObject.AddComponent<BackgroundController>();
        var bag = Make("Bag", gameplay.transform).AddComponent<BagController>();
        gameUI.baseImage = bag.baseImg = MakeImage("Base", bag.transform);
        gameUI.strapImage = bag.strapImg = MakeImage("Strap", bag.transform);
        gameUI.coverImage = bag.coverImg = MakeImage("Cover", bag.transform);
        gameUI.pocketImage = bag.pocketImg = MakeImage("Pocket", bag.transform);
        gameUI.handleImage = bag.handleImg = MakeImage("Handle", bag.transform);
        gameUI.beltImage = bag.beltImg = MakeImage("Belt", bag.transform);
        gameUI.accImage = bag.accImg = MakeImage("Acc", bag.transform);

        // The options panel is created inactive under Gameplay, and it flies in from the bottom
        // starting at transition 0.
        var options = Make("Options", gameplay.transform, false);
        AddFlyIn(options, RectTransformFlyIn.Side.Bottom, 0);
        foreach (var part in new[] { "background", "base", "cover", "handle", "belt", "acc", "strap", "pocket" })
        {
            // "background" gives "BackgroundButton". Each button gets two listeners, added in this
            // order: DisplayOptions(part) and then OpenPanel(options). The loop variable is fresh
            // on each pass, so every lambda keeps its own part. The buttons sit under Gameplay,
            // not under the options panel they open.
            MakeButton(char.ToUpper(part[0]) + part.Substring(1) + "Button", gameplay, () => gameUI.DisplayOptions(part), () => gameUI.OpenPanel(options));
        }
        gameUI.unlockAllItemsButton = MakeButton("UnlockAllButton", gameplay, gameUI.UnlockAllItems);
        MakeButton("EndButton", gameplay, gameUI.EndButton);
        gameUI.faderObj = MakeImage("Fader", gameplay.transform).gameObject;
        gameUI.faderObj.AddComponent<Fader>();
        gameUI.optionsHolder = options;
        gameUI.optionButtonsPanel = Make("OptionButtons", options.transform);
        // Only the Button component is handed to the gameplay UI, and no click listener is added
        // here.
        gameUI.previousPageButton = MakeButton("PreviousButton", options).GetComponent<Button>();
        gameUI.nextPageButton = MakeButton("NextButton", options).GetComponent<Button>();
        MakeButton("CloseButton", options, () => gameUI.ClosePanel(options));
        // The ad prompt and the ad-failed panel both start inactive, each holding a Text message.
        gameUI.popUpPanel = Make("AdPrompt", gameplay.transform, false);
        Make("Message", gameUI.popUpPanel.transform).AddComponent<Text>().text = "Watch a video to unlock every item?";
        MakeButton("OkButton", gameUI.popUpPanel, gameUI.PopUpPanelOkButton);
        MakeButton("ClosePromptButton", gameUI.popUpPanel, gameUI.PopUpPanelCloseButton);
        gameUI.popUpPanelFailed = Make("AdFailed", gameplay.transform, false);
        Make("Message", gameUI.popUpPanelFailed.transform).AddComponent<Text>().text = "No video is available now.";
        gameUI.mainMenuHolder = menu;

        // Part lists: two pages each, entry 0 of belt, acc and pocket being "none".
        gameUI.baseNames = Names("base");
        gameUI.coverNames = Names("cover");
        gameUI.handleNames = Names("handle");
        gameUI.beltNames = Names("belt");
        gameUI.accNames = Names("acc");
        gameUI.strapNames = Names("strap");
        gameUI.pocketNames = Names("pocket");
        // Each name is turned into a 1×1 sprite with that name, so the list holds background0 to
        // background6.
        gameUI.backgroundSprites = Names("background").Select(Sprite).ToList();
        gameUI.backgroundThumbnails = Names("backgroundIcon").Select(Sprite).ToList();
        gameUI.accSprites = Names("accSprite").Select(Sprite).ToList();
        gameUI.accThumbnails = Names("accIcon").Select(Sprite).ToList();
        gameUI.loadingSprites = new[] { Sprite("loading0"), Sprite("loading1"), Sprite("loading2") };
        var F = GamePlayUI.CoverTypes.Full;
        var L = GamePlayUI.CoverTypes.Flap;
        var S = GamePlayUI.CoverTypes.Strap;
        // Covers are matched by index: cover0, cover3 and cover6 are Full, cover1 and cover4 are
        // Flap, and cover2 and cover5 are Strap.
        gameUI.coverTypes = new List<GamePlayUI.CoverTypes> { F, L, S, F, L, S, F };
        // Only handle3 is None. The others repeat Front, Top and Side.
        gameUI.handleTypes = new List<GamePlayUI.HandleTypes>
        {
            GamePlayUI.HandleTypes.Front, GamePlayUI.HandleTypes.Top, GamePlayUI.HandleTypes.Side, GamePlayUI.HandleTypes.None,
            GamePlayUI.HandleTypes.Front, GamePlayUI.HandleTypes.Top, GamePlayUI.HandleTypes.Side,
        };
        // Rows: cover Full, Flap, Strap; columns: handle Front, Top, Side, None.
        gameUI.compMatrix = new ArrayLayout();
        // These rows assume that a new ArrayLayout already has at least three rows. For example,
        // cover2 (Strap) with handle0 (Front) reads rows[2].column[0], which is false.
        gameUI.compMatrix.rows[0].column = new[] { true, true, false, true };
        gameUI.compMatrix.rows[1].column = new[] { true, false, true, true };
        gameUI.compMatrix.rows[2].column = new[] { false, true, true, false };
        // A chained assignment gives every item limit the same value, 5, and the field names are
        // used exactly as declared.
        gameUI._baselockItemLimit = gameUI._coverlockItemLimit = gameUI._beltockItemLimit = gameUI._pocketlockItemLimit = 5;
        gameUI._handlelockItemLimit = gameUI._acclockItemLimit = gameUI._backgroundItemLimit = 5;

        // Option prefab, kept under an inactive holder: Button and Image, child 0 the icon, child 1 the lock.
        var prefab = Make("Option", Make("Prefabs", null, false).transform);
        prefab.AddComponent<Image>();
        prefab.AddComponent<Button>();
        // Children are added in creation order, so Icon is child 0 and Lock is child 1. Adding
        // another child first would shift these indices.
        MakeImage("Icon", prefab.transform);
        MakeImage("Lock", prefab.transform, Sprite("lock"));
        gameUI.optionsButtonPrefab = prefab;

        // End screen
        var end = Make("EndScreen", canvas.transform);
        // The end screen flies in from the right starting at 0, like Gameplay.
        AddFlyIn(end, RectTransformFlyIn.Side.Right, 0);
        var buttons = Make("Buttons", end.transform);
        MakeButton("ResetButton", buttons, endUI.ResetScene);
        MakeButton("SnapButton", buttons, screenshot.Snap);
        MakeButton("SnapshotSnapButton", buttons, snapshot.Snap);
        var flash = MakeImage("Flash", end.transform);
        // The flash Image starts hidden.
        flash.gameObject.SetActive(false);
        var polaroidFader = MakeImage("PolaroidFader", end.transform).gameObject;
        polaroidFader.AddComponent<Fader>();
        var polaroid = Make("Polaroid", end.transform);
        AddFlyIn(polaroid, RectTransformFlyIn.Side.Bottom, 0);
        var photo = MakeImage("Photo", polaroid.transform);
        // The AspectRatioFitter is added to the polaroid itself.
        screenshot.aspectFitter = polaroid.AddComponent<AspectRatioFitter>();
        MakeButton("ShareButton", polaroid, screenshot.OnShareTextWithImage);
        MakeButton("DeleteButton", polaroid, screenshot.DeleteSnap);
        MakeButton("ClosePolaroidButton", polaroid, screenshot.ClosePolaroid);
        MakeButton("SnapshotShareButton", polaroid, snapshot.OnShareTextWithImage);
        MakeButton("SnapshotCloseButton", polaroid, snapshot.ClosePolaroid);
        // The end screen's open and close panel buttons act on the polaroid.
        MakeButton("ClosePanelButton", buttons, () => endUI.ClosePanel(polaroid));
        MakeButton("OpenPanelButton", buttons, () => endUI.OpenPanel(polaroid));
        // Screenshot and Snapshot share one set of targets through chained assignments: the same
        // polaroid, fader, discard list, photo Image and flash.
        screenshot.polaroidContainer = snapshot.polaroidContainer = polaroid;
        screenshot.faderObj = snapshot.faderObj = polaroidFader;
        // The discard list holds only the Buttons container, the parent of the reset, snap, and
        // panel open and close buttons.
        screenshot.discardList = snapshot.discardList = new[] { buttons };
        screenshot.screenshotSprite = snapshot.screenshotSprite = photo;
        screenshot.effectSprite = snapshot.effectSprite = flash;

        // These are the same three panel objects that were built above. The menu, gameplay and end
        // screen each carry a RectTransformFlyIn.
        gameManager.mainMenuPanel = menu;
        gameManager.gameplayPanel = gameplay;
        gameManager.endScreenPanel = end;
    }

    /// <summary>
    /// Always returns seven names, from prefix0 to prefix6.
    /// </summary>
    static List<string> Names(string prefix) => Enumerable.Range(0, 7).Select(i => prefix + i).ToList();

    /// <summary>
    /// A new 1×1 texture with a matching rect and a zero pivot, named after the argument. The type
    /// has to be written as UnityEngine.Sprite because, inside this class, the simple name Sprite
    /// in an expression finds this method.
    /// </summary>
    static Sprite Sprite(string name)
    {
        var sprite = UnityEngine.Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// A null parent leaves the object at the root. The active flag is applied after parenting.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static Image MakeImage(string name, Transform parent, Sprite sprite = null)
    {
        var image = Make(name, parent).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    /// <summary>
    /// The button's own sprite is named after the button. With no calls it gets no listeners, and
    /// otherwise the listeners are added in argument order.
    /// </summary>
    static GameObject MakeButton(string name, GameObject parent, params UnityAction[] calls)
    {
        var go = MakeImage(name, parent.transform, Sprite(name)).gameObject;
        var button = go.AddComponent<Button>();
        foreach (var call in calls) button.onClick.AddListener(call);
        return go;
    }

    static void AddFlyIn(GameObject go, RectTransformFlyIn.Side side, float transition)
    {
        // Only side and transition are set here, so duration keeps the component's default.
        var flyIn = go.AddComponent<RectTransformFlyIn>();
        flyIn.side = side;
        flyIn.transition = transition;
    }
}
