using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds what the game's scenes would hold: components with their inspector fields set before
/// they wake, state machines, texts.
/// </summary>
internal static class Scene
{
    /// <summary>
    /// Adds T to a new object, sets its fields with wire, then wakes it, as a scene load does.
    /// </summary>
    internal static T Make<T>(Action<T> wire = null) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.active = false;
        T component = go.AddComponent<T>();
        if (wire != null)
        {
            wire(component);
        }
        go.active = true;
        return component;
    }

    internal static TextSynchro Text()
    {
        return Make<TextSynchro>(t =>
        {
            t.m_stText = t.gameObject.AddComponent<SpriteText>();
            Set(t, "m_stGlowText", new GameObject("Glow").AddComponent<SpriteText>());
        });
    }

    /// <summary>
    /// A letter tile: its root and its text.
    /// </summary>
    internal static LetterScript Letter()
    {
        return Make<LetterScript>(l =>
        {
            l.root = l.gameObject;
            l.letterText = Text();
        });
    }

    /// <summary>
    /// A state machine with one group per entry ("Group:StateA,StateB"); the first state is the
    /// default and every state can change to every other.
    /// </summary>
    internal static StateManager States(params string[] groups)
    {
        return Make<StateManager>(manager =>
        {
            foreach (string entry in groups)
            {
                string[] parts = entry.Split(':');
                StateGroup group = new StateGroup(parts[0]);
                string[] names = parts[1].Split(',');
                foreach (string name in names)
                {
                    group.AddState();
                }
                List<State> states = group.GetStates();
                for (int i = 0; i < names.Length; i++)
                {
                    states[i].m_sName = names[i];
                    for (int j = 0; j < names.Length; j++)
                    {
                        if (i != j)
                        {
                            Transition transition = new Transition(i);
                            transition.m_iToStateID = j;
                            states[i].m_Transitions.Add(transition);
                        }
                    }
                }
                manager.m_StateGroups.Add(group);
            }
        });
    }

    /// <summary>
    /// Sets an inspector field the game keeps private.
    /// </summary>
    internal static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    internal static object Get(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    /// <summary>
    /// Runs frames of the engine stand-in.
    /// </summary>
    internal static void Frames(int count)
    {
        Application.RunFrames(count, 1f / 30f);
    }
}
