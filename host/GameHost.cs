// Does the engine host's part: registers the scene builders and prefabs, boots a scene, runs the frame
// loop and turns typed commands into input (see README for the commands).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class GameHost
    {
        /// <summary>Sets up a fresh engine and loads the scene, then runs its first frame.</summary>
        public static void Boot(string scene)
        {
            ResetStatics(typeof(Engine).Assembly, typeof(ELNOVO.Global.GLOBAL).Assembly);
            Engine.Reset();
            // The game's server address points at the server stand-in on this machine.
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080/";
            ELNOVO.Global.URLs.BASE_URL = server.EndsWith("/") ? server : server + "/";
            ELNOVO.Global.URLs.GAME_START = ELNOVO.Global.URLs.BASE_URL + "data.php";
            Scenes.Register();
            Engine.LoadScene(scene);
            Engine.Step();
        }

        /// <summary>
        /// A fresh process: every static field of the game and the stand-ins goes back to its initial
        /// value, so a second Boot in the same process starts as a new run of the program. Debug's listeners stay.
        /// </summary>
        static void ResetStatics(params System.Reflection.Assembly[] assemblies)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Static |
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
            foreach (var type in assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters && t != typeof(Debug)))
            {
                foreach (var f in type.GetFields(flags).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                if (type.TypeInitializer == null) continue;
                // Reflection does not run a type initializer twice; a call from emitted code does.
                var rerun = new System.Reflection.Emit.DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
                var il = rerun.GetILGenerator();
                il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
                il.Emit(System.Reflection.Emit.OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }

        /// <summary>Runs one command and returns what it prints (the screen for show).</summary>
        public static string Execute(string line)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return "";
            switch (w[0])
            {
                case "click":
                    bool nth = w.Length > 2 && int.TryParse(w[^1], out _);
                    return Click(string.Join(" ", w.Skip(1).Take(w.Length - (nth ? 2 : 1))), nth ? int.Parse(w[^1]) : 1);
                case "touch": EasyTouch.RaiseTouchStart(Point(w)); Engine.Step(); return "";
                case "drag": EasyTouch.RaiseTouchDown(Point(w)); Engine.Step(); return "";
                case "release": EasyTouch.RaiseTouchUp(); Engine.Step(); return "";
                case "wait": Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture)); return "";
                case "back": Input.PressKey(KeyCode.Escape); Engine.Step(); return "";
                case "show": return Show();
                case "quit": return "";
                default: return "Unknown command: " + w[0] + " (click NAME, touch X Y, drag X Y, release, wait SECONDS, back, show, quit)\n";
            }
        }

        static Vector2 Point(string[] w) =>
            new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));

        static bool Clickable(GameObject g) =>
            g.GetComponents<MonoBehaviour>().Any(m => Messages.Find(m.GetType(), "OnClick", 0) != null);

        /// <summary>Sends OnClick to the n-th (from 1, in the order show lists them) active clickable object of that name.</summary>
        static string Click(string name, int n)
        {
            GameObject target = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                .Where(g => g.name == name && g.activeInHierarchy && Clickable(g)).Skip(n - 1).FirstOrDefault();
            if (target == null) return "Nothing to click named " + name + "\n";
            target.SendMessage("OnClick");
            Engine.Step();
            return "";
        }

        /// <summary>The active labels with their text and the active clickable objects.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("-- scene " + Engine.ActiveScene + " --");
            foreach (var t in Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.activeInHierarchy))
            {
                var g = t.gameObject;
                foreach (var label in g.GetComponents<UILabel>().Where(l => l.enabled && l.text.Length > 0))
                    sb.AppendLine("label " + g.name + ": " + label.text);
                foreach (var text in g.GetComponents<UnityEngine.UI.Text>().Where(l => l.enabled && l.text.Length > 0))
                    sb.AppendLine("text " + g.name + ": " + text.text);
                if (Clickable(g)) sb.AppendLine("button " + g.name);
            }
            return sb.ToString();
        }
    }
}
