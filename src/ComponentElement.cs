/*
 * Caches the StateManager on the same GameObject during Awake and exposes it through a read-write
 * property.
 */
using UnityEngine;

public class ComponentElement : MonoBehaviour, IComponentElement
{
    internal StateManager m_StateMgr;

    public virtual void Awake()
    {
        m_StateMgr = gameObject.GetComponent<StateManager>();
    }

    public StateManager GetStateManager
    {
        get { return m_StateMgr; }
        set { m_StateMgr = value; }
    }
}
