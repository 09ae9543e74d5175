using UnityEngine;

/// <summary>
/// Contact of the body with the environment, found by an analyzer.
/// </summary>
public struct InteractionInfo
{
	public Vector3 normal;
	public Vector3 point;
	public GameObject pickObject;
}
