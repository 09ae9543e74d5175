/*
 * Drives the show and hide transitions of UI views with NGUI tweeners. Param components sit on the
 * objects to animate and hold start, show and hide values with durations, curves and delays. Each
 * animation subclass calls Init<T> with its param type, then loops over m_tweenParams on PlayShow
 * or PlayHide: it either snaps every object to its target or starts one tweener per param. One
 * tweener per play gets the finish callback, which leads to the base class notification. The three
 * subclasses animate alpha, local position, and position, rotation or scale with optional offsets.
 */
using UnityEngine;

public class AlphaTweenParam : TweenParamBase
{
	/// <summary>
	/// These are the alpha at the start of an animated show, at the end of a show and at the end of
	/// a hide.
	/// </summary>
	public float m_start;
	public float m_show;
	public float m_hide;

	public float m_showDuration = 1f;
	public float m_hideDuration = 1f;

	public AnimationCurve m_showCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public AnimationCurve m_hideCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	/// <summary>
	/// Seconds before the tween starts, copied to the tweener's delay.
	/// </summary>
	public float m_showDelay;
	public float m_hideDelay;

	/// <summary>
	/// Falls back to the first UITweener on this object when none was assigned, and keeps it once
	/// found.
	/// </summary>
	public UITweener Tween
	{
		get
		{
			if (m_tween == null)
				m_tween = GetComponent<UITweener>();

			return m_tween;
		}
		set
		{
			m_tween = value;
		}
	}

	private UITweener m_tween;
}

public class TransformTweenParam : TweenParamBase
{
	public enum TransformType
	{
		POSITION,
		ROTATION,
		SCALE,
	}

	public Vector3 m_start;
	public Vector3 m_show;
	public Vector3 m_hide;

	public float m_showDuration = 1f;
	public float m_hideDuration = 1f;

	public AnimationCurve m_showCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public AnimationCurve m_hideCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	public float m_showDelay;
	public float m_hideDelay;

	/// <summary>
	/// When set, start, show and hide are added to the object's own local position, scale or Euler
	/// angles instead of being used as absolute values.
	/// </summary>
	public bool m_isOffset;

	public TransformType m_transformType;

	public UITweener Tween
	{
		get
		{
			if (m_tween == null)
				m_tween = GetComponent<UITweener>();

			return m_tween;
		}
		set
		{
			m_tween = value;
		}
	}

	/// <summary>
	/// Each of these getters runs InitValues first, so the first read fixes all three values.
	/// </summary>
	public Vector3 StartValue
	{
		get
		{
			InitValues();
			return m_startValue;
		}
	}

	public Vector3 ShowValue
	{
		get
		{
			InitValues();
			return m_showValue;
		}
	}

	public Vector3 HideValue
	{
		get
		{
			InitValues();
			return m_hideValue;
		}
	}

	private UITweener m_tween;
	private Vector3 m_startValue;
	private Vector3 m_showValue;
	private Vector3 m_hideValue;
	private bool m_isValuesInitialised;

	/// <summary>
	/// Runs once: the transform read on the first call is the base for every later offset, so later
	/// changes to the object's transform do not move the targets. Example: a local position of (0,
	/// 100, 0) with m_show (0, -50, 0) gives a show value of (0, 50, 0).
	/// </summary>
	private void InitValues()
	{
		if (!m_isValuesInitialised)
		{
			m_isValuesInitialised = true;

			if (m_isOffset)
			{
				switch (m_transformType)
				{
					case TransformType.POSITION:
						m_startValue = this.transform.localPosition + m_start;
						m_showValue = this.transform.localPosition + m_show;
						m_hideValue = this.transform.localPosition + m_hide;
						break;
					case TransformType.SCALE:
						m_startValue = this.transform.localScale + m_start;
						m_showValue = this.transform.localScale + m_show;
						m_hideValue = this.transform.localScale + m_hide;
						break;
					case TransformType.ROTATION:
						m_startValue = this.transform.localEulerAngles + m_start;
						m_showValue = this.transform.localEulerAngles + m_show;
						m_hideValue = this.transform.localEulerAngles + m_hide;
						break;
				}
			}
			else
			{
				m_startValue = m_start;
				m_showValue = m_show;
				m_hideValue = m_hide;
			}
		}
	}
}

public class TweenParamBase : MonoBehaviour
{
	public bool m_enabled = true;
}

public class UIViewAlphaAnimation : UIViewAnimation
{
	public bool m_ignoreTimeScale;

	public override void Init(UIView view)
	{
		Init<AlphaTweenParam>(view);
	}

	/// <summary>
	/// Without animation, every param jumps to its show alpha and no finish callback is sent. With
	/// animation, each param is reset to its start alpha and then tweened.
	/// </summary>
	public override void PlayShow(bool withAnimation)
	{
		if (!withAnimation)
		{
			foreach (AlphaTweenParam tweenParam in m_tweenParams)
			{
				SetAlpha(tweenParam, tweenParam.m_show);
			}
		}
		else
		{
			TweenAlpha lastTween = null;

			foreach (AlphaTweenParam tweenParam in m_tweenParams)
			{
				SetAlpha(tweenParam, tweenParam.m_start);

				// Create tweener
				lastTween = TweenAlpha.Begin(tweenParam.gameObject, tweenParam.m_showDuration, tweenParam.m_show);
				lastTween.delay = tweenParam.m_showDelay;
				lastTween.animationCurve = tweenParam.m_showCurve;
				lastTween.ignoreTimeScale = m_ignoreTimeScale;
			}

			// Only the last tweener created reports completion. Its duration grows by 0.01
			// seconds, and when done it calls OnFinishedShow on this object by name. Nothing is
			// reported when there are no params.
			if (lastTween != null)
			{
				lastTween.duration += 0.01f;
				lastTween.eventReceiver = gameObject;
				lastTween.callWhenFinished = "OnFinishedShow";
			}
		}
	}

	/// <summary>
	/// Hiding tweens from the current alpha without resetting it first.
	/// </summary>
	public override void PlayHide(bool withAnimation)
	{
		if (withAnimation)
		{
			TweenAlpha lastTween = null;
			foreach (AlphaTweenParam tweenParam in m_tweenParams)
			{
				// Create tweener
				lastTween = TweenAlpha.Begin(tweenParam.gameObject, tweenParam.m_hideDuration, tweenParam.m_hide);
				lastTween.delay = tweenParam.m_hideDelay;
				lastTween.animationCurve = tweenParam.m_hideCurve;
				lastTween.ignoreTimeScale = m_ignoreTimeScale;
			}

			if (lastTween != null)
			{
				lastTween.duration += 0.01f;
				lastTween.eventReceiver = gameObject;
				lastTween.callWhenFinished = "OnFinishedHide";
			}
		}
		else
		{
			foreach (AlphaTweenParam tweenParam in m_tweenParams)
			{
				SetAlpha(tweenParam, tweenParam.m_hide);
			}
		}
	}

	private void OnFinishedShow()
	{
		NotifyShowAnimationFinished();
	}

	private void OnFinishedHide()
	{
		NotifyHideAnimationFinished();
	}

	/// <summary>
	/// A UIPanel on the param's object takes precedence; otherwise the object must carry a
	/// UIWidget.
	/// </summary>
	private void SetAlpha(AlphaTweenParam tweenParam, float alpha)
	{
		UIPanel uiPanel = tweenParam.GetComponent<UIPanel>();
		if (uiPanel != null)
		{
			uiPanel.alpha = alpha;
		}
		else
		{
			UIWidget uiWidget = tweenParam.GetComponent<UIWidget>();
			uiWidget.alpha = alpha;
		}
	}
}

public class UIViewPositionAnimation : UIViewAnimation
{
	public bool m_ignoreTimeScale;

	public override void Init(UIView view)
	{
		Init<TransformTweenParam>(view);
	}

	/// <summary>
	/// Uses the raw m_start, m_show and m_hide as local positions, so m_isOffset, m_transformType
	/// and m_enabled play no part here.
	/// </summary>
	public override void PlayShow(bool withAnimation)
	{
		if (!withAnimation)
		{
			foreach (TransformTweenParam tweenParam in m_tweenParams)
			{
				tweenParam.gameObject.transform.localPosition = tweenParam.m_show;
			}
		}
		else
		{
			TweenPosition lastTween = null;
			foreach (TransformTweenParam tweenParam in m_tweenParams)
			{
				tweenParam.gameObject.transform.localPosition = tweenParam.m_start;
				lastTween = TweenPosition.Begin(tweenParam.gameObject, tweenParam.m_showDuration, tweenParam.m_show);
				lastTween.delay = tweenParam.m_showDelay;
				lastTween.animationCurve = tweenParam.m_showCurve;
				lastTween.ignoreTimeScale = m_ignoreTimeScale;
			}
			if (lastTween != null)
			{
				lastTween.duration += 0.01f;
				lastTween.eventReceiver = gameObject;
				lastTween.callWhenFinished = "OnFinishedShow";
			}
		}
	}

	public override void PlayHide(bool withAnimation)
	{
		if (withAnimation)
		{
			TweenPosition lastTween = null;
			foreach (TransformTweenParam tweenParam in m_tweenParams)
			{
				lastTween = TweenPosition.Begin(tweenParam.gameObject, tweenParam.m_hideDuration, tweenParam.m_hide);
				lastTween.delay = tweenParam.m_hideDelay;
				lastTween.animationCurve = tweenParam.m_hideCurve;
				lastTween.ignoreTimeScale = m_ignoreTimeScale;
			}
			if (lastTween != null)
			{
				lastTween.duration += 0.01f;
				lastTween.eventReceiver = gameObject;
				lastTween.callWhenFinished = "OnFinishedHide";
			}
		}
		else
		{
			foreach (TransformTweenParam tweenParam in m_tweenParams)
			{
				tweenParam.gameObject.transform.localPosition = tweenParam.m_hide;
			}
		}
	}

	private void OnFinishedShow()
	{
		NotifyShowAnimationFinished();
	}

	private void OnFinishedHide()
	{
		NotifyHideAnimationFinished();
	}
}

public class UIViewTransformAnimation : UIViewAnimation
{
	public bool m_ignoreTimeScale;

	public TransformTweenParam m_mainTween;

	public override void Init(UIView view)
	{
		Init<TransformTweenParam>(view);
	}

	/// <summary>
	/// Disabled params are skipped in every branch. The immediate path applies ShowValue at once
	/// through PlayTween, which returns no tweener in that case.
	/// </summary>
	public override void PlayShow(bool withAnimation)
	{
		if (!withAnimation)
		{
			foreach (TransformTweenParam tweenParam in m_tweenParams)
			{
				if (tweenParam.m_enabled)
				{
					PlayTween(tweenParam, tweenParam.ShowValue, tweenParam.m_showDuration, true);
				}
			}
		}
		else
		{
			UITweener lastTween = null;

			foreach (TransformTweenParam tweenParam in m_tweenParams)
			{
				// Each enabled param first snaps to StartValue, so the tween always runs from
				// there. The new tweener is stored on the param so that HookCompletion can pick
				// m_mainTween's own tweener.
				if (tweenParam.m_enabled)
				{
					// Set Start
					PlayTween(tweenParam, tweenParam.StartValue, tweenParam.m_showDuration, true);

					// Create Tween
					lastTween = PlayTween(tweenParam, tweenParam.ShowValue, tweenParam.m_showDuration);
					lastTween.animationCurve = tweenParam.m_showCurve;
					lastTween.ignoreTimeScale = m_ignoreTimeScale;
					lastTween.delay = tweenParam.m_showDelay;

					// Store for reset
					tweenParam.Tween = lastTween;
				}
			}

			HookCompletion(lastTween, "OnFinishedShow");
		}
	}

	public override void PlayHide(bool withAnimation)
	{
		if (withAnimation)
		{
			UITweener newTween = null;
			

			foreach (TransformTweenParam tweenParam in m_tweenParams)
			{
				// Hiding starts from wherever the object currently is; there is no snap to a start
				// value.
				if (tweenParam.m_enabled)
				{
					// Create Tween
					newTween = PlayTween(tweenParam, tweenParam.HideValue, tweenParam.m_hideDuration);
					newTween.animationCurve = tweenParam.m_hideCurve;
					newTween.ignoreTimeScale = m_ignoreTimeScale;
					newTween.delay = tweenParam.m_hideDelay;

					// Store for reset
					tweenParam.Tween = newTween;
				}
			}

			HookCompletion(newTween, "OnFinishedHide");
		}
		else
		{
			foreach (TransformTweenParam tweenParam in m_tweenParams)
			{
				if (tweenParam.m_enabled)
				{
					PlayTween(tweenParam, tweenParam.HideValue, tweenParam.m_hideDuration, true);
				}
			}
		}
	}

	/// <summary>
	/// Completion is tied to m_mainTween, so it should be the longest-running param; when it is
	/// unset, disabled or has no tweener, the last tween created reports it instead.
	/// </summary>
	private void HookCompletion(UITweener lastTween, string callWhenFinished)
	{
		// The Tween getter may also return a UITweener found by GetComponent when this play stored
		// none for the main param.
		UITweener tween = m_mainTween != null && m_mainTween.m_enabled && m_mainTween.Tween != null ? m_mainTween.Tween : lastTween;
		if (tween != null)
		{
			tween.duration += 0.01f;
			tween.eventReceiver = gameObject;
			tween.callWhenFinished = callWhenFinished;
		}
	}

	/// <summary>
	/// With isImmediately, the value is applied to the transform and null is returned; otherwise
	/// the matching NGUI tweener is started and returned. Null is also returned for a type outside
	/// the three cases.
	/// </summary>
	protected UITweener PlayTween(TransformTweenParam tweenParam, Vector3 to, float duration, bool isImmediately = false)
	{
		switch (tweenParam.m_transformType)
		{
			case TransformTweenParam.TransformType.POSITION:
				if (isImmediately)
				{
					tweenParam.transform.localPosition = to;
				}
				else
				{
					return TweenPosition.Begin(tweenParam.gameObject, duration, to);
				}
				break;

			case TransformTweenParam.TransformType.ROTATION:
				// Euler angles become a quaternion, and the tweener is set to interpolate
				// quaternions. Example: to (0, 0, 90) gives a quarter turn about z.
				Quaternion cachedQuaternion = Quaternion.identity;
				cachedQuaternion.eulerAngles = to;
				if (isImmediately)
				{
					tweenParam.transform.localRotation = cachedQuaternion;
				}
				else
				{
					TweenRotation tweenRotation = TweenRotation.Begin(tweenParam.gameObject, duration, cachedQuaternion);
					tweenRotation.quaternionLerp = true;
					return tweenRotation;
				}
				break;

			case TransformTweenParam.TransformType.SCALE:
				if (isImmediately)
				{
					tweenParam.transform.localScale = to;
				}
				else
				{
					return TweenScale.Begin(tweenParam.gameObject, duration, to);
				}
				break;
		}

		return null;
	}

	/// <summary>
	/// Reached by name through the tweener's callWhenFinished.
	/// </summary>
	private void OnFinishedShow()
	{
		NotifyShowAnimationFinished();
	}

	private void OnFinishedHide()
	{
		NotifyHideAnimationFinished();
	}
}
