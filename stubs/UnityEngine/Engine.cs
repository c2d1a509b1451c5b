// Stand-in for the engine's player loop: live objects, Awake/Start/Update/LateUpdate/OnGUI,
// coroutines, Destroy at the end of the frame. Application.RunFrames is the one entry a host calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        private class Routine
        {
            public MonoBehaviour Owner;
            public Stack<IEnumerator> Stack = new Stack<IEnumerator>();
            public object Waiting;
            public float WaitUntil;
            public Coroutine Handle;
        }

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<Routine> s_Routines = new List<Routine>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();

        internal static float s_Time;
        internal static bool s_QuitRequested;

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static IEnumerable<GameObject> AllObjects() { return s_Objects.Where(g => !g.m_Destroyed).ToList(); }

        internal static IEnumerable<Component> AllComponents()
        {
            return AllObjects().SelectMany(g => g.m_Components).Where(c => !c.m_Destroyed).ToList();
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount) return m;
                }
            }
            return null;
        }

        /// <summary>Calls a message method the way the engine does: an exception is logged and play goes on.</summary>
        internal static void Invoke(Component c, string message)
        {
            MethodInfo m = FindMethod(c.GetType(), message, 0);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, null);
                if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && c.gameObject.activeInHierarchy) Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (mb.m_Awoken || mb.m_Destroyed) return;
            mb.m_Awoken = true;
            Invoke(mb, "Awake");
            if (mb.enabled) Invoke(mb, "OnEnable");
        }

        internal static void Activated(GameObject go)
        {
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!mb.m_Awoken) Wake(mb);
                else if (mb.enabled) Invoke(mb, "OnEnable");
            }
        }

        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
            // Unity copies a material, texture or other asset passed here, but this stub returns
            // the same object.
            if (source == null) return original;
            List<MonoBehaviour> created = new List<MonoBehaviour>();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, null, created, map);
            foreach (Object clone in map.Values) Remap(clone, map);
            foreach (MonoBehaviour mb in created) if (copy.activeInHierarchy) Wake(mb);
            if (original is Component)
            {
                int index = source.m_Components.IndexOf((Component)original);
                return copy.m_Components[index];
            }
            return copy;
        }

        /// <summary>
        /// Points the copied fields that referred into the original tree at the matching copies,
        /// as the engine does for an instantiated prefab.
        /// </summary>
        private static void Remap(Object clone, Dictionary<Object, Object> map)
        {
            if (!(clone is MonoBehaviour)) return;
            for (Type t = clone.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(clone);
                    Object target;
                    if (value is Object && map.TryGetValue((Object)value, out target)) f.SetValue(clone, target);
                    Array array = value as Array;
                    if (array != null && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        Array copy = (Array)array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                        {
                            Object item = copy.GetValue(i) as Object;
                            if (item != null && map.TryGetValue(item, out target)) copy.SetValue(target, i);
                        }
                        f.SetValue(clone, copy);
                    }
                }
            }
        }

        private static GameObject CloneTree(GameObject source, Transform parent, List<MonoBehaviour> created, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name + (parent == null ? "(Clone)" : ""));
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.active = source.activeSelf;
            copy.layer = source.layer;
            copy.tag = source.tag;
            // Unity puts a clone made without a parent at the scene root, but here it goes under
            // the original's parent.
            copy.transform.SetParentKeepLocal(parent ?? source.transform.parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                // MemberwiseClone copies every field, private ones included, and shares lists and
                // other collections with the original, whereas Unity copies only serialized fields
                // and also remaps references inside lists.
                Component cc = (Component)clone.Invoke(c, null);
                cc.m_GameObject = copy;
                map[c] = cc;
                MonoBehaviour mb = cc as MonoBehaviour;
                if (mb != null)
                {
                    mb.m_Awoken = false;
                    mb.m_Started = false;
                    created.Add(mb);
                }
                copy.m_Components.Add(cc);
            }
            foreach (Transform child in source.transform.Children.ToArray()) CloneTree(child.gameObject, copy.transform, created, map);
            return copy;
        }

        internal static void QueueDestroy(Object obj) { if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.Children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_Components.ToArray()) DestroyNow(c);
                go.m_Destroyed = true;
                go.transform.SetParentKeepLocal(null);
                s_Objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                // Unity calls OnDisable before OnDestroy on an enabled behaviour, but nothing here
                // ever calls OnDisable.
                if (mb != null && mb.m_Awoken) Invoke(mb, "OnDestroy");
                s_Routines.RemoveAll(r => r.Owner == (object)comp);
            }
            obj.m_Destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { Owner = owner, Handle = new Coroutine() };
            r.Stack.Push(routine);
            Step(r);
            if (r.Stack.Count > 0) s_Routines.Add(r);
            else r.Handle.m_Done = true;
            return r.Handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in s_Routines.Where(x => x.Owner == (object)owner)) r.Handle.m_Done = true;
            s_Routines.RemoveAll(r => r.Owner == (object)owner);
        }

        private static bool Ready(Routine r)
        {
            object w = r.Waiting;
            if (w == null) return true;
            if (w is WaitForSeconds) return s_Time >= r.WaitUntil;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).m_Done;
            // Any other yielded value resumes the next frame, so a WWW yielded here does not wait
            // for a download as it would in Unity.
            return true;
        }

        /// <summary>Runs the routine until it yields something to wait for, or marks it done.</summary>
        private static void Step(Routine r)
        {
            while (r.Stack.Count > 0)
            {
                IEnumerator top = r.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    r.Stack.Clear();
                    break;
                }
                if (!more)
                {
                    r.Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator)
                {
                    r.Stack.Push((IEnumerator)y);
                    continue;
                }
                r.Waiting = y;
                if (y is WaitForSeconds) r.WaitUntil = s_Time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
            r.Handle.m_Done = true;
        }

        private static void StepRoutines()
        {
            foreach (Routine r in s_Routines.ToArray())
            {
                if (r.Owner.m_Destroyed)
                {
                    s_Routines.Remove(r);
                    continue;
                }
                if (!Ready(r)) continue;
                Step(r);
                if (r.Stack.Count == 0) s_Routines.Remove(r);
            }
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            return AllComponents().OfType<MonoBehaviour>().Where(mb => mb.enabled && mb.m_Awoken && mb.gameObject.activeInHierarchy).ToList();
        }

        internal static void RunFrame(float deltaTime)
        {
            // Time.timeScale is not applied, so deltaTime and the clock used by WaitForSeconds
            // stay unscaled, unlike in Unity.
            Time.deltaTime = deltaTime;
            foreach (MonoBehaviour mb in LiveBehaviours())
            {
                if (mb.m_Started || mb.m_Destroyed) continue;
                mb.m_Started = true;
                Invoke(mb, "Start");
            }
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.m_Started) Invoke(mb, "Update");
            StepRoutines();
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.m_Started) Invoke(mb, "LateUpdate");
            // OnGUI sees the event a host or test queued for this frame, else a repaint.
            if (Event.current == null) Event.current = new Event { type = EventType.Repaint };
            // Unity calls OnGUI several times a frame, once for layout and once for each event,
            // but here each behaviour gets one call.
            foreach (MonoBehaviour mb in LiveBehaviours()) if (mb.m_Started) Invoke(mb, "OnGUI");
            Event.current = null;
            foreach (Object o in s_DestroyQueue.ToArray()) DestroyNow(o);
            s_DestroyQueue.Clear();
            s_Time += deltaTime;
            Time.frameCount++;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool m_Done;
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// This is always done, where Unity's loading operations finish over later frames.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }
}
