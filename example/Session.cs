using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// One run of the game: registers the scenes and prefabs, starts "Preloader" and runs frames at a
    /// fixed time step. Each command is a player's input; the result is what the screen shows.
    /// </summary>
    public class Session
    {
        public const float FrameTime = 1f / 30f;

        private static readonly Vector3 TouchStart = new Vector3(900, 300, 0);

        /// <summary>The handlers of the settings' toggles, with the toggle each belongs to.</summary>
        private static readonly Dictionary<string, string> Toggles = new Dictionary<string, string>
        {
            { "MenuGameSettingsController.OnMusicClick", "_music" }, { "MenuGameSettingsController.OnSoundClick", "_sound" },
        };

        public bool Quit => UnityHost.QuitRequested;

        public Session(string dataDir = null, int? seed = null, bool editor = false)
        {
            if (dataDir != null) UnityHost.PersistentDataPath = dataDir;
            if (seed.HasValue) UnityHost.Seed(seed.Value);
            Prefabs.Register();
            Scenes.Register();
            UnityHost.LoadScene(editor ? Scenes.Editor : Scenes.Preloader);
            Frames(3);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++) UnityHost.Step(FrameTime);
        }

        public void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / FrameTime));

        public string Execute(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (words[0])
                {
                    case "tap": Tap(words[1], words.Length > 2 ? words[2] : null); break;
                    case "aim": Aim(Num(words[1]), Num(words[2])); break;
                    case "release": Release(); break;
                    case "wait": Wait(Num(words[1])); break;
                    case "drag": Drag(int.Parse(words[1]), new Vector3(Num(words[2]), Num(words[3]), 0), new Vector3(Num(words[4]), Num(words[5]), 0)); break;
                    case "key": Key(words[1]); break;
                    case "show": break;
                    case "quit": UnityHost.QuitRequested = true; return "bye";
                    default: return "unknown command: " + words[0];
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                return "bad command: " + line + " (" + e.Message + ")";
            }
            return Screen();
        }

        private static float Num(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// A tap on a button: the active component of that type gets the call, as 2D Toolkit's UI
        /// sends it; a handler that takes a tk2dUIItem gets the active item of that name. A toggle's
        /// tap flips it before its handler runs, as 2D Toolkit's toggle does.
        /// </summary>
        public void Tap(string target, string item = null)
        {
            var dot = target.LastIndexOf('.');
            var type = FindType(target.Substring(0, dot)) ?? throw new ArgumentException("no type " + target.Substring(0, dot));
            var method = type.GetMethod(target.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new ArgumentException("no method " + target);
            var active = UnityEngine.Object.FindObjectsOfType(type);
            // The newest active one, or the one a number picks when the handler takes no item.
            var component = (method.GetParameters().Length == 0 && item != null ? active.ElementAtOrDefault(int.Parse(item)) : active.LastOrDefault())
                ?? throw new ArgumentException("nothing active of type " + type.Name);
            object[] args = new object[method.GetParameters().Length];
            if (args.Length > 0)
            {
                args[0] = UnityEngine.Object.FindObjectsOfType<tk2dUIItem>().FirstOrDefault(i => i.name == item) ?? throw new ArgumentException("no active item " + item);
            }
            if (Toggles.TryGetValue(target, out var field))
            {
                var toggle = Kit.Get<tk2dUIToggleButton>(component, field);
                toggle.IsOn = !toggle.IsOn;
            }
            try
            {
                method.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                UnityHost.Exceptions.Add(e.InnerException);
                Console.Error.WriteLine(e.InnerException);
            }
            Frames(1);
        }

        /// <summary>
        /// A touch on the attack area dragged by dx, dy pixels over a few frames, then released.
        /// </summary>
        public void Aim(float dx, float dy)
        {
            UnityHost.MousePosition = TouchStart;
            UnityHost.SetMouseButton(0, true);
            var attack = UnityEngine.Object.FindObjectOfType<ArrowsAttackController>();
            if (attack != null) attack.SendMessage("OnClickAttackArea");
            const int steps = 6;
            for (int i = 1; i <= steps; i++)
            {
                UnityHost.MousePosition = TouchStart + new Vector3(dx, dy, 0) * i / steps;
                UnityHost.Touches = new[] { new Touch { phase = TouchPhase.Moved, position = UnityHost.MousePosition } };
                Frames(1);
            }
            UnityHost.Touches = new[] { new Touch { phase = TouchPhase.Ended, position = UnityHost.MousePosition } };
            UnityHost.SetMouseButton(0, false);
            Frames(1);
        }

        /// <summary>A tap on the screen: the mouse button goes down and up.</summary>
        public void Release()
        {
            UnityHost.SetMouseButton(0, true);
            Frames(1);
            UnityHost.SetMouseButton(0, false);
            Frames(1);
        }

        /// <summary>A mouse drag with button B from one screen point to another, for the map editor.</summary>
        public void Drag(int button, Vector3 from, Vector3 to)
        {
            UnityHost.MousePosition = from;
            UnityHost.SetMouseButton(button, true);
            Frames(1);
            const int steps = 5;
            for (int i = 1; i <= steps; i++)
            {
                UnityHost.MousePosition = from + (to - from) * i / steps;
                Frames(1);
            }
            UnityHost.SetMouseButton(button, false);
            Frames(1);
        }

        private void Key(string name)
        {
            var key = (KeyCode)Enum.Parse(typeof(KeyCode), name);
            UnityHost.SetKey(key, true);
            Frames(1);
            UnityHost.SetKey(key, false);
            Frames(1);
        }

        private static Type FindType(string name)
        {
            foreach (var assembly in new[] { typeof(GameController).Assembly, typeof(tk2dUIItem).Assembly })
            {
                var type = assembly.GetTypes().FirstOrDefault(t => t.Name == name);
                if (type != null) return type;
            }
            return null;
        }

        /// <summary>
        /// What the screen shows: the active menus, the texts of active labels, the HP bars; in the map
        /// editor, its camera and the level's objects.
        /// </summary>
        public string Screen()
        {
            var text = new StringBuilder();
            text.Append("menus: ").AppendLine(string.Join(", ", Scenes.Menus.Where(m => m != null && m.activeInHierarchy).Select(m => m.name)));
            foreach (var label in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>())
            {
                if (string.IsNullOrEmpty(label.text) || label.name.Contains("hadow")) continue;
                text.Append("  ").Append(Path(label.transform)).Append(": ").AppendLine(label.text.Replace("\n", " / "));
            }
            foreach (var bar in UnityEngine.Object.FindObjectsOfType<HpController>())
            {
                var value = bar.GetComponentInChildren<tk2dUIProgressBar>().Value;
                text.Append("  ").Append(Path(bar.transform)).Append(": ").AppendLine((value * 100).ToString("0", CultureInfo.InvariantCulture) + "%");
            }
            foreach (var editor in UnityEngine.Object.FindObjectsOfType<EditorMapController>())
            {
                var camera = Kit.Get<Camera>(editor, "_mapCamera");
                text.AppendLine("  map camera: size " + camera.orthographicSize + " at " + camera.transform.position);
                foreach (Transform obj in editor.transform)
                {
                    if (obj != camera.transform) text.AppendLine("  " + obj.name + " at " + obj.position + (editor.SelectedObject == obj.gameObject ? " (selected)" : ""));
                }
            }
            return text.ToString().TrimEnd();
        }

        private static string Path(Transform transform)
        {
            var path = transform.name;
            for (var t = transform.parent; t != null && t.parent != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            return path;
        }
    }
}
