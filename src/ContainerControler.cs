/*
 * Defines a box around this transform and clips the registered child objects against it, either
 * through material properties read by a shader or by moving mesh vertices onto the box edges.
 * Start registers every descendant with a ClipObjects list and applies one clip; LateUpdate can
 * resize the box to the main camera's view and reapplies the chosen clip each frame. UpdateOffset
 * turns the anchor index into an offset from the transform to the box center, and both clip paths
 * and the gizmo read that offset with m_Size. Mesh clipping runs per object through CheckForClip,
 * its X and Y helpers and MeshClipCalc, then ApplyMeshClipChanges writes the result back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContainerControler : MonoBehaviour
{
    /// <summary>
    /// Plane the box lies in; UpdateOffset and OnDrawGizmos map m_Size.x and m_Size.y onto world
    /// axes by it, while mesh clipping always tests world x and y.
    /// </summary>
    public eAxis m_Axis;
    public bool m_bResizeToScreenSize;
    /// <summary>
    /// When false, neither clip path runs from Start or LateUpdate.
    /// </summary>
    public bool m_bClipChilds;
    /// <summary>
    /// True selects vertex clipping, false the shader properties.
    /// </summary>
    public bool m_bMeshClip;
    /// <summary>
    /// Lets mesh clipping switch colliders with their renderers and refresh their bounds.
    /// </summary>
    public bool m_bClipCollider;
    public bool m_bInstanziateMaterial;

    /// <summary>
    /// Replaced by a fresh list in Start, so any entries held before Start are dropped.
    /// </summary>
    public ClipObjects m_ClipObjects;

    public Color m_Color = Color.magenta;
    /// <summary>
    /// x and y are the box's two in-plane lengths and z its depth, in world units.
    /// </summary>
    public Vector3 m_Size = new Vector3(10.0f, 10.0f,1f);
    public Vector3 m_Offset = Vector3.zero;
    //------------------------------------------------------------
    public int m_iAnchorPoint = 4;
    /// <summary>
    /// Labels in the same order as the anchor indices, e.g. index 0 is "UL" and 8 is "BR".
    /// </summary>
    public string[] m_sAnchorNames = new string[] { "UL", "UM", "UR",
                                                    "ML", "MM", "MR",
                                                    "BL", "BM", "BR" };
    //------------------------------------------------------------
    public enum eAxis
    {
        xy,
        yz,
        zx
    }

    void Start()
    {
        m_ClipObjects = new  ClipObjects(this);

        if (m_bClipChilds)
        { // will Clip all child objects
            // Registers the controller's own object and all descendants, inactive ones included;
            // ClipObjects.Add drops those without a mesh and a sprite component.
            InitClip();
                if (m_bMeshClip)
                { // check for Mesh Clipping or shader Clipping
                    UpdateMeshClip();
                }
                else
                {
                    UpdateClip();
                }
        }
    }
    public void LateUpdate()
    {
        if (m_bResizeToScreenSize)
        {
            // The orthographic size is half the view height, so e.g. a 1920 by 1080 screen with
            // size 5 gives a ratio near 1.78 and a box of about 17.8 by 10 units.
            float xScreenRatio = (float)Screen.width / Screen.height;
            m_Size.x = (Camera.mainCamera.orthographicSize * xScreenRatio)*2.0f;
            m_Size.y = (Camera.mainCamera.orthographicSize) * 2.0f;
            // The box keeps its anchor at the new size.
            UpdateOffset();
        }


        // Both clip paths need m_bClipChilds; with it off, LateUpdate only resizes.
        if (m_bMeshClip && m_bClipChilds)
        {
            // #############################################
            UpdateMeshClip();
            // ############################################
        }
        else if (m_bClipChilds && !m_bMeshClip)
        {
            UpdateClip(); // just changen the clip position
        }
        // #################################################################

    }

    /// <summary>
    /// Pushes the box to each registered MeshRenderer's material as the _ClipFrom and _ClipTo
    /// corners and switches _Clip on.
    /// </summary>
    public void UpdateClip()
    {
        // Set shader Clip Range
        Vector4 V1 = Vector4.zero;
        // Corners are world positions: a transform at the origin with zero offset and size (10,
        // 10, 1) gives _ClipFrom (-5, -5, -0.5) and _ClipTo (5, 5, 0.5); the cast to Vector4
        // leaves w at 0.
        Vector4 V2 = Vector4.zero;

        // AddOffset dependen on Anchor, use Vector 4 for Shader
        V1 = (Vector4)(transform.position + this.m_Offset);

        // Set Lower Left Corner by decreasing half size vector
        V1.x -= m_Size.x * 0.5f;
        V1.y -= m_Size.y * 0.5f;
        V1.z -= m_Size.z * 0.5f;

        // Set top Right corner by increasing full size vector
        V2 = V1;
        V2.x += m_Size.x;
        V2.y += m_Size.y;
        V2.z += m_Size.z;
        // Send it to shader
        foreach(ClipObject CO in m_ClipObjects.m_ClipObjects)
        {
            MeshRenderer Mr = CO.m_MR;
            if( Mr != null)
            {
                Renderer R = Mr;
                if (this.m_bClipChilds)
                {
                    // Writing to sharedMaterial changes the material every renderer using it
                    // shares, so they all get the same box; renderers without a material are
                    // skipped.
                    if (R.sharedMaterial != null)
                    {
                        R.sharedMaterial.SetVector("_ClipFrom", V1);
                        R.sharedMaterial.SetVector("_ClipTo", V2);
                        R.sharedMaterial.SetFloat("_Clip", 1.0f);
                    }
                }
                else
                {
                    // Reading material here gives the renderer its own material copy before _Clip
                    // is switched off.
                    R.material.SetFloat("_Clip", 0.0f);
                }
            }
        }
    //########################################################################################

    }

    /// <summary>
    /// Sets m_Offset so that the transform sits at the chosen anchor of the box, with the box
    /// center at position plus offset. E.g. anchor 0 on the xy plane with size (10, 10) gives (5,
    /// -5, 0): the center lies right of and below the transform, which becomes the upper left
    /// corner.
    /// </summary>
    public void UpdateOffset()
    {
        // #################################################################
        // anchor point:  0 1 2
        //                3 4 5
        //                6 7 8
        switch (m_iAnchorPoint)
        {
            case 0: // Upper left
                if (m_Axis == eAxis.xy)
                {
                    m_Offset.x = m_Size.x * 0.5f;
                    m_Offset.y = -m_Size.y * 0.5f;
                    m_Offset.z = 0.0f;
                }
                else if (m_Axis == eAxis.yz)
                {
                    // On yz the horizontal length m_Size.x runs along world z, and on zx the
                    // vertical length m_Size.y does, matching the gizmo's size mapping.
                    m_Offset.x = 0.0f;
                    m_Offset.y = -m_Size.y * 0.5f;
                    m_Offset.z = m_Size.x * 0.5f;
                }
                else if (m_Axis == eAxis.zx)
                {
                    m_Offset.x = m_Size.x*0.5f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = -m_Size.y * 0.5f;
                }
                break;
            case 1: // Upper middel
                if (m_Axis == eAxis.xy)
                {
                    m_Offset.x = 0.0f;
                    m_Offset.y = -m_Size.y * 0.5f;
                    m_Offset.z = 0.0f;
                }
                else if (m_Axis == eAxis.yz)
                {
                    m_Offset.x = 0.0f;
                    m_Offset.y = -m_Size.y * 0.5f;
                    m_Offset.z = 0.0f;
                }
                else if (m_Axis == eAxis.zx)
                {
                    m_Offset.x = 0.0f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = -m_Size.y * 0.5f;
                }
                break;
            case 2: // Upper right
                if (m_Axis == eAxis.xy)
                {
                    m_Offset.x = -m_Size.x * 0.5f;
                    m_Offset.y = -m_Size.y * 0.5f;
                    m_Offset.z = 0.0f;
                }
                else if (m_Axis == eAxis.yz)
                {
                    m_Offset.x = 0.0f;
                    m_Offset.y = -m_Size.y * 0.5f;
                    m_Offset.z = -m_Size.x * 0.5f;
                }
                else if (m_Axis == eAxis.zx)
                {
                    m_Offset.x = -m_Size.x * 0.5f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = -m_Size.y * 0.5f;
                }
                break;
            case 3: //Middel left
                if (m_Axis == eAxis.xy)
                {
                    m_Offset.x = m_Size.x * 0.5f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = 0.0f;
                }
                else if (m_Axis == eAxis.yz)
                {
                    m_Offset.x = 0.0f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = m_Size.x * 0.5f;
                }
                else if (m_Axis == eAxis.zx)
                {
                    m_Offset.x = m_Size.x * 0.5f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = 0.0f;
                }
                break;
            case 4: //Middel middle
                    // Vector3.zero clears all three components, whatever the axis.
                    m_Offset = Vector3.zero;
                break;
            case 5: //Middel right
                if (m_Axis == eAxis.xy)
                {
                    m_Offset.x = -m_Size.x * 0.5f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = 0.0f;
                }
                else if (m_Axis == eAxis.yz)
                {
                    m_Offset.x = 0.0f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = -m_Size.x * 0.5f;
                }
                else if (m_Axis == eAxis.zx)
                {
                    m_Offset.x = -m_Size.x * 0.5f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = 0.0f;
                }
                break;
            case 6: //lower left
                if (m_Axis == eAxis.xy)
                {
                    m_Offset.x = m_Size.x * 0.5f;
                    m_Offset.y = m_Size.y * 0.5f;
                    m_Offset.z = 0.0f;
                }
                else if (m_Axis == eAxis.yz)
                {
                    m_Offset.x = 0.0f;
                    m_Offset.y = m_Size.y * 0.5f;
                    m_Offset.z = m_Size.x * 0.5f;
                }
                else if (m_Axis == eAxis.zx)
                {
                    m_Offset.x = m_Size.x * 0.5f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = m_Size.y * 0.5f;
                }
                break;
            case 7: // lower middle
                if (m_Axis == eAxis.xy)
                {
                    m_Offset.x = 0.0f;
                    m_Offset.y = m_Size.y * 0.5f;
                    m_Offset.z = 0.0f;
                }
                else if (m_Axis == eAxis.yz)
                {
                    m_Offset.x = 0.0f;
                    m_Offset.y = m_Size.y * 0.5f;
                    m_Offset.z = 0.0f;
                }
                else if (m_Axis == eAxis.zx)
                {
                    m_Offset.x = 0.0f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = m_Size.y * 0.5f;
                }
                break;
            case 8: // lower right
                if (m_Axis == eAxis.xy)
                {
                    m_Offset.x = -m_Size.x * 0.5f;
                    m_Offset.y = m_Size.y * 0.5f;
                    m_Offset.z = 0.0f;
                }
                else if (m_Axis == eAxis.yz)
                {
                    m_Offset.x = 0.0f;
                    m_Offset.y = m_Size.y * 0.5f;
                    m_Offset.z = -m_Size.x * 0.5f;
                }
                else if (m_Axis == eAxis.zx)
                {
                    m_Offset.x = -m_Size.x * 0.5f;
                    m_Offset.y = 0.0f;
                    m_Offset.z = m_Size.y * 0.5f;
                }
                break;
            default:
                // Any index outside 0 to 8 keeps the previous offset.
                Debug.Log("No clue what to do");
                break;
        }
        // Mesh clipping reads the new offset on its next LateUpdate, so only the shader path is
        // refreshed here.
        if(this.m_bClipChilds && !this.m_bMeshClip)
        {
            this.UpdateClip();
        }
    }

    public void InitClip()
    {
        Transform[] TArray;
        TArray = gameObject.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < TArray.Length; i++)
        {
            this.m_ClipObjects.Add(TArray[i].gameObject);
        }
    }

    public void AddClipObject(GameObject go)
    { // #################################################################
       // Setting transform.parent keeps the world position, and the object then moves with the
       // container and is found by later InitClip calls.
       go.transform.parent = this.gameObject.transform;
       this.AddClipObjectWithoutHirachyChange(go);
    }
    /// <summary>
    /// Registers go and all its descendants, inactive ones included, while leaving them where they
    /// are in the hierarchy.
    /// </summary>
    public void AddClipObjectWithoutHirachyChange(GameObject go)
    {
        Transform[] TArray;
        TArray = go.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < TArray.Length; i++)
        {
            this.m_ClipObjects.Add(TArray[i].gameObject);
        }
    } // #################################################################

    public void RemoveClipObject(GameObject go)
    { // #################################################################
        // Also resets and releases every registered descendant of go.
        this.m_ClipObjects.Remove(go);
    }

    // #####################################################################################################
    private void UpdateMeshClip()
    {
        // Set Lower Left Corner by decreasing half size vector
        Vector3 ClipFrom = Vector3.zero;
        Vector3 ClipTo = Vector3.zero;
        // ClipFrom and ClipTo are the lower and upper corners, computed as in UpdateClip but kept
        // as Vector3 for the vertex tests.
        ClipFrom = this.transform.position + m_Offset;

        ClipFrom.x -= m_Size.x * 0.5f;
        ClipFrom.y -= m_Size.y * 0.5f;
        ClipFrom.z -= m_Size.z * 0.5f;

        // Set top Right corner by increasing full size vector
        ClipTo = ClipFrom;
        ClipTo.x += m_Size.x;
        ClipTo.y += m_Size.y;
        ClipTo.z += m_Size.z;
        ClipObject CO = null;
        for (int i = 0; i < m_ClipObjects.m_ClipObjects.Count; i++ )
        {
            CO = m_ClipObjects.m_ClipObjects[i]; // just for better check if Object is not destroyed
            // Unity's equality reports a destroyed GameObject as null, so entries for destroyed
            // objects are dropped here.
            if (CO.m_GO == null)
            {
                m_ClipObjects.m_ClipObjects.RemoveAt(i);
                continue;
            }

            // skip rest if object is not ative
            if (!CO.m_GO.active )
            {
                // Inactive objects keep whatever mesh they last had.
                continue;
            }

            // checking if there is any reason to clip the mesh (position or new texture)
            if (CO.m_v3OldPos != CO.m_Transform.position)
            {// if Objekt was moving (updating is more expansive than checking) then update it
                 // Storing the new position first means later frames skip this object unless it
                 // moves again or its Sprite's texture name differs from the one stored in Add; an
                 // unmoved object without a Sprite is skipped.
                 CO.m_v3OldPos = CO.m_Transform.position;
            }
            else
            { // if its not moving Check if material name has changend
                if (CO.m_Sprite == null || CO.m_TextureName == CO.m_Sprite.m_Texture)
                {
                    continue;
                }
            }

            // Object has moved or has new Texture try to update mesh
            CheckForClip(ClipFrom, ClipTo, CO);
            // Must follow CheckForClip, because it reads the renderer state CheckForClip just set.
            ApplyMeshClipChanges(CO);
        }
    }

    /// <summary>
    /// Clips every vertex of CO against the box on world x and y, then shows the renderer only if
    /// at least one vertex lies inside the x range and at least one inside the y range. Each vertex
    /// is placed at the transform's world position plus its original local vertex, so the object's
    /// rotation and scale are not applied.
    /// </summary>
    private void CheckForClip(Vector3 v3ClipFrom, Vector3 v3ClipTo, ClipObject CO)
    {
        // if true then all Vertex for the rectangle are out of the clip
        bool bYDeaktivate = true;
        bool bXDeaktivate = true;

        bool bXLeft = false;
        bool bXRight = false;
        bool bYTop = false;
        bool bYDown = false;

        // Creating own varible instead of getting it every Loop Step
        Vector3 v3COPOS = CO.m_Transform.position;
                // Check ClipFrom and Clipto for every Vertex if out of Range
        for (int j = 0; j < CO.m_V.Length; j++)
        {
            CheckXForClip(v3ClipFrom, v3ClipTo, CO, ref bXDeaktivate, ref bXLeft, ref bXRight, v3COPOS, j);
            CheckYForClip(v3ClipFrom, v3ClipTo, CO, ref bYDeaktivate, ref bYTop, ref bYDown, v3COPOS, j);
        }// for (int j = 0; j < CO.m_V.Length; j++)

        // An empty vertex array hides the renderer.
        if (CO.m_V.Length != 0)
        {
            // only update if the clip does not cut through both opposite sides
            if (!(bYTop && bYDown) && !(bXLeft && bXRight))
            {
                // This line runs only when vertices do not lie past both opposite edges on either
                // axis, that is, when the box is not narrower than the object; otherwise the
                // renderer and collider states stay as they were, though the vertices were still
                // moved.
                CO.m_MR.enabled = (!bXDeaktivate && !bYDeaktivate);
                if (this.m_bClipCollider)
                {
                    // Colliders follow the renderer, so a fully clipped sprite or grid also has
                    // its collider disabled.
                    if (CO.m_Sprite != null)
                        if (CO.m_Sprite.m_BoxCollider != null)
                            CO.m_Sprite.m_BoxCollider.enabled = CO.m_MR.enabled;
                    if (CO.m_SGC != null)
                        if (CO.m_SGC.m_BC != null)
                            CO.m_SGC.ColliderEnable(CO.m_MR.enabled);
                }
            }
        }
        else
        { // make Not Rendering if no Mesh Data is Available
            CO.m_MR.enabled = false;
        }
    }

    /// <summary>
    /// Handles one vertex on x. A vertex at or left of the left edge, or at or right of the right
    /// edge, is moved onto that edge and gets its UV recomputed from a partner vertex in its
    /// four-vertex quad. Otherwise ResetX(j) is called and the axis counts as visible.
    /// </summary>
    private void CheckXForClip(Vector3 v3ClipFrom, Vector3 v3ClipTo, ClipObject CO, ref bool bXDeaktivate, ref bool bXLeft, ref bool bXRight, Vector3 v3COPOS, int j)
    {
        if (v3COPOS.x + CO.m_OV[j].x <= v3ClipFrom.x)
        {
            bXLeft = true;
            int Modi;
            // Left partner: j % 4 == 0 pairs with j + 3 and the others with j + 1, e.g. 0 with 3
            // and 1 with 2; 3 gives 4, which for a single quad fails the bounds check below, so
            // that vertex is not moved but still counts as left.
            if((j % 4) == 0)
            {
                Modi = j + 3;
            }
            else
            {
                Modi = j + 1;
            }
            
            // The three-set overload runs only when the original arrays had UV2; if they did but
            // the current UV2 array is empty, nothing is moved.
            if (Modi < CO.m_V.Length && Modi >= 0 && CO.m_UV.Length > 0)
            {
                if (CO.m_OUV2.Length == 0)
                {
                    MeshClipCalc(ref CO.m_V[j].x, CO.m_OV[j].x, CO.m_OV[Modi].x,
                                            ref CO.m_UV[j].x, CO.m_OUV[j].x, CO.m_OUV[Modi].x,
                                            v3COPOS.x, v3ClipFrom.x);
                }
                else if (CO.m_UV2.Length > 0)
                {
                    MeshClipCalc(ref CO.m_V[j].x, CO.m_OV[j].x, CO.m_OV[Modi].x,
                                            ref CO.m_UV[j].x, CO.m_OUV[j].x, CO.m_OUV[Modi].x,
                                            ref CO.m_UV2[j].x, CO.m_OUV2[j].x, CO.m_OUV2[Modi].x,
                                            v3COPOS.x, v3ClipFrom.x);
                }
            }
        }
        else if (v3COPOS.x + CO.m_OV[j].x >= v3ClipTo.x)
        {
            bXRight = true;
            int Modi;
            // Right partner: j % 4 == 3 pairs with j - 3 and the others with j - 1, e.g. 3 with 0
            // and 2 with 1; 0 gives -1, which the bounds check skips.
            if(j % 4 == 3)
            {
                Modi = j - 3;
            }
            else
            {
                Modi = j - 1;
            }
            
            if (Modi < CO.m_V.Length && Modi >= 0 && CO.m_UV.Length > 0)
            {
                if (CO.m_OUV2.Length == 0)
                {
                    MeshClipCalc(ref CO.m_V[j].x, CO.m_OV[j].x, CO.m_OV[Modi].x,
                                            ref CO.m_UV[j].x, CO.m_OUV[j].x, CO.m_OUV[Modi].x,
                                            v3COPOS.x, v3ClipTo.x);
                }
                else if (CO.m_UV2.Length > 0)
                {
                    MeshClipCalc(ref CO.m_V[j].x, CO.m_OV[j].x, CO.m_OV[Modi].x,
                                                    ref CO.m_UV[j].x, CO.m_OUV[j].x, CO.m_OUV[Modi].x,
                                                    ref CO.m_UV2[j].x, CO.m_OUV2[j].x, CO.m_OUV2[Modi].x,
                                                    v3COPOS.x, v3ClipTo.x);
                }
            }
        }
        else
        {
            bXDeaktivate = false;
            CO.ResetX(j);
        }
    }

    /// <summary>
    /// Mirrors the x test on world y: vertices at or below the bottom edge or at or above the top
    /// edge are moved onto it, and any vertex in range calls ResetY(j) and marks y visible.
    /// </summary>
    private void CheckYForClip(Vector3 v3ClipFrom, Vector3 v3ClipTo, ClipObject CO, ref bool bYDeaktivate, ref bool bYTop, ref bool bYDown, Vector3 v3COPOS, int j)
    {
        if (v3COPOS.y + CO.m_OV[j].y <= v3ClipFrom.y)
        {
            bYDown = true;
            int Modi;
            // Bottom partner: 1 and 3 pair with the vertex before them, 0 and 2 with the one
            // after, so the pairs are 0 with 1 and 2 with 3.
            if(j % 4 == 1)
            {
                Modi = j - 1;
            }
            else if(j % 4 == 3)
            {
                Modi = j - 1;
            }
            else
            {
                Modi = j + 1;
            }

            if (Modi < CO.m_V.Length && Modi >= 0 && CO.m_UV.Length > 0)
            {
                if (CO.m_OUV2.Length == 0)
                {
                    MeshClipCalc(ref CO.m_V[j].y, CO.m_OV[j].y, CO.m_OV[Modi].y,
                                            ref CO.m_UV[j].y, CO.m_OUV[j].y, CO.m_OUV[Modi].y,
                                            v3COPOS.y, v3ClipFrom.y);
                }
                else if (CO.m_UV2.Length > 0)
                {
                    MeshClipCalc(ref CO.m_V[j].y, CO.m_OV[j].y, CO.m_OV[Modi].y,
                                            ref CO.m_UV[j].y, CO.m_OUV[j].y, CO.m_OUV[Modi].y,
                                            ref CO.m_UV2[j].y, CO.m_OUV2[j].y, CO.m_OUV2[Modi].y,
                                            v3COPOS.y, v3ClipFrom.y);
                }
            }
        }
        else if (v3COPOS.y + CO.m_OV[j].y >= v3ClipTo.y)
        {
            bYTop = true;
            int Modi;

            // Top partner: j % 4 == 0 pairs with j + 1 and every other index with j - 1, e.g. 1
            // with 0, 2 with 1 and 3 with 2.
            if(j % 4 == 0)
            {
                Modi = j + 1;
            }
            else
            {
                Modi = j - 1;
            }
            if (Modi < CO.m_V.Length && Modi >= 0 && CO.m_UV.Length > 0)
            {
                if (CO.m_OUV2.Length == 0)
                {
                    MeshClipCalc(ref CO.m_V[j].y, CO.m_OV[j].y, CO.m_OV[Modi].y,
                                            ref CO.m_UV[j].y, CO.m_OUV[j].y, CO.m_OUV[Modi].y,
                                            v3COPOS.y, v3ClipTo.y);
                }
                else if (CO.m_UV2.Length > 0)
                {
                    MeshClipCalc(ref CO.m_V[j].y, CO.m_OV[j].y, CO.m_OV[Modi].y,
                                            ref CO.m_UV[j].y, CO.m_OUV[j].y, CO.m_OUV[Modi].y,
                                            ref CO.m_UV2[j].y, CO.m_OUV2[j].y, CO.m_OUV2[Modi].y,
                                            v3COPOS.y, v3ClipTo.y);
                }
            }
        }
        else
        {
            bYDeaktivate = false;
            CO.ResetY(j);
        }
    }

    /// <summary>
    /// Hidden objects skip ApplyChanges and the collider refresh entirely.
    /// </summary>
    private void ApplyMeshClipChanges(ClipObject CO)
    {
        if (CO.m_MR.enabled)
        { // if rendering it is out of the Cliprange and needs to be displayed
            CO.ApplyChanges();
            if (this.m_bClipCollider)
            {
                if(CO.m_Sprite != null)
                    CO.m_Sprite.UpdateBoxColliderBounds(CO.m_Sprite.m_Axis);
                if(CO.m_SGC != null)
                    CO.m_SGC.UpdateCollider();
            }
        }
    }

    /// <summary>
    /// Puts one coordinate of a vertex on the clip line and moves its UV and UV2 toward the partner
    /// vertex by the same fraction. The vertex becomes fClipTo - fOffset, local to the object, so
    /// its world coordinate lies on the line, and fMod is the share of the edge to the partner that
    /// stays inside. E.g. original x -1, partner 1, position 0 and line -0.5: x becomes -0.5, the
    /// overhang of 0.5 over a length of 2 gives fMod 0.75, and UVs 0 and 1 give a new UV of 1 -
    /// 0.75 = 0.25.
    /// </summary>
    private void MeshClipCalc(ref float fMeshPosCoord, float fOrigPosCoord, float fOrigOtherPosCoord, 
                    ref float fMeshUvCoord, float fOrigUvCoord, float fOrigOtherUv, ref float fMeshUv2Coord, float fOrigUv2Coord, float fOrigOtherUv2,
                    float fOffset, float fClipTo)
    {
        fMeshPosCoord = fClipTo - fOffset;
        float Temp = fOffset + fOrigPosCoord;
        float fDist = ABS(Temp - fClipTo);
        // With equal coordinates the partner is mirrored, so the length becomes twice the
        // coordinate's size, e.g. 1 and 1 give 2.
        if (fOrigPosCoord == fOrigOtherPosCoord)
        {
            fOrigOtherPosCoord = -fOrigOtherPosCoord;
        }
        float fMod = fDist / ABS(fOrigPosCoord - fOrigOtherPosCoord);
        fMod = 1 - fMod;
        // A vertex more than one edge length past the line gets fMod 0, which puts its UV on the
        // partner's.
        if (fMod < 0)
        {
            fMod = 0;
        }
        // Either branch moves the UV from the partner's value toward the vertex's own original UV,
        // whichever of the two is larger.
        if (fOrigUvCoord > fOrigOtherUv)
        {
            fMeshUvCoord = fOrigOtherUv + (ABS(fOrigOtherUv - fOrigUvCoord) * fMod);
        }
        else
        {
            fMeshUvCoord = fOrigOtherUv - (ABS(fOrigOtherUv - fOrigUvCoord) * fMod);
        }
        if (fOrigUv2Coord > fOrigOtherUv2)
        {
            fMeshUv2Coord = fOrigOtherUv2 + (ABS(fOrigOtherUv2 - fOrigUv2Coord) * fMod);
        }
        else
        {
            fMeshUv2Coord = fOrigOtherUv2 - (ABS(fOrigOtherUv2 - fOrigUv2Coord) * fMod);
        }
    }

    /// <summary>
    /// Same calculation without UV2, used when the original arrays had no UV2; fMod is not floored
    /// here.
    /// </summary>
    private void MeshClipCalc(ref float fMeshPosCoord, float fOrigPosCoord, float fOrigOtherPosCoord, ref float fMeshUvCoord, float fOrigUvCoord, float fOrigOtherUv, float fOffset, float fClipTo)
    {
        fMeshPosCoord = fClipTo - fOffset;
        float Temp = fOffset + fOrigPosCoord;
        float fDist = ABS(Temp - fClipTo);
        if (fOrigPosCoord == fOrigOtherPosCoord)
        {
            fOrigOtherPosCoord = -fOrigOtherPosCoord;
        }
        float fMod = fDist / ABS(fOrigPosCoord - fOrigOtherPosCoord);
        fMod = 1 - fMod;
        if (fOrigUvCoord > fOrigOtherUv)
        {
            fMeshUvCoord = fOrigOtherUv + (ABS(fOrigOtherUv - fOrigUvCoord) * fMod);
        }
        else
        {
            fMeshUvCoord = fOrigOtherUv - (ABS(fOrigOtherUv - fOrigUvCoord) * fMod);
        }
    }

    /// <summary>
    /// Absolute value of a float; NaN comes back unchanged because the comparison is false for it.
    /// </summary>
    private float ABS(float floatnumber)
    {
        if (floatnumber < 0)
        {
            floatnumber = -floatnumber;
        }
        return floatnumber;
    }

    void OnDrawGizmos()
    {
        Gizmos.color = this.m_Color;

        // Recomputing the offset on each gizmo draw keeps the drawn box in step with anchor and
        // size edits, and in shader mode it also pushes the box to the materials.
        this.UpdateOffset();

        Vector3 v3Size = Vector3.zero;

        // The gizmo puts m_Size.x on world z for yz and m_Size.y on world z for zx, the same
        // mapping UpdateOffset uses.
        if (this.m_Axis == eAxis.xy)
        {
            v3Size = new Vector3(m_Size.x, m_Size.y, m_Size.z);
        }
        else if (this.m_Axis == eAxis.yz)
        {
            v3Size = new Vector3(m_Size.z, m_Size.y, m_Size.x);
        }
        else if (this.m_Axis == eAxis.zx)
        {
            v3Size = new Vector3(m_Size.x, m_Size.z, m_Size.y);
        }
        Gizmos.DrawWireCube((transform.position + m_Offset), v3Size);
    }
}
