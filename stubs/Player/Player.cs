// The start: does the engine player's part. It sets the game's server address, creates the game manager object as
// the first scene would, loads scenes from the scene table (Scenes/*.json) and runs frames, taking typed commands
// between frames. `show` is the renderer's stand-in: it prints what the loaded scenes show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace StandIn
{
    public class Player : IDisposable
    {
        public GameServer Server { get; private set; }
        public readonly List<string> Log = new List<string>();
        public bool Stopped { get; private set; }

        /// <summary>Starts the player with the options of the command line.</summary>
        public Player(string[] args)
        {
            var options = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2) options[args[i].TrimStart('-')] = args[i + 1];
            Engine.Reset();
            FreshStatics();
            Debug.Logged += Log.Add;
            PlayerPrefs.DataFolder = options.TryGetValue("data", out var data) ? data : Path.Combine(Path.GetTempPath(), "game-player-data");
            LocationService.DeviceLocation = null;
            if (options.TryGetValue("location", out var loc))
            {
                var ll = loc.Split(',');
                LocationService.DeviceLocation = new Vector2(float.Parse(ll[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(ll[1], System.Globalization.CultureInfo.InvariantCulture));
            }
            string url;
            if (!options.TryGetValue("server", out url))
            {
                var dir = options.TryGetValue("serve", out var serve) ? serve : Path.Combine(AppContext.BaseDirectory, "GameServerData");
                Server = GameServer.Start(dir);
                url = Server.Url;
            }
            Settings(url, options);
            LoadSceneTable();
            Engine.Create(new SceneObject { Path = "GreedCityManager", Components = new[] { "ED_GreedCityManager" } });
            // The screen parameters an earlier screen would have handed on: --params Key=Value,Key=Value
            if (options.TryGetValue("params", out var ps))
                foreach (var kv in ps.Split(',')) { var p = kv.Split('=', 2); ED_GreedCityManager.Params[p[0]] = p.Length > 1 ? p[1] : ""; }
            SceneManager.LoadScene(options.TryGetValue("scene", out var scene) ? scene : "HomePage");
            Frame();
        }

        static Dictionary<FieldInfo, object> initialStatics;

        /// <summary>A new start of the player: the static fields of the game and of the stand-ins take the values they
        /// start with, as in a new process (a new object where they start with one).</summary>
        static void FreshStatics()
        {
            var fields = new[] { typeof(ED_Globals).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes()).Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
            if (initialStatics == null) { initialStatics = fields.ToDictionary(f => f, f => f.GetValue(null)); return; }
            foreach (var (f, v) in initialStatics)
                f.SetValue(null, v is Array a ? Array.CreateInstance(a.GetType().GetElementType(), a.Length)
                    : v == null || v is string || v.GetType().IsValueType || v.GetType().GetConstructor(Type.EmptyTypes) == null ? v
                    : Activator.CreateInstance(v.GetType()));
        }

        /// <summary>Points the game and the other stand-ins at this run's settings.</summary>
        static void Settings(string url, Dictionary<string, string> options)
        {
            ED_Globals.GreedURL = url;
            var facebook = options.TryGetValue("facebook", out var fb) ? fb.Split(',') : new string[2];
            FacebookAccount.StandInUserId = facebook[0];
            FacebookAccount.StandInEmail = facebook.Length > 1 ? facebook[1] : null;
            Device.ImageFile = options.TryGetValue("image", out var image) ? image : null;
            Device.NextAnswer = null;
            Http.ServerUrl = url;
        }

        static void LoadSceneTable()
        {
            Engine.SceneTable.Clear();
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Scenes"), "*.json"))
                Engine.SceneTable[Path.GetFileNameWithoutExtension(file)] = JsonConvert.DeserializeObject<List<SceneObject>>(File.ReadAllText(file));
        }

        public void Frame()
        {
            Engine.Frame();
            Thread.Sleep(15);
        }

        public void Wait(double seconds)
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            do Frame(); while (DateTime.UtcNow < until);
        }

        /// <summary>Runs one typed command; returns false for `quit`.</summary>
        public bool Execute(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, 2);
            var rest = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "": break;
                case "scene": // as the game's own forward navigation leaves the manager: the outgoing screen's data goes
                    ED_GreedCityManager.LevelUnload.Invoke();
                    ED_GreedCityManager.ScreenData = null;
                    ED_GreedCityManager.Settings = new Dictionary<string, string>();
                    SceneManager.LoadScene(rest);
                    break;
                case "wait": Wait(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return true;
                case "show": foreach (var l in Show()) Console.WriteLine(l); break;
                case "click": Find(rest)?.GetComponent<Button>().onClick.Invoke(); break;
                case "tap": Tap(rest); break;
                case "type":
                    {
                        var parts = rest.Split(new[] { ' ' }, 2);
                        var field = Find(parts[0])?.GetComponent<InputField>();
                        if (field != null) { field.text = parts.Length > 1 ? parts[1] : ""; field.onEndEdit.Invoke(field.text); }
                        break;
                    }
                case "toggle": { var t = Find(rest)?.GetComponent<Toggle>(); if (t != null) t.isOn = !t.isOn; break; }
                case "scroll": // scroll PATH POSITION: the ScrollRect's vertical position, 1 the top, 0 the bottom
                    {
                        var parts = rest.Split(' ');
                        var s = Find(parts[0])?.GetComponent<ScrollRect>();
                        if (s != null) s.verticalNormalizedPosition = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                case "back": Input.PressKey(KeyCode.Escape); break;
                // Only ever sends a gain of focus. The Unity player also sends
                // OnApplicationFocus(false) when the application loses focus, which this player
                // never does.
                case "focus": Engine.ApplicationFocus(true); break;
                case "answer": Device.NextAnswer = rest; break;
                case "quit": Stopped = true; return false;
                default: Console.WriteLine("Unknown command: " + words[0]); break;
            }
            Frame();
            return true;
        }

        /// <summary>A tap on a button that the scene wires to a public method of a script on PATH.</summary>
        void Tap(string rest)
        {
            var parts = rest.Split(new[] { ' ' }, 3);
            var go = Find(parts[0]);
            if (go == null || parts.Length < 2) return;
            foreach (var c in go.GetComponents<MonoBehaviour>())
            {
                var m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Length == (parts.Length > 2 ? 1 : 0));
                if (m == null) continue;
                object[] args = null;
                if (parts.Length > 2)
                {
                    var pt = m.GetParameters()[0].ParameterType;
                    args = new[] { pt.IsEnum ? Enum.Parse(pt, parts[2]) : Convert.ChangeType(parts[2], pt, System.Globalization.CultureInfo.InvariantCulture) };
                }
                try { m.Invoke(c, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return;
            }
            Console.WriteLine("No public method " + parts[1] + " on " + parts[0]);
        }

        static IEnumerable<(GameObject go, string path)> Shown()
        {
            foreach (var scene in Engine.LoadedScenes.Prepend(Engine.DontDestroyScene).ToList())
                foreach (var root in new Scene(scene).GetRootGameObjects())
                    foreach (var item in Walk(root, root.name)) yield return item;
        }

        static IEnumerable<(GameObject, string)> Walk(GameObject go, string path)
        {
            if (!go.activeInHierarchy) yield break;
            yield return (go, path);
            foreach (Transform child in go.transform)
                foreach (var item in Walk(child.gameObject, path + "/" + child.name)) yield return item;
        }

        /// <summary>The first active object whose name, or whose path's end, is PATH.</summary>
        public static GameObject Find(string path)
        {
            var found = Shown().FirstOrDefault(x => x.path == path || x.path.EndsWith("/" + path)).go;
            if (found == null) Console.WriteLine("Nothing active at " + path);
            return found;
        }

        /// <summary>One line for each active object that shows something: its text, toggle state or sprite.</summary>
        public static List<string> Show()
        {
            var lines = new List<string>();
            foreach (var (go, path) in Shown())
            {
                var input = go.GetComponents<InputField>().FirstOrDefault(c => c.enabled);
                var text = go.GetComponents<Text>().FirstOrDefault(c => c.enabled);
                var toggle = go.GetComponents<Toggle>().FirstOrDefault(c => c.enabled);
                var image = go.GetComponents<Image>().FirstOrDefault(c => c.enabled);
                if (input != null && input.text != "") lines.Add(path + ": " + input.text);
                else if (text != null && text.text != "") lines.Add(path + ": " + text.text);
                if (toggle != null) lines.Add(path + ": [" + (toggle.isOn ? "x" : " ") + "]");
                if (image?.sprite != null) lines.Add(path + ": <" + image.sprite.name + ">");
            }
            return lines;
        }

        public void Dispose()
        {
            Debug.Logged -= Log.Add;
            Engine.Reset();
            Server?.Stop();
        }
    }
}
