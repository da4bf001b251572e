// Stand-in for Unity's engine components and assets (colliders, renderer, audio, camera, rigidbody, particles,
// animation, audio clip, text asset): state only. Nothing is drawn, heard or simulated; the camera is an
// orthographic one at its transform's position, for the screen/world conversions the scripts make. An audio
// source's volume stays within 0..1. A collider has a size the scene may set, for the trigger messages
// (Triggers.cs).
using System;
using System.Text;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // The extent (x by y) a scene or prefab would give; a blank collider has none (see Triggers.cs).
        public Vector3 size;

        public Collider()
        {
            Triggers.Register(this);
        }
    }

    public class BoxCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Rigidbody : Component
    {
        public void AddForce(Vector3 force)
        {
        }
    }

    public class AudioClip : Object
    {
        // Seconds; a blank placeholder clip has none.
        internal float length;
    }

    // Plays nothing: a sound counts as playing from Play() for its clip's length (in unscaled time, at least
    // the frame it started in), or until Stop() when it loops, so code that waits for it to end goes on.
    public class AudioSource : Behaviour
    {
        bool playing;
        int startFrame;
        float endTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        float mVolume = 1f;

        // Kept within 0..1 as Unity keeps it (the game's zero-length fades step the volume by an infinity).
        public float volume
        {
            get { return mVolume; }
            set { mVolume = Mathf.Clamp01(value); }
        }

        public bool isPlaying
        {
            get { return playing && (loop || Engine.frameCount <= startFrame || Time.unscaledTime < endTime); }
        }

        public void Play()
        {
            playing = clip != null;
            startFrame = Engine.frameCount;
            endTime = Time.unscaledTime + (clip != null ? clip.length : 0f);
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class ParticleSystem : Component
    {
        public float startLifetime { get; set; } = 5f;
        public void Play()
        {
        }

        public void Stop(bool withChildren)
        {
        }

        public void Clear()
        {
        }
    }

    public class Animation : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        static Camera mainCamera;

        public float orthographicSize { get; set; } = 5f;

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        // The scene's camera tagged MainCamera; made on demand when the scene has none.
        public static Camera main
        {
            get
            {
                if (mainCamera != null && mainCamera.gameObject.activeInHierarchy)
                    return mainCamera;
                foreach (var go in Engine.LiveObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponentInternal(typeof(Camera)) is Camera c)
                        return mainCamera = c;
                var created = new GameObject("Main Camera");
                created.tag = "MainCamera";
                return mainCamera = created.AddComponent<Camera>();
            }
        }

        internal static void ResetMain()
        {
            mainCamera = null;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = orthographicSize / (pixelHeight / 2f);
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - pixelWidth / 2f) * unit, p.y + (position.y - pixelHeight / 2f) * unit, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = orthographicSize / (pixelHeight / 2f);
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / unit + pixelWidth / 2f, (position.y - p.y) / unit + pixelHeight / 2f, position.z - p.z);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset()
        {
            data = new byte[0];
        }

        internal TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data;
        }

        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
    }
}
