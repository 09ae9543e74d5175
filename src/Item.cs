/*
 * A pickup, either a coin or a power-up. Touching the bone or bone-trigger layer fires the static
 * OnPickUp event and hides the object.
 */
using UnityEngine;
using System;

public class Item : LocationObject
{
    public ItemType m_itemType;
    public bool m_isGenerationType = true;
    public int m_count;

    public static Action<Item> OnPickUp = (a) => { };

    public enum ItemType
    {
        Coin,
        PowerUp
    }


    protected override void Init()
    {
        base.Init();
        CacheSourceTransform();
    }

    void Start()
    {
    }


    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == Layers.m_boneTriggerLayer || other.gameObject.layer == Layers.m_boneLayer)
        {
            PickUp();
        }
    }

    public virtual void PickUp()
    {
        OnPickUp(this);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// For short times or an inactive object, the iTween animation is skipped: any running tween is
    /// stopped and the scale is set directly.
    /// </summary>
    public void SetScale(Vector3 scale, float time)
    {
        if(gameObject.activeSelf && time > 0.001f)
        {
            iTween.ScaleTo(gameObject, scale, time);
        }
        else
        {
            iTween.Stop(gameObject);
            transform.localScale = scale;
        }
    }

    /// <summary>
    /// Playing the rotation clip and then advancing the animator by time offsets the clip's phase.
    /// </summary>
    public void SetSeekAnimation(float time)
    {
        MyAnimator.Play("CoinRotation");
        MyAnimator.Update(time);
    }

}
