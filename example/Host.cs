// The host: it does the Unity engine's part for the game (the engine isn't here). It builds the
// scene (Scene.cs), runs frames and turns typed lines into touches. The tests drive it the same way.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Fillwords.Controllers;
using Fillwords.Controllers.Dialogs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Settings for one start of the host. Program fills them from command-line pairs, and any it
    /// leaves unset keep these defaults: English, Android, a "data" folder under the current
    /// directory, and no friends.
    /// </summary>
    public class Options
    {
        public SystemLanguage Language = SystemLanguage.English;
        public RuntimePlatform Platform = RuntimePlatform.Android;
        /// <summary>
        /// Resolved once, against the current directory at the moment the Options object is
        /// created. GameHost.Start creates the folder when it is missing.
        /// </summary>
        public string DataPath = System.IO.Path.Combine(Environment.CurrentDirectory, "data");
        /// <summary>
        /// Passed to Scene.FillFriends. At zero or below, both friend lists stay empty.
        /// </summary>
        public int Friends;
    }

    /// <summary>
    /// Holds the built scene and turns each command into input events and engine frames. Execute
    /// adds one more frame after every command it runs.
    /// </summary>
    public class GameHost
    {
        public Scene Scene { get; private set; }

        /// <summary>Loads the scene on a fresh engine, as a start of the app does, and runs a first frame.</summary>
        public static GameHost Start(Options options)
        {
            // CreateDirectory does nothing when the folder already exists, so a restart on the
            // same data path finds whatever an earlier run left there.
            System.IO.Directory.CreateDirectory(options.DataPath);
            // Order matters here: the engine is reset before anything is built, friends are filled
            // before Build, and one Step runs only after the whole scene is switched on.
            Engine.Reset(options.DataPath, options.Language, options.Platform);
            Scene.FillFriends(options.Friends);
            var host = new GameHost { Scene = Scene.Build() };
            Engine.Step();
            return host;
        }

        /// <summary>
        /// Program checks this before it reads each input line, so input stops as soon as the
        /// engine asks to quit.
        /// </summary>
        public bool Quit
        {
            get { return Engine.QuitRequested; }
        }

        /// <summary>Runs one typed line and a frame after it; answers what the line prints.</summary>
        public string Execute(string line)
        {
            // Empty words are dropped, so runs of spaces count as one separator. A blank line, or
            // one whose first word starts with '#', returns at once and steps no frame.
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return string.Empty;
            }

            // Stays empty for every command except "screen".
            var output = string.Empty;
            switch (words[0])
            {
                case "wait":
                    // The invariant culture makes "0.5" parse the same on any machine. A missing
                    // argument makes words[1] throw IndexOutOfRangeException, and Program reports
                    // it as an error line.
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "tap":
                    // The third word is optional. Tap decides whether it picks a holder by index
                    // or gives a value.
                    Tap(words[1], words.Length > 2 ? words[2] : null);
                    break;
                case "swipe":
                    Swipe(words[1]);
                    break;
                case "touch":
                    Touch(words[1]);
                    break;
                case "drag":
                    Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                    break;
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    break;
                case "screen":
                    output = Screen();
                    break;
                default:
                    // An unknown command throws before any frame is stepped.
                    throw new ArgumentException("unknown line: " + line);
            }

            // This frame comes after any frames the action stepped itself. Screen text is taken
            // before this step, so it shows the state the earlier frames left.
            Engine.Step();
            return output;
        }

        public void Wait(float seconds)
        {
            Engine.Run(seconds);
        }

        /// <summary>
        /// Presses the button, toggle or list wired to Type.Method on the topmost active object
        /// holding Type. For a handler without parameters, an int ARG picks the ARG-th such object
        /// (a cell of a list); else ARG is the value the control sends or the argument it is wired with.
        /// </summary>
        public void Tap(string handler, string arg = null)
        {
            // Splits at the last dot, so "MainMenuController.OnSelectPackClick" gives the type
            // "MainMenuController" and the method "OnSelectPackClick". A handler with no dot makes
            // Substring throw ArgumentOutOfRangeException, which Program catches as an
            // ArgumentException.
            var dot = handler.LastIndexOf('.');
            var typeName = handler.Substring(0, dot);
            var methodName = handler.Substring(dot + 1);
            // Only the short type name is compared, so namespaces play no part in the match.
            var holders = Active<MonoBehaviour>().Where(c => c.GetType().Name == typeName).ToList();
            if (holders.Count == 0)
            {
                throw new InvalidOperationException("no active " + typeName);
            }

            var method = holders[0].GetType().GetMethod(methodName);
            if (method == null)
            {
                throw new InvalidOperationException("no handler " + handler);
            }

            // Without an index, the last holder found is the target.
            var target = holders[holders.Count - 1];
            // Worked case: "tap PackItemView.OnSelectPack 2" has a handler with no parameters, so
            // holders[2] (the third one found) becomes the target. The arg is then cleared, so the
            // button search ignores arguments. An index past the end throws
            // ArgumentOutOfRangeException.
            if (method.GetParameters().Length == 0 && arg != null)
            {
                target = holders[int.Parse(arg)];
                arg = null;
            }

            // Buttons are searched first, then toggles, then scroll lists. The first control wired
            // to the target and method wins.
            foreach (var button in Active<Button>())
            {
                var index = Wired(button.onClick, target, methodName, arg);
                if (index >= 0)
                {
                    // A button that is found but not interactable is not pressed. Tap still
                    // returns normally, so tapping a disabled button does nothing and reports no
                    // error.
                    if (button.interactable)
                    {
                        button.onClick.Invoke();
                    }
                    return;
                }
            }

            foreach (var toggle in Active<Toggle>())
            {
                // Toggles and lists are matched without the argument, because here the arg is the
                // value to send, not a wired argument.
                if (Wired(toggle.onValueChanged, target, methodName, null) >= 0)
                {
                    // With no arg the toggle flips. With "true" or "false" it is set to that
                    // value, and any other text throws FormatException.
                    toggle.isOn = arg == null ? !toggle.isOn : bool.Parse(arg);
                    return;
                }
            }

            foreach (var list in Active<ScrollList>())
            {
                if (Wired(list.onValueChanged, target, methodName, null) >= 0)
                {
                    // The arg must be "x,y", as ParseVector reads it.
                    list.ScrollTo(ParseVector(arg));
                    return;
                }
            }

            throw new InvalidOperationException("nothing on screen is wired to " + handler);
        }

        /// <summary>Drags a finger across the board's letter cells in that order, then lifts it.</summary>
        public void Swipe(string letters)
        {
            // The cells are collected once. Each cell used is removed, so a repeated letter, as in
            // "ABA", needs two different A cells on the board.
            var cells = Active<BoardCharacterController>().ToList();
            var eventData = new PointerEventData(EventSystem.current);
            // The button is held down before the first cell gets OnPointerDown, and it stays down
            // for the whole path.
            Input.SetMouseButton(0, true);
            BoardCharacterController previous = null;
            foreach (var letter in letters)
            {
                // Letters match the cell's Character text without regard to case.
                var cell = cells.FirstOrDefault(c => string.Equals(c.Character, letter.ToString(), StringComparison.OrdinalIgnoreCase));
                if (cell == null)
                {
                    // A letter that has no unused cell ends the swipe early. The finger still
                    // lifts on the last cell that matched.
                    break;
                }

                cells.Remove(cell);
                Input.SetMousePosition(cell.transform.position);
                // The first cell gets a pointer down. Each later cell follows an exit from the
                // previous cell and an enter on the new one, as a sliding finger would.
                if (previous == null)
                {
                    cell.OnPointerDown(eventData);
                }
                else
                {
                    previous.OnPointerExit(eventData);
                    cell.OnPointerEnter(eventData);
                }

                previous = cell;
                // One frame per cell, so the game sees each step of the path separately.
                Engine.Step();
            }

            // The button is released before OnPointerUp. If no letter matched, previous is null
            // and no up event is sent.
            Input.SetMouseButton(0, false);
            previous?.OnPointerUp(eventData);
        }

        /// <summary>A short touch on the object holding Type.</summary>
        public void Touch(string typeName)
        {
            // Last throws InvalidOperationException when no object has that type name, and Program
            // reports it.
            var target = Active<MonoBehaviour>().Last(c => c.GetType().Name == typeName);
            EventSystem.PointerTarget = target.gameObject;
            var position = (Vector2)target.transform.position;
            // Each phase gets its own frame at the object's position. After that the touch list is
            // emptied and the pointer target cleared, so nothing carries into the next command.
            foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended })
            {
                Input.SetTouches(new UnityEngine.Touch { phase = phase, position = position });
                Engine.Step();
            }

            Input.SetTouches();
            EventSystem.PointerTarget = null;
        }

        /// <summary>Drags across the object holding Type by (dx, dy) in ten moves.</summary>
        public void Drag(string typeName, float dx, float dy)
        {
            var target = Active<MonoBehaviour>().Last(c => c.GetType().Name == typeName);
            var position = (Vector2)target.transform.position;
            // Ten equal moves. For example, dx 100 and dy 0 give ten moves of (10, 0), ending 100
            // units right of the start.
            var step = new Vector2(dx / 10f, dy / 10f);
            // The object receives only the pointer events whose handler interfaces it implements.
            // The others are skipped, not reported.
            var eventData = new PointerEventData(EventSystem.current) { position = position };
            (target as IPointerDownHandler)?.OnPointerDown(eventData);
            for (var i = 0; i < 10; i++)
            {
                position += step;
                // Every move gets new event data holding its delta. The last one, at the final
                // position, is also used for the pointer-up.
                eventData = new PointerEventData(EventSystem.current) { position = position, delta = step };
                (target as IDragHandler)?.OnDrag(eventData);
                Engine.Step();
            }

            (target as IPointerUpHandler)?.OnPointerUp(eventData);
        }

        /// <summary>The open view, the open dialogs, every visible text and every visible picture but the blank one.</summary>
        public string Screen()
        {
            var router = Scene.Router;
            // A view counts as open when it is active and its group alpha is above zero. More than
            // one name prints if several pass.
            var view = new[] { router.mainMenuView, router.selectPacksView, router.gameView }
                .Where(v => v.gameObject.activeSelf && v.alpha > 0).Select(v => v.name);
            var text = new StringBuilder();
            text.AppendLine("view: " + string.Join(", ", view));
            text.AppendLine("dialogs: " + string.Join(", ", Active<BaseDialogController>().Where(d => d.IsDialogOpen).Select(d => d.name)));
            // A label prints only when its text is not empty and Visible passes for it.
            var labels = Active<Text>().Where(l => !string.IsNullOrEmpty(l.text) && Visible(l.transform)).ToList();
            // Labels on the same path (a word row's cells, the board's letters) print in hierarchy order.
            var inOrder = labels.GroupBy(l => Path(l.transform)).ToDictionary(g => g.Key, g => new Queue<Text>(g.OrderBy(l => SiblingKey(l.transform), StringComparer.Ordinal)));
            // Labels keep their discovery order across different paths. Within one path, each slot
            // takes the next label by SiblingKey. So if two labels share a path and the
            // later-found one sits earlier in the hierarchy, the later-found one prints first.
            foreach (var label in labels.Select(l => inOrder[Path(l.transform)].Dequeue()))
            {
                // Newlines become " / ", so each label stays on one output line.
                text.AppendLine("  " + Path(label.transform) + ": " + label.text.Replace("\n", " / "));
            }

            // Images with no sprite, or with the Blank sprite, are left out. The size printed is
            // the sprite rect, not the on-screen size.
            foreach (var image in Active<Image>().Where(i => i.sprite != null && i.sprite != Scene.Blank && Visible(i.transform)))
            {
                text.AppendLine("  " + Path(image.transform) + ": picture " + image.sprite.rect.width + "x" + image.sprite.rect.height);
            }

            return text.ToString();
        }

        /// <summary>
        /// Builds the sibling indices from the root down, each padded to four digits. For example,
        /// index 2 under a parent at index 10 under the root gives "0000/0010/0002/". Ordinal
        /// string order then follows hierarchy order.
        /// </summary>
        private static string SiblingKey(Transform transform)
        {
            var key = string.Empty;
            for (var t = transform; t != null; t = t.parent)
            {
                key = t.GetSiblingIndex().ToString("D4") + "/" + key;
            }

            return key;
        }

        private static IEnumerable<T> Active<T>() where T : Component
        {
            return UnityEngine.Object.FindObjectsOfType<T>();
        }

        /// <summary>The index of the call on that handler (and with that argument, if given), or -1.</summary>
        private static int Wired(UnityEngine.Events.UnityEventBase unityEvent, object target, string methodName, string arg)
        {
            // Returns the first call whose target is that exact instance and whose method has that
            // name. When arg is given, ArgumentOf must also return the same text.
            var calls = unityEvent.Calls.ToList();
            for (var i = 0; i < calls.Count; i++)
            {
                if (calls[i].Target == target && calls[i].Method.Name == methodName && (arg == null || unityEvent.ArgumentOf(calls[i]) == arg))
                {
                    return i;
                }
            }

            return -1;
        }

        private static bool Visible(Transform transform)
        {
            // Any CanvasGroup on the object or an ancestor with alpha at or below 0.01 hides it.
            // Alphas are not multiplied, so two nested groups at 0.5 still count as visible.
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha <= 0.01f)
                {
                    return false;
                }
            }

            // Text and Image are both Graphic components, so this reads the color of the component
            // the caller found.
            var graphic = transform.GetComponent<Graphic>();
            return graphic.color.a > 0.01f;
        }

        /// <summary>
        /// The loop stops before the root, so the root's name is left out. An object at
        /// Scene/Canvas/MainMenuView/PacksButton/Title prints as
        /// "Canvas/MainMenuView/PacksButton/Title".
        /// </summary>
        private static string Path(Transform transform)
        {
            var names = new List<string>();
            for (var t = transform; t != null && t.parent != null; t = t.parent)
            {
                names.Insert(0, t.name);
            }

            return string.Join("/", names);
        }

        private static Vector2 ParseVector(string arg)
        {
            // "0,-200" gives (0, -200). Text with no comma throws IndexOutOfRangeException, and
            // Program reports it.
            var parts = arg.Split(',');
            return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }
}
