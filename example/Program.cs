// The start of the game: builds the first scene and turns typed commands into what a player's taps would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using FishNet.Connection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    // A command that names nothing on the screen: told to the player, not logged as the game's error.
    public class UsageException : Exception
    {
        public UsageException(string message) : base(message) { }
    }

    public static class Program
    {
        /// <summary>
        /// The first argument names the first scene, defaulting to "Home"; after that, each input
        /// line up to end of input is one command.
        /// </summary>
        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? args[0] : "Home");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Blank lines and lines starting with # are skipped with no echo; every other line
                // is echoed after "> " before its output.
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + line.Trim());
                Console.Write(Run(line));
            }
        }

        /// <summary>
        /// Collects the text of every logged message whose type is neither Log nor Warning, which
        /// includes the exceptions Run logs from failed commands.
        /// </summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>
        /// The single peer connection, reused while it stays active.
        /// </summary>
        static NetworkConnection s_peer;
        static bool s_started;

        // Registers every scene and loads the first one, as the player's device starts the game.
        public static void Start(string scene)
        {
            // The guard stops a second Start from adding a second handler, which would record each
            // error twice.
            if (!s_started) Application.logMessageReceived += (text, stack, type) => { if (type != LogType.Log && type != LogType.Warning) Errors.Add(text); };
            s_started = true;
            Scenes.RegisterAll();
            SceneManager.LoadScene(scene);
            Engine.Step();
        }

        // One typed command; returns what it prints.
        public static string Run(string line)
        {
            // Runs of spaces collapse, and rest joins everything after the second word with single
            // spaces, so "type X.f my  room" gives "my room".
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string rest = words.Length > 2 ? string.Join(" ", words.Skip(2)) : "";
            try
            {
                // A missing word throws IndexOutOfRangeException; the general catch logs it into
                // Errors and the command prints nothing.
                switch (words[0])
                {
                    case "click": Click(words[1], words.Skip(2).ToArray()); break;
                    case "type": Type(words[1], rest); break;
                    case "joystick":
                        foreach (var j in Object.FindObjectsOfType<FloatingJoystick>())
                            j.Direction = new Vector2(Num(words[1]), Num(words[2]));
                        break;
                    // wait and the other cases that return skip the Engine.Step below.
                    case "wait": Engine.Run(Num(words[1])); return "";
                    case "show": return Show();
                    // Any word other than "on" turns the flag off.
                    case "ads": LORRIRIXFramework.AdsManager.rewardVideoReady = words[1] == "on"; return "";
                    case "peer": return Peer(words[1], rest);
                    case "scene": SceneManager.LoadScene(words[1]); break;
                    default: return "unknown command: " + words[0] + "\n";
                }
                Engine.Step();
                return "";
            }
            catch (UsageException e)
            {
                return e.Message + "\n";
            }
            catch (Exception e)
            {
                // Reflection wraps an exception thrown inside an invoked method in
                // TargetInvocationException; unwrapping it logs the game's own exception instead.
                var inner = e is TargetInvocationException t ? t.InnerException : e;
                Debug.LogException(inner);
                return "";
            }
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same whatever the machine's locale.
        /// </summary>
        static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        // "<Component>[n].<member>": the n-th active instance of that component and one of its members.
        static (Component target, string member) Find(string path)
        {
            // LastIndexOf means only the final dot separates the member from the type.
            int dot = path.LastIndexOf('.');
            if (dot < 0) throw new UsageException("usage: <Component>[n].<member>");
            string typeName = path.Substring(0, dot), member = path.Substring(dot + 1);
            int index = 0, open = typeName.IndexOf('[');
            if (open >= 0)
            {
                // For "HomeManager[1]" the bracket is at 11, so Substring(12, 14 - 11 - 2) reads
                // "1" and the type name becomes "HomeManager"; a non-number there throws
                // FormatException.
                index = int.Parse(typeName.Substring(open + 1, typeName.Length - open - 2));
                typeName = typeName.Substring(0, open);
            }
            // The game's assembly is searched before UnityEngine's, and the first type with that
            // simple name wins, whatever its namespace.
            var type = new[] { typeof(HomeManager).Assembly, typeof(Object).Assembly }
                .Select(a => a.GetTypes().FirstOrDefault(t => t.Name == typeName)).FirstOrDefault(t => t != null)
                ?? throw new UsageException("no component " + typeName);
            // FindObjectsOfType returns only active objects, so the index counts active instances
            // in the order Unity returns them.
            var all = Object.FindObjectsOfType<Component>().Where(type.IsInstanceOfType).ToList();
            if (index >= all.Count) throw new UsageException($"no active {typeName}[{index}]");
            return (all[index], member);
        }

        static void Click(string path, string[] args)
        {
            var (target, member) = Find(path);
            // A field that holds a Button gets a tap; any other field value, or no field at all,
            // falls through to a method call.
            var value = Field(target, member);
            if (value is Button button) { if (button.interactable && button.gameObject.activeInHierarchy) button.onClick.Invoke(); return; } // a tap on a disabled or hidden button does nothing
            // The method is chosen by name and argument count only, taking the first public
            // instance match.
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .FirstOrDefault(m => m.Name == member && m.GetParameters().Length == args.Length)
                ?? throw new UsageException($"no {member} with {args.Length} arguments on {path}");
            var parameters = method.GetParameters();
            var values = args.Select((a, i) => Convert(a, parameters[i].ParameterType)).ToArray();
            var result = method.Invoke(target, values);
            // A returned IEnumerator is started as a coroutine on the target, which must then be a
            // MonoBehaviour.
            if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
        }

        /// <summary>
        /// Enum names match ignoring case, strings pass through unchanged, and everything else goes
        /// through ChangeType with the invariant culture, so "2.5" converts the same everywhere.
        /// </summary>
        static object Convert(string text, System.Type type) =>
            type.IsEnum ? Enum.Parse(type, text, true)
            : type == typeof(string) ? text
            : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

        /// <summary>
        /// Returns null when the type has no such field.
        /// </summary>
        static object Field(object target, string name) => Kit.FieldOf(target.GetType(), name)?.GetValue(target);

        static void Type(string path, string text)
        {
            // The field must hold a TMP_InputField; otherwise the cast throws and Run logs the
            // error.
            var (target, member) = Find(path);
            ((TMP_InputField)Field(target, member)).text = text;
        }

        static string Peer(string verb, string room)
        {
            var network = Object.FindFirstObjectByType<FishNet.Managing.NetworkManager>();
            // Connects once and reconnects only when the earlier connection is no longer active,
            // always to the port the server manager listens on.
            if (s_peer == null || !s_peer.IsActive) s_peer = network.ConnectPeer("127.0.0.1", network.ServerManager.Port);
            var player = s_peer.FirstObject.GetComponent<PlayerNetwork>();
            switch (verb)
            {
                case "create": player.SetRoomIdServerRpc(room); break;
                case "join": player.JoinRoomServerRpc(room); break;
                case "leave": player.LeaveRoomServerRpc(true); break;
                case "retry": GameControllerOn.Instance.RequestRetryServerRpc(s_peer); break;
                // An unknown verb prints the usage and skips the Step.
                default: return "peer create|join|leave|retry <room>\n";
            }
            Engine.Step();
            return "";
        }

        // The screen: each active popup or panel, and each active text with its value; online, only the scenes the player's device is in.
        public static string Show()
        {
            var lines = new List<string>();
            var network = Object.FindFirstObjectByType<FishNet.Managing.NetworkManager>();
            // Only root transforms start a walk; their children are reached by recursion.
            foreach (var root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                if (!network || network.SceneManager.IsShownTo(network.ClientManager.Connection, root.gameObject.scene.name)) Walk(root, 0, lines);
            return string.Join("\n", lines) + "\n";
        }

        static void Walk(Transform t, int depth, List<string> lines)
        {
            // An inactive object hides its whole subtree, so none of its children are listed
            // either.
            if (!t.gameObject.activeInHierarchy) return;
            // Indentation is two spaces per level of depth, so a root's grandchild is indented
            // four spaces.
            var pad = new string(' ', depth * 2);
            // A header is written when the object has a Popup component or its name contains
            // "Popup", "popup" or "Panel".
            if (t.GetComponent<Popup>() != null || t.name.Contains("Popup") || t.name.Contains("Panel") || t.name.Contains("popup"))
                lines.Add(pad + "[" + t.name + "]");
            // Both TextMeshPro and legacy Text components are listed, each only when enabled and
            // non-empty.
            foreach (var text in t.GetComponents<TMP_Text>()) if (text.enabled && text.text.Length > 0) lines.Add(pad + t.name + ": " + text.text);
            foreach (var text in t.GetComponents<Text>()) if (text.enabled && text.text.Length > 0) lines.Add(pad + t.name + ": " + text.text);
            foreach (Transform child in t) Walk(child, depth + 1, lines);
        }
    }
}
