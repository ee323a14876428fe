// Stand-in for the Unity player: the frame loop (messages, coroutines, deferred destroys, scene
// switches), scenes built by name, and the typed commands that play the part of touch and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>Builders of the scenes, by scene name; Unity reads scene files instead.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

        /// <summary>What show prints for a behaviour of the game's own, where it has something to show.</summary>
        public static Func<Component, string> Describe = component => null;

        public static bool HasQuit { get; internal set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        internal static readonly List<string> screenshots = new List<string>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<int> buttonsDown = new HashSet<int>();
        internal static bool loading;
        internal static int frameCount;
        internal static string activeScene = "", nextScene;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static byte[] blankScreen;

        /// <summary>
        /// Game time advances exactly 1/60 s per frame, whatever real time passes; Unity's time
        /// follows the real duration of each frame.
        /// </summary>
        internal static double time => frameCount / 60.0;

        /// <summary>Builds the named scene at once, as the player does with its first scene.</summary>
        public static void Load(string sceneName)
        {
            foreach (var root in objects.Where(o => o.transform.parent == null && !o.persistent).ToArray()) DestroyNow(root);
            int first = objects.Count;
            activeScene = sceneName;
            loading = true;
            try { Scenes[sceneName](); }
            finally { loading = false; }
            foreach (var root in objects.Skip(first).Where(o => o.transform.parent == null).ToArray())
            {
                if (root.activeInHierarchy) Wake(root);
            }
        }

        /// <summary>Reads commands, one a line, until the input ends or the game quits.</summary>
        public static void Run(TextReader input)
        {
            string line;
            while (!HasQuit && (line = input.ReadLine()) != null) Execute(line);
        }

        public static void Execute(string command)
        {
            var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            string arg = words.Length > 1 ? words[1] : null;
            switch (words[0])
            {
                case "tap":
                    buttonsDown.Add(0);
                    break;
                case "key":
                    if (Enum.TryParse(arg, out KeyCode key)) keysDown.Add(key);
                    else Console.WriteLine("No key named " + arg);
                    break;
                case "click":
                    Click(arg, words.Length > 2 ? int.Parse(words[2]) : 1);
                    break;
                case "send":
                    var target = GameObject.Find(arg ?? "");
                    if (target == null) Console.WriteLine("No active object named " + arg);
                    else if (words.Length > 2) target.SendMessage(words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                    break;
                case "wait":
                    int frames = (int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) * 60);
                    for (int i = 0; i < frames && !HasQuit; i++) Frame();
                    return;
                case "show":
                    Console.Write(Show());
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    return;
            }
            Frame();
        }

        static void Click(string buttonName, int index)
        {
            var button = Hierarchy().Select(o => o.go).Where(o => o.name == buttonName)
                .Select(o => o.GetComponent<Button>()).Where(b => b != null).Skip(index - 1).FirstOrDefault();
            if (button == null) Console.WriteLine("No active button named " + buttonName);
            else if (!button.interactable) Console.WriteLine("Button " + buttonName + " is not interactable");
            else
            {
                try { button.onClick.Invoke(); }
                catch (Exception e) { LogException(e); }
            }
        }

        /// <summary>The active objects, parents first, with their depth.</summary>
        static IEnumerable<(GameObject go, int depth)> Hierarchy()
        {
            var stack = new Stack<(GameObject, int)>(objects.Where(o => o.transform.parent == null && o.activeInHierarchy).Reverse().Select(o => (o, 0)));
            while (stack.Count > 0)
            {
                var (go, depth) = stack.Pop();
                yield return (go, depth);
                foreach (var child in go.transform.children.Where(c => c.gameObject.activeSelf).Reverse()) stack.Push((child.gameObject, depth + 1));
            }
        }

        public static string Show()
        {
            var text = new StringBuilder();
            foreach (var (go, depth) in Hierarchy())
            {
                text.Append(' ', depth * 2).Append(go.name);
                foreach (var component in go.components)
                {
                    string shown = component switch
                    {
                        Image image => "Image " + SpriteName(image.sprite) + (image.enabled ? "" : " disabled") + (image.color == Color.white ? "" : " color " + image.color),
                        Text label => "Text \"" + label.text + "\"",
                        Button button => button.interactable ? "Button" : "Button not interactable",
                        AudioSource source => "AudioSource " + SpriteName(source.clip) + (source.mute ? " muted" : "") + (source.isPlaying ? " playing" : ""),
                        Transform transform => (transform.localPosition == Vector3.zero ? "" : "position " + transform.localPosition)
                            + (transform.localScale == Vector3.one ? "" : " scale " + transform.localScale),
                        _ => Describe(component),
                    };
                    if (!string.IsNullOrWhiteSpace(shown)) text.Append(" [").Append(shown.Trim()).Append(']');
                }
                text.AppendLine();
            }
            return text.ToString();
        }

        static string SpriteName(Object asset)
        {
            if (asset is null) return "none";
            if (asset is Sprite sprite && sprite.name == "") return "(" + sprite.rect.width + "x" + sprite.rect.height + ")";
            return asset.name;
        }

        /// <summary>One frame of 1/60 s of game time.</summary>
        public static void Frame()
        {
            frameCount++;
            foreach (var load in sceneLoads.ToArray())
            {
                if (load.progress < 0.9f) load.progress = Math.Min(0.9f, load.progress + 0.1f);
                else if (load.allowSceneActivation)
                {
                    load.progress = 1;
                    load.doneFrame = frameCount;
                    nextScene = load.sceneName;
                    sceneLoads.Remove(load);
                }
            }
            // Behaviours woken during this phase get their Start in the next frame.
            foreach (var behaviour in Behaviours().Where(b => b.live && !b.started).ToArray())
            {
                if (behaviour.live)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // Only Start and Update are sent each frame here; Unity also sends FixedUpdate and
            // LateUpdate, which no behaviour receives in this stub.
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.live && behaviour.started) Send(behaviour, "Update");
            }
            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && Ready(coroutine)) Step(coroutine);
            }
            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.done && coroutine.wait is WaitForEndOfFrame) Step(coroutine);
            }
            foreach (var path in screenshots) File.WriteAllBytes(path, CaptureScreen());
            screenshots.Clear();
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            if (nextScene != null)
            {
                string sceneName = nextScene;
                nextScene = null;
                Load(sceneName);
            }
            keysDown.Clear();
            buttonsDown.Clear();
        }

        static MonoBehaviour[] Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();

        /// <summary>
        /// A yielded Coroutine matches none of the typed cases and so resumes on the next frame,
        /// whereas Unity waits until the yielded coroutine has finished.
        /// </summary>
        static bool Ready(Coroutine coroutine) => coroutine.wait switch
        {
            WaitForSeconds _ => time >= coroutine.resumeAt - 1e-6,
            WaitForEndOfFrame _ => false,
            AsyncOperation operation => operation.isDone,
            _ => coroutine.frame < frameCount,
        };

        /// <summary>Runs a coroutine up to its next yield.</summary>
        internal static void Step(Coroutine coroutine)
        {
            bool more;
            try { more = coroutine.routine.MoveNext(); }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more) Stop(coroutine);
            if (coroutine.done) return;
            coroutine.wait = coroutine.routine.Current;
            coroutine.frame = frameCount;
            if (coroutine.wait is WaitForSeconds wait) coroutine.resumeAt = time + wait.seconds;
        }

        internal static void Stop(Coroutine coroutine)
        {
            coroutine.done = true;
            coroutines.Remove(coroutine);
        }

        /// <summary>Awake and OnEnable for an object that has become active, then its active children.</summary>
        internal static void Wake(GameObject go)
        {
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
                Refresh(behaviour);
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.activeInHierarchy) Wake(child.gameObject);
            }
        }

        /// <summary>OnEnable or OnDisable where a behaviour's enabled state has changed.</summary>
        internal static void Refresh(MonoBehaviour behaviour)
        {
            bool on = behaviour.enabled && behaviour.gameObject.activeInHierarchy;
            if (on == behaviour.live) return;
            behaviour.live = on;
            Send(behaviour, on ? "OnEnable" : "OnDisable");
        }

        /// <summary>OnDisable for an object that has become inactive and its children; their coroutines stop.</summary>
        static void Sleep(GameObject go)
        {
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray())
            {
                foreach (var coroutine in coroutines.Where(c => c.owner == behaviour).ToArray()) Stop(coroutine);
                if (behaviour.live)
                {
                    behaviour.live = false;
                    Send(behaviour, "OnDisable");
                }
            }
            foreach (Transform child in go.transform) Sleep(child.gameObject);
        }

        internal static void Changed(GameObject go, bool wasActive)
        {
            if (loading || go.activeInHierarchy == wasActive) return;
            if (wasActive) Sleep(go);
            else Wake(go);
        }

        /// <summary>
        /// OnDestroy is never sent in this stub, neither for a destroyed object nor for one cleared
        /// by a scene load, while Unity sends it to each destroyed behaviour that has been awoken.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                Sleep(go);
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                go.transform.parentTransform?.children.Remove(go.transform);
                objects.Remove(go);
                foreach (var component in go.components) component.destroyed = true;
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour && behaviour.live) Send(behaviour, "OnDisable");
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        static void Send(MonoBehaviour behaviour, string message)
        {
            if (!messages.TryGetValue((behaviour.GetType(), message), out var method))
            {
                for (var type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(behaviour.GetType(), message)] = method;
            }
            // The method's return value is dropped, so a Start declared as returning IEnumerator
            // never runs its body here, while Unity runs such a Start as a coroutine.
            if (method != null) Invoke(method, behaviour, null);
        }

        internal static void Invoke(MethodInfo method, object target, object[] args)
        {
            try { method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { LogException(e); }
        }

        /// <summary>An exception in a script is logged, as Unity does, and the frame goes on.</summary>
        internal static void LogException(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);

        /// <summary>The screen as a PNG: blank, since nothing is rendered here.</summary>
        public static byte[] CaptureScreen()
        {
            if (blankScreen == null)
            {
                var stream = new MemoryStream();
                new StbImageWriteSharp.ImageWriter().WritePng(new byte[Screen.width * Screen.height * 3], Screen.width, Screen.height, StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
                blankScreen = stream.ToArray();
            }
            return blankScreen;
        }

        /// <summary>Destroys every object and forgets the frame's state, so that a test starts anew.</summary>
        internal static void Reset()
        {
            foreach (var root in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(root);
            destroyQueue.Clear();
            coroutines.Clear();
            sceneLoads.Clear();
            screenshots.Clear();
            keysDown.Clear();
            buttonsDown.Clear();
            nextScene = null;
            HasQuit = false;
            Advertisements.Advertisement.Reset();
        }
    }
}
