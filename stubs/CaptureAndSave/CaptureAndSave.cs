// Stand-in for the CaptureAndSave plugin: saves the current screen (the engine stand-in's blank
// capture) as a PNG in the user's Pictures folder or at a given path, and reports the result
// through CaptureAndSaveEventListener.
using System;
using System.IO;
using UnityEngine;

public class CaptureAndSaveEventListener
{
    public static event Action<string> onSuccess;
    public static event Action<string> onError;

    internal static void Saved(string path) => onSuccess?.Invoke(path);

    internal static void Failed(string message) => onError?.Invoke(message);
}

public class CaptureAndSave : MonoBehaviour
{
    /// <summary>Saves the screen as a new timestamped PNG in the user's Pictures folder.</summary>
    public void CaptureAndSaveToAlbum()
    {
        string pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        if (pictures == "") pictures = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Pictures");
        CaptureAndSaveAtPath(pictures + "/");
    }

    /// <summary>Saves the screen at this file path, or into this folder when the path ends in '/'.</summary>
    public void CaptureAndSaveAtPath(string path)
    {
        try
        {
            if (path.EndsWith("/")) path += "Screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png";
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, Player.CaptureScreen());
            CaptureAndSaveEventListener.Saved(path);
        }
        catch (Exception e)
        {
            CaptureAndSaveEventListener.Failed(e.Message);
        }
    }
}
