// Stand-in for 2D Toolkit (tk2d): sprites, text meshes and UI items keep their state and raise their events only.
// No sprite collection ships, so GetSpriteIdByName always answers the default value.
// Setting Value / Text / SelectedIndex to a new value raises OnScroll / OnTextChange / OnChange. The click
// handlers of tk2dUIItem and tk2dButton are public delegate fields, which the host invokes for a click.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData
{
    public int GetSpriteIdByName(string name, int defaultValue)
    {
        return defaultValue;
    }
}

public class tk2dBaseSprite : MonoBehaviour
{
    public tk2dSpriteCollectionData Collection = new tk2dSpriteCollectionData();
    public int spriteId;
    public Color color = Color.white;
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTiledSprite : tk2dBaseSprite
{
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    string mClipName;

    public void Play(string name)
    {
        mClipName = name;
    }
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public int maxChars = 16;

    public void Commit()
    {
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public Action OnClick;
    public Action<tk2dUIItem> OnClickUIItem;
}

public class tk2dButton : MonoBehaviour
{
    public delegate void ButtonHandler(tk2dButton source);

    public ButtonHandler ButtonDownEvent;
    public ButtonHandler ButtonUpEvent;
}

public class tk2dUIManager : MonoBehaviour
{
    public static tk2dUIManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }
}

public class tk2dUIProgressBar : MonoBehaviour
{
    public float Value;
}

public class tk2dUIScrollbar : MonoBehaviour
{
    public event Action<tk2dUIScrollbar> OnScroll;

    float mValue;

    public float Value
    {
        get { return mValue; }
        set
        {
            if (mValue == value)
                return;
            mValue = value;
            if (OnScroll != null)
                OnScroll(this);
        }
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    public float ContentLength;
    public float Value;
}

public class tk2dUITextInput : MonoBehaviour
{
    public tk2dTextMesh inputLabel;
    public event Action<tk2dUITextInput> OnTextChange;

    string mText = string.Empty;

    public string Text
    {
        get { return mText; }
        set
        {
            if (mText == value)
                return;
            mText = value;
            if (inputLabel != null)
                inputLabel.text = value;
            if (OnTextChange != null)
                OnTextChange(this);
        }
    }
}

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
    public event Action<tk2dUIToggleButtonGroup> OnChange;

    int mSelectedIndex;

    public int SelectedIndex
    {
        get { return mSelectedIndex; }
        set
        {
            if (mSelectedIndex == value)
                return;
            mSelectedIndex = value;
            if (OnChange != null)
                OnChange(this);
        }
    }
}
