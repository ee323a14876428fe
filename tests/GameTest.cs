/*
 * Sets up and tears down each test, and offers shortcuts that drive Player through the scenes and
 * read the UI back. The constructor points the persistent data path and HOME at a fresh temporary
 * folder, clears Player and the DonotDestroy flags, lets ad loads succeed, registers the scenes
 * and captures Console output, which Printed returns. Dispose resets Player again, restores the
 * console and deletes the folder. ToMenu, ToGameplay and ToEndScreen build on each other, and each
 * starts by loading GameScene afresh.
 */
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the scenes with the example's builders and plays them with the player's commands, each
/// test with its own data folder and Pictures folder and with the game's static state reset.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Environment.SetEnvironmentVariable("HOME", dataPath);
        Player.Reset();
        DonotDestroy._isAddShown = DonotDestroy._isUnlockAllItemsClicked = false;
        AdsClient.LoadsFail = false;
        Scenes.Register();
        // The console is redirected last, so output from the setup calls above stays out of
        // Printed.
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Player.Reset();
        Console.SetOut(console);
        // The recursive delete also removes the saved screenshots and the Pictures folder that
        // HOME points into.
        Directory.Delete(dataPath, true);
    }

    protected string Printed => output.ToString();

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands) Player.Execute(command);
    }

    /// <summary>GameScene after the first tap; change runs before GamePlayUI's Start reads its lists.</summary>
    protected static void ToMenu(Action<GamePlayUI> change = null)
    {
        Player.Load("GameScene");
        Player.Frame();
        change?.Invoke(UnityEngine.Object.FindObjectOfType<GamePlayUI>());
        Run("wait 0.1", "tap");
    }

    protected static void ToGameplay(Action<GamePlayUI> change = null)
    {
        ToMenu(change);
        Run("click StartButton", "wait 1");
    }

    protected static void ToEndScreen()
    {
        ToGameplay();
        Run("click EndButton", "wait 1");
    }

    protected static void OpenPanel(string part) => Run("click " + part + "Button", "wait 1");

    protected static GameObject Find(string name) => GameObject.Find(name);

    protected static Image Image(string name) => Find(name).GetComponent<Image>();

    protected static string SpriteOf(string name) => Image(name).sprite?.name;

    protected static Transform[] Options() => Find("OptionButtons").transform.Cast<Transform>().ToArray();

    /// <summary>
    /// An icon with no sprite reads as null, so a missing resource can be asserted instead of
    /// throwing.
    /// </summary>
    protected static string[] Icons() => Options().Select(o => o.FindChild("Icon").GetComponent<Image>().sprite?.name).ToArray();

    /// <summary>
    /// Child index 1 of each option is read as its lock, where true means the lock is showing.
    /// </summary>
    protected static bool[] Locks() => Options().Select(o => o.GetChild(1).gameObject.activeSelf).ToArray();

    protected static bool[] Interactable() => Options().Select(o => o.GetComponent<Button>().interactable).ToArray();

    protected static float FlyIn(string name) => Find(name).GetComponent<RectTransformFlyIn>().transition;
}
