/*
 * Keeps the ClipObject entries that a ContainerControler clips. Each entry holds a GameObject's
 * renderer, mesh and sprite data, along with the original vertex and UV arrays it was built from.
 * Add captures that data once per object, and Remove resets and applies each matching entry for an
 * object and its descendants before dropping it. ContainerControler reads the list directly and
 * clips its entries every frame.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ClipObjects
{
    /// <summary>
    /// Owning controller; Add copies this reference onto every SpriteText it captures.
    /// </summary>
    public ContainerControler m_CC;
    public List<ClipObject> m_ClipObjects = new List<ClipObject>();

    public ClipObjects(ContainerControler CC)
    {
        this.m_CC = CC;
    }

    public void Add(GameObject go)
    {
        int count = this.m_ClipObjects.Count;
        bool bAdd = true;
        int i;

        for(i = 0; i < count; i++)
        { // Check if Gameobjekt already exist #
            // A duplicate rebuilds a fresh ClipObject, which takes the place of the old entry.
            if (go == this.m_ClipObjects[i].m_GO)
            { // Give it some new Values to not have a shared Material#
                bAdd = false; // #        if Object was already in, set it false of create a new ClipObject
                // In this branch the old entry is replaced even when the object has no MeshFilter
                // or sprite component, unlike the new-entry path below, which filters on those.
                ClipObject CO = new ClipObject();
                // fill all values
                CO.m_GO = go;
                CO.m_MF = go.GetComponent<UnityEngine.MeshFilter>();
                CO.m_MR = go.GetComponent<UnityEngine.MeshRenderer>();
                CO.m_Sprite = go.GetComponent<Sprite>();
                CO.m_SpriteText = go.GetComponent<SpriteText>();
                if (go.transform.parent != null)
                { // if is parent there was no spriteGC and no need to check it #
                    CO.m_SGC = go.transform.parent.GetComponent<SpriteGridCreator>();
                }
                CO.m_Transform = go.GetComponent<UnityEngine.Transform>();

                if (CO.m_MF != null)
                {
                    // Reading MeshFilter.mesh rather than sharedMesh gives the object its own mesh
                    // instance, and the vertices and uv arrays come back as copies, so m_V, m_UV
                    // and m_UV2 can be edited without touching other objects.
                    CO.m_V = CO.m_MF.mesh.vertices;
                    CO.m_UV = CO.m_MF.mesh.uv;
                    CO.m_UV2 = CO.m_MF.mesh.uv2;
                }
                if (CO.m_Sprite != null)
                {
                    CO.m_OV = CO.m_Sprite.m_v3Vertices;
                    CO.m_OUV = CO.m_Sprite.m_v2Uvs;
                    CO.m_OUV2 = CO.m_Sprite.m_v2Uv2s;
                    CO.m_TextureName = CO.m_Sprite.m_Texture;
                }
                else if (CO.m_SpriteText != null)
                {
                    CO.m_SpriteText.m_CC = this.m_CC;
                    CO.m_OV = CO.m_SpriteText.vertices;
                    CO.m_OUV = CO.m_SpriteText.UVs;
                }
                this.m_ClipObjects[i] = CO;
                break;
            }
        }
        // A new entry is kept only if the object has a MeshFilter and either a Sprite or a
        // SpriteText; e.g. a mesh with neither sprite component, or an empty parent transform, is
        // skipped.
        if(bAdd)
        {
            ClipObject CO =new ClipObject();
            CO.m_GO = go;
            CO.m_MF = go.GetComponent<UnityEngine.MeshFilter>();
            CO.m_MR = go.GetComponent<UnityEngine.MeshRenderer>();
            CO.m_Sprite = go.GetComponent<Sprite>();
            CO.m_SpriteText = go.GetComponent<SpriteText>();
            if (go.transform.parent != null)
            { // if is parent there was no spriteGC and no need to check it #
                CO.m_SGC = go.transform.parent.GetComponent<SpriteGridCreator>();
            }
            CO.m_Transform = go.GetComponent<UnityEngine.Transform>();

            if (CO.m_MF != null)
            {
                CO.m_V = CO.m_MF.mesh.vertices;
                CO.m_UV = CO.m_MF.mesh.uv;
                CO.m_UV2 = CO.m_MF.mesh.uv2;
            }
            else
            {
                bAdd = false;
            }
            if (CO.m_Sprite != null)
            {
                CO.m_OV = CO.m_Sprite.m_v3Vertices;
                CO.m_OUV = CO.m_Sprite.m_v2Uvs;
                CO.m_OUV2 = CO.m_Sprite.m_v2Uv2s;
                CO.m_TextureName = CO.m_Sprite.m_Texture;
            }
            else if (CO.m_SpriteText != null)
            {
                // This assignment runs even when a missing MeshFilter has already set bAdd false,
                // so a rejected SpriteText still gets the controller reference.
                CO.m_SpriteText.m_CC = this.m_CC;
                CO.m_OV = CO.m_SpriteText.vertices;
                CO.m_OUV = CO.m_SpriteText.UVs;
            }
            else
            {
                bAdd = false;
            }
            if (bAdd)
            {
                this.m_ClipObjects.Add(CO);
            }
        }
    }

    public void Remove(GameObject go)
    {
        int i, count;
        // Descendants are included, inactive ones too, so removing a parent also releases every
        // registered child.
        Transform[] TA = go.GetComponentsInChildren<Transform>(true);
        GameObject CurGO;

        foreach (Transform CurTransform in TA)
        {
            CurGO = CurTransform.gameObject;
            // The count is reread for each transform because an earlier removal shortened the
            // list, and the break stops the scan before the shifted entries are indexed.
            count = this.m_ClipObjects.Count;
            for (i = 0; i < count; i++)
            {
                if (m_ClipObjects[i].m_GO == CurGO)
                {
                    // Reset and ApplyChanges run while the entry is still held, since once it is
                    // removed the controller no longer touches the object's mesh.
                    m_ClipObjects[i].ResetX();
                    m_ClipObjects[i].ResetY();
                    m_ClipObjects[i].ApplyChanges();
                    m_ClipObjects.RemoveAt(i);
                    break;
                }
            }
        }
        return;
    }
}
