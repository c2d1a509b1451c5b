/*
 * Moves the object upward each frame by m_ScrollSpeed units per second while the shared flag is
 * on.
 */
using UnityEngine;

public class CreditsScroll : MonoBehaviour {
    
    public float m_ScrollSpeed;
    /// <summary>
    /// Static, so ShowCredits starts or stops every scroller at once with one assignment.
    /// </summary>
    internal static bool m_ScrollEnabled;


    void Update()
    { 
            if (m_ScrollEnabled)
            {
                transform.position = new Vector3(transform.position.x, transform.position.y + m_ScrollSpeed * Time.deltaTime, transform.position.z);
            }
    }
}
