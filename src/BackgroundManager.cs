/*
 * Keeps a row of background pieces from the "Background" pull laid out around the body as it moves
 * along x. Each frame, UpdateForward may add or drop a piece at the right end of the row and
 * UpdateBackward at the left end, so at most one piece per side changes per frame. A game reset
 * pushes every piece back to the pull and starts over from one piece at its cached position.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundManager : MonoBehaviour
{
    private Pull m_backgroundPull;
    /// <summary>
    /// Active pieces ordered left to right. Both update methods index its ends, so it must hold at
    /// least one piece, and PerformReset seeds it with one.
    /// </summary>
    private List<BackgroundObject> m_backgroundObjects = new List<BackgroundObject>();

    public float m_maxForwardDistance = 35;
    public float m_minForwardDistance = 32;
    /// <summary>
    /// Backward pair: a piece is prepended while the first piece's left edge is less than 22 behind
    /// the body, and the first piece is dropped once its right edge is more than 25 behind.
    /// </summary>
    public float m_maxBackwardDistance = 25;
    public float m_minBackwardDistance = 22;
    private GameObject m_last;
    // Use this for initialization
    void Start()
    {
        m_backgroundPull = Singleton<PullManager>.Instance.GetPull("Background");


        // Subscribed here and removed in OnDestroy, so a destroyed manager is not called on a
        // later reset.
        GameSystem.OnReset += OnReset;

        // Pull mapping
        foreach (PulledObject item in m_backgroundPull.m_unusedOjects)
        {
            // Caches the BackgroundObject on each pulled item so later code reaches it through
            // m_userComponent.
            item.m_userComponent = item.GetComponent<BackgroundObject>();
            item.GetComponent<ResettableObject>().CacheSourceTransform();
        }

        PerformReset();
    }

    void OnDestroy()
    {
        GameSystem.OnReset -= OnReset;
    }

	
	// Update is called once per frame
    void Update()
    {
        UpdateForward();
        UpdateBackward();
    }

    private void OnReset()
    {
        PerformReset();
    }

    private void PerformReset()
    {
        // Return all objects to the pull
        m_backgroundPull.PushAllObjects();

		// The list is cleared after the push, and the popped piece returns to the position cached
		// in Start, which gives the row a fixed starting point.
		PulledObject newObject = m_backgroundPull.Pop();
        m_backgroundObjects.Clear();
		newObject.transform.position = newObject.GetComponent<ResettableObject>().CachedPosition;
		m_backgroundObjects.Add(newObject.m_userComponent as BackgroundObject);
    }

    private void UpdateForward()
    {
        BackgroundObject lastBackgroundObject = m_backgroundObjects[m_backgroundObjects.Count - 1];
        float delta = lastBackgroundObject.Right - Singleton<BodyController>.Instance.m_body.transform.position.x;
        // A piece is added when the right edge is within 32 units ahead of the body. One is
        // removed only when its left edge is more than 35 ahead, and the gap between the two
        // values prevents add/remove flicker.
        if (delta < m_minForwardDistance)
        {
            PulledObject pulledPiece = m_backgroundPull.Pop();
            BackgroundObject backgroundPiece = pulledPiece.m_userComponent as BackgroundObject;

            Vector3 newPosition = lastBackgroundObject.transform.position;
            // The new piece is placed one of its own lengths to the right of the last piece's
            // position: with the last piece at x 10 and a new piece 20 long, it lands at x 30.
            newPosition.x += backgroundPiece.Length;
            backgroundPiece.transform.position = newPosition;

            m_backgroundObjects.Add(backgroundPiece);
        }
        else
        {
            float delta2X = lastBackgroundObject.Left - Singleton<BodyController>.Instance.m_body.transform.position.x;
            if (delta2X > m_maxForwardDistance)
            {
                m_backgroundObjects.Remove(lastBackgroundObject);
                // A deactivated piece goes back to the pool.
                lastBackgroundObject.gameObject.SetActive(false);
            }
        }
    }

    private void UpdateBackward()
    {
        BackgroundObject firstBackgroundObject = m_backgroundObjects[0];
        float delta = Singleton<BodyController>.Instance.m_body.transform.position.x - firstBackgroundObject.Left;
        if (delta < m_minBackwardDistance)
        {
            PulledObject pulledPiece = m_backgroundPull.Pop();
            BackgroundObject backgroundPiece = pulledPiece.m_userComponent as BackgroundObject;

            Vector3 newPosition = firstBackgroundObject.transform.position;
            newPosition.x -= backgroundPiece.Length;
            backgroundPiece.transform.position = newPosition;

            m_backgroundObjects.Insert(0, backgroundPiece);
        }
        else
        {
            float delta2X = Singleton<BodyController>.Instance.m_body.transform.position.x - firstBackgroundObject.Right;
            if (delta2X > m_maxBackwardDistance)
            {
                m_backgroundObjects.Remove(firstBackgroundObject);
                firstBackgroundObject.gameObject.SetActive(false);
            }
        }
    }

}
