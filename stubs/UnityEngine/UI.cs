// Stand-in for the Unity engine: UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems and
// UnityEngine.SceneManagement, only the members the game calls. Plain data, no renderer.
// Written from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => Calls.Add(call);
        public void Invoke() { foreach (UnityAction call in Calls.ToList()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => Calls.Add(call);
        public void Invoke(T0 arg) { foreach (UnityAction<T0> call in Calls.ToList()) call(arg); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    // A copied Button gets its own, empty onClick.
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        internal override Component Copy()
        {
            var b = (Button)base.Copy();
            b.onClick = new ButtonClickedEvent();
            return b;
        }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// Setting text here is a plain field write that raises nothing. In Unity, setting
        /// InputField.text invokes onValueChanged.
        /// </summary>
        public string text = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
        internal override Component Copy()
        {
            var f = (InputField)base.Copy();
            f.onValueChanged = new UnityEvent<string>();
            f.onEndEdit = new UnityEvent<string>();
            return f;
        }
    }

    // value stays between minValue and maxValue; a copied Slider gets its own, empty onValueChanged.
    public class Slider : Selectable
    {
        float Value;
        public float minValue, maxValue = 1;
        /// <summary>
        /// The setter only clamps and never invokes onValueChanged. In Unity, changing Slider.value
        /// raises that event.
        /// </summary>
        public float value { get => Value; set => Value = Mathf.Clamp(value, minValue, maxValue); }
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        internal override Component Copy()
        {
            var s = (Slider)base.Copy();
            s.onValueChanged = new UnityEvent<float>();
            return s;
        }
    }

    // Preferred sizes from a Text's characters and font size; never zero.
    public static class LayoutUtility
    {
        static Text TextOf(RectTransform rt) => rt.GetComponent<Text>();
        public static float GetPreferredWidth(RectTransform rt)
        {
            Text t = TextOf(rt);
            if (t == null) return Math.Max(1, rt.sizeDelta.x);
            int longest = t.text.Split('\n').Max(l => l.Length);
            // Width is an estimate: the longest line's length times fontSize times 0.6. For
            // example, "abc" at size 14 gives 3 × 14 × 0.6 = 25.2. Unity measures the font's real
            // glyphs.
            return Math.Max(1, longest) * t.fontSize * 0.6f;
        }
        public static float GetPreferredHeight(RectTransform rt)
        {
            Text t = TextOf(rt);
            if (t == null) return Math.Max(1, rt.sizeDelta.y);
            return t.text.Split('\n').Length * t.fontSize * 1.2f;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        static EventSystem Current;
        public static EventSystem current => Current ?? (Current = new EventSystem());

        // The raycast-target graphics, active and enabled, whose rectangle (centred on their screen position) holds the pointer.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (UI.Graphic g in Host.AllComponents.OfType<UI.Graphic>().ToList())
            {
                if (g.Destroyed || !g.enabled || !g.raycastTarget || !g.gameObject.activeInHierarchy || !(g.transform is RectTransform rt)) continue;
                Vector3 c = rt.position, s = rt.lossyScale;
                Vector2 half = new Vector2(Math.Abs(rt.sizeDelta.x * s.x), Math.Abs(rt.sizeDelta.y * s.y)) / 2;
                Vector2 p = eventData.position;
                if (Math.Abs(p.x - c.x) <= half.x && Math.Abs(p.y - c.y) <= half.y)
                    raycastResults.Add(new RaycastResult());
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public int buildIndex;
    }

    public class AsyncOperation { }

    // The host registers a builder for each build index; a load takes effect at the end of the frame.
    public static class SceneManager
    {
        static readonly Dictionary<int, Action> Builders = new Dictionary<int, Action>();
        static int Active = -1;
        static int? Pending;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void Register(int buildIndex, Action builder) => Builders[buildIndex] = builder;
        public static void LoadScene(int buildIndex) => Pending = buildIndex;
        public static AsyncOperation LoadSceneAsync(int buildIndex)
        {
            Pending = buildIndex;
            return new AsyncOperation();
        }
        public static Scene GetActiveScene() => new Scene { buildIndex = Active };

        internal static void Clear()
        {
            sceneLoaded = null;
            Pending = null;
            Active = -1;
        }

        internal static void LoadPending()
        {
            if (Pending == null) return;
            int index = Pending.Value;
            Pending = null;
            foreach (GameObject root in Host.Roots) if (!root.Persistent) Host.DestroyNow(root);
            Active = index;
            Host.Building = true;
            try { Builders[index](); }
            finally { Host.EndBuild(); }
            try { sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single); }
            catch (Exception e) { Host.Report(e); }
        }
    }
}
