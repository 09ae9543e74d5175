using UnityEngine;

namespace DataSetObjects
{
    /// <summary>
    /// HUD label with the metres left to the best distance; it fades out when the count reaches 0.
    /// </summary>
    public class RemainingLebel : MonoBehaviour
    {
        public UILabel m_label;
        public float m_fadeTime = 1.0f;

        private float m_alpha = 1.0f;
        private bool m_isPassed;

        public int Count
        {
            set
            {
                m_label.text = value.ToString();
                m_isPassed = value == 0;
            }
        }

        /// <summary>
        /// true: the best is already passed, so the label stays transparent; false: fully visible.
        /// </summary>
        public void ResetAlpha(bool resetAlpha)
        {
            m_isPassed = resetAlpha;
            SetAlpha(resetAlpha ? 0.0f : 1.0f);
        }

        void Update()
        {
            if (m_isPassed && m_alpha > 0.0f)
            {
                SetAlpha(Mathf.Clamp(m_alpha - Time.deltaTime / m_fadeTime, 0.0f, 1.0f));
            }
        }

        private void SetAlpha(float alpha)
        {
            m_alpha = alpha;
            m_label.alpha = alpha;
        }
    }
}
