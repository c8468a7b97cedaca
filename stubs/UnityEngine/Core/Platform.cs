// Stand-in for the Unity engine (UnityEngine): Input (set by the host: SetMouseButton, SetMousePosition,
// PressKey, SetTouches), Application, Screen, SleepTimeout and Debug. Debug lines go to standard
// error as `log: <message>` and are raised on Debug.Logged.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly bool[] _buttons = new bool[3];
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static readonly List<Touch> _touches = new List<Touch>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button)
        {
            return _buttons[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }

        public static int touchCount
        {
            get { return multiTouchEnabled ? _touches.Count : Math.Min(_touches.Count, 1); }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        /// <summary>Host hook: the button stays as set.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            _buttons[button] = down;
        }

        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        /// <summary>Host hook: GetKeyDown(key) is true during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            _keysDown.Add(key);
        }

        /// <summary>Host hook: the current touches. After each frame Began/Moved touches turn Stationary
        /// and Ended/Canceled ones are gone, as a resting finger would be.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches.Clear();
            _touches.AddRange(touches);
        }

        internal static void EndFrame()
        {
            _keysDown.Clear();
            _touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (var i = 0; i < _touches.Count; i++)
            {
                _touches[i] = new Touch { fingerId = _touches[i].fingerId, position = _touches[i].position, phase = TouchPhase.Stationary };
            }
        }

        internal static void Clear()
        {
            Array.Clear(_buttons, 0, 3);
            EndFrame();
            _touches.Clear();
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }

    public enum RuntimePlatform
    {
        IPhonePlayer,
        Android,
    }

    public enum SystemLanguage
    {
        English,
        French,
        German,
        Italian,
        Portuguese,
        Russian,
        Spanish,
        Ukrainian,
        Unknown,
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(AppContext.BaseDirectory, "data");
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
        public static string version { get { return "1.0"; } }
        public static string identifier { get { return "com.belreza.fillwords"; } }
        /// <summary>
        /// Stored only; nothing in this stub limits the frame rate, unlike Unity, which paces the
        /// player by it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            // Unlike Unity, which closes the player, this only logs the call and sets a flag on
            // the host.
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL; Unity opens it in the device's browser or handler.
            Debug.Log("Application.OpenURL " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, where Unity reports the real screen size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Debug
    {
        /// <summary>Host/test hook: raised with each logged message (without the `log: ` prefix).</summary>
        public static event Action<string> Logged;

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            // Written like Log; Unity logs it as an error, not as a plain message.
            Log(message);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.ToString());
        }

        private static void Write(string message)
        {
            Console.Error.WriteLine("log: " + message);
            Logged?.Invoke(message);
        }
    }
}
