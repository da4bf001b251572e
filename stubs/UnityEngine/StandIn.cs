// Stand-in for the Unity player itself: the settings and the calls the host program (or a test) makes.
//
// Host-facing API, all on StandIn:
//   Settings (read from the environment once, settable directly):
//     DataPath      env BRARORA_DATA      Application.persistentDataPath; the PlayerPrefs file lives there
//                                         (default: <app folder>/PersistentData).
//     Server        env BRARORA_SERVER    "host:port" every WWW url is mapped onto (default "127.0.0.1:5080").
//     PlayerId      env BRARORA_PLAYER_ID the signed-in player id (default "local-player").
//     ResourcesPath env BRARORA_RESOURCES folder Resources.Load reads (default <app folder>/Resources).
//     FrameTime     unscaled seconds of one frame (0.02).
//   SceneBuilder    Action<string>: called on every scene load with the scene name; it creates the scene's
//                   manager objects with new GameObject(name).AddComponent(type).
//   SceneContent    Action<MonoBehaviour> (add with +=): called for every script of a scene, of a Resources
//                   prefab or added at run time, before its blank fields are filled (Placeholders.cs) and
//                   before its Awake: the host sets there what the missing scene or prefab would have set
//                   (strings, numbers, layers, sizes). Clones copy what their original got.
//   Frame()         one frame: WWW completions and NextFrame actions, Start, FixedUpdate steps, Update,
//                   Invoke, coroutines, LateUpdate, end of frame, destroys, scene loads.
//   Run(seconds)    frames for that much unscaled time.
//   PressKey(key)   the key is down during the next frame (GetKeyDown/GetKey) and up the frame after.
//   NextFrame(a)    run a at the start of the next frame (plug-ins raise their events this way).
//   SceneObjects()  every live scene GameObject (active or not), in creation order.
//   QuitRequested   set by Application.Quit.       OpenedUrls   every url given to Application.OpenURL.
//   Output          the host's output (HostRunner sets it; default standard output): the stand-ins for what
//                   a player sees outside the game's screens (ads, urls, notifications, Play Games views,
//                   the Android bridge) print one line there when used, whatever the game's log setting.
//   Pause(bool)     broadcasts OnApplicationPause. Shutdown()   OnApplicationQuit + PlayerPrefs saved.
//   Reset()         for tests: drops every object (no messages), clears scene, time, keys, pending work and
//                   the loaded PlayerPrefs (the next use reloads them from DataPath).
// Destroy and Application.LoadLevel* take effect at the end of a frame: the host boots with
// Application.LoadLevel("splash") followed by Frame().
// Everything here runs on the thread that calls Frame(); WWW requests complete on that thread too.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class StandIn
    {
        public static string DataPath { get; set; } = Env("BRARORA_DATA", Path.Combine(AppContext.BaseDirectory, "PersistentData"));
        public static string Server { get; set; } = Env("BRARORA_SERVER", "127.0.0.1:5080");
        public static string PlayerId { get; set; } = Env("BRARORA_PLAYER_ID", "local-player");
        public static string ResourcesPath { get; set; } = Env("BRARORA_RESOURCES", Path.Combine(AppContext.BaseDirectory, "Resources"));
        public static float FrameTime { get; set; } = 0.02f;

        public static Action<string> SceneBuilder { get; set; }

        public static Action<MonoBehaviour> SceneContent { get; set; }

        public static bool QuitRequested { get; internal set; }
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static TextWriter Output { get; set; } = Console.Out;

        static string Env(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
                Engine.Frame();
        }

        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        public static void NextFrame(Action action)
        {
            Engine.posted.Add(action);
        }

        public static List<GameObject> SceneObjects()
        {
            return Engine.LiveObjects();
        }

        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused);
        }

        public static void Shutdown()
        {
            Engine.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
            Resources.Reset();
            Social.Active = null;
            Application.Reset();
            Debug.Reset();
            Camera.ResetMain();
            QuitRequested = false;
            OpenedUrls.Clear();
        }
    }
}
