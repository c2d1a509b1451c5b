/*
 * Keeps at most one game component per concrete runtime type, so services can find a shared
 * component by its class. Add rejects a type that already has a component, Get looks one up by
 * exact type, and RemoveComponent and Clear drop entries.
 */
using System.Collections.Generic;

public class GameComponentService : IGameComponentService
{
    private Dictionary<System.Type, IGameComponent> ComponentDictionary;

    public GameComponentService()
    {
        ComponentDictionary = new Dictionary<System.Type, IGameComponent>();
    }

    public bool Add(IGameComponent gameComponent)
    {
        // An existing non-null entry for the same runtime type wins, and the newcomer is rejected
        // with false.
        if (ComponentDictionary.ContainsKey(gameComponent.GetType()))
        {
            IGameComponent item;
            ComponentDictionary.TryGetValue(gameComponent.GetType(), out item);
            if (item != null)
                return false;
            ComponentDictionary.Remove(gameComponent.GetType());
        }
        ComponentDictionary.Add(gameComponent.GetType(), gameComponent);
        return true;
    }

    public T Get<T>() where T : class, new()
    {
        IGameComponent item = null;
        // The key is typeof(T), which must equal the runtime type that Add used; a component
        // registered as a subclass of T is not found, and a miss returns null.
        if (!ComponentDictionary.TryGetValue(typeof(T), out item))
            return default(T);
        return item as T;
    }

    public void RemoveComponent(IGameComponent gameComponent)
    {
        // Only the registered component is removed, so a rejected duplicate leaves it.
        IGameComponent item;
        if (ComponentDictionary.TryGetValue(gameComponent.GetType(), out item) && item == gameComponent)
            ComponentDictionary.Remove(gameComponent.GetType());
    }

    public void Clear()
    {
        ComponentDictionary.Clear();
    }
}
