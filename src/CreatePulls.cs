/*
 * For each configured Resources path, loads every prefab found there and builds a Pull named after
 * it under the PullManager, holding numCopies instances.
 */
using UnityEngine;

public class CreatePulls : MonoBehaviour
{
	[System.Serializable]
	public struct PullParams
	{
		public string prefabPath;
		public int numCopies;
	}

	public PullParams[] m_parameters;

	private PullManager m_pullManager;

	private void Awake()
	{
		m_pullManager = FindObjectOfType(typeof(PullManager)) as PullManager;

		foreach (PullParams pullParams in m_parameters)
		{
			// One path may yield several prefabs, and each of them gets its own pull with the same
			// copy count.
			GameObject[] prefabs = Resources.LoadAll<GameObject>(pullParams.prefabPath);

			foreach (GameObject prefab in prefabs)
			{
				CreatePull(prefab.name, prefab, pullParams.numCopies);
			}
		}
	}

	private void CreatePull(string pullName, GameObject prefab, int numCopies)
	{
		// Create empty game object
		GameObject newPullObject = new GameObject(pullName + "Pull");

		// Create pull
		Pull newPull = newPullObject.AddComponent<Pull>();
		// Automatic generation is switched off, and Generate runs only after the prefab, name,
		// parent and copy count are set.
		newPull.m_isGenerateOnAwake = false;
		newPull.m_pullName = pullName;
		newPull.m_prefab = prefab;
		newPull.transform.parent = m_pullManager.transform;
		newPull.m_numCopies = numCopies;

		newPull.Generate();
	}
}
