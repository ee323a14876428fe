// Stand-in for the Unity engine's value types and services that the scripts call: maths, time,
// input, saved settings, resources, the application, the screen, the log, images and sound.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity => new Quaternion { w = 1 };
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object other) => other is Color c && this == c;
        public override int GetHashCode() => (r, g, b, a).GetHashCode();
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Time
    {
        /// <summary>Every frame is 1/60 s of game time.</summary>
        public static float deltaTime => 1f / 60f;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal int doneFrame = int.MaxValue;

        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone => Player.frameCount >= doneFrame;
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public enum KeyCode
    {
        Escape = 27,
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyDown(KeyCode key) => Player.keysDown.Contains(key);

        public static bool GetMouseButtonDown(int button) => Player.buttonsDown.Contains(button);
    }

    /// <summary>Saved settings, kept in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, int> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Values
        {
            get
            {
                string path = FilePath;
                if (loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path)
                        ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static int GetInt(string key) => Values.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            // Each SetInt rewrites the whole file at once. Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/path.png beside the program; done the next frame.</summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { doneFrame = Player.frameCount + 1 };
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            // Only a Sprite request for an existing PNG gets an asset. Any other type leaves asset
            // null, whereas Unity loads whatever asset type is asked for.
            if (type == typeof(Sprite) && File.Exists(file))
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(file));
                var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                sprite.name = path;
                request.asset = sprite;
            }
            return request;
        }
    }

    public static class Application
    {
        /// <summary>A folder on this machine: the setting UNITY_PERSISTENT_DATA_PATH, else one under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-player");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only sets Player.HasQuit, whereas Unity ends the player.
        /// </summary>
        public static void Quit() => Player.HasQuit = true;

        /// <summary>Writes the screen as a PNG at the end of the frame, under persistentDataPath for a relative name.</summary>
        public static void CaptureScreenshot(string filename) => Player.screenshots.Add(Path.Combine(persistentDataPath, filename));
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 720×1280, whereas Unity reports the real window or display size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>Decodes a PNG and takes the image's size.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is dropped here, whereas Unity keeps it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying never goes back to false, whereas Unity clears it when a clip that does not
        /// loop finishes.
        /// </summary>
        public void Play() => isPlaying = true;
    }
}
