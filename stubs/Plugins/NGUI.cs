// Stand-in for NGUI (Tasharen): widgets, toggles, inputs, listeners and tweens keep their state only.
// No localisation file ships, so Localization.Get returns the key itself.
// Events are raised when the code or the host triggers them: UIToggle.value / Set raises onChange,
// UIEventListener's onClick / onPress are public fields the host invokes.
// A tween plays only after PlayForward / PlayReverse: it runs for `duration` seconds of Time.deltaTime,
// then holds its end value and disables itself (style PingPong runs until disabled).
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
    public static string Get(string key, bool warnIfMissing = true)
    {
        return key;
    }
}

public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    internal static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            if (del.mCallback != null)
                del.mCallback();
        }
    }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;
}

public class UIBasicSprite : UIWidget
{
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public string spriteName = string.Empty;

    public void MakePixelPerfect()
    {
    }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public int spacingY;
}

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
}

public class UIGrid : MonoBehaviour
{
}

public class UILocalize : MonoBehaviour
{
}

public class UIProgressBar : MonoBehaviour
{
    public UIWidget foregroundWidget;
    public float value = 1f;
}

public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mValue;

    public bool value
    {
        get { return mValue; }
        set { Set(value); }
    }

    public void Set(bool state)
    {
        if (mValue == state)
            return;
        mValue = state;
        EventDelegate.Execute(onChange);
    }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;

    public void Set(string value, bool notify = true)
    {
        if (label != null)
            label.text = value;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public OnDragNotification onStoppedMoving;
}

// State only: no scrolling is simulated, so centring moves nothing.
public class UICenterOnChild : MonoBehaviour
{
    public void CenterOn(Transform target)
    {
    }
}

public class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        PingPong,
    }

    public float duration = 1f;
    public Style style = Style.Once;

    bool mPlaying;
    float mFactor;
    float mDirection = 1f;

    void Update()
    {
        if (!mPlaying)
            return;
        float step = duration > 0f ? Time.deltaTime / duration : 1f;
        mFactor += step * mDirection;
        if (style == Style.PingPong)
        {
            if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1f; }
            else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
            Sample(Mathf.Clamp(mFactor, 0f, 1f));
            return;
        }
        if (mFactor >= 1f || mFactor <= 0f)
        {
            mFactor = Mathf.Clamp(mFactor, 0f, 1f);
            Sample(mFactor);
            mPlaying = false;
            enabled = false;
            return;
        }
        Sample(mFactor);
    }

    void Play(float direction)
    {
        mDirection = direction;
        mPlaying = true;
        enabled = true;
    }

    public void PlayForward()
    {
        Play(1f);
    }

    public void PlayReverse()
    {
        Play(-1f);
    }

    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor);
    }

    protected virtual void Sample(float factor)
    {
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void Sample(float factor)
    {
        transform.localScale = Vector3.Lerp(from, to, factor);
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void Sample(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.color = Color.Lerp(from, to, factor);
    }
}

// No rotation is kept: the scripts set no from / to on it, so it only plays and ends.
public class TweenRotation : UITweener
{
}
