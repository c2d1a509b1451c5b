using UnityEngine;

/// <summary>
/// LayoutSet object a MPAK can have.
/// </summary>
[System.Serializable]
public class LayoutSet
{
	/// <summary>
	/// The name of the layout set.
	/// </summary>
	public string m_LayoutSetName = "New Layoutset";
	/// <summary>
	/// Position of the MPAK
	/// </summary>
	public Vector3 m_v3Position = Vector3.zero;
	public GameObject m_goSource;
	public GameObject m_goRelativeTo;
	/// <summary>
	/// If <c>true</c> position is relative to a camera.
	/// </summary>
	public bool m_bCam = true;
	/// <summary>
	/// If true it is relative to a camera with a resolution
	/// of 640 x 960.
	/// </summary>
	public bool m_bRelativeToScreen = true;
	public int m_iRelativeToScreen;
	/// <summary>
	/// [0..1]
	/// </summary>
	public bool m_bPosPercent;
	/// <summary>
	/// The anchor names.
	/// </summary>
	public string[] m_sAnchorNames = { "UL", "UM", "UR", "ML", "MM", "MR", "BL", "BM", "BR" };
}
