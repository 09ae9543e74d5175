using UnityEngine;
using RootMotion.FinalIK;

/// <summary>
/// The rag-doll character "Clown" (a Resources prefab and its scene instance, built alike) and the
/// BodyController that steers it. The body stands on the start stand of SceneCourse.
/// </summary>
public static class SceneBody
{
    public static void Build()
    {
        var prefab = Engine.CreatePrefab("Clown");
        BuildClown(prefab);
        Engine.RegisterPrefab("Prefabs/Characters", prefab);

        // The scene's own instance wakes before the controller that looks it up, but the
        // controller's Update (tilt to spin) runs before the body's (which turns by the spin):
        // its component is made first.
        var clown = Scene.Root("Clown");
        var controller = Scene.Root("BodyController");
        var bodyController = controller.AddComponent<BodyController>();
        BuildClown(clown);
        bodyController.m_body = clown.GetComponentInChildren<Body>(true); // as the scene assigns it
        var tempo = controller.AddComponent<BodyJumpTempChanger>();
        tempo.m_maxDelay = 0.45f;
        tempo.m_minDelay = 0.3f;
        tempo.m_upLimitComplexity = 10f;
    }

    /// <summary>
    /// The character at the origin: its root stands with the feet on the stand's top (the squat
    /// tweens the root locally to a world point, so the character itself stays unmoved).
    /// </summary>
    static void BuildClown(GameObject clown)
    {
        var root = Scene.Child(clown, "Root", new Vector3(SceneCourse.StandX, SceneCourse.StandTop + 1f, 0f));
        root.AddComponent<TweenBodyObject>();
        root.AddComponent<ResettableObject>();
        var model = Scene.Child(root, "Model");
        model.AddComponent<Animator>();
        var body = model.AddComponent<Body>();
        model.AddComponent<BodyRotationalBehavior>();
        model.AddComponent<BipedIK>();
        model.AddComponent<BodyFinalBipedIKHandler>();
        model.AddComponent<ResettableObject>();
        body.m_jumpForce = 85f;
        body.m_delayJump = 0.45f;
        body.m_root = root.transform;
        body.m_internalRoot = Scene.Child(model, "Hips").transform;

        var feet = Scene.Child(model, "FeetRoot");
        body.m_feetRoot = feet.transform;
        // The feet lie on their side: the right foot's right is the first squat's contact normal.
        body.m_leftFootTarget = Target(feet, "LeftFoot", new Vector3(0f, -1f, -0.15f), Body.OrientationState.Top, 90f);
        body.m_rightFootTarget = Target(feet, "RightFoot", new Vector3(0f, -1f, 0.15f), Body.OrientationState.Top, 90f);
        var hands = Scene.Child(model, "HandParent");
        body.m_leftHandTarget = Target(hands, "LeftHand", new Vector3(1f, 0f, -0.15f), Body.OrientationState.Bottom, 0f);
        body.m_rightHandTarget = Target(hands, "RightHand", new Vector3(1f, 0f, 0.15f), Body.OrientationState.Bottom, 0f);
        body.m_lookAtTarget = Target(Scene.Child(model, "LookAtParent"), "LookAt", new Vector3(0f, 0f, 1f), Body.OrientationState.Top, 0f);

        var pelvis = MakeBone(model, "Pelvis", Vector3.zero, new Vector3(0.5f, 0.7f, 0.4f), Bone.BoneType.Torso);
        pelvis.gameObject.AddComponent<SkinnedMeshRenderer>().localBounds = new Bounds(Vector3.zero, new Vector3(0.6f, 2f, 0.4f));
        body.m_mainBone = pelvis;
        var head = MakeBone(model, "Head", new Vector3(0f, 0.6f, 0f), new Vector3(0.35f, 0.35f, 0.35f), Bone.BoneType.Head);
        head.gameObject.AddComponent<ImpactSoundFX>().m_soundFxName = "punch-hit";
        MakeBone(model, "LeftFootBone", new Vector3(0f, -0.7f, -0.15f), new Vector3(0.15f, 0.35f, 0.15f), Bone.BoneType.Foot);
        MakeBone(model, "RightFootBone", new Vector3(0f, -0.7f, 0.15f), new Vector3(0.15f, 0.35f, 0.15f), Bone.BoneType.Foot);

        // The camera follows the pelvis, also while the body lies limp.
        var cameraTarget = Scene.Child(clown, "CameraTarget");
        cameraTarget.AddComponent<PositionToTarget>().m_target = pelvis.transform;
        body.m_cameraTarget = cameraTarget.transform;

        var actions = Scene.Child(clown, "Actions");
        var squat = actions.AddComponent<BodySquatAction>();
        squat.m_actionName = "squat";
        squat.m_speed = 3f;
        var push = actions.AddComponent<BodyPushAction>();
        push.m_actionName = "push";
        squat.m_nextAction = push;
        body.m_actionsKeeper = actions;
        var analyzers = Scene.Child(clown, "Analyzers");
        analyzers.AddComponent<AnalyzerContactWithSpringObject>().m_actionName = "squat";
        body.m_analyzersKeeper = analyzers;
    }

    static Transform Target(GameObject parent, string name, Vector3 local, Body.OrientationState orientation, float angleZ)
    {
        var go = Scene.Child(parent, name, local);
        go.transform.localEulerAngles = new Vector3(0f, 0f, angleZ);
        var target = go.AddComponent<BodyIKTarget>();
        target.m_bodyOrientationState = orientation;
        target.m_maxDistanceToParent = 1.2f;
        go.AddComponent<ResettableObject>();
        return go.transform;
    }

    /// <summary>A bone: kinematic until limp, a solid box and a trigger box that senses the ground.</summary>
    static Bone MakeBone(GameObject parent, string name, Vector3 local, Vector3 size, Bone.BoneType type)
    {
        var go = Scene.Child(parent, name, local);
        go.layer = LayerMask.NameToLayer("Bone");
        go.AddComponent<Rigidbody>().isKinematic = true;
        go.AddComponent<BoxCollider>().size = size;
        var trigger = go.AddComponent<BoxCollider>();
        trigger.size = size;
        trigger.isTrigger = true;
        var bone = go.AddComponent<Bone>();
        bone.m_boneType = type;
        return bone;
    }
}
