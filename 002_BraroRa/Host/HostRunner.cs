// Plays Unity's part for one run: the settings, the game-server stand-in, the boot scene, frames, and the
// player's commands:
//   wait SECONDS | click NAME | press NAME | release NAME | key KEYCODE | send NAME METHOD [ARG]
//   | type NAME TEXT (into an NGUI or tk2d text field) | slide NAME VALUE (a tk2d slider) | show | quit
//   pause | resume: the app goes to the background (OnApplicationPause true) and comes back (false).
// NAME is an active object's name, or the end of its path ("Parent/Child"); click takes the rest of the line
// as the name (a flag named "Republic of Korea"). A tap (click, press) does not reach an object whose collider
// is disabled.
using System;
using System.IO;
using System.Linq;
using System.Globalization;
using UnityEngine;

namespace BraroRa.Host
{
    public class HostRunner
    {
        readonly TextWriter output;
        public bool Finished { get; private set; }
        public int ServerPort { get; private set; }

        public HostRunner(TextWriter output)
        {
            this.output = output;
            StandIn.Output = output;
        }

        /// <summary>Uses the server stand-in already running in this program, else the server answering at
        /// BRARORA_SERVER, else starts one (on the port of BRARORA_SERVER when set, else a free one); loads the
        /// boot scene.</summary>
        public void Start()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            ServerPort = GameServer.GameServerStub.Port;
            if (ServerPort == 0)
            {
                string server = Environment.GetEnvironmentVariable("BRARORA_SERVER");
                ServerPort = string.IsNullOrEmpty(server) ? 0 : int.Parse(server.Substring(server.LastIndexOf(':') + 1));
                try
                {
                    using (new System.Net.Sockets.TcpClient("127.0.0.1", ServerPort))
                    {
                    }
                }
                catch (System.Net.Sockets.SocketException)
                {
                    ServerPort = GameServer.GameServerStub.Start(ServerPort);
                }
            }
            StandIn.Server = "127.0.0.1:" + ServerPort;
            StandIn.SceneBuilder = Scenes.Build;
            Application.LoadLevel("splash");
        }

        /// <summary>Ends the run: OnApplicationQuit and PlayerPrefs saved. The server stand-in goes on until
        /// GameServerStub.Stop, so a test can start the program again against it.</summary>
        public void Stop()
        {
            StandIn.Shutdown();
        }

        public void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return;
            switch (words[0])
            {
                case "wait":
                    StandIn.Run(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : StandIn.FrameTime);
                    break;
                case "click":
                    Act(words, go => Click(go), string.Join(" ", words.Skip(1)), true);
                    break;
                case "press":
                    Act(words, go => Press(go, true), null, true);
                    break;
                case "release":
                    Act(words, go => Press(go, false));
                    break;
                case "key":
                    StandIn.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    StandIn.Frame();
                    break;
                case "pause":
                    StandIn.Pause(true);
                    break;
                case "resume":
                    StandIn.Pause(false);
                    StandIn.Frame();
                    break;
                case "send":
                    Act(words, go =>
                    {
                        if (words.Length > 3)
                            go.SendMessage(words[2], string.Join(" ", words.Skip(3)));
                        else
                            go.SendMessage(words[2]);
                    });
                    break;
                case "type":
                    Act(words, go => TypeInto(go, string.Join(" ", words.Skip(2))));
                    break;
                case "slide":
                    Act(words, go => Has<tk2dUIScrollbar>(go).Value = float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Finished = true;
                    break;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
            if (StandIn.QuitRequested)
                Finished = true;
        }

        void Act(string[] words, Action<GameObject> act, string name = null, bool tap = false)
        {
            if (words.Length < 2)
            {
                output.WriteLine("missing name");
                return;
            }
            name = name ?? words[1];
            GameObject go = Find(name);
            if (go == null)
            {
                output.WriteLine("no active object: " + name);
                return;
            }
            Collider collider = Has<Collider>(go);
            if (tap && collider != null && !collider.enabled)
            {
                output.WriteLine("collider disabled: " + name);
                return;
            }
            try
            {
                act(go);
            }
            catch (Exception e)
            {
                // Unity logs an exception thrown by an event handler and goes on.
                output.WriteLine("[exception] " + e.GetType().Name + ": " + e.Message);
            }
            StandIn.Frame();
        }

        /// <summary>The newest active object whose path ends with the given name or path.</summary>
        public static GameObject Find(string name)
        {
            return StandIn.SceneObjects().Where(go => go.activeInHierarchy && PathOf(go).EndsWith(name)
                && (PathOf(go) == name || PathOf(go).EndsWith("/" + name))).LastOrDefault();
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent)
                path = t.gameObject.name + "/" + path;
            return path;
        }

        /// <summary>A component the object holds (GetComponent would add a blank one to a placeholder).</summary>
        static T Has<T>(GameObject go) where T : Component
        {
            return go.GetComponents<Component>().OfType<T>().FirstOrDefault();
        }

        static void Click(GameObject go)
        {
            UIEventListener listener = Has<UIEventListener>(go);
            if (listener != null && listener.onClick != null)
                listener.onClick(go);
            tk2dUIItem item = Has<tk2dUIItem>(go);
            if (item != null)
            {
                if (item.OnClick != null) item.OnClick();
                if (item.OnClickUIItem != null) item.OnClickUIItem(item);
            }
            tk2dButton button = Has<tk2dButton>(go);
            if (button != null)
            {
                if (button.ButtonDownEvent != null) button.ButtonDownEvent(button);
                if (button.ButtonUpEvent != null) button.ButtonUpEvent(button);
            }
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        // Typed text goes in at the end of the field: NGUI's UIInput (its Insert), a tk2d text input.
        static void TypeInto(GameObject go, string text)
        {
            if (Has<UIInput>(go) != null)
                go.SendMessage("Insert", text);
            tk2dUITextInput input = Has<tk2dUITextInput>(go);
            if (input != null)
                input.Text += text;
        }

        static void Press(GameObject go, bool pressed)
        {
            UIEventListener listener = Has<UIEventListener>(go);
            if (listener != null && listener.onPress != null)
                listener.onPress(go, pressed);
        }

        void Show()
        {
            output.WriteLine("scene: " + Application.loadedLevelName);
            foreach (GameObject go in StandIn.SceneObjects().Where(g => g.activeInHierarchy))
            {
                string text = null;
                UILabel label = Has<UILabel>(go);
                if (label != null) text = label.text;
                tk2dTextMesh mesh = Has<tk2dTextMesh>(go);
                if (mesh != null) text = mesh.text;
                SysFontText sysFont = Has<SysFontText>(go);
                if (sysFont != null) text = sysFont.Text;
                if (!string.IsNullOrEmpty(text))
                    output.WriteLine(PathOf(go) + ": " + text.Replace("\n", "\\n"));
            }
        }
    }
}
