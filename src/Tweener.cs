/*
 * Drives iTween moves and rotations on this object through two reusable argument tables, one for
 * movement and one for rotation. Init builds them with default ease types and local space; Awake
 * calls it only when m_autoInit is set, so otherwise a subclass must call Init before any move or
 * rotate call. Each call edits its table in place, and keys it does not touch keep their earlier
 * values.
 */
using UnityEngine;
using System.Collections;

public class Tweener : GameObjectBase {

    public Hashtable m_movementArgs;
    public Hashtable m_rotationArgs;

    public bool m_autoInit = true;

    public iTween.EaseType m_movementEaseTypeDefault = iTween.EaseType.easeInSine;
    public iTween.EaseType m_rotationEaseTypeDefault = iTween.EaseType.easeInSine;

    private void Awake ()
    {
        if(m_autoInit){
            Init();
        }
    }

    protected virtual void Init (){
        m_movementArgs = iTween.Hash("easetype", m_movementEaseTypeDefault, "islocal", true);
        m_rotationArgs = iTween.Hash("easetype", m_rotationEaseTypeDefault, "islocal", true);
    }

    public void MoveTo(Vector3 position, float time = 1.0f, bool isLocal = true){
        // Removing speed leaves time as the only duration key, so iTween times the move instead of
        // using a speed left by MoveToBySpeed.
        m_movementArgs["position"] = position;
        m_movementArgs.Remove("speed");
        m_movementArgs ["time"] = time;
        m_movementArgs ["islocal"] = isLocal;

        iTween.MoveTo(gameObject, m_movementArgs);
    }
    
    public void MoveToBySpeed(Vector3 position, float speed = 1.0f, bool isLocal = true){
        m_movementArgs["position"] = position;
        m_movementArgs.Remove("time");
        m_movementArgs ["speed"] = speed;
        m_movementArgs ["islocal"] = isLocal;
		
        iTween.MoveTo(gameObject, m_movementArgs);
    }

    public void MoveTo(Vector3 position, bool byTime, float value, iTween.EaseType easeType, bool isLocal = true){
        // This ease type stays in the shared table, so later plain MoveTo calls keep it rather
        // than returning to the default.
        m_movementArgs ["easetype"] = easeType;

        if(byTime){
            MoveTo( position, value, isLocal);
        }else{
            MoveToBySpeed( position, value, isLocal);
        }       
    }

    public void RotateTo(Vector3 rotation, float time = 1.0f, bool isLocal = true, iTween.EaseType? easeType = null){
        // Unlike movement, rotation resets the ease type on every call, to the default when none
        // is given.
        m_rotationArgs ["easetype"] = easeType ?? m_rotationEaseTypeDefault;
        m_rotationArgs["rotation"] = rotation;
        m_rotationArgs.Remove("speed");
        m_rotationArgs ["time"] = time;
        m_rotationArgs ["islocal"] = isLocal;
		
        iTween.RotateTo(gameObject, m_rotationArgs);
    }

    public void RotateToBySpeed(Vector3 rotation, float speed = 1.0f, bool isLocal = true, iTween.EaseType? easeType = null){
        m_rotationArgs ["easetype"] = easeType ?? m_rotationEaseTypeDefault;
        m_rotationArgs["rotation"] = rotation;
        m_rotationArgs.Remove("time");
        m_rotationArgs ["speed"] = speed;
        m_rotationArgs ["islocal"] = isLocal;

        iTween.RotateTo(gameObject, m_rotationArgs);
    }

    public void RotateTo(Vector3 rotation, bool byTime, float value, iTween.EaseType easeType, bool isLocal = true){
        if(byTime){
            RotateTo(rotation, value, isLocal, easeType);
        }else{
            RotateToBySpeed(rotation, value, isLocal, easeType);
        }       
    }

    public virtual void Stop (){
        iTween.Stop(gameObject);
    }

    public void SetPercentagee(float percentage){
        // Acts on the first iTween component found; does nothing when the object has none.
        iTween tweenComponent = gameObject.GetComponent<iTween>();

        if(tweenComponent!=null){
            tweenComponent.SetPercentage(percentage);
        }
    }
}
