// Stand-in for the tween library (iTween, iTweenPath): a tween moves the object's scale or its
// material's alpha to the target over its time; paths are polylines through their nodes.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private Hashtable m_Args;
    private bool m_Fade;
    private Vector3 m_FromScale;
    private float m_FromAlpha;
    private float m_Elapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // An odd last argument is dropped here, whereas iTween logs an error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, false); }

    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, true); }

    private static void Launch(GameObject target, Hashtable args, bool fade)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_Args = args;
        tween.m_Fade = fade;
        tween.m_FromScale = target.transform.localScale;
        tween.m_FromAlpha = target.renderer != null ? target.renderer.material.color.a : 1f;
    }

    private float Arg(string key, float fallback)
    {
        return m_Args.ContainsKey(key) ? System.Convert.ToSingle(m_Args[key]) : fallback;
    }

    private void Update()
    {
        m_Elapsed += Time.deltaTime;
        float time = Arg("time", 1f);
        // Progress is linear here because the easetype argument is ignored, where iTween defaults
        // to easeOutExpo, and oncomplete callbacks are never sent.
        float t = time <= 0 ? 1f : Mathf.Clamp01((m_Elapsed - Arg("delay", 0f)) / time);
        bool pingpong = "pingpong".Equals(m_Args["looptype"]);
        if (pingpong)
        {
            float cycle = (m_Elapsed / Mathf.Max(time, 1e-3f)) % 2f;
            t = cycle <= 1f ? cycle : 2f - cycle;
        }
        if (m_Fade)
        {
            if (renderer != null)
            {
                Color c = renderer.material.color;
                c.a = Mathf.Lerp(m_FromAlpha, Arg("alpha", c.a), t);
                renderer.material.color = c;
            }
        }
        else
        {
            Vector3 to = new Vector3(Arg("x", m_FromScale.x), Arg("y", m_FromScale.y), Arg("z", m_FromScale.z));
            transform.localScale = Vector3.Lerp(m_FromScale, to, t);
        }
        if (t >= 1f && !pingpong) Destroy(this);
    }

    /// <summary>
    /// This sums straight segments, whereas iTween measures the Catmull-Rom curve it draws through
    /// the nodes.
    /// </summary>
    public static float PathLength(Vector3[] path)
    {
        float length = 0;
        for (int i = 1; i < path.Length; i++) length += Vector3.Distance(path[i - 1], path[i]);
        return length;
    }

    /// <summary>Places the object at the given share (0 to 1) of the path's length.</summary>
    public static void PutOnPath(GameObject target, Vector3[] path, float percent)
    {
        float remaining = PathLength(path) * Mathf.Clamp01(percent);
        for (int i = 1; i < path.Length; i++)
        {
            float segment = Vector3.Distance(path[i - 1], path[i]);
            if (remaining <= segment)
            {
                target.transform.position = Vector3.Lerp(path[i - 1], path[i], segment == 0 ? 0 : remaining / segment);
                return;
            }
            remaining -= segment;
        }
        if (path.Length > 0) target.transform.position = path[path.Length - 1];
    }
}

public class iTweenPath : MonoBehaviour
{
    public List<Vector3> nodes = new List<Vector3>();
}
