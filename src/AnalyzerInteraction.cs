using UnityEngine;

/// <summary>
/// Looks for a possible interaction of the body with the environment and keeps its contact data.
/// </summary>
public class AnalyzerInteraction : MonoBehaviour
{
	protected Body m_body;
	protected InteractionInfo m_interactionData;

	public InteractionInfo InteractionData { get { return m_interactionData; } }

	public virtual void Init(Body body)
	{
		m_body = body;
		m_body.OnWillChangedBodyState += OnWillChangedBodyState;
	}

	public virtual bool IsCorrectOrientationForInteraction()
	{
		return true;
	}

	protected virtual void OnWillChangedBodyState(Body.State bodyState)
	{
	}
}
