using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the layout sets of an object and places the object by the set asked for.
/// </summary>
public class LayoutControl : MonoBehaviour
{
    public List<LayoutSet> m_LayoutSets = new List<LayoutSet>();

    /// <summary>
    /// Moves the set's source (this object when it has none) to the set's position, counted from
    /// the object it is relative to, else from the main camera when m_bCam is set. Positions made
    /// for the 640 x 960 screen are scaled to the current screen. An unknown name changes nothing.
    /// </summary>
    public void ChangeLayoutSet(string layoutSetName)
    {
        LayoutSet layoutSet = m_LayoutSets.Find(set => set.m_LayoutSetName == layoutSetName);
        if (layoutSet == null)
        {
            Debug.LogWarning("no layout set " + layoutSetName + " on " + name);
            return;
        }

        Vector3 origin = Vector3.zero;
        if (layoutSet.m_goRelativeTo != null)
        {
            origin = layoutSet.m_goRelativeTo.transform.position;
        }
        else if (layoutSet.m_bCam && Camera.main != null)
        {
            origin = Camera.main.transform.position;
            origin.z = 0;
        }

        Vector3 offset = layoutSet.m_v3Position;
        if (layoutSet.m_bRelativeToScreen)
        {
            offset.x *= Screen.width / 640f;
            offset.y *= Screen.height / 960f;
        }

        GameObject target = layoutSet.m_goSource != null ? layoutSet.m_goSource : gameObject;
        target.transform.position = origin + offset;
    }
}
