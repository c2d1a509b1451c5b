/*
 * On Awake, registers the component with the game component service, caches its StateManager and
 * then calls OnAwake. OnDestroy unregisters it.
 */
using UnityEngine;

public abstract class GameComponentMonoBehaviour : MonoBehaviour, IGameComponent
{
    internal StateManager m_StateMgr;

    void Awake()
    {
        DIContainer.GetGameComponentService().Add(this);

        m_StateMgr = GetComponent<StateManager>();

        OnAwake();
    }

    protected virtual void OnDestroy()
    {
        DIContainer.GetGameComponentService().RemoveComponent(this);
    }

    public abstract void OnAwake();
    public abstract void Enter();
    public abstract void Leave();
}
