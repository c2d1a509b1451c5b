using UnityEngine;

public class LootPositionScript : MonoBehaviour
{
    /// <summary>
    /// The start angel.
    /// </summary>
    public int m_StartAngel = 0, m_EndAngle = 360;
}
