/*
 * Fronts the three named UI view groups, Screen, Window and Popup, so callers pick a group by
 * ViewType instead of holding group references. Each method forwards to the matching UIViewGroup.
 */
using UnityEngine;

public class GuiManager : Singleton<GuiManager>
{
	//--------------------------------------------------------------
	#region ENUM
	public enum ViewType
	{
		Screen = 0,
		Window,
		Popup,
	}
	#endregion

	private UIViewGroup m_screenViewGroup;
	private UIViewGroup m_windowViewGroup;
	private UIViewGroup m_popupViewGroup;

	#region UNITY METÓDUSOK
	
	private void Awake()
	{
		m_screenViewGroup = GuiSystem.Instance.GetViewGroup("Screen");
		m_windowViewGroup = GuiSystem.Instance.GetViewGroup("Window");
		m_popupViewGroup = GuiSystem.Instance.GetViewGroup("Popup");
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	#endregion
	
	#region VIEW MŰVELETEK

	/// <summary>
	/// Returns null for a ViewType outside the three cases.
	/// </summary>
	public UIView GetCurrentView(ViewType viewType)
	{
		UIView currentView = null;
		switch (viewType)
		{
			case ViewType.Screen:
				currentView = m_screenViewGroup.CurrentView;
				break;

			case ViewType.Window:
				currentView = m_windowViewGroup.CurrentView;
				break;

			case ViewType.Popup:
				currentView = m_popupViewGroup.CurrentView;
				break;
		}
		return currentView;
	}
	
	/// <summary>
	/// View megjelenítése
	/// </summary>
	/// <param name="isPushQueued">Ha éppen meg van jelenítve egy view, bele teszi a kövi sorba</param>
	/// <returns>A megjelenített UIView</returns>
	public UIView ShowView(ViewType viewType, string viewName, bool isPushQueued = false)
	{
		UIView retView = null;
		// The group first looks up an existing view by name, then tries to load one from its
		// prefabs. The result, which may be null, is returned either way.
		switch (viewType)
		{
			case ViewType.Screen:
				retView = m_screenViewGroup.ShowViewByName(viewName, isPushQueued);
				break;

			case ViewType.Window:
				retView = m_windowViewGroup.ShowViewByName(viewName, isPushQueued);
				break;

			case ViewType.Popup:
				retView = m_popupViewGroup.ShowViewByName(viewName, isPushQueued);
				break;
		}
		return retView;
	}

	/// <summary>
	/// Passing null makes the group hide its current view. Once that view is hidden, the group
	/// shows the first queued view, or deactivates when the queue is empty.
	/// </summary>
	public void HideView(ViewType viewType)
	{
		switch (viewType)
		{
			case ViewType.Screen:
				m_screenViewGroup.ShowView(null);
				break;

			case ViewType.Window:
				m_windowViewGroup.ShowView(null);
				break;

			case ViewType.Popup:
				m_popupViewGroup.ShowView(null);
				break;
		}
	}
	#endregion
}
