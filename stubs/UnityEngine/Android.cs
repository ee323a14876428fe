// Stand-in for the Android device behind Unity's JNI bridge: only the Java classes the scripts name.
// The activity prints the intents it is asked to start, and the gallery plugin prints what it scans.
// Any other class or member throws, as a missing Java class does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        const string Intent = "android.content.Intent", File = "java.io.File", Uri = "android.net.Uri", Activity = "android.app.Activity";
        static readonly string[] knownClasses = { Intent, File, Uri, "com.unity3d.player.UnityPlayer", "com.example.refresgallery.RefreshFromUnity" };

        internal readonly string className;
        string action, type, path;
        readonly List<(string key, object value)> extras = new List<(string, object)>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            // Only java.io.File and Intent can be constructed here, and any other class throws.
            // Unity would create any Java class that exists on the device.
            if (className == File) path = (string)args[0];
            else if (className != Intent) throw Missing(className);
        }

        internal AndroidJavaObject(string className, bool isClass)
        {
            if (isClass && !knownClasses.Contains(className)) throw Missing(className);
            this.className = className;
        }

        internal static Exception Missing(string name) => new Exception("java.lang.ClassNotFoundException: " + name);

        public void Call(string methodName, params object[] args) => Invoke(methodName, args);

        public T Call<T>(string methodName, params object[] args) => (T)Invoke(methodName, args);

        object Invoke(string methodName, object[] args)
        {
            switch (className + "." + methodName)
            {
                case Intent + ".setAction":
                    action = (string)args[0];
                    return this;
                case Intent + ".setType":
                    type = (string)args[0];
                    return this;
                case Intent + ".putExtra":
                    extras.Add(((string)args[0], args[1]));
                    return this;
                case File + ".exists":
                    // Checks the path on this machine's own file system.
                    return System.IO.File.Exists(path);
                case Activity + ".startActivity":
                    // Only logs the intent. On a device, startActivity would launch the chooser or
                    // the target activity.
                    Debug.Log("startActivity: " + args[0]);
                    return null;
            }
            throw new Exception("java.lang.NoSuchMethodError: " + className + "." + methodName);
        }

        /// <summary>Static members of the named Java classes.</summary>
        internal static object InvokeStatic(string className, string member, object[] args)
        {
            switch (className + "." + member)
            {
                case Intent + ".ACTION_SEND": return "android.intent.action.SEND";
                case Intent + ".EXTRA_SUBJECT": return "android.intent.extra.SUBJECT";
                case Intent + ".EXTRA_TITLE": return "android.intent.extra.TITLE";
                case Intent + ".EXTRA_TEXT": return "android.intent.extra.TEXT";
                case Intent + ".EXTRA_STREAM": return "android.intent.extra.STREAM";
                case Intent + ".createChooser":
                    var chooser = new AndroidJavaObject(Intent) { action = "android.intent.action.CHOOSER" };
                    chooser.extras.Add(("android.intent.extra.INTENT", args[0]));
                    chooser.extras.Add(("android.intent.extra.TITLE", args[1]));
                    return chooser;
                case Uri + ".fromFile":
                    return new AndroidJavaObject(Uri, false) { path = ((AndroidJavaObject)args[0]).path };
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return new AndroidJavaObject(Activity, false);
                case "com.example.refresgallery.RefreshFromUnity.RefreshGallery":
                    string file = (string)args[1];
                    // Only logs whether the file exists, with args[1] taken as the path. Nothing
                    // is added to any gallery.
                    Debug.Log(System.IO.File.Exists(file) ? "Gallery: " + file + " is now in the gallery" : "Gallery: " + file + " does not exist");
                    return null;
            }
            throw new Exception("java.lang.NoSuchFieldError: " + className + "." + member);
        }

        public override string ToString()
        {
            if (className == Uri) return "file://" + path;
            if (className != Intent) return className;
            return "Intent { act=" + action + (type == null ? "" : " typ=" + type)
                + (extras.Count == 0 ? "" : " extras={" + string.Join(", ", extras.Select(e => e.key + "=" + e.value)) + "}") + " }";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }

        public T GetStatic<T>(string fieldName) => (T)InvokeStatic(className, fieldName, null);

        public void CallStatic(string methodName, params object[] args) => InvokeStatic(className, methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => (T)InvokeStatic(className, methodName, args);
    }
}
