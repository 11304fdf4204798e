// Stand-in for the Unity engine (UnityEngine): input that the host program sets, and the orthographic camera.
// Written from the game's calls; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Space }

    // A finger: where it is and its move since the last frame (zero for a new finger).
    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        static Vector3 Mouse;
        static bool Held, PendingDown, PendingUp, Down, Up;
        static float PendingScroll, Scroll;
        static HashSet<KeyCode> PendingKeys = new HashSet<KeyCode>(), KeysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        static Vector2[] Fingers = new Vector2[0];
        static Touch[] Touches = new Touch[0];
        static bool TouchUsed;

        // Host side: what the player does before the next frame.
        public static void SetMousePosition(Vector3 screenPosition) => Mouse = screenPosition;
        public static void SetMouseButton(bool held)
        {
            if (held && !Held) PendingDown = true;
            if (!held && Held) PendingUp = true;
            Held = held;
        }
        public static void SetScroll(float value) => PendingScroll = value;
        public static void PressKey(KeyCode key) => PendingKeys.Add(key);
        public static void SetAxis(string name, float value) => Axes[name] = value;
        // The fingers down from the next frame on (none lifts them); the first also stands as the mouse, as on a phone.
        public static void SetTouches(params Vector2[] positions)
        {
            Fingers = positions;
            TouchUsed = true;
            if (positions.Length > 0) Mouse = positions[0];
        }

        internal static void BeginFrame()
        {
            Down = PendingDown; Up = PendingUp; PendingDown = PendingUp = false;
            Scroll = PendingScroll; PendingScroll = 0;
            KeysDown = PendingKeys; PendingKeys = new HashSet<KeyCode>();
            Touches = Fingers.Select((p, i) => new Touch { position = p, deltaPosition = i < Touches.Length ? p - Touches[i].position : Vector2.zero }).ToArray();
        }
        internal static void Clear()
        {
            Mouse = Vector3.zero;
            Held = PendingDown = PendingUp = Down = Up = false;
            PendingScroll = Scroll = 0;
            PendingKeys.Clear(); KeysDown.Clear(); Axes.Clear();
            Fingers = new Vector2[0]; Touches = new Touch[0]; TouchUsed = false;
        }

        public static Vector3 mousePosition => Mouse;
        /// <summary>
        /// Buttons other than 0 always give false in this stub, unlike Unity, which also reports
        /// the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && Up;
        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
        /// <summary>
        /// An axis name never set gives 0 in this stub, unlike Unity, which throws for an axis that
        /// is not set up.
        /// </summary>
        public static float GetAxis(string name) => name == "Mouse ScrollWheel" ? Scroll : Axes.TryGetValue(name, out float v) ? v : 0;
        public static bool touchSupported => TouchUsed;
        public static int touchCount => Touches.Length;
        public static Touch GetTouch(int index) => Touches[index];
    }

    // Orthographic only, no rotation; the screen is 1920x1080 pixels.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub whatever the window, unlike Unity, which gives the
        /// camera's real pixel size.
        /// </summary>
        public int pixelWidth => 1920;
        public int pixelHeight => 1080;
        float Aspect => (float)pixelWidth / pixelHeight;

        public static Camera main
        {
            get
            {
                var cams = Host.AllComponents.OfType<Camera>().Where(c => !c.Destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();
                // With no camera tagged MainCamera this stub falls back to any active camera,
                // unlike Unity, which then gives null.
                return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * orthographicSize * Aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (s.x / pixelWidth - 0.5f) * 2 * orthographicSize * Aspect, c.y + (s.y / pixelHeight - 0.5f) * 2 * orthographicSize, c.z + s.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
    }
}
