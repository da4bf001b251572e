// Stand-in for NGUI (Tasharen): widgets, toggles, inputs, listeners and tweens keep their state only (a progress
// bar's value stays within 0..1, as NGUI's does).
// No localisation file ships, so Localization.Get returns the key itself.
// Events are raised when the code or the host triggers them: UIToggle.value / Set raises onChange (a click,
// the host's OnClick message, flips a toggle; a group of toggles acts as tabs), UIEventListener's onClick /
// onPress are public fields the host invokes, UIInput takes typed text through Insert (the host's
// `type NAME TEXT`).
// A tween plays only after PlayForward / PlayReverse: it runs for `duration` seconds of Time.deltaTime,
// then holds its end value, disables itself and runs onFinished (style PingPong runs until disabled).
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

// The value stays within 0..1, as NGUI's does (code that fills a bar in steps ends on exactly 1).
public class UIProgressBar : MonoBehaviour
{
    public UIWidget foregroundWidget;
    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp(value, 0f, 1f); }
    }
}

// A click flips a toggle. Toggles of one group (not 0; the scene sets it) are tabs: the one turned on turns its
// sibling toggles of that group off, and a click leaves the one that is on as it is.
public class UIToggle : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public int group;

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
        Transform parent = transform.parent;
        if (state && group != 0 && parent != null)
            for (int i = 0; i < parent.childCount; i++)
                foreach (UIToggle other in parent.GetChild(i).gameObject.GetComponents<UIToggle>())
                    if (other != this && other.group == group)
                        other.Set(false);
        EventDelegate.Execute(onChange);
    }

    void OnClick()
    {
        if (group == 0 || !mValue)
            value = !value;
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

    // Typed text goes in at the end of the label (NGUI's Insert); the host types with `type NAME TEXT`.
    protected virtual void Insert(string text)
    {
        if (label != null)
            label.text += text;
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
    public List<EventDelegate> onFinished = new List<EventDelegate>();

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
            EventDelegate.Execute(onFinished);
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
