// Stand-in for NGUI (plain replacement of the third-party UI asset).
using System.Collections.Generic;
using UnityEngine;

/// <summary>A callback.</summary>
public class EventDelegate
{
    public delegate void Callback();

    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        return false;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; ++i)
            if (list[i] != null) list[i].Execute();
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }
}

public abstract class UIWidgetContainer : MonoBehaviour { }

/// <summary>Tints the widget of tweenTarget (default: own object) by state: normal, pressed, disabled.</summary>
public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Pressed, Disabled }

    public GameObject tweenTarget;
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.gray;

    protected State mState = State.Normal;
    Color mDefaultColor;
    UIWidget mWidget;
    bool mInitDone;

    /// <summary>The widget's colour when first needed; the colour of the normal state.</summary>
    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { Init(); mDefaultColor = value; if (mState == State.Normal) SetState(State.Normal, true); }
    }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    protected void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = tweenTarget.GetComponent<UIWidget>();
        mDefaultColor = mWidget != null ? mWidget.color : Color.white;
    }

    public virtual void SetState(State state, bool instant)
    {
        Init();
        mState = state;
        if (mWidget != null)
            mWidget.color = state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
    }

    protected virtual void OnPress(bool isPressed)
    {
        if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
    }
}

/// <summary>Runs onClick when it gets OnClick while enabled (enabled = component enabled and its collider, if any, enabled).</summary>
public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    string mNormalSprite;

    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    /// <summary>Sprite name shown in the normal state (on the tweenTarget's UISprite).</summary>
    public string normalSprite
    {
        get
        {
            if (mNormalSprite == null && Sprite != null) mNormalSprite = Sprite.spriteName;
            return mNormalSprite;
        }
        set
        {
            mNormalSprite = value;
            if (mState == State.Normal && Sprite != null) Sprite.spriteName = value;
        }
    }

    UISprite Sprite { get { Init(); return tweenTarget.GetComponent<UISprite>(); } }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        if (state == State.Normal && mNormalSprite != null && Sprite != null) Sprite.spriteName = mNormalSprite;
    }

    protected virtual void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();

    /// <summary>The bar whose onChange is running.</summary>
    public static UIProgressBar current;

    public OnDragFinished onDragFinished;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    protected float mValue = 1f;

    static UIProgressBar() { Engine.OnReset += () => current = null; }

    /// <summary>0..1; a change runs onChange (with current set) if the bar is enabled and active.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = value < 0f ? 0f : value > 1f ? 1f : value;
            if (mValue == v) return;
            mValue = v;
            if (current == null && enabled && gameObject.activeInHierarchy)
            {
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = null; }
            }
        }
    }

    /// <summary>Host helper: the end of a drag (runs onDragFinished).</summary>
    public void FinishDrag()
    {
        if (onDragFinished != null) onDragFinished();
    }
}

public class UISlider : UIProgressBar { }

/// <summary>NGUI's event camera. The host taps objects with Press/Click (messages sent like NGUI does).</summary>
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public GameObject pressed;
    }

    /// <summary>The touch being processed (set only while OnPress/OnClick are sent).</summary>
    public static MouseOrTouch currentTouch;
    /// <summary>Screen position of the touch; the host may set it before Press.</summary>
    public static Vector2 lastTouchPosition;

    static MouseOrTouch mTouch = new MouseOrTouch();

    static UICamera()
    {
        Engine.OnReset += () => { currentTouch = null; lastTouchPosition = Vector2.zero; mTouch = new MouseOrTouch(); };
    }

    /// <summary>Whether a tap can reach go: active, and its collider (if any) enabled.</summary>
    public static bool CanHit(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Collider col = go.GetComponent<Collider>();
        return col == null || col.enabled;
    }

    /// <summary>Sends OnPress(pressed) to go; the touch stays pressed on go until released.</summary>
    public static void Press(GameObject go, bool pressed)
    {
        if (go == null) return;
        if (pressed && !CanHit(go)) { Debug.Log("[NGUI] " + go.name + " cannot be tapped"); return; }
        mTouch.pos = lastTouchPosition;
        if (pressed) mTouch.pressed = go;
        Notify(go, "OnPress", pressed);
        if (!pressed) mTouch.pressed = null;
    }

    /// <summary>A tap: Press true, Press false, then OnClick.</summary>
    public static void Click(GameObject go)
    {
        if (!CanHit(go)) { Debug.Log("[NGUI] " + (go != null ? go.name : "null") + " cannot be tapped"); return; }
        Press(go, true);
        Press(go, false);
        if (CanHit(go)) Notify(go, "OnClick", null);
    }

    static void Notify(GameObject go, string message, object arg)
    {
        currentTouch = mTouch;
        try { go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver); }
        finally { currentTouch = null; }
    }
}
