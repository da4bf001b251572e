// Stand-in for SmoothMoves bone animation: state only.
// No animation data ships: a clip exists once its name is played or looked up, and every clip lasts a
// fixed 1 second (ClipLength) at 30 fps; isPlaying is true for that long after Play / CrossFade (scaled
// game time). Trigger delegates are kept as registered: nothing fires them (no bone colliders or
// animation events exist). TRIGGER_TYPE has the one member OnTriggerEnter.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
    public delegate void ColliderTriggerDelegate(ColliderTriggerEvent triggerEvent);

    public delegate void UserTriggerDelegate(UserTriggerEvent triggerEvent);

    public class ColliderTriggerEvent
    {
        public enum TRIGGER_TYPE
        {
            OnTriggerEnter,
        }

        public Collider otherCollider;
        public string tag;
        public TRIGGER_TYPE triggerType;
    }

    public class UserTriggerEvent
    {
        public string tag;
    }

    public class AnimationClipSMState
    {
        internal string name;
        public float fps = 30f;
        public float length = BoneAnimation.ClipLength;
    }

    public class BoneAnimation : MonoBehaviour
    {
        internal const float ClipLength = 1f;

        public Color mMeshColor = Color.white;
        public bool updateColors;

        readonly List<AnimationClipSMState> clips = new List<AnimationClipSMState>();
        readonly List<ColliderTriggerDelegate> colliderTriggerDelegates = new List<ColliderTriggerDelegate>();
        readonly List<UserTriggerDelegate> userTriggerDelegates = new List<UserTriggerDelegate>();
        AnimationClipSMState mCurrent;
        float mStartTime;

        public AnimationClipSMState this[int index]
        {
            get { return clips[index]; }
        }

        public AnimationClipSMState this[string clipName]
        {
            get
            {
                AnimationClipSMState clip = clips.Find(c => c.name == clipName);
                if (clip == null)
                {
                    clip = new AnimationClipSMState { name = clipName };
                    clips.Add(clip);
                }
                return clip;
            }
        }

        public bool isPlaying
        {
            get { return mCurrent != null && Time.time - mStartTime < mCurrent.length; }
        }

        public int GetClipCount()
        {
            return clips.Count;
        }

        public void Play(string clipName)
        {
            mCurrent = this[clipName];
            mStartTime = Time.time;
        }

        public void CrossFade(string clipName)
        {
            Play(clipName);
        }

        public void SetMeshColor(Color color)
        {
            mMeshColor = color;
        }

        public void SwapBoneTexture(string boneName, string originalTextureGUID, string originalTextureName, string newAtlasGUID, string newTextureName)
        {
        }

        public void RegisterColliderTriggerDelegate(ColliderTriggerDelegate d)
        {
            colliderTriggerDelegates.Add(d);
        }

        public void UnregisterColliderTriggerDelegate(ColliderTriggerDelegate d)
        {
            colliderTriggerDelegates.Remove(d);
        }

        public void RegisterUserTriggerDelegate(UserTriggerDelegate d)
        {
            userTriggerDelegates.Add(d);
        }

        public void UnregisterUserTriggerDelegate(UserTriggerDelegate d)
        {
            userTriggerDelegates.Remove(d);
        }
    }
}
