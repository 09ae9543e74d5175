/*
 * Keeps UI views keyed by name and shows one at a time, with optional queuing and a fade
 * transition. Views come from children registered in Awake, or are instantiated on demand from
 * prefabs loaded from a Resources path. A switch first hides the current view; that view's hidden
 * event then calls ChangeView, which shows the pending or next queued view. OnActivate fires on
 * the first show, and OnDeactivate fires when nothing is left to show.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIViewGroup : GameObjectBase
{
	/// <summary>
	/// Default empty handlers let these be invoked without a null check.
	/// </summary>
	public Action<UIViewGroup> OnActivate = (a)=>{ };
	public Action<UIViewGroup> OnDeactivate = (a)=>{ };

	public string m_pathToViewPrefabs;
	public string m_groupName;
	
	public UIView CurrentView
	{
		get { return mCurrentView; }
	}
	public bool Activated { get { return mIsActivated; } }

	private bool mIsActivated;
	private Dictionary<string, UIView> mViews = new Dictionary<string, UIView>();	// név alapján
	private Dictionary<string, UIView> mViewPrefabs = new Dictionary<string, UIView>();
	private List<UIView> mNextViewQueue = new List<UIView>();
	private UIView mCurrentView;
	private UIView mNextView;
	private UIFadeController mFadeController;
	private bool mChangeViewAfterFadeIn;
	
	#region UNITY METÓDUSOK
	
	private void Awake()
	{
		// Amennyiben a prefab nincs bekötve, a gyermek objektumok közül válogat
		UIView[] views = GetComponentsInChildren<UIView>(true);
		// Inactive children are included, and two views with the same name make Dictionary.Add
		// throw.
		foreach (UIView view in views)
		{
			AddView(view);
		}

		// Bekötött prefabok betötése, amiket már csak meg kell jeleníteni
		if (m_pathToViewPrefabs != string.Empty)
		{
			object[] prefabsObj = Resources.LoadAll(m_pathToViewPrefabs, typeof(UIView));
			foreach (object prefabObj in prefabsObj)
			{
				UIView view = prefabObj as UIView;
				mViewPrefabs.Add(view.name, view);
			}
		}
	}

	#endregion
	
	#region MŰVELETEK A NÉZETEKKEL

	private void AddView(UIView view)
	{
		// Ha van ilyen nézet, már akkor is belerakjuk a szótárba. Ha utána cserélik a nevet, 
		// akkor úgyse fogja tudni visszatenni a szótárba, de a mentett referenciánál fog hivatkozni
		mViews.Add(view.name, view);
		view.OnShowedView += OnShowedView;
		view.OnHiddenView += OnHiddenView;
		view.OnDestroyView += OnDestroyView;
		view.Init(this);
	}

	public UIView LoadView(UIView viewPrefab)
	{
		// Infó
		if (mViews.ContainsKey(viewPrefab.name))
		{
			Debug.LogWarning("[UIViewGroup.LoadView] View loaded already with name: " + viewPrefab.name);
			return null;
		}

		// Betöltjük
		GameObject viewObj = NGUITools.AddChild(gameObject, viewPrefab.gameObject);
		UIView view = viewObj.GetComponent<UIView>();
		// Resets the name because Unity appends "(Clone)" to instantiated objects, and the view
		// must be found under its prefab name.
		view.name = viewPrefab.name;

		// Adatok
		AddView(view);

		return view;
	}

	public UIView LoadView(string viewName)
	{
		UIView viewPrefab = null;

		// Prefab lekérése betöltés nélkül
		try
		{
			// A missing key throws KeyNotFoundException, which is caught here, so an unknown name
			// logs a warning and yields null.
			viewPrefab = mViewPrefabs[viewName];
		}
		catch
		{
			Debug.LogWarning("[UIViewGroup.LoadView] View prefab not found with name: " + viewName);
		}

		if (viewPrefab == null)
			return null;

		// View betöltése
		return LoadView(viewPrefab);
	}

	public void LoadViews(string[] viewNames)
	{
		foreach (string viewName in viewNames)
		{
			LoadView(viewName);
		}
	}

	public void RemoveView(UIView view)
	{
		mViews.Remove(view.name);
		// Handlers come off before Destroy, so a destroy event raised by the view cannot reach
		// OnDestroyView and call RemoveView again.
		view.OnShowedView -= OnShowedView;
		view.OnHiddenView -= OnHiddenView;
		view.OnDestroyView -= OnDestroyView;
		view.Destroy();
	}
	
	public void RemoveView(string viewName)
	{
		UIView view = null;

		// View lekérése
		try
		{
			view = mViews[viewName];
		}
		catch
		{
			Debug.LogWarning("[UIViewGroup.RemoveView] View not found with name: " + viewName);
		}

		// View eldobása
		if (view != null)
			RemoveView(view);
	}

	public UIView GetView(string viewName)
	{
		// View lekérése
		try
		{
			return mViews[viewName];
		}
		catch
		{
			Debug.LogWarning("[UIViewGroup.GetView] View not found with name: " + viewName);
		}

		return null;
	}

	public void ShowView(UIView view, bool isPushQueued = false)
	{
		// Three cases: with nothing shown, the view appears at once; with isPushQueued, it joins
		// the queue once; otherwise the current view hides and the new one becomes pending.
		if (mCurrentView == null)
		{
			// Azonnali megjelenítés animációval
			if (view != null)
			{
				view.ShowWithAnimation();
				mCurrentView = view;
			}
		}
		else
		{
			if (isPushQueued)
			{
				// Hozzáadás a következő nézetek sorához
				if (view != null && !mNextViewQueue.Contains(view))
					mNextViewQueue.Add(view);
			}
			else
			{
				// Nézet váltása elöször elrejtéssel
				mNextView = view;

				if (mCurrentView != null)
				{
					mCurrentView.HideWithAnimation();
				}

				// A view that does not require the previous one closed is shown at once. One that
				// does require it waits until the current view's hidden event calls ChangeView
				// with mNextView.
				if (mNextView != null && !mNextView.m_requireClosedPreviousView)
				{
					mCurrentView = view;
					mCurrentView.ShowWithAnimation();
				}
			}
		}
	}

	public UIView ShowViewByName(string viewName, bool isPushQueued = false)
	{
		UIView view = null;

		if (mViews.ContainsKey(viewName))
			view = mViews[viewName];
		else
			view = LoadView(viewName);

		ShowView(view, isPushQueued);

		return view;
	}

	public void ClearQueue()
	{
		mNextViewQueue.Clear();
	}

	public void StartFadeInOut(UIFadeController fadeController, UIView view, Action fadeInFinishedCallback = null)
	{
		// Asking for the view that is already current does nothing. Otherwise the flag makes
		// OnHiddenView leave the switch to OnFadeInFinished.
		if (mCurrentView != view)
		{
			// Bejelöljük, hogy fade után váltunk view-t
			mChangeViewAfterFadeIn = true;

			// Elrejtés animációval
			if (mCurrentView && mCurrentView.UseAnimation)
			{
				// Only animated views hide here; the others are hidden without animation when the
				// fade-in ends.
				mCurrentView.HideWithAnimation();
			}

			// Fade elindítása
			mFadeController = fadeController;
			mFadeController.StartFadeIn(fadeInFinishedCallback);
			mFadeController.OnFadeInFinished += OnFadeInFinished;

			mNextView = view;
		}
	}
	#endregion

	#region EREDMÉNY ESEMÉNYEK
	private void OnFadeInFinished()
	{
		// Unsubscribed first so this runs once per fade. Then the fade-out starts, the old view is
		// hidden outright and the pending view is shown.
		mFadeController.OnFadeInFinished -= OnFadeInFinished;
		mFadeController.StartFadeOut();

		if (mCurrentView)
			mCurrentView.Hide();

		ChangeView(mNextView);
		mChangeViewAfterFadeIn = false;
	}

	private void OnShowedView(UIView view)
	{
		// OnActivate fires only on the first show after the group was inactive.
		if (!mIsActivated)
		{
			mIsActivated = true;
			OnActivate(this);
		}
	}

	private void OnHiddenView(UIView view)
	{
		// During a fade, the switch is left to OnFadeInFinished. Otherwise the pending view, or
		// the queue when none is pending, takes over and the pending slot is cleared.
		if (!mChangeViewAfterFadeIn)
		{
			ChangeView(mNextView);
			mNextView = null;
		}
	}

	/// <summary>
	/// Called with null, it shows the first queued view instead; with nothing queued the group
	/// deactivates.
	/// </summary>
	private void ChangeView(UIView view)
	{
		// Következő nézet
		if (mNextViewQueue.Count > 0 && view == null)
		{
			view = mNextViewQueue[0];
			mNextViewQueue.RemoveAt(0);
		}

		// Mutatjuk az aktuális nézetet
		mCurrentView = view;

		if (mCurrentView != null)
		{
			mCurrentView.ShowWithAnimation();
		}
		else
		{
			if (mIsActivated)
			{
				mIsActivated = false;
				OnDeactivate(this);
			}
		}
	}

	private void OnDestroyView(UIView view)
	{
		// A view destroyed elsewhere is dropped from the group and unsubscribed.
		RemoveView(view);
	}
	#endregion
}
