using UnityEngine;

/// <summary>
/// Registers itself on Awake and unregisters on OnDestroy.
/// </summary>
public abstract class InfrastructureComponentMonoBehaviour : MonoBehaviour
{
    protected virtual void Awake()
    {

        // Registration happens before OnAwake, so other components can be found from there; a
        // rejected duplicate still runs OnAwake.
        InfrastructureComponentContainer.Add(this);
        OnAwake();
    }

    /// <summary>
    /// OnAwake is our own Awake function, called by Awake after the component has been registered
    /// </summary>
    public abstract void OnAwake();

    /// <summary>
    /// Call base.OnDestroy() at the end of your OnDestroy function of derived classes
    /// </summary>
    public virtual void OnDestroy()
    {
        InfrastructureComponentContainer.RemoveComponent(this);
    }
}
