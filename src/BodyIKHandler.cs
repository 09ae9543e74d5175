using UnityEngine;

/// <summary>
/// Applies one common weight to the body's IK. Init runs from Awake, because subclasses have their
/// own Start and Update.
/// </summary>
public class BodyIKHandler : MonoBehaviour
{
	protected Body m_body;

	private float m_commonWeight;

	public virtual float CommonWeight
	{
		get { return m_commonWeight; }
		set { m_commonWeight = value; }
	}

	void Awake()
	{
		Init();
	}

	protected virtual void Init()
	{
		m_body = GetComponent<Body>();
	}
}
