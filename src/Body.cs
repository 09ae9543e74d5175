/*
 * Drives a character body that is either animated and carried by a hidden physics body or handed
 * over to ragdoll physics. Init, run from Awake, builds a trigger-collider Rigidbody under the
 * character root, gathers bones, actions, analyzers and resettable objects, and subscribes to
 * action-end events. Each frame Update derives angles from the internal root's up vector,
 * classifies the orientation, then turns the look-at and hand parents and advances the body state;
 * while the gravity body is non-kinematic the root follows it. FixedUpdate spreads a jump impulse
 * over several physics steps and, in ragdoll, waits until the bones have stayed still long enough.
 * PreformReset restores cached poses and re-enters Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Body : GameObjectBase {
    /// <summary>
    /// Half-width in degrees of the band around each horizontal direction; UpdateOrientationState
    /// uses it to detect the critical states and Init uses it to build the begin directions.
    /// </summary>
    public float m_maxCriticalAngle = 15.0f;
    public float m_jumpForce = 8.0f;
    /// <summary>
    /// Number of extra physics steps a jump keeps pushing; FixedUpdate runs steps 1 to
    /// m_applyForceCount + 1, so the default of 10 gives 11 pushes.
    /// </summary>
    public int m_applyForceCount = 10;
    /// <summary>
    /// Divisor scale for each jump step: step n adds jumpForceVector / (n * 0.5), so with defaults
    /// step 1 pushes twice the vector, step 2 once, step 11 about 0.18 of it.
    /// </summary>
    public float m_applyForceDelta = 0.5f;
    public float m_delayJump = 0.5f;
    /// <summary>
    /// Upper end of the hand parent's z rotation; UpdateHandsDirection blends from -90 toward this
    /// value as the hands percentage goes from 0 to 1.
    /// </summary>
    public float m_topHandRotationAngle = 85.0f;
    /// <summary>
    /// Copied to the gravity body's drag in Init, so changes after Awake have no effect here.
    /// </summary>
    public float m_bodyDrag = 1.0f;

    /// <summary>
    /// Classified every frame from the internal root's down vector: Top and Bottom by the sign of
    /// its dot product with world down, the two critical states when it lies within
    /// m_maxCriticalAngle of horizontal.
    /// </summary>
    public enum OrientationState
    {
        Top,
        CriticalRight,
        Bottom, 
        CriticalLeft
    }

    //Simply body state for update multifunction behavior
    public enum State
    {
        Empty,
        Start,
        Jump,
        Fall,
        PreparationAction,
        Action
    }

    //Bones
    public GameObject m_actionsKeeper;
    public GameObject m_analyzersKeeper;
    public Transform m_root;
    public Transform m_internalRoot;
    public Transform m_leftHandTarget;
    public Transform m_rightHandTarget;
    public Transform m_leftFootTarget;
    public Transform m_rightFootTarget;
    public Transform m_leftKneeTarget;
    public Transform m_rightKneeTarget;
    public Transform m_lookAtTarget;
    public Transform m_feetRoot;
    public Transform m_cameraTarget;

    public Bone m_mainBone;

    //Body Damage Parameters
    public float m_ballDamageCoef;


    /// <summary>
    /// Each event starts as an empty delegate so Invoke can be called without a null check.
    /// </summary>
    public System.Action<State> OnWillChangedBodyState = (State a) => { };
    public System.Action OnBodyReset = () => { };
    public System.Action<bool> OnEnabledRagdoll = (bool a) => { };

    private List<Bone> m_bones = new List<Bone>();

    private BodyIKTarget m_leftHandIKTarget;
    private BodyIKTarget m_rightHandIKTarget;
    private BodyIKTarget m_leftFootIKTarget;
    private BodyIKTarget m_rightFootIKTarget;
    private BodyIKTarget m_leftKneeIKTarget;
    private BodyIKTarget m_rightKneeIKTarget;
    private BodyIKTarget m_lookAtIKTarget;

    private State m_bodyState;
    private OrientationState m_bodyOrientationState;
    /// <summary>
    /// Copy of the orientation that stops updating while the body is in PreparationAction or
    /// Action, so limb choices and jump direction stay fixed during an action.
    /// </summary>
    private OrientationState m_bodyOrientationStateUnderInfluenceAction;
    private Animator m_animator;
    private float m_currDotProduct;
    private float m_currLeftAngle;
    private float m_currRightAngle;
    private float m_angularVelocity;
    private Bone m_contactedBone;
    private bool m_isRagdoll;
    private BodyRotationalBehavior m_rotationalBehavior;
    private BodyAction m_currentAction;

    /// <summary>
    /// Side directions tilted upward by m_maxCriticalAngle; angles measured from them give the
    /// hands percentage inside the critical states.
    /// </summary>
    private Vector3 leftBeginCriticalDirection;
    private Vector3 rightBeginCriticalDirection;
    /// <summary>
    /// Hand parent's starting local position; its z is the base for the hand offset applied each
    /// frame.
    /// </summary>
    private Vector3 m_handParentLocalPosition;
    /// <summary>
    /// Smoothed value from 0 to 1 that sets hand rotation and offset; reset to 0 when Start is
    /// entered.
    /// </summary>
    private float m_handsDirectionPercentage;

    private Transform m_lookAtParent;
    private Transform m_handParent;
    private Transform m_character;
    /// <summary>
    /// Runtime Rigidbody that carries the body during jumps; kinematic whenever gravity is off.
    /// </summary>
    private Rigidbody m_gravityBody;
    private Transform m_contactNormalKeeper;

    private AnalyzerInteraction m_activeAnalyzer;
    private bool m_isRagdollSleeping;
    private LayerMask m_springObjectMask;
    /// <summary>
    /// Actions keyed by their m_actionName; Dictionary.Add in Init throws if two actions share a
    /// name.
    /// </summary>
    private Dictionary<string, BodyAction> m_actions = new Dictionary<string, BodyAction>();
    private Renderer m_bodyRenderer;
    private List<ResettableObject> m_resettableList = new List<ResettableObject>();
    private BodyIKHandler m_ikHandler;
    private float m_lastFinshedActionTime;
    /// <summary>
    /// Guards StartMovingDrag so the drag tween begins only once until PreformReset clears it.
    /// </summary>
    private bool m_isMovedDrag;

    /// <summary>
    /// Continuous physics time the ragdoll has spent still; cleared whenever any checked bone
    /// wakes.
    /// </summary>
    private float m_mainBoneSleepTime;
    /// <summary>
    /// -1 means no jump in progress; 0 and above counts jump force steps already applied.
    /// </summary>
    private int m_applyJumpForceCount;
    private Vector3 m_jumpForceVector;

    /// <summary>
    /// Each IK target getter fetches the BodyIKTarget from its transform on first use and caches
    /// it; Unity's null comparison also makes it fetch again if the component was destroyed.
    /// </summary>
    public BodyIKTarget LeftHandIKTarget
    {
        get
        {
            if (m_leftHandIKTarget == null)
            {
                m_leftHandIKTarget = m_leftHandTarget.GetComponent<BodyIKTarget>();
            }

            return m_leftHandIKTarget;
        }
    }
    public BodyIKTarget RightHandIKTarget
    {
        get
        {
            if (m_rightHandIKTarget == null)
            {
                m_rightHandIKTarget = m_rightHandTarget.GetComponent<BodyIKTarget>();
            }

            return m_rightHandIKTarget;
        }
    }
    public BodyIKTarget LeftFootIKTarget
    {
        get
        {
            if (m_leftFootIKTarget == null)
            {
                m_leftFootIKTarget = m_leftFootTarget.GetComponent<BodyIKTarget>();
            }

            return m_leftFootIKTarget;
        }
    }
    public BodyIKTarget RightFootIKTarget
    {
        get
        {
            if (m_rightFootIKTarget == null)
            {
                m_rightFootIKTarget = m_rightFootTarget.GetComponent<BodyIKTarget>();
            }

            return m_rightFootIKTarget;
        }
    }
    public BodyIKTarget LeftKneeIKTarget
    {
        get
        {
            if (m_leftKneeIKTarget == null)
            {
                m_leftKneeIKTarget = m_leftKneeTarget.GetComponent<BodyIKTarget>();
            }

            return m_leftKneeIKTarget;
        }
    }
    public BodyIKTarget RightKneeIKTarget
    {
        get
        {
            if (m_rightKneeIKTarget == null)
            {
                m_rightKneeIKTarget = m_rightKneeTarget.GetComponent<BodyIKTarget>();
            }

            return m_rightKneeIKTarget;
        }
    }
    public BodyIKTarget LookAtIKTarget
    {
        get
        {
            if (m_lookAtIKTarget == null)
            {
                m_lookAtIKTarget = m_lookAtTarget.GetComponent<BodyIKTarget>();
            }

            return m_lookAtIKTarget;
        }
    }
    /// <summary>
    /// Both this and CharacterRoot resolve to the root's parent, since Init stores that parent in
    /// m_character.
    /// </summary>
    public string CharacterName { get { return Root.transform.parent.name; } }
    public Transform Root { get { return m_root; } }
    public Transform CharacterRoot { get { return m_character; } }
    public Vector3 BodyUp { get { return m_internalRoot.up; } }
    public Transform ContactNormalKeeper { get { return m_contactNormalKeeper; } }
    /// <summary>
    /// Listeners are invoked before the value is stored, so during the callback the getter still
    /// returns the old state. Entering Start leaves ragdoll, detaches both feet and zeroes the
    /// hands percentage.
    /// </summary>
    public State BodyState
    {
        get { return m_bodyState; }

        set
        {
            OnWillChangedBodyState.Invoke(value);

            switch (value)
            {
                case State.Start:
                    // Leaving ragdoll here re-enables the animator and resets every bone each time
                    // Start is set, even if ragdoll was already off.
                    IsRagdoll = false;
                    LeftFootIKTarget.Detach();
                    RightFootIKTarget.Detach();

                    m_handsDirectionPercentage = 0.0f;
                    break;
                case State.Jump:
                    break;
            }

            m_bodyState = value;
        }
    }
    public OrientationState BodyOrientationState { get { return m_bodyOrientationState; } }
    private OrientationState _BodyOrientationState { get { return m_bodyOrientationState; } set { m_bodyOrientationState = value; } }
    public OrientationState BodyOrientationStateUnderInfluenceAction { get { return m_bodyOrientationStateUnderInfluenceAction; } }
    public Animator BodyAnimator { get { return m_animator; } }
    public float AngularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; } }
    public Bone ContactedBone { get { return m_contactedBone; } set { m_contactedBone = value; } }
    /// <summary>
    /// Scans all bones for the greatest x position; All is used only to visit every bone, as its
    /// predicate always returns true. The result is the max corner of that bone's collider bounds,
    /// and an empty bone list makes the first index throw.
    /// </summary>
    public Vector3 RightmostPosition
    {
        get
        {
            Bone maxBone = m_bones[0];

            m_bones.All(b => 
            {
                if (b.MyTransform.position.x > maxBone.MyTransform.position.x)
                {
                    maxBone = b;
                }

                return true;
            });

            return maxBone.MyCollider.bounds.max;
        }
    }
    public bool IsKinematic
    {
        set
        {
            foreach (var bone in m_bones)
            {
                bone.IsKinematic = value;
            }
        }
    }
    /// <summary>
    /// The setter does its full work and raises both events even when the value does not change.
    /// </summary>
    public bool IsRagdoll
    {
        get
        {
            return m_isRagdoll;
        }
        set
        {
            m_isRagdoll = value;

            if (m_isRagdoll)
            {
                // Bone transforms are cached before the animator is turned off so each bone can be
                // put back into the last animated pose.
                foreach (var bone in m_bones)
                {
                    bone.CacheTransform();
                }

                m_animator.enabled = false;
                foreach (var bone in m_bones)
                {
                    bone.SetupCachedOrientation();
                    bone.IsKinematic = false;

                    // The bone that took the hit starts at rest, while the rest inherit the
                    // gravity body's velocity scaled by their own factor; VelocityChange ignores
                    // mass.
                    if (ContactedBone == bone)
                    {
                        bone.GetComponent<Rigidbody>().velocity = Vector3.zero;
                        bone.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                    }
                    else
                    {
                        bone.GetComponent<Rigidbody>().AddForce(m_gravityBody.velocity * bone.m_deltaForceWhenEnableRagdoll, ForceMode.VelocityChange);
                    }
                }

                // Freezes the gravity body so it no longer moves the root once physics owns the
                // bones.
                EnableGravity = false;

                // Going through the property also fires OnWillChangedBodyState with Empty.
                BodyState = State.Empty;
            }
            else
            {
                ContactedBone = null;

                m_animator.enabled = true;
                foreach (var bone in m_bones)
                {
                    bone.IsKinematic = true;
                    bone.Reset();
                }
            }
            
            // The controller-wide event fires before this body's own event.
            BodyController.Instance.OnEnabledRagdoll.Invoke(m_isRagdoll);
            OnEnabledRagdoll.Invoke(m_isRagdoll);
        }
    }

    /// <summary>
    /// Velocities are cleared before the kinematic flag changes, so each toggle starts the gravity
    /// body from rest; true lets physics move it, false freezes it.
    /// </summary>
    public bool EnableGravity
    {
        set
        {
            m_gravityBody.velocity = Vector3.zero;
            m_gravityBody.angularVelocity = Vector3.zero;
            m_gravityBody.isKinematic = !value;
        }
    }

    public BodyRotationalBehavior RotationalBehavior
    {
        get
        {
            if (m_rotationalBehavior == null)
            {
                m_rotationalBehavior = GetComponent<BodyRotationalBehavior>();
            }
            return m_rotationalBehavior;
        }

        set
        {
            m_rotationalBehavior = value;
        }
    }

    public BodyAction CurrentAction { get { return m_currentAction; } }
    public AnalyzerInteraction ActiveAnalyzer { get { return m_activeAnalyzer; } }

    public Vector3 Velocity
    {
        get
        {
            return m_gravityBody.velocity;
        }
    }
    /// <summary>
    /// With an active analyzer its interaction normal is flattened to the xy plane but left
    /// unnormalized; without one the right foot target's right axis is flattened and normalized.
    /// </summary>
    public Vector3 ContactNormal
    {
        get
        {
            Vector3 result = m_rightFootTarget.right;

            if (m_activeAnalyzer != null)
            {
                result = m_activeAnalyzer.InteractionData.normal;
                result.z = 0.0f;
            }
            else
            {
                result.z = 0.0f;
                result.Normalize();
            }

            return result;
        }
    }
    public float CurrentDotProduct { get { return m_currDotProduct; } }
    public float CurrentLeftAngle { get { return m_currLeftAngle; } }
    public float CurrentRightAngle { get { return m_currRightAngle; } }

    public Vector3 Position { get { return Root.position; } }

    /// <summary>
    /// Flipped only in Bottom, so in Top and both critical states it equals the internal root's up;
    /// BodyAbsDown flips only in Top, so in critical states both return the same vector.
    /// </summary>
    public Vector3 BodyAbsUp
    {
        get
        {
            Vector3 result = m_internalRoot.up;
                
            if (BodyOrientationStateUnderInfluenceAction == OrientationState.Bottom)
            {
                result *= -1.0f;
            }

            return result;
        }
    }
    public Vector3 FeedUp { get { return m_feetRoot.up * -1.0f; } }
    public Vector3 BodyAbsDown
    {
        get
        {
            Vector3 result = m_internalRoot.up;

            if (BodyOrientationStateUnderInfluenceAction == OrientationState.Top)
            {
                result *= -1.0f;
            }

            return result;
        }
    }
    /// <summary>
    /// Midpoint of the feet in Top and of the hands in every other state: secondPos plus half the
    /// distance toward firstPos equals their average. Coincident limbs give a zero direction and
    /// return secondPos; z is then replaced with the body's z.
    /// </summary>
    public Vector3 CurrentLimbAveragePosition
    {
        get
        {
            Vector3 firstPos = Vector3.zero;
            Vector3 secondPos = Vector3.zero;

            if (BodyOrientationStateUnderInfluenceAction == OrientationState.Top)
            {
                firstPos = m_leftFootTarget.position;
                secondPos = m_rightFootTarget.position;
            }
            else
            {
                firstPos = m_leftHandTarget.position;
                secondPos = m_rightHandTarget.position;
            }

            Vector3 dir = (firstPos - secondPos).normalized;
            float len = Vector3.Distance(firstPos, secondPos);
            Vector3 result = secondPos + dir * (len / 2.0f);
            result.z = this.Position.z;

            return result;
        }
    }
    /// <summary>
    /// Distance from the right limb's IK parent to the limb midpoint, using the same limb choice as
    /// CurrentLimbAveragePosition.
    /// </summary>
    public float CurrentDistanceLimbsToParent
    {
        get
        {
            Vector3 currParentOffsetLimb = Vector3.zero;
            Vector3 pos = CurrentLimbAveragePosition;

            if (BodyOrientationStateUnderInfluenceAction == OrientationState.Top)
            {
                currParentOffsetLimb = RightFootIKTarget.Parent.position;
            }
            else
            {
                currParentOffsetLimb = RightHandIKTarget.Parent.position;
            }

            return Vector3.Distance(currParentOffsetLimb, pos);
        }
    }

    public float CurrentMaxDistanceLimbsToParent
    {
        get
        {
            float distance = 0.0f;

            if (BodyOrientationStateUnderInfluenceAction == OrientationState.Top)
            {
                distance = RightFootIKTarget.MaxDistanceToParent;
            }
            else
            {
                distance = RightHandIKTarget.MaxDistanceToParent;
            }

            return distance;
        }
    }

    public float CurrentHandsDirectionPercentage { get { return m_handsDirectionPercentage; } }
    public float IKWeight
    {
        get
        {
            return IKHandler.CommonWeight;
        }
        set
        {
            IKHandler.CommonWeight = value;
        }
    }
    public bool IsRagdollSleeping { get { return m_isRagdollSleeping; } }
    public Bounds RendererBounds { get { return m_bodyRenderer.bounds; } }
    public float RightmostPointX { get { return m_bodyRenderer.bounds.max.x; } }
    /// <summary>
    /// Fetched from this object on first use and cached.
    /// </summary>
    private BodyIKHandler IKHandler
    {
        get
        {
            if (m_ikHandler == null)
            {
                m_ikHandler = GetComponent<BodyIKHandler>();
            }
            return m_ikHandler;
        }
    }
    public float LastFinshedActionTime
    {
        get
        {
            return m_lastFinshedActionTime;
        }
    }

    // Use this for initialization
    void Awake() {
        Init();
    }

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        // The order matters: angles feed orientation, orientation feeds the action-frozen copy,
        // and the later steps read both.
        UpdateParameters();
        UpdateOrientationState();
        UpdateBodyOrientationStateUnderInfluenceAction();
        UpdateLookAt();
        UpdateHandsDirection();
        UpdateBody();
    }

    void LateUpdate() {
        ;
    }

    void FixedUpdate() {
        if (m_applyJumpForceCount >= 0)
        {
            m_applyJumpForceCount++;
            // The counter is incremented before dividing, so the divisor is never zero.
            m_gravityBody.AddForce(m_jumpForceVector / (m_applyJumpForceCount * m_applyForceDelta),  ForceMode.Force);
            if (m_applyJumpForceCount > m_applyForceCount)
            {
                m_applyJumpForceCount = -1;
            }
        }

        // Hands and feet are left out of the stillness check; only the other bones must all be
        // asleep.
        if (IsRagdoll && m_isRagdollSleeping == false)
        {
            var isSleeping = true;
            foreach (var bone in m_bones)
            {
                if (bone.IsSleeping == false && (bone.m_boneType != Bone.BoneType.Hand && bone.m_boneType != Bone.BoneType.Foot))
                {
                    isSleeping = false;
                    break;
                }
            }

            if (isSleeping)
            {
                m_mainBoneSleepTime += Time.fixedDeltaTime;
                // The body counts as settled only after more than one second of unbroken
                // stillness. After that the check stops until the next reset.
                if (m_mainBoneSleepTime > 1.0f)
                {
                    m_isRagdollSleeping = true;
                }
            }
            else
            {
                // A bone that wakes again starts the still period over.
                m_mainBoneSleepTime = 0.0f;
            }
        }
    }

    void OnDestroy()
    {
        UnsubscribeEvents();
    }

    public void PreformReset()
    {
        // Animation goes back to Idle and IK weight to zero before bones and objects are restored.
        BodyController.Instance.AnimationState = BodyController.AnimationType.Idle;
        BodyController.Instance.m_body.IKWeight = 0.0f;

        iTween.Stop(gameObject);
        // Clearing the sleep flag and timer lets FixedUpdate watch the next ragdoll again.
        m_isRagdollSleeping = false;
        m_isMovedDrag = false;
        m_mainBoneSleepTime = 0.0f;

        // Leaving ragdoll restores kinematic bones and the animator before the gravity body is
        // frozen and any pending jump steps are cancelled.
        IsRagdoll = false;
        EnableGravity = false;
        m_applyJumpForceCount = -1;
        
        foreach (var resettable in m_resettableList)
        {
            resettable.SetupCachedParent();
            resettable.SetupCachedSourceLocalOrientation();
        }

        foreach (IResettableObject resettable in m_bones)
        {
            resettable.SetupCachedSourceOrientation();
        }

        OnBodyReset.Invoke();

        m_angularVelocity = 0.0f;
        // Start is set last, after reset listeners ran, so its own reset of feet and hands happens
        // on the restored pose.
        BodyState = State.Start;
    }

    /// <summary>
    /// Ignored in ragdoll and for unknown names; BodyState becomes Action before Perform so the
    /// action and listeners see the new state.
    /// </summary>
    public void Action(string actionName)
    {
        if (IsRagdoll)
        {
            return;
        }

        if (m_actions.ContainsKey(actionName))
        {
            BodyState = State.Action;

            var action = m_actions[actionName];
            m_currentAction = action;
            action.Perform();
        }
    }

    /// <summary>
    /// BodyAction.OnEnded is static, so this runs for every body's actions; the time is always
    /// recorded, but the current action is cleared only when it matches.
    /// </summary>
    private void OnActionEnded(BodyAction action)
    {
        m_lastFinshedActionTime = Time.time;
        if (m_currentAction == action)
        {
            m_currentAction = null;
        }
    }

    private void Init()
    {
        m_isMovedDrag = false;
        m_springObjectMask = LayerMask.GetMask("SpringObject");
        m_animator = GetComponent<Animator>();
        m_character = m_root.parent;
        m_lookAtParent = m_lookAtTarget.parent;
        // The gravity body gets a BoxCollider that is both a trigger and disabled, so it never
        // collides, and stays kinematic until a jump enables gravity.
        m_gravityBody = new GameObject().AddComponent<BoxCollider>().gameObject.AddComponent<Rigidbody>();
        m_gravityBody.gameObject.name = "Gravity Body";
        var gravityCollider = m_gravityBody.GetComponent<Collider>();
        gravityCollider.isTrigger = true;
        gravityCollider.enabled = false;
        m_gravityBody.isKinematic = true;
        m_gravityBody.GetComponent<BoxCollider>().isTrigger = true;
        m_gravityBody.interpolation = RigidbodyInterpolation.Interpolate;
        m_gravityBody.drag = m_bodyDrag;
        // Parenting to the character keeps the gravity body and normal keeper moving with the
        // whole character.
        m_gravityBody.transform.parent = m_character;
        m_bodyRenderer = GetComponentInChildren<SkinnedMeshRenderer>();

        m_contactNormalKeeper = new GameObject("Contact Normal Keeper").transform;
        m_contactNormalKeeper.parent = m_character;

        m_handParent = m_rightHandTarget.parent;
        m_handParentLocalPosition = m_handParent.localPosition;

        //Init bones
        m_bones.AddRange(GetComponentsInChildren<Bone>(false));
        foreach (var bone in m_bones)
        {
            bone.Init(this);
        }

        //Find Tween Behit
        var tweenBehits = m_character.GetComponentsInChildren<TweenBodyObject>(true);
        foreach(var tweenBehit in tweenBehits)
        {
            tweenBehit.Init(this);
        }

        //Init Activators
        var actions = m_actionsKeeper.GetComponents<BodyAction>();
        foreach (var action in actions)
        {
            action.Init(this);
            // Add throws on a duplicate action name, which stops the rest of Init.
            m_actions.Add(action.m_actionName, action);
        }

        var analyzers = m_analyzersKeeper.GetComponents<AnalyzerInteraction>();
        foreach(var analyzer in analyzers)
        {
            analyzer.Init(this);
        }

        var resettables = m_character.GetComponentsInChildren<ResettableObject>(true);
        m_resettableList.AddRange(resettables);
        foreach (var resettable in m_resettableList)
        {
            resettable.CacheTransform();
            resettable.CacheSourceTransform();
        }

        // With the default 15 degrees, the left begin direction is about (-0.966, 0.259, 0) and
        // the right one about (0.966, 0.259, 0): both sit 15 degrees above horizontal.
        var rotateProperty = Quaternion.AngleAxis(-m_maxCriticalAngle, Vector3.forward);
        leftBeginCriticalDirection = rotateProperty * (Vector3.right * -1.0f);

        rotateProperty = Quaternion.AngleAxis(m_maxCriticalAngle, Vector3.forward);
        rightBeginCriticalDirection = rotateProperty * Vector3.right;
        m_handsDirectionPercentage = 0.0f;

        m_applyJumpForceCount = -1;

        //Subscribe events
        SubscribeEvents();
    }

    /// <summary>
    /// Paired with UnsubscribeEvents in OnDestroy, since the static event would otherwise keep
    /// calling a destroyed body.
    /// </summary>
    private void SubscribeEvents()
    {
        BodyAction.OnEnded += OnActionEnded;
    }

    private void UnsubscribeEvents()
    {
        BodyAction.OnEnded -= OnActionEnded;
    }

    public void SetActiveAnalyzer(AnalyzerInteraction analyzer)
    {
        m_activeAnalyzer = analyzer;
    }

    /// <summary>
    /// The target pitch is 90 minus the angle between body up and world down, clamped to 0..90: up
    /// pointing straight down gives 90, up sideways or higher gives 0. The Lerp factor of deltaTime
    /// * 25 is about 0.42 per frame at 60 fps.
    /// </summary>
    private void UpdateLookAt()
    {
        var angle = Vector3.Angle(m_internalRoot.up, Vector3.up * -1.0f);
        var localEul = m_lookAtParent.localEulerAngles;
        localEul.x = Mathf.Lerp(localEul.x, Mathf.Clamp(90.0f - angle, 0.0f, 90.0f), Time.deltaTime * 25.0f);
        m_lookAtParent.localEulerAngles = localEul;
    }

    /// <summary>
    /// Only Jump changes here, turning into Fall once vertical velocity goes negative; Fall and
    /// PreparationAction stay as they are.
    /// </summary>
    private void UpdateBody()
    {
        switch (BodyState)
        {
            case State.Jump:
            case State.Fall:
            case State.PreparationAction:
                if (BodyState == State.Jump)
                {
                    if (Velocity.y < 0.0f)
                    {
                        BodyState = State.Fall;
                    }
                }
                break;
        }

        if (IsRagdoll == false)
        {
            RotationalBehavior.Rotate(AngularVelocity);

            // The root tracks the gravity body only while it is non-kinematic, that is, after
            // ApplyJumpForce until gravity is turned off.
            if (m_gravityBody.isKinematic == false)
            {
                m_root.position = m_gravityBody.transform.position;
            }
        }
    }

    /// <summary>
    /// In a critical state the percentage is the angle from that side's begin direction to body up
    /// over twice the critical angle. With 15 degrees, up pointing straight right gives 15 / 30 =
    /// 0.5, up 15 degrees below horizontal gives 1.
    /// </summary>
    private void UpdateHandsDirection()
    {
        var eul = m_handParent.localEulerAngles;
        var localPos = m_handParent.localPosition;
        float percentage = 0.0f;

        switch (BodyOrientationState)
        {
            case OrientationState.CriticalLeft:
                float angleFromCriticalBegin = Vector3.Angle(leftBeginCriticalDirection, m_internalRoot.up);
                percentage = angleFromCriticalBegin / (m_maxCriticalAngle * 2.0f);

                break;
            case OrientationState.CriticalRight:
                angleFromCriticalBegin = Vector3.Angle(rightBeginCriticalDirection, m_internalRoot.up);
                percentage = angleFromCriticalBegin / (m_maxCriticalAngle * 2.0f);

                break;
            case OrientationState.Top:
                percentage = 0.0f;
                break;
            case OrientationState.Bottom:
                percentage = 1.0f;
                break;
        }

        // Eases toward the target at deltaTime * 10 per frame rather than jumping.
        m_handsDirectionPercentage = Mathf.Lerp(m_handsDirectionPercentage, percentage, Time.deltaTime * 10.0f);

        // With defaults, 0 gives -90 degrees, 0.5 gives -2.5 and 1 gives 85.
        var angle = Mathf.Lerp(-90.0f, m_topHandRotationAngle, m_handsDirectionPercentage);
        angle = Mathf.Clamp(angle, -90.0f, m_topHandRotationAngle);
        eul.z = angle;
        m_handParent.localEulerAngles = eul;

        // hPos rises from 0 to 0.5 at percentage 0.5 and falls back to 0, so the hands shift back
        // by up to 0.25 in local z midway through a turn.
        float hPos = 0.0f;
        if (m_handsDirectionPercentage > 0.5f)
        {
            hPos = 1.0f - m_handsDirectionPercentage;
        }
        else
        {
            hPos = m_handsDirectionPercentage;
        }

        localPos.z = m_handParentLocalPosition.z - hPos * 0.5f;
        m_handParent.localPosition = localPos;
    }

    /// <summary>
    /// v is the body's down vector: its dot with world down is 1 when upright and -1 when upside
    /// down, and the two angles measure how close it is to world left and right.
    /// </summary>
    private void UpdateParameters()
    {
        Vector3 v = m_internalRoot.up * -1.0f;
        m_currDotProduct = Vector3.Dot(v, Vector3.up * -1.0f);
        m_currLeftAngle = Vector3.Angle(v, Vector3.right * -1.0f);
        m_currRightAngle = Vector3.Angle(v, Vector3.right);
    }

    /// <summary>
    /// The critical checks come first, so they win over Top and Bottom. A small angle to world left
    /// means body up points right and gives CriticalRight; a small angle to world right gives
    /// CriticalLeft.
    /// </summary>
    private void UpdateOrientationState()
    {
        OrientationState currentOrient = BodyOrientationState;
        if (m_currLeftAngle < m_maxCriticalAngle)
        {
            currentOrient = OrientationState.CriticalRight;
        }
        else if (m_currRightAngle < m_maxCriticalAngle)
        {
            currentOrient = OrientationState.CriticalLeft;
        }
        else if (m_currDotProduct < 0.0f)
        {
            currentOrient = OrientationState.Bottom;
        }
        else
        {
            currentOrient = OrientationState.Top;
        }

        if (currentOrient != BodyOrientationState)
        {
            _BodyOrientationState = currentOrient;
        }
    }

    /// <summary>
    /// Tweens bone drag over one second; iTween calls UpdateMovingDrag by name on each update.
    /// </summary>
    private void StartMovingDrag(float fromDrag, float toDrag)
    {
        if (m_isMovedDrag == false)
        {
            m_isMovedDrag = true;
            iTween.ValueTo(gameObject, iTween.Hash("from", fromDrag, "to", toDrag, "time", 1.0f, "onupdatetarget", gameObject, "onupdate", "UpdateMovingDrag"));
        }
    }

    private void UpdateMovingDrag(float val)
    {
        foreach (var bone in m_bones)
        {
            bone.SetDrag(val);
        }
    }

    /// <summary>
    /// During PreparationAction and Action the previous value is kept instead of following the live
    /// orientation.
    /// </summary>
    private void UpdateBodyOrientationStateUnderInfluenceAction()
    {
        if (BodyState != State.PreparationAction && BodyState != State.Action)
        {
            m_bodyOrientationStateUnderInfluenceAction = m_bodyOrientationState;
        }
    }

    /// <summary>
    /// Bottom pushes opposite the feet root's up, Top pushes along body up, and the critical states
    /// leave the direction zero, so gravity is still enabled but no jump force is added.
    /// </summary>
    public void ApplyJumpForce()
    {
        m_root.GetComponent<TweenBodyObject>().Stop();
        var jumpDirection = Vector3.zero;

        if (BodyOrientationStateUnderInfluenceAction == OrientationState.Bottom)
        {
            jumpDirection = m_feetRoot.up * -1.0f;
        }
        else if (BodyOrientationStateUnderInfluenceAction == OrientationState.Top)
        {
            jumpDirection = BodyAbsUp;
        }

        // Interpolation is turned off while the gravity body is snapped to the root so it does not
        // visibly glide from its old position.
        m_gravityBody.interpolation = RigidbodyInterpolation.None;
        m_gravityBody.transform.position = m_root.position;
        m_gravityBody.interpolation = RigidbodyInterpolation.Interpolate;

        EnableGravity = true;

        m_jumpForceVector = jumpDirection * m_jumpForce;
        // Setting 0 starts the stepped force in FixedUpdate.
        m_applyJumpForceCount = 0;
    }

    /// <summary>
    /// Feet in Top, hands in every other state, matching the limb choice of the limb position
    /// properties.
    /// </summary>
    public void GetLookDownIKTargets(ref BodyIKTarget leftTarget, ref BodyIKTarget rightTarget)
    {
        if (BodyOrientationStateUnderInfluenceAction == OrientationState.Top)
        {
            leftTarget = LeftFootIKTarget;
            rightTarget = RightFootIKTarget;
        }
        else
        {
            leftTarget = LeftHandIKTarget;
            rightTarget = RightHandIKTarget;
        }
    }

    /// <summary>
    /// Returns true when no analyzer is active.
    /// </summary>
    public bool IsCorrectOrientationForInteraction()
    {
        var orientRes = true;

        if (m_activeAnalyzer != null)
        {
            orientRes = m_activeAnalyzer.IsCorrectOrientationForInteraction();
        }

        return orientRes;
    }
}
