// Stand-in for iTween and LeanTween: state only. A tween is a component on its target that waits out
// its time, then sets the final value at once (no in-between values are computed).
// iTween: the time is "time", or distance / "speed", or none (ends on the next frame); a tween with a
// "looptype" runs until iTween.Stop. MoveTo sets position (localPosition with "islocal"), ScaleTo sets
// localScale, RotateAdd rotates by the amount; RotateTo and PunchScale end leaving the transform as it is.
// LeanTween.scale sets localScale after its time (real time with setUseEstimatedTime), then runs onComplete.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only four of iTween's many ease names are defined, and no "easetype" argument is ever read,
    /// so no curve shapes the change as it would in iTween.
    /// </summary>
    public enum EaseType
    {
        linear,
        easeOutQuad,
        easeOutCubic,
        easeOutBack,
    }

    public enum LoopType
    {
        loop,
        pingPong,
    }

    enum Kind
    {
        MoveTo,
        ScaleTo,
        RotateTo,
        RotateAdd,
        PunchScale,
    }

    Kind mKind;
    Hashtable mArgs;
    float mTime;
    float mElapsed;
    bool mLoop;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.MoveTo);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.ScaleTo);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.RotateTo);
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.RotateAdd);
    }

    public static void PunchScale(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.PunchScale);
    }

    public static void Stop(GameObject target)
    {
        Stop(target, false);
    }

    public static void Stop(GameObject target, bool includechildren)
    {
        foreach (iTween tween in target.GetComponentsInChildren<iTween>())
        {
            if (includechildren || tween.gameObject == target)
            {
                tween.enabled = false;
                Destroy(tween);
            }
        }
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.mKind = kind;
        tween.mArgs = args;
        tween.mLoop = args.Contains("looptype");
        // With no "time" (and no usable "speed") the time stays 0, so the tween ends on its first
        // Update, where iTween would fall back to its default of one second.
        if (args.Contains("time"))
            tween.mTime = Convert.ToSingle(args["time"]);
        else if (args.Contains("speed") && kind == Kind.MoveTo)
            tween.mTime = (float)Math.Sqrt((tween.Current() - tween.Final()).sqrMagnitude) / Convert.ToSingle(args["speed"]);
    }

    Vector3 Current()
    {
        if (mKind == Kind.MoveTo)
            return mArgs.Contains("islocal") && (bool)mArgs["islocal"] ? transform.localPosition : transform.position;
        return transform.localScale;
    }

    Vector3 Final()
    {
        Vector3 v = Current();
        if (mArgs.Contains("x")) v.x = Convert.ToSingle(mArgs["x"]);
        if (mArgs.Contains("y")) v.y = Convert.ToSingle(mArgs["y"]);
        if (mArgs.Contains("z")) v.z = Convert.ToSingle(mArgs["z"]);
        return v;
    }

    Vector3 Amount()
    {
        return new Vector3(
            mArgs.Contains("x") ? Convert.ToSingle(mArgs["x"]) : 0f,
            mArgs.Contains("y") ? Convert.ToSingle(mArgs["y"]) : 0f,
            mArgs.Contains("z") ? Convert.ToSingle(mArgs["z"]) : 0f);
    }

    void Update()
    {
        mElapsed += Time.deltaTime;
        if (mLoop || mElapsed < mTime)
            return;
        switch (mKind)
        {
            case Kind.MoveTo:
                if (mArgs.Contains("islocal") && (bool)mArgs["islocal"])
                    transform.localPosition = Final();
                else
                    transform.position = Final();
                break;
            case Kind.ScaleTo:
                transform.localScale = Final();
                break;
            case Kind.RotateAdd:
                transform.Rotate(Amount());
                break;
        }
        enabled = false;
        Destroy(this);
    }
}

public enum LeanTweenType
{
    easeInBack,
    easeOutBack,
}

public class LTDescr
{
    public Action onComplete;

    internal bool useEstimatedTime;

    /// <summary>
    /// The ease type is dropped and the scale still jumps straight to its end value, unlike
    /// LeanTween, which eases it over the time.
    /// </summary>
    public LTDescr setEase(LeanTweenType easeType)
    {
        return this;
    }

    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        this.useEstimatedTime = useEstimatedTime;
        return this;
    }
}

public class LeanTween : MonoBehaviour
{
    LTDescr mDescr;
    Vector3 mTo;
    float mTime;
    float mElapsed;
    float mLastRealTime;

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        LeanTween tween = gameObject.AddComponent<LeanTween>();
        tween.mDescr = new LTDescr();
        tween.mTo = to;
        tween.mTime = time;
        tween.mLastRealTime = Time.realtimeSinceStartup;
        return tween.mDescr;
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        mElapsed += mDescr.useEstimatedTime ? now - mLastRealTime : Time.deltaTime;
        mLastRealTime = now;
        if (mElapsed < mTime)
            return;
        transform.localScale = mTo;
        enabled = false;
        Destroy(this);
        if (mDescr.onComplete != null)
            mDescr.onComplete();
    }
}
