/*
 * Places a flag at the body's rightmost point on screen when a run ends with a new best distance,
 * and restores the saved X and Z of that flag at startup. Awake subscribes to save, state-change,
 * best-distance and reset events. A best-distance change raises a flag that the next GameOver
 * transition consumes, and a reset clears it. The last chosen position is written to the save
 * system whenever a save is about to happen.
 */
using UnityEngine;

public class FlagController : GameObjectBase
{
	public float m_posZFromCamera = 2.0f;

	private bool m_isFirstSetup;
	private Vector3 m_sourcePosition;
	private float m_positionX;
	private float m_positionZ;
	private bool m_isChangedBestDistance;
    
	void Awake()
	{
		m_isFirstSetup = true;
		m_sourcePosition = transform.position;

		SaveSystem.OnWillSave += OnWillSave;
		StateMachine.OnChangedState += OnChangedState;
		PlayerData.OnChangeBestDistance += OnChangeBestDistance;
        GameSystem.OnReset += OnReset;
	}

	void OnDestroy()
	{
		SaveSystem.OnWillSave -= OnWillSave;
		StateMachine.OnChangedState -= OnChangedState;
		PlayerData.OnChangeBestDistance -= OnChangeBestDistance;
		GameSystem.OnReset -= OnReset;
	}

	void Start()
	{
		m_positionX = -9999;

		// A best distance below -9999 counts as no record yet. The flag stays hidden, and the
		// first qualifying game over snaps it into place before tweening.
		if (Singleton<PlayerData>.Instance.BestDistance < -9999)
		{
			m_isFirstSetup = true;
			gameObject.SetActive(false);
		}
		else
		{
			m_isFirstSetup = false;
			m_positionX = SaveSystem.Get<float>("flagX", -999);
			m_positionZ = SaveSystem.Get<float>("flagZ", -999);
			
			transform.SetX(m_positionX, Space.World);
			transform.SetZ(m_positionZ, Space.World);
		}
	}

	void Update()
	{

	}


	private void OnChangeBestDistance()
	{
		m_isChangedBestDistance = true;
	}

	private void OnReset()
	{
		m_isChangedBestDistance = false;
	}

	private void OnChangedState(IState prevState, IState nextState)
	{
		if(nextState.m_stateName == "GameOver")
		{
			if(!m_isChangedBestDistance)
			{
				return;
			}
			
			m_isChangedBestDistance = false;

			gameObject.SetActive(true);

			Vector3 pos = m_sourcePosition;

			// When off-screen, the flag is first moved to 5 units left of the camera, so the tween
			// starts near the view instead of at its old spot.
			if(!Utils.IsVisible(Camera.main, MyRenderer))
			{
				transform.SetX(Camera.main.transform.position.x - 5f);
			}
			
			Vector3 bonePos = Singleton<BodyController>.Instance.m_body.RightmostPosition;
			
			bonePos.x = Singleton<BodyController>.Instance.m_body.RightmostPointX;
			
			// The body's rightmost X is projected to the screen and back at the flag's own depth
			// from the camera. This lines the flag up with the body on screen rather than in raw
			// world X.
			Vector3 boneToScreen = Camera.main.WorldToScreenPoint(bonePos);
			
			boneToScreen.z = m_sourcePosition.z - Camera.main.transform.position.z;
			
			Vector3 worldPos = Camera.main.ScreenToWorldPoint(boneToScreen);
			
			pos.x = worldPos.x;
			
			m_positionX = pos.x;
			m_positionZ = pos.z;

			if(m_isFirstSetup)
			{
				m_isFirstSetup = false;

				transform.position = pos;
				transform.SetY(6.0f);
			}
			
			iTween.MoveTo(gameObject,iTween.Hash(
												"position", pos,
												"time", 0.8f,
												"easetype",iTween.EaseType.linear,
												"ignoretimescale",true
												));
		}
	}

	void OnWillSave()
	{
		SaveSystem.Set("flagX", m_positionX);
		SaveSystem.Set("flagZ", m_positionZ);
	}

}
