using UnityEngine;
using System;

/// <summary>
/// Full-screen fade. Its object is active while the fade covers any of the screen and is
/// deactivated once it has faded out.
/// </summary>
public class UIFadeController : MonoBehaviour
{
	public Action OnFadeInFinished = () => { };

	public float m_fadeTime = 0.5f;

	private float m_alpha;
	private float m_fromAlpha;
	private float m_toAlpha;
	private float m_time;
	private float m_delay;
	private bool m_ignoreTimeScale;
	private bool m_isFading;
	private Action m_onFinished;

	public void ShowFadeIn()
	{
		m_isFading = false;
		gameObject.SetActive(true);
		SetAlpha(1f);
	}

	public void StartFadeIn(Action onFinished)
	{
		StartFade(1f, onFinished, true, 0f);
	}

	/// <summary>
	/// delay: seconds the fade stays before it starts to clear.
	/// </summary>
	public void StartFadeOut(Action onFinished = null, bool ignoreTimeScale = false, float delay = 0f)
	{
		StartFade(0f, onFinished, ignoreTimeScale, delay);
	}

	private void StartFade(float toAlpha, Action onFinished, bool ignoreTimeScale, float delay)
	{
		gameObject.SetActive(true);
		m_fromAlpha = m_alpha;
		m_toAlpha = toAlpha;
		m_onFinished = onFinished;
		m_ignoreTimeScale = ignoreTimeScale;
		m_delay = delay;
		m_time = 0f;
		m_isFading = true;
	}

	private void Update()
	{
		if (!m_isFading)
			return;

		float deltaTime = m_ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (m_delay > 0f)
		{
			m_delay -= deltaTime;
			return;
		}

		m_time += deltaTime;
		float t = m_fadeTime > 0f ? Mathf.Clamp(m_time / m_fadeTime, 0f, 1f) : 1f;
		SetAlpha(Mathf.Lerp(m_fromAlpha, m_toAlpha, t));
		if (t < 1f)
			return;

		// Cleared before the callbacks, which may start the next fade at once.
		m_isFading = false;
		bool isFadeIn = m_toAlpha > 0f;
		Action onFinished = m_onFinished;
		m_onFinished = null;

		if (!isFadeIn)
			gameObject.SetActive(false);

		if (onFinished != null)
			onFinished();

		if (isFadeIn)
			OnFadeInFinished();
	}

	private void SetAlpha(float alpha)
	{
		m_alpha = alpha;
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.alpha = alpha;
	}
}
