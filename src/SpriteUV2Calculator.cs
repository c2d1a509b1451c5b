/*
 * Collects Sprite components under this object, measures their combined bounding box in world
 * space and writes each sprite's second UV set so that one texture spans the whole group, with the
 * lower-left corner at (0, 0) and the upper-right corner at (1, 1). The context-menu entry
 * rebuilds the list, recomputes the bounds and then sets the UVs, in that order, since
 * CalcUv2Coord reads the bounds that CalcGridSize stores. With m_bKeepAspectRatio set, both axes
 * are divided by the longer side and the shorter side is centred.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-sprite cache; CalcGridSize fills m_v3Size and m_v3Center, and the center is added to the
/// sprite's world position.
/// </summary>
[System.Serializable]
public class SpriteObject
{
    public Sprite m_Sprite;
    public Vector3 m_v3Size;
    public Vector3 m_v3Center;
}

public class SpriteUV2Calculator : MonoBehaviour 
{
    public float m_fWidth;
    public float m_fHeight;
    public List<SpriteObject> m_SpriteObjects = new List<SpriteObject>();
    public bool m_bKeepAspectRatio;
    /// <summary>
    /// Longer side of the bounds, set only when the aspect ratio is kept.
    /// </summary>
    float m_fSize;

    Vector3 m_v3LowerBounds = new Vector3();
    Vector3 m_v3UpperBounds = new Vector3();
    /// <summary>
    /// Padding that centres the shorter axis: half the difference between the two sides.
    /// </summary>
    Vector2 m_v2DifferenceToRealSize = new Vector2();
    

    [ContextMenu("DOIT")]
    public void AddAllChildsAndCalculate()
    {
        m_SpriteObjects = new List<SpriteObject>();
        AddAllChilds();
        CalcGridSize();
        SetUV2Maps();
    }
    public void AddAllChilds()
    {
       
        // The list includes this object's own transform, and GetComponentInChildren also searches
        // descendants, so one nested Sprite can be added once for each ancestor, each time as a
        // separate entry.
        var T = gameObject.GetComponentsInChildren<Transform>();
        Sprite S;
        for (int i = 0; i < T.Length; i++)
        {
            S = T[i].gameObject.GetComponentInChildren<Sprite>();
            if (S != null)
            {
                AddSprite(S);
            }
        }
    }

    public void AddSprite(Sprite S)
    {
        SpriteObject SO = new SpriteObject();
        SO.m_Sprite = S;
        m_SpriteObjects.Add(SO);


        // Bounds are recomputed after every addition.
        CalcGridSize();
    }

    public void RemoveSprite(Sprite S)
    {
        for (int i = 0; i < m_SpriteObjects.Count; i++)
        {
            if (m_SpriteObjects[i].m_Sprite == S)
            {
                // Only the first matching entry is removed; the bounds are recomputed even when
                // nothing matched.
                m_SpriteObjects.RemoveAt(i);
                break;
            }
        }
        CalcGridSize();
    }

    void CalcGridSize()
    {
        // Lower bounds start at infinity and upper bounds at minus infinity, so the first sprite
        // sets both.
        m_v3LowerBounds = Vector3.one * Mathf.Infinity;
        m_v3UpperBounds = Vector3.one * Mathf.NegativeInfinity;
        Vector3 CenterOfSprite = new Vector3();
        for (int i = 0; i < m_SpriteObjects.Count; i++)
        {
            ObjectSizeCalulator.CalcObjectSize(m_SpriteObjects[i].m_Sprite.gameObject, ref m_SpriteObjects[i].m_v3Size, ref m_SpriteObjects[i].m_v3Center);
            CenterOfSprite = m_SpriteObjects[i].m_Sprite.gameObject.transform.position + m_SpriteObjects[i].m_v3Center;

            if (CenterOfSprite.x - (m_SpriteObjects[i].m_v3Size.x * 0.5f) < m_v3LowerBounds.x)
                m_v3LowerBounds.x = CenterOfSprite.x - (m_SpriteObjects[i].m_v3Size.x * 0.5f);
            if (CenterOfSprite.x + (m_SpriteObjects[i].m_v3Size.x * 0.5f) > m_v3UpperBounds.x)
                m_v3UpperBounds.x = CenterOfSprite.x + (m_SpriteObjects[i].m_v3Size.x * 0.5f);
            if (CenterOfSprite.y - (m_SpriteObjects[i].m_v3Size.y * 0.5f) < m_v3LowerBounds.y)
                m_v3LowerBounds.y = CenterOfSprite.y - (m_SpriteObjects[i].m_v3Size.y * 0.5f);
            if (CenterOfSprite.y + (m_SpriteObjects[i].m_v3Size.y * 0.5f) > m_v3UpperBounds.y)
                m_v3UpperBounds.y = CenterOfSprite.y + (m_SpriteObjects[i].m_v3Size.y * 0.5f);

            if (CenterOfSprite.z < m_v3LowerBounds.z)
                m_v3LowerBounds.z = CenterOfSprite.z;
            if (CenterOfSprite.z > m_v3UpperBounds.z)
                m_v3UpperBounds.z = CenterOfSprite.z;
        }
        // With no sprites both values come out as negative infinity.
        m_fWidth = m_v3UpperBounds.x - m_v3LowerBounds.x;
        m_fHeight = m_v3UpperBounds.y - m_v3LowerBounds.y;


        //code depending on ->using Aspect Ratio<-
        //calculates the difference the uvs have to be adjusted, if the width or height is the dominant factor
        m_v2DifferenceToRealSize = Vector2.zero;
        if (m_bKeepAspectRatio == true)
        {
            // Example: width 4 and height 10 give a padding of 3 on x and a size of 10, so x UVs
            // run from 0.3 to 0.7.
            if (m_fWidth < m_fHeight)
            {
                m_v2DifferenceToRealSize.x = (m_fHeight - m_fWidth);
                m_v2DifferenceToRealSize.x *= 0.5f;
                m_fSize = m_fHeight;
            }
            else if (m_fHeight < m_fWidth)
            {
                m_v2DifferenceToRealSize.y = (m_fWidth - m_fHeight);
                m_v2DifferenceToRealSize.y *= 0.5f;
                m_fSize = m_fWidth;
            }
            else
            {
                m_fSize = m_fWidth;
            }
        }
    }

    //Set UV2 Maps for all SpriteObjects
    public void SetUV2Maps()
    {
        for (int i = 0; i < m_SpriteObjects.Count; i++)
        {
            CalcUv2Coord(m_SpriteObjects[i]);
        }
    }

    //Calculates UV2 Maps
    void CalcUv2Coord(SpriteObject SO)
    {
        // Vertex offsets are added to the world position without the transform's rotation or
        // scale, and m_v2Uv2s is indexed in step with m_v3Vertices. Example without aspect ratio:
        // lower bounds (0, 0), width 4 and height 10 map a vertex at (2, 5) to (0.5, 0.5).
        Vector3 CenterOfSprite;
        Vector2 RealBounds = new Vector2();
        for (int i = 0; i < SO.m_Sprite.m_v3Vertices.Length; i++)
        {
            CenterOfSprite = SO.m_Sprite.gameObject.transform.position + SO.m_Sprite.m_v3Vertices[i];
            RealBounds.x = CenterOfSprite.x - m_v3LowerBounds.x + m_v2DifferenceToRealSize.x;
            RealBounds.y = CenterOfSprite.y - m_v3LowerBounds.y + m_v2DifferenceToRealSize.y;

            //code depending on ->using Aspect Ratio<-
            if (m_bKeepAspectRatio == false)
            {
                SO.m_Sprite.m_v2Uv2s[i].x = RealBounds.x / m_fWidth;
                SO.m_Sprite.m_v2Uv2s[i].y = RealBounds.y/ m_fHeight;
            }
            else
            {
                SO.m_Sprite.m_v2Uv2s[i].x = RealBounds.x / m_fSize;
                SO.m_Sprite.m_v2Uv2s[i].y = RealBounds.y / m_fSize;
            }
        }
        // The filled array is written to the sprite's mesh as its uv2 channel.
        SO.m_Sprite.m_Mesh.uv2 = SO.m_Sprite.m_v2Uv2s;
    }
}
