/*
 * Base for a view's show/hide animations: a subclass's Init calls Init<T> to gather the view's T
 * tween parameters, and each finished animation reports back so the view can count them down.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Show/hide animation of a UIView, driven by the TweenParamBase components under the view.
/// </summary>
public abstract class UIViewAnimation : MonoBehaviour
{
	protected List<TweenParamBase> m_tweenParams = new List<TweenParamBase>();

	private UIView m_view;

	public abstract void Init(UIView view);

	public abstract void PlayShow(bool withAnimation);

	public abstract void PlayHide(bool withAnimation);

	protected void Init<T>(UIView view) where T : TweenParamBase
	{
		m_view = view;
		// Cleared so that a repeated Init does not add the same parameters twice.
		m_tweenParams.Clear();
		m_tweenParams.AddRange(view.GetComponentsInChildren<T>(true));
	}

	protected void NotifyShowAnimationFinished()
	{
		m_view.NotifyAnimationFinished(true);
	}

	protected void NotifyHideAnimationFinished()
	{
		m_view.NotifyAnimationFinished(false);
	}
}
