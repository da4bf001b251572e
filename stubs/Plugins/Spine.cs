// Stand-in for the Spine runtime (spine-csharp, namespace Spine, and spine-unity, namespace Spine.Unity): state only.
// No skeleton data ships, so every animation exists and lasts a fixed 1 second (Animation.FixedDuration).
// Setting an animation raises Start at once (as spine-csharp does), and Complete once the animation has run
// its duration on the frame loop (each loop again while it loops); a queued AddAnimation then starts (and
// raises Start). Skeleton.data is public (the scripts read it in lower case).
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class Animation
    {
        internal const float FixedDuration = 1f;

        internal string name;
        public float duration = FixedDuration;

        internal Animation(string name)
        {
            this.name = name;
        }
    }

    public class SkeletonData
    {
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        /// <summary>
        /// A null name is stored under the empty-string key in this stub, unlike spine-csharp,
        /// which throws ArgumentNullException. An unknown name gets a new entry here, where
        /// spine-csharp returns null.
        /// </summary>
        public Animation FindAnimation(string animationName)
        {
            string key = animationName ?? string.Empty;
            Animation animation;
            if (!animations.TryGetValue(key, out animation))
            {
                animation = new Animation(animationName);
                animations[key] = animation;
            }
            return animation;
        }
    }

    public class Skeleton
    {
        public SkeletonData data = new SkeletonData();
        internal float r = 1f, g = 1f, b = 1f;
        public float a = 1f;
    }

    public class TrackEntry
    {
        internal Animation animation;
        internal bool loop;
        internal float delay;
        internal float time;
        internal int completions;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Complete;

        public float TimeScale = 1f;

        readonly SkeletonData data;
        readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
        readonly Dictionary<int, Queue<TrackEntry>> queued = new Dictionary<int, Queue<TrackEntry>>();
        readonly List<TrackEntry> started = new List<TrackEntry>();

        internal AnimationState(SkeletonData data)
        {
            this.data = data;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = NewEntry(animationName, loop, 0f);
            if (queued.ContainsKey(trackIndex))
                queued[trackIndex].Clear();
            SetCurrent(trackIndex, entry);
            RaiseStarted();
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = NewEntry(animationName, loop, delay);
            if (!current.ContainsKey(trackIndex))
            {
                SetCurrent(trackIndex, entry);
                RaiseStarted();
                return entry;
            }
            if (!queued.ContainsKey(trackIndex))
                queued[trackIndex] = new Queue<TrackEntry>();
            queued[trackIndex].Enqueue(entry);
            return entry;
        }

        internal string CurrentName(int trackIndex)
        {
            TrackEntry entry;
            return current.TryGetValue(trackIndex, out entry) ? entry.animation.name : null;
        }

        TrackEntry NewEntry(string animationName, bool loop, float delay)
        {
            return new TrackEntry { animation = data.FindAnimation(animationName), loop = loop, delay = delay };
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            current[trackIndex] = entry;
            started.Add(entry);
        }

        // Called by SkeletonAnimation each frame: raises Complete for each entry whose duration has
        // elapsed, then starts the queued entry and raises its Start.
        internal void Update(float deltaTime)
        {
            foreach (int trackIndex in new List<int>(current.Keys))
            {
                TrackEntry entry = current[trackIndex];
                entry.time += deltaTime * TimeScale;
                float duration = entry.animation.duration;
                bool done = false;
                while (entry.time >= duration * (entry.completions + 1) && (entry.loop || entry.completions == 0))
                {
                    entry.completions++;
                    if (Complete != null)
                        Complete(entry);
                    done = true;
                    if (duration <= 0f)
                        break;
                }
                if (current.ContainsKey(trackIndex) && current[trackIndex] != entry)
                    continue;
                Queue<TrackEntry> queue;
                if (queued.TryGetValue(trackIndex, out queue) && queue.Count > 0)
                {
                    TrackEntry next = queue.Peek();
                    float startAt = next.delay > 0f ? next.delay : duration;
                    if (entry.time >= startAt || (done && !entry.loop))
                        SetCurrent(trackIndex, queue.Dequeue());
                }
            }
            RaiseStarted();
        }

        void RaiseStarted()
        {
            while (started.Count > 0)
            {
                TrackEntry entry = started[0];
                started.RemoveAt(0);
                if (Start != null)
                    Start(entry);
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonRenderer : MonoBehaviour
    {
        readonly Skeleton mSkeleton = new Skeleton();

        public Skeleton skeleton
        {
            get { return mSkeleton; }
        }

        public Skeleton Skeleton
        {
            get { return skeleton; }
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        AnimationState mState;

        public AnimationState state
        {
            get
            {
                if (mState == null)
                    mState = new AnimationState(skeleton.data);
                return mState;
            }
        }

        public string AnimationName
        {
            get { return state.CurrentName(0); }
            // This setter always passes loop false and sets a null or empty name as an animation,
            // unlike spine-unity, whose setter uses the component's loop setting and clears track
            // 0 for an empty name.
            set { state.SetAnimation(0, value, false); }
        }

        void Update()
        {
            state.Update(Time.deltaTime);
        }
    }

    public static class SkeletonExtensions
    {
        public static Color GetColor(this Skeleton s)
        {
            return new Color(s.r, s.g, s.b, s.a);
        }

        public static void SetColor(this Skeleton skeleton, Color color)
        {
            skeleton.r = color.r;
            skeleton.g = color.g;
            skeleton.b = color.b;
            skeleton.a = color.a;
        }
    }
}
