// Stand-in for Unity's UI components (UnityEngine.UI) and the events their buttons raise
// (UnityEngine.Events): state only, since nothing is drawn here.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray()) listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class AspectRatioFitter : Behaviour { }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        // A clone has its own empty onClick.
        internal override Component CloneFor(GameObject owner)
        {
            var copy = (Button)base.CloneFor(owner);
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }
    }
}
