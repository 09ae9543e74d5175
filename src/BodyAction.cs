using UnityEngine;

/// <summary>
/// A named move of the body ("squat", "push"). It updates only between Perform and Complete, and
/// on completion it starts the action that follows it, if any.
/// </summary>
public class BodyAction : MonoBehaviour
{
	public string m_actionName;
	public BodyAction m_nextAction;

	public static System.Action<BodyAction> OnEnded = (a) => { };

	protected Body m_body;
	protected float m_percentageCompletion;

	public virtual void Init(Body body)
	{
		m_body = body;
		// A reset puts the body back at rest, so an action cut off by it must not go on.
		m_body.OnBodyReset += () => { enabled = false; };

		enabled = false;
	}

	public virtual void Perform()
	{
		enabled = true;

		BodyController.Instance.OnBodyEvent(m_actionName);
	}

	protected void Complete()
	{
		enabled = false;

		OnEnded(this);

		// The next move goes through the body, so it becomes the body's current action.
		if (m_nextAction != null)
		{
			m_body.Action(m_nextAction.m_actionName);
		}
	}
}
