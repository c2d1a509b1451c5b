/*
 * Measures the combined world-space box of every MeshFilter under a GameObject. It stores that
 * box's width, height and depth, plus the offset from the object's position to the box center. The
 * constructor measures once, and UpdateGameObject measures again only when a different object is
 * passed in.
 */
using UnityEngine;

[System.Serializable]
public class ListElement
{
    /// <summary>
    /// Full sizes of the combined box on world x, y and z, set by CheckElementSize.
    /// </summary>
    public float fWidth;
    public float fHeight;
    public float fDepth;
    /// <summary>
    /// Box center minus the element's world position.
    /// </summary>
    public Vector3 v3Offset;
    public GameObject goElement;

    public ListElement(GameObject Element)
    {
        this.goElement = Element;
        this.CheckElementSize();
    }

    public void UpdateGameObject(GameObject Element)
    { // recheck the size if the GameObject has changed
        if (Element != this.goElement)
        {
            this.goElement = Element;
            this.CheckElementSize();
        }
    }

    public void CheckElementSize()
    {
        Vector3 v3BoundsExtents = Vector3.zero;
        Vector3 v3NewMin = Vector3.one * float.PositiveInfinity;
        Vector3 v3NewMax = Vector3.one * float.NegativeInfinity;

        Vector3 v3NewPos = Vector3.zero;
        Vector3 v3TempExtents = Vector3.zero;

        // Covers the element's own MeshFilter and those of active descendants; sharedMesh is read,
        // so no mesh instance is created.
        MeshFilter[] SubMeshFilterList = goElement.GetComponentsInChildren<MeshFilter>();
        for (int i = 0; i < SubMeshFilterList.Length; i++)
        {
            // Only the root's localScale is used, so child scale and rotation are ignored in the
            // extents.
            v3BoundsExtents.x = SubMeshFilterList[i].sharedMesh.bounds.extents.x * goElement.transform.localScale.x;
            v3BoundsExtents.y = SubMeshFilterList[i].sharedMesh.bounds.extents.y * goElement.transform.localScale.y;
            v3BoundsExtents.z = SubMeshFilterList[i].sharedMesh.bounds.extents.z * goElement.transform.localScale.z;

            // The mesh-local bounds center is scaled like the extents and turned by the mesh's
            // rotation before it is added to the world position.
            Vector3 v3Center = SubMeshFilterList[i].sharedMesh.bounds.center;
            v3TempExtents = SubMeshFilterList[i].gameObject.transform.position + SubMeshFilterList[i].gameObject.transform.rotation * new Vector3(v3Center.x * goElement.transform.localScale.x,
                v3Center.y * goElement.transform.localScale.y, v3Center.z * goElement.transform.localScale.z);

            // The running min and max start at plus and minus infinity, so the first mesh sets
            // both.
            if (v3NewMin.x > (v3TempExtents.x - v3BoundsExtents.x))
            {
                v3NewMin.x = (v3TempExtents.x - v3BoundsExtents.x);
            }
            if (v3NewMin.y > (v3TempExtents.y - v3BoundsExtents.y))
            {
                v3NewMin.y = (v3TempExtents.y - v3BoundsExtents.y);
            }
            if (v3NewMin.z > (v3TempExtents.z - v3BoundsExtents.z))
            {
                v3NewMin.z = (v3TempExtents.z - v3BoundsExtents.z);
            }
            // ##########################################################################
            if (v3NewMax.x < (v3TempExtents.x + v3BoundsExtents.x))
            {
                v3NewMax.x = (v3TempExtents.x + v3BoundsExtents.x);
            }
            if (v3NewMax.y < (v3TempExtents.y + v3BoundsExtents.y))
            {
                v3NewMax.y = (v3TempExtents.y + v3BoundsExtents.y);
            }
            if (v3NewMax.z < (v3TempExtents.z + v3BoundsExtents.z))
            {
                v3NewMax.z = (v3TempExtents.z + v3BoundsExtents.z);
            }
        }
        // With no MeshFilter the bounds stay infinite, so the center is NaN and each size is
        // infinity.
        v3NewPos = (v3NewMin + v3NewMax) / 2;
        v3Offset = v3NewPos - goElement.transform.position;
        // A flat axis, where min equals max, has its max negated so the size becomes twice the
        // magnitude; e.g. min and max of 3 give 6, and 0 gives 0.
        if (v3NewMax.x == v3NewMin.x)
        {
            v3NewMax.x *= -1;
        }
        if (v3NewMax.y == v3NewMin.y)
        {
            v3NewMax.y *= -1;
        }
        if (v3NewMax.z == v3NewMin.z)
        {
            v3NewMax.z *= -1;
        }
        this.fWidth = v3BoundsExtents.x = Mathf.Abs(v3NewMax.x - v3NewMin.x);
        this.fHeight = v3BoundsExtents.y = Mathf.Abs(v3NewMax.y - v3NewMin.y);
        this.fDepth = v3BoundsExtents.z = Mathf.Abs(v3NewMax.z - v3NewMin.z);
    }
}
