/*
 * Holds the game state, starts the main menu with a fade on launch, and resets or restarts a run
 * in a fixed order. While the state is Play, it raises ObjectManager's complexity each time the
 * body's farthest distance grows by another interval. The engine time scale is always the product
 * of a gameplay scale and a pause scale, so pausing leaves any gameplay slow-motion intact.
 */
using UnityEngine;


public class GameSystem : Singleton<GameSystem> {

    [System.Serializable]
    public enum GameState {
        Stop,
        Play,
        Pause
    }

    public static System.Action OnReset = () => {};

    public float m_increaseComplexityInterval;

    private GameState m_gameState;
    private Camera m_mainCamera;

    private float m_lastDistanceChange;

    private float m_timeScale = 1.0f;
    private float m_timeScaleForPause = 1.0f;

    static private bool m_willAppQuit = false;
    static public bool WillAppQuit { get { return m_willAppQuit; } }

    public GameState State { 
        get { return m_gameState; }
        // Each state sets user control and the pause factor. Only Pause sets the factor to zero,
        // which stops the engine clock.
        set {
            switch ( value ) {
                case GameState.Stop:
                    BodyController.Instance.UserControlEnabled = false;
                    TimeScaleForPause = 1.0f;
                    break;
                case GameState.Play:
                    BodyController.Instance.UserControlEnabled = true;
                    TimeScaleForPause = 1.0f;
                    break;
                case GameState.Pause:
                    BodyController.Instance.UserControlEnabled = false;
                    TimeScaleForPause = 0.0f;
                    break;
            }
            m_gameState = value; 
        }
    }

    public Camera MainCamera {
        // Looks the camera up by tag again if the cached one has been destroyed or was never
        // found.
        get {
            if (m_mainCamera == null) {
                m_mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
            }
            return m_mainCamera;
        }
    }

    public float TimeScale {
        get { return m_timeScale; }
        set { 
            m_timeScale = value; 
            // Example: a gameplay scale of 0.5 while paused gives 0.5·0 = 0. Unpausing gives 0.5
            // again.
            Time.timeScale = m_timeScale * m_timeScaleForPause;
        }
    }

    public float TimeScaleForPause {
        get { return m_timeScaleForPause; }
        set { 
            m_timeScaleForPause = value; 
            Time.timeScale = m_timeScale * m_timeScaleForPause;
        }
    }
    
    private void Awake () {
        m_mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }
    
    private void Start () {
        // A fixed seed makes Unity's random sequence repeat on every launch.
        Random.seed = 1;

        StateMachine.Instance.EnableState("MainMenu");
        GuiSystem.Instance.m_fadeController.ShowFadeIn();
        GuiSystem.Instance.m_fadeController.StartFadeOut(null, true, 1.0f);
    }

    private void Update () {
        switch (State) {
            case GameState.Stop:
                break;
            case GameState.Play:
                UpdateComplexity();
                break;
            case GameState.Pause:
                break;
        }
    }
    
    private void OnApplicationQuit () {
        m_willAppQuit = true;
    }
    
    public void Reset () {
        // The controllers are reset before OnReset fires, so subscribers already see the cleared
        // distances. The starting obstacles are created last, after the state has gone to Stop.
        BodyController.Instance.Reset();
        Singleton<ObjectManager>.Instance.Reset();
        Singleton<CameraController>.Instance.Reset();

        OnReset();

        m_lastDistanceChange = 0.0f;
		
        State = GameState.Stop;

		Singleton<ObjectManager>.Instance.GenerateBeginObstacles();
    }

    public void Restart() {
        Reset();
        State = GameState.Play;

        GuiSystem.Instance.m_fadeController.StartFadeOut(null, true, 0.0f);
    }

    public void UpdateComplexity() {
        // Example: with an interval of 50, complexity goes up when the farthest distance goes past
        // 50, then past 100, and so on. Only one step is taken per frame.
        if (BodyController.Instance.MaxDistance - m_lastDistanceChange > m_increaseComplexityInterval) {
            m_lastDistanceChange = BodyController.Instance.MaxDistance;
            ++Singleton<ObjectManager>.Instance.Complexity;
        }
    }
}
