/*
 * Controls the player's body: each frame it turns device tilt into the body's angular velocity,
 * tweens the body's IK weight, and in LateUpdate records how far the body has gone past the start
 * stand and the farthest it has reached. It also handles jump force, keeping the body's original
 * force and lowering it to 80% after each setup or reset until a started jump restores it. Awake
 * must run before Start, because Start reads the start stand and the tilt code uses the body set
 * up in Awake. Changing character destroys the current body, creates the matching prefab and saves
 * its name.
 */
using UnityEngine;


public class BodyController : Singleton<BodyController> {

    [System.Serializable]
    public enum AnimationType {
        None,
        Idle,
        IdleWhenJump,
    }

    public Body m_body;
    public float m_minDeltaSpeed;
    public float m_maxDeltaSpeed;

    private Vector3 m_bodyStartPosition;

    /// <summary>
    /// Distance runs from the start stand's x to the body's rightmost point. The maximum only
    /// grows, and only Reset clears it.
    /// </summary>
    private float m_currDistance;
    private float m_maxDistance;

    private bool m_isTweenIkWeight;
    private float m_ikWeightTweenSpeed;
    private float m_targetIkWheight;
    private float m_tweenTime;

    private GameObject[] m_bodyPrefabs;
    private AnimationType m_animationState;
    private bool m_userControlEnabled;

    /// <summary>
    /// The jump force read from the body in SetupBody. Both the full force and the 80% first-jump
    /// force come from it: 10 gives 8 for the first jump.
    /// </summary>
    private float m_bodySourceJumpForce;

    /// <summary>
    /// The empty lambdas as defaults let these delegates be invoked when nobody has subscribed,
    /// without a null check.
    /// </summary>
    public System.Action<string>OnBodyEvent = (a) => {};
    public System.Action<Body>OnChangedBody = (a) => {};
    public System.Action<bool>OnEnabledRagdoll = (a) => {};


    public float CurrDistance { get { return m_currDistance; } }
    public float MaxDistance { get { return m_maxDistance; } }
    
    public AnimationType AnimationState {
        // Plays the animator state named after the enum value. None only stores the value.
        set {
            m_animationState = value;
            switch ( m_animationState ) {
                case AnimationType.Idle:
                    m_body.BodyAnimator.Play("Idle");
                    break;
                case AnimationType.IdleWhenJump:
                    m_body.BodyAnimator.Play("IdleWhenJump");
                    break;
            }
        }

        get { return m_animationState; }
    }

    public bool UserControlEnabled { set { m_userControlEnabled = value; } get { return m_userControlEnabled; } }


    /// <summary>
    /// Subscribes to saving, loads the character prefabs, sets up the assigned body (or one found
    /// in the scene if none is assigned), and then swaps in the saved character. A null m_body
    /// after the search throws at the CharacterName comparison.
    /// </summary>
    private void Awake () {

        SaveSystem.OnWillSave += OnWillSave;

        m_bodyPrefabs = Resources.LoadAll<GameObject>("Prefabs/Characters");
        if (m_body == null) {
            Body body = GameObject.FindObjectOfType<Body>();
            if (body != null) {
                SetupBody(body);
            }   
        } else {
            SetupBody(m_body);
        }

        // If nothing is saved yet, "Clown" is used, and the character is swapped only when it
        // differs from the body set up above.
        string currCharacterName = SaveSystem.Get("currCharacterName", "Clown");
        if (currCharacterName != m_body.CharacterName) {
            ChangeCharacter(currCharacterName);
        }
    }

    private void OnDestroy () {
        SaveSystem.OnWillSave -= OnWillSave;
    }

    private void Start () {
        // This is read in Start, so every Awake, including ObjectManager's, has already run.
        m_bodyStartPosition = Singleton<ObjectManager>.Instance.StartStand.transform.position;

        // These overwrite any values set in the inspector each time Start runs.
        m_minDeltaSpeed = 7.0f;
        m_maxDeltaSpeed = 30.0f;
    }

    private void OnWillSave() {}

    private void OnPressJoystickEvent( Vector3 dirrection, float length ) {
    }


    private void Update () {

        if (UserControlEnabled) {
            // The small threshold skips zero readings, so the previous angular velocity stays in
            // place.
            if (Input.acceleration.magnitude > 0.01f) {
                Vector3 vel = Input.acceleration;
                // After normalizing, x lies in [-1, 1] and holds only the share of the tilt along
                // x.
                vel.Normalize();

                // calc quartic ease from min to max speed ( depend with max acceleration value 1 )
                float deltaSpeed = EaseInQuart(m_minDeltaSpeed, m_maxDeltaSpeed, Mathf.Abs(vel.x));

                // Sensitivity 0..1 maps to a coefficient of 0.8..1.05, because Lerp clamps its t
                // argument.
                float senceCoefficient = Mathf.Lerp(0.8f, 1.05f, PlayerData.Instance.SensitivityControl);
                
                // Example: vel.x 0.5 gives an eased speed of 7 + 23·0.0625 = 8.4375, which with
                // sensitivity 1 (coefficient 1.05) gives about 4.43. A full tilt of 30·1.05 = 31.5
                // is clamped to 10 below.
                float value = vel.x * deltaSpeed * senceCoefficient;
                m_body.AngularVelocity = Mathf.Clamp( value, -10.0f, 10.0f );
            }
        }

        UpdateTweenIKWeight();
    }

    private void LateUpdate () {
        // Runs in LateUpdate, after every Update this frame has moved things.
        m_currDistance = m_body.RightmostPointX - m_bodyStartPosition.x;
        if (m_currDistance > m_maxDistance) {
            m_maxDistance = m_currDistance;
        }
    }

    public void Reset() {
        // Cancels jumps still waiting from StartJump and _StartJump, so none of them fires after
        // the reset. The strings must match the method names exactly.
        CancelInvoke("_StartJump");
        CancelInvoke("SetupBodySourceJumpForce");

        m_body.PreformReset();
        m_currDistance = 0.0f;
        m_maxDistance = 0.0f;
        
        // if player will jump
        SetupBodySourceJumpForce();
        // Called last, so after a reset the jump force is 80% of the source force.
        SetupBodyFirstJumpForce();
    }

    void _StartJump() {
        m_body.Action("squat");

        // The full source force comes back 0.2 s after the body's m_delayJump. Until then the
        // reduced force set by Reset or SetupBody stays in place.
        Invoke("SetupBodySourceJumpForce", m_body.m_delayJump + 0.2f);
    }

    void SetupBodySourceJumpForce() {
        m_body.m_jumpForce = m_bodySourceJumpForce;
    }

    void SetupBodyFirstJumpForce() {
        m_body.m_jumpForce = m_bodySourceJumpForce * 0.8f;
    }

    public void StartJump( float delay = 0.0f ) {
        // A delay at or below 0.00001 runs the jump at once, without Invoke.
        if (delay > 0.00001f) {
            Invoke("_StartJump", delay);
        } else {
            _StartJump();
        }
    }

    public void StartTweenIKWeight( float weight, float speed ) {
        m_isTweenIkWeight = true;
        m_ikWeightTweenSpeed = speed;
        m_targetIkWheight = weight;
        // Restarting the time makes the tween start again from the current weight.
        m_tweenTime = 0.0f;
    }

    private void UpdateTweenIKWeight() {

        if (m_isTweenIkWeight) {

            // Mathf.Lerp clamps t, so the tween reaches the target exactly once t hits 1. At speed
            // 2 that takes 0.5 s.
            m_tweenTime += Time.deltaTime * m_ikWeightTweenSpeed;

            float newIkWeigh = m_body.IKWeight;
            // Each frame lerps from the current weight, not from the starting one, and t keeps
            // growing, so the approach speeds up.
            newIkWeigh = Mathf.Lerp(newIkWeigh, m_targetIkWheight, m_tweenTime);
            m_body.IKWeight = newIkWeigh;

            // if has end
            if (Mathf.Approximately(newIkWeigh, m_targetIkWheight)) {
                m_isTweenIkWeight = false;
            }

        }
    }

    public void ChangeCharacter( string characterName ) {
        
        // delete last
        GameObject.Destroy(m_body.Root.transform.parent.gameObject);
        Body newBody = null;

        foreach (var item in m_bodyPrefabs) {
            // When no prefab name matches, m_body is left unchanged and the saved name is taken
            // from it.
            if (item.name == characterName) {
                GameObject characterInstance = Instantiate(item);
                // Instantiate adds "(Clone)" to the name, so the name is reset to match the prefab
                // name.
                characterInstance.name = item.name;
                newBody = characterInstance.GetComponentInChildren<Body>();
                SetupBody(newBody);
                OnChangedBody(newBody);
                break;
            }
        }

        SaveSystem.Set("currCharacterName", m_body.CharacterName);
    }

    /// <summary>
    /// Points ObjectManager and the camera at the new body, records its jump force, and then leaves
    /// it at the 80% first-jump force.
    /// </summary>
    private void SetupBody(Body body) {
        m_body = body;
        m_body.BodyState = Body.State.Start;

        Singleton<ObjectManager>.Instance.m_bodyTransform = m_body.transform;
        Singleton<CameraController>.Instance.m_target = m_body.m_cameraTarget;

        m_bodySourceJumpForce = m_body.m_jumpForce;
        SetupBodySourceJumpForce();
        SetupBodyFirstJumpForce();

        // Assigning the current value again replays its animation on the new body's animator.
        AnimationState = AnimationState;

        m_body.IKWeight = 0.0f;
    }

    /// <summary>
    /// Gives start + (end − start)·value⁴: 0 gives start and 1 gives end. With 7 and 30, 0.5 gives
    /// 8.4375.
    /// </summary>
    float EaseInQuart( float start, float end, float value ) {
        end -= start;
        return end * value * value * value * value + start;
    }

    /// <summary>
    /// Gives start + (end − start)·value³.
    /// </summary>
    float EaseInCubic(float start, float end, float value) {
        end -= start;
        return end * value * value * value + start;
    }

}
