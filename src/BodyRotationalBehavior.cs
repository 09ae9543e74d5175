using UnityEngine;

public class BodyRotationalBehavior : MonoBehaviour {

    /// <summary>
    /// Turns the body about the view axis by the angular velocity (radians per second) for this
    /// frame. A positive value (phone tilted right) turns it clockwise as the camera sees it.
    /// </summary>
    public void Rotate(float angularVelocity) {
        transform.Rotate(new Vector3(0.0f, 0.0f, -angularVelocity * Mathf.Rad2Deg * Time.deltaTime), Space.World);
    }
}
