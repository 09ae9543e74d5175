using UnityEngine;

/// <summary>
/// Holds the full-screen fade and the view groups, which are children of this object.
/// </summary>
public class GuiSystem : Singleton<GuiSystem>
{
	public UIFadeController m_fadeController;

	public UIViewGroup GetViewGroup(string groupName)
	{
		foreach (UIViewGroup viewGroup in GetComponentsInChildren<UIViewGroup>(true))
		{
			if (viewGroup.m_groupName == groupName)
				return viewGroup;
		}

		return null;
	}
}
