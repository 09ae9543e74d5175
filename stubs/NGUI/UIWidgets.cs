// Stand-in for NGUI (plain replacement of the third-party UI asset).
using UnityEngine;

/// <summary>Base of panels and widgets: both have an alpha.</summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    Color mColor = Color.white;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
}

public abstract class UIBasicSprite : UIWidget
{
    float mFillAmount = 1f;

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = value < 0f ? 0f : value > 1f ? 1f : value; } }
}

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text { get { return mText; } set { mText = value ?? ""; } }
}

/// <summary>Sets its label's text to Localization.Get(key) once the language has been chosen.</summary>
public class UILocalize : MonoBehaviour
{
    public string key;

    void Awake()
    {
        GetComponent<UILabel>().text = Localization.Get(key);
    }
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public override float alpha { get { return mAlpha; } set { mAlpha = value < 0f ? 0f : value > 1f ? 1f : value; } }
}
