/*
 * Static registry holding one InfrastructureComponentMonoBehaviour per concrete type, filled from
 * Awake and emptied from OnDestroy. Add rejects a second live instance of a type but replaces an
 * entry Unity reports as destroyed; Get returns null when nothing is registered for T.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class InfrastructureComponentContainer
{

    #region memberVariables
	
    private static Dictionary<Type, InfrastructureComponentMonoBehaviour> ComponentDictionary = null;

    #endregion

    #region Constructors

    static InfrastructureComponentContainer()
	{
        ComponentDictionary = new Dictionary<Type, InfrastructureComponentMonoBehaviour>();

	}

	#endregion

    #region Methods

    public static bool Add(InfrastructureComponentMonoBehaviour infrastructureComponent)
	{
        // A destroyed Unity object compares equal to null, so a stale entry is dropped and the new
        // instance registered.
        if (ComponentDictionary.ContainsKey(infrastructureComponent.GetType()))
        {
            InfrastructureComponentMonoBehaviour instance;
            ComponentDictionary.TryGetValue(infrastructureComponent.GetType(), out instance);

            if (instance != null)
            {
                return false;
            }

            ComponentDictionary.Remove(infrastructureComponent.GetType());
        }

        ComponentDictionary.Add(infrastructureComponent.GetType(), infrastructureComponent);

		return true;
	}



    /// <summary>
    /// Looks up by the exact type T, so a component registered as a subclass is not found through
    /// its base type.
    /// </summary>
    public static T Get<T>() where T : class, new()
	{
        InfrastructureComponentMonoBehaviour value = null;
        if (!ComponentDictionary.TryGetValue(typeof(T), out value))
        {
            return null;
        }

        return value as T;
	}

    public static void RemoveComponent(InfrastructureComponentMonoBehaviour infrastructureComponent)
    {
        // Only the registered instance is removed, so a rejected duplicate being destroyed leaves it.
        InfrastructureComponentMonoBehaviour instance;
        if (ComponentDictionary.TryGetValue(infrastructureComponent.GetType(), out instance) && instance == infrastructureComponent)
            ComponentDictionary.Remove(infrastructureComponent.GetType());
    }

    public static void Clear()
    {
        ComponentDictionary.Clear();
    }

	#endregion
}
