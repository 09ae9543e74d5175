using UnityEngine;
using System;

/// <summary>
/// One screen, window or popup of a UIViewGroup. Shown and hidden by activating its object; the
/// UIViewAnimation components under it play on ShowWithAnimation / HideWithAnimation, and
/// OnShowedView / OnHiddenView are raised when all of them have finished (at once when it has none).
/// </summary>
public class UIView : MonoBehaviour
{
	public Action<UIView> OnShowedView = (a) => { };
	public Action<UIView> OnHiddenView = (a) => { };
	public Action<UIView> OnDestroyView = (a) => { };

	public bool m_requireClosedPreviousView = true;

	public bool UseAnimation { get { return m_animations.Length > 0; } }

	private UIViewAnimation[] m_animations = new UIViewAnimation[0];
	private int m_playingAnimations;
	private bool m_isShowing;

	public virtual void Init(UIViewGroup viewGroup)
	{
		m_animations = GetComponentsInChildren<UIViewAnimation>(true);
		foreach (UIViewAnimation animation in m_animations)
		{
			animation.Init(this);
		}
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		if (!gameObject.activeSelf)
			return;

		m_playingAnimations = 0;
		gameObject.SetActive(false);
		OnHiddenView(this);
	}

	public void ShowWithAnimation()
	{
		Debug.Log("[View] show " + name);
		m_isShowing = true;
		Show();
		PlayAnimations();
	}

	public void HideWithAnimation()
	{
		if (!gameObject.activeSelf)
			return;

		m_isShowing = false;
		PlayAnimations();
	}

	public void Destroy()
	{
		OnDestroyView(this);
		UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>
	/// Called by the view's animations; a report of an animation that was replaced is ignored.
	/// </summary>
	public void NotifyAnimationFinished(bool isShowAnimation)
	{
		if (isShowAnimation == m_isShowing && m_playingAnimations > 0 && --m_playingAnimations == 0)
			FinishAnimations();
	}

	private void PlayAnimations()
	{
		m_playingAnimations = m_animations.Length;
		foreach (UIViewAnimation animation in m_animations)
		{
			if (m_isShowing)
				animation.PlayShow(true);
			else
				animation.PlayHide(true);
		}

		if (m_animations.Length == 0)
			FinishAnimations();
	}

	private void FinishAnimations()
	{
		if (m_isShowing)
		{
			OnShowedView(this);
		}
		else
		{
			gameObject.SetActive(false);
			OnHiddenView(this);
		}
	}
}
