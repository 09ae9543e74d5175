/*
 * Static helpers for Unity scenes. They search and change hierarchies (child lookup, static flag,
 * layer, active state, component state), do small vector and number math, cast rays from screen
 * points, build per-platform StreamingAssets paths, and format words. Most of the hierarchy
 * helpers recurse depth-first over transform children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class Utils : MonoBehaviour {

    /// <summary>
    /// Searches depth-first. Each child is tested, then its whole subtree, before the next sibling.
    /// The first match found is returned, or null. Root itself is never tested. With
    /// isFullCompliance false, a name containing the search string counts as a match.
    /// </summary>
    public static GameObject GetChildByName( GameObject root, string name, bool isRecursively = true, bool isFullCompliance = true ) {

        GameObject child = null;

        for ( int i = 0; i < root.transform.childCount; ++i ) {

            GameObject child_temp = root.transform.GetChild(i).gameObject;
         
            if ( !isFullCompliance ) {
                if ( child_temp.name.Contains( name ) ) {
                    child = child_temp;
                    break;
                }
            } else {
                if ( child_temp.name == name ) {
                    child = child_temp;
                    break;
                }
            }

            if ( isRecursively ) {
                // Overwrites child with the subtree's result. A miss returns null, so the loop
                // goes on to the next sibling.
                child = GetChildByName( child_temp, name, isRecursively, isFullCompliance );
                if (child != null) {
                    break;
                }
            }
        }

        return child;
    }

    public static Transform GetChildByName( Transform root, string name, bool isRecursively = true, bool isFullCompliance = true ) {
        GameObject child = GetChildByName(root.gameObject, name, isRecursively, isFullCompliance);
        return child != null ? child.transform : null;
    }

    /// <summary>
    /// Sets the static flag on root and every descendant.
    /// </summary>
    public static void SetStatic( GameObject root, bool state ) {
        
        root.isStatic = state;

        for (int i = 0; i < root.transform.childCount; ++i) {

            GameObject child = root.transform.GetChild( i ).gameObject;
            child.gameObject.isStatic = state;

            SetStatic( child.gameObject, state );
        }
    }

    public static string GetStreamingAssets() {
        // Gives the StreamingAssets folder for each platform. On Android the path is a jar URL
        // into the APK's assets, which needs to be read through a web request, not through file
        // IO.
        switch ( Application.platform ) {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                return Application.dataPath + "/StreamingAssets/";
            case RuntimePlatform.IPhonePlayer:
                return Application.dataPath + "/Raw/";
            case RuntimePlatform.Android:
                return "jar:file://" + Application.dataPath + "!/assets/";
            default:
                return Application.dataPath + "/StreamingAssets/";
        }
    }

    /// <summary>
    /// Angles are in radians. These rotate counter-clockwise in the XY plane and leave z unchanged,
    /// so (1,0,z) at π/2 becomes about (0,1,z).
    /// </summary>
    public static Vector3 RotateVectorXY( Vector3 vec, float angle ) {
        Vector3 result = vec;
        result.x = vec.x * Mathf.Cos(angle) - vec.y * Mathf.Sin(angle);
        result.y = vec.x * Mathf.Sin(angle) + vec.y * Mathf.Cos(angle);
        return result;
    }
    /// <summary>
    /// The same rotation in the XZ plane, with y kept unchanged.
    /// </summary>
    public static Vector3 RotateVectorXZ( Vector3 vec, float angle ) {
        Vector3 result = vec;
        result.x = vec.x * Mathf.Cos( angle ) - vec.z * Mathf.Sin( angle );
        result.z = vec.x * Mathf.Sin( angle ) + vec.z * Mathf.Cos( angle );
        return result;
    }

    /// <summary>
    /// Projects both vectors onto the XZ plane and returns the unsigned angle between them in
    /// degrees, from 0 to 180.
    /// </summary>
    public static float BetweenVectorXZ(Vector3 from, Vector3 to) {
        from.y = 0.0f;
        to.y = 0.0f;
        return Vector3.Angle(from, to);
    }

    /// <summary>
    /// Example: 15 percent of 200 gives 30.
    /// </summary>
    public static float PercentNumber( float number, float percent ) {
        return number * percent / 100.0f;
    }

    public static void DestroyComponents( GameObject go, System.Type type ) {
        // GetComponentsInChildren includes go itself but skips inactive objects. Destroy takes
        // effect at the end of the frame.
        Component[] objs = go.GetComponentsInChildren(type);
        for ( int i = 0; i < objs.Length; ++i ) {
            GameObject.Destroy( objs[i] );
        }
    }

    public static void SetStateComponents( GameObject go, System.Type type, bool state ) {
        // Every component found must be a MonoBehaviour, or the cast throws InvalidCastException.
        Component[] objs = go.GetComponentsInChildren(type);
        for ( int i = 0; i < objs.Length; ++i ) {
            ((MonoBehaviour)objs[i]).enabled = state;
        }
    }

    public static void SetStateComponents( MonoBehaviour[] array, bool state ) {
        for (int i = 0; i < array.Length; ++i) {
            array[i].enabled = state;
        }
    }

    public static void SetActiveGameObjects( MonoBehaviour[] array, bool state ) {
        for (int i = 0; i < array.Length; ++i) {
            array[i].gameObject.SetActive( state );
        }
    }

    /// <summary>
    /// Covers direct children only; grandchildren keep their own active flags.
    /// </summary>
    public static void SetActiveChildren( GameObject root, bool state ) {
        Transform trfm = root.transform;
        for ( int i = 0; i < trfm.childCount; ++i ) {
            trfm.GetChild(i).gameObject.SetActive( state );
        }
    }

    public static void FillChildren( GameObject root, System.Collections.Generic.List<GameObject> list ) {
        Transform trfm = root.transform;
        for ( int i = 0; i < trfm.childCount; ++i ) {
            Transform child = trfm.GetChild(i).transform;
            list.Add( child.gameObject );
        }
    }

    /// <summary>
    /// Rounds to the nearest whole number, with halves going up: 2.5 gives 3 and −2.5 gives −2.
    /// </summary>
    public static float RoundUp( float valueToRound ) {
        return Mathf.Floor(valueToRound + 0.5f);
    }

    /// <summary>
    /// Also rounds to the nearest whole number, but an exact half goes down: 2.5 gives 2 and 2.6
    /// gives 3.
    /// </summary>
    public static float RoundDown( float valueToRound ) {

        float valueFlorred = Mathf.Floor(valueToRound);

        if (valueToRound - valueFlorred > 0.5f) {
            return valueFlorred + 1.0f;
        }
        return valueFlorred;
    }

    public static void SetPosition( Transform tr, float x, float y, float z, Space relativeTo = Space.Self ) {
        Vector3 pos = new Vector3( x, y, z );
        SetPosition( tr, pos, relativeTo );
    }

    /** transform set position */
    public static void SetPosition( Transform tr, Vector3 position, Space relativeTo = Space.Self ) {
        if ( relativeTo == Space.Self ) {
            tr.localPosition = position;
        } else {
            tr.position = position;
        }
    }

    /** transform set axis x */
    public static void SetX( Transform tr, float x, Space relativeTo ) {
        Vector3 pos = Vector3.zero;
        if ( relativeTo == Space.Self ) {
            pos = tr.localPosition;
        } else {
            pos = tr.position;
        }
        pos.x = x;
        SetPosition(tr, pos, relativeTo);
    }
    /** transform set axis y */
    public static void SetY( Transform tr, float y, Space relativeTo ) {
        Vector3 pos = Vector3.zero;
        if ( relativeTo == Space.Self ) {
            pos = tr.localPosition;
        } else {
            pos = tr.position;
        }
        pos.y = y;
        SetPosition(tr, pos, relativeTo);
    }
    /** transform set axis z */
    public static void SetZ( Transform tr, float z, Space relativeTo ) {
        Vector3 pos = Vector3.zero;
        if ( relativeTo == Space.Self ) {
            pos = tr.localPosition;
        } else {
            pos = tr.position;
        }
        pos.z = z;
        SetPosition(tr, pos, relativeTo);
    }

    /// <summary>
    /// The euler angles are in degrees. Space.Self writes localRotation, and any other space writes
    /// the world rotation.
    /// </summary>
    public static void SetRotation( Transform tr, Vector3 euler, Space relativeTo = Space.Self ) {
        Quaternion rot = Quaternion.identity;
        if ( relativeTo == Space.Self ) {
            rot = tr.localRotation;
            rot.eulerAngles = euler;
            tr.localRotation = rot;
        } else {
            rot = tr.rotation;
            rot.eulerAngles = euler;
            tr.rotation = rot;
        }
    }

    public static float Distantion( float a, float b ) {
        return Mathf.Abs(a - b);
    }

    /// <summary>
    /// Tests only the axis-aligned bounds against the camera frustum. Bounds that intersect count
    /// as visible, and occlusion isn't checked.
    /// </summary>
    public static bool IsVisible( Camera camera, Collider _collider ) {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, _collider.bounds);
    }

    public static bool IsVisible( Camera camera, Renderer _renderer ) {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, _renderer.bounds);
    }

    public static GameObject PickObject( Vector3 _screenPosition, Camera _camera, LayerMask _layerMask, float sphereRadius = 0.0f, float _distance = 1000.0f ) {
        GameObject go = null;

        Ray ray = _camera.ScreenPointToRay(_screenPosition);

        RaycastHit hit;

	    // A radius above about zero casts a sphere so that thin objects are easier to hit.
	    // Otherwise a plain ray is cast. A miss returns null.
	    if ( sphereRadius > 0.0000001f ) {
		    if ( Physics.SphereCast( ray, sphereRadius, out hit, _distance, _layerMask ) ) {
		    	go = hit.collider.gameObject;
		    }
	    } else {
		    if ( Physics.Raycast( ray, out hit, _distance, _layerMask ) ) {
		    	go = hit.collider.gameObject;
		    }
	    }

        return go;
    }

    /// <summary>
    /// Same as the overload above, but the hit details are returned too. On a miss the hit info is
    /// the default value.
    /// </summary>
    public static GameObject PickObject( Vector3 _screenPosition, Camera _camera, LayerMask _layerMask, out RaycastHit _hitInfo, float sphereRadius = 0.0f, float _distance = 1000.0f ) {
        GameObject go = null;

        Ray ray = _camera.ScreenPointToRay(_screenPosition);

	    if ( sphereRadius > 0.0000001f ) {
		    if ( Physics.SphereCast( ray, sphereRadius, out _hitInfo, _distance, _layerMask ) ) {
		    	go = _hitInfo.collider.gameObject;
		    }
        } else {
		    if ( Physics.Raycast( ray, out _hitInfo, _distance, _layerMask ) ) {
		    	go = _hitInfo.collider.gameObject;
		    }
	    }

        return go;
    }

    /// <summary>
    /// Needs a non-empty string, because Substring throws on an empty one. Example: "hELLO" gives
    /// "Hello".
    /// </summary>
    public static string ConvertCapitalWord( string source ) {

        string result = source.ToLower();

        string strTemp = result.Substring(0, 1);
	    strTemp = strTemp.ToUpper();

	    result = strTemp + result.Remove(0, 1);

        return result;
    }

    public static float RelPrecent( float min, float max ) {
        // Example: min 50 and max 75 give 50 (percent). A min of zero gives infinity or NaN.
        float result = (max - min) / min * 100.0f;
        return result;
    }

    /// <summary>
    /// Sets the layer on every descendant. Root's own layer is left unchanged.
    /// </summary>
    public static void SetLayer( GameObject root, int layer ) {
        
        for (int i = 0; i < root.transform.childCount; ++i) {

            GameObject child = root.transform.GetChild( i ).gameObject;
            child.layer = layer;

            SetLayer( child.gameObject, layer );
        }
    }

    /// <summary>
    /// Uses the non-generic Type overloads, so T only needs to be a class.
    /// </summary>
    public static T GetOrAddComponent<T>( GameObject gobj ) where T : class {

        T result = null;

        result = gobj.GetComponent( typeof(T) ) as T;

        if ( result == null ) {
            result = gobj.AddComponent( typeof(T) ) as T;
        }

        return result;
    }

    /// <summary>
    /// Collects depth-first, one collider per descendant, as GetComponent returns only the first.
    /// Colliders on gobj itself are left out.
    /// </summary>
    public static Collider[] GetCollidersInChildren( GameObject gobj ) {
        List<Collider> colliders = new List<Collider>();

        Transform trfm = gobj.transform;
        for ( int i = 0; i < trfm.childCount; ++i ) {
            
            Transform child = trfm.GetChild( i );
            
            // current children check
            if ( child.GetComponent<Collider>() != null ) {
                colliders.Add( child.GetComponent<Collider>() );
            }
            // subchildren check
            Collider[] childCollider = GetCollidersInChildren( child.gameObject );
            if (childCollider.Length > 0) {
                colliders.AddRange( childCollider );
            }
        }

        return colliders.ToArray();
    }

    /// <summary>
    /// Gives the unit vector from b toward a. For equal points it is the zero vector.
    /// </summary>
    public static Vector3 Direction( Vector3 a, Vector3 b ) {
        return (a - b).normalized;
    }

}
