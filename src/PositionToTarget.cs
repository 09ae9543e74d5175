/*
 * Keeps this object following a target transform every frame. It places the object at the target's
 * position plus a fixed offset, and can also push it a set length along one of the target's own
 * axes. Start can take the initial separation as the offset.
 */
using UnityEngine;

public class PositionToTarget : GameObjectBase {

    public enum Direction {
        Up,
        Right,
        Forward,
    }

    public Transform m_target;
    public Vector3 m_offset;
    public bool m_isOffsetByDir;
    public float m_lengthOffsetByDir;
    public Direction m_directionType;
    public bool m_autoOffset;

    // Use this for initialization
    void Start () {
        if (m_autoOffset) {
            // Captures the starting separation so the object keeps its spacing: at (5,0,0) with
            // the target at (2,0,0), the offset becomes (3,0,0).
            m_offset = transform.position - m_target.position;
        }
    }
	
	// Update is called once per frame
	void Update () {
        Vector3 nextPos = transform.position;

        if (m_isOffsetByDir) {


            // The axis comes from the target's rotation, so the extra length turns with the
            // target; length 2 on Up with target up (0,1,0) adds (0,2,0) before m_offset.
            switch (m_directionType) {
                case Direction.Up:
                    nextPos = m_target.position + m_target.up * m_lengthOffsetByDir + m_offset;
                    break;
                case Direction.Right:
                    nextPos = m_target.position + m_target.right * m_lengthOffsetByDir + m_offset;
                    break;
                case Direction.Forward:
                    nextPos = m_target.position + m_target.forward * m_lengthOffsetByDir + m_offset;
                    break;
            }
        }
        else {
            nextPos = m_target.position + m_offset;
        }

        transform.position = nextPos;
    }
}
