using UnityEngine;

/// <summary>
/// Destroys itself
/// </summary>
public class DestroySelf : MonoBehaviour
{
    /// <summary>
    /// Removes the whole GameObject, not only this component. The argument picks the static
    /// Object.Destroy overload.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
