/*
 * Computes an axis-aligned box around all meshes under a game object by growing a running minimum
 * and maximum corner that start at opposite infinities. The first overload returns only the box
 * size. The second overload skips meshes that are null or have a disabled renderer, and refreshes
 * each mesh's bounds. It writes both the size and a center offset through its ref parameters. Both
 * overloads use the same box for each mesh and the same handling of axes where the minimum and
 * maximum coincide.
 */
using UnityEngine;

public class ObjectSizeCalulator : MonoBehaviour
{
	public ObjectSizeCalulator()
	{
		
	}

	public static Vector3 CalcObjectSize(GameObject goObject)
	{
		Vector3 size = Vector3.zero;

		Vector3 smallest = Vector3.one * Mathf.Infinity;
		Vector3 biggest = Vector3.one * Mathf.NegativeInfinity;

		Vector3 pos = Vector3.zero;

		// Each mesh adds a box whose half-size is its mesh extents times the root object's
		// localScale, not the child's own scale. The box sits at the child's world position plus
		// the mesh bounds center, with no rotation or scale applied.
		MeshFilter[] mf = goObject.GetComponentsInChildren<MeshFilter>();

		for (int i = 0; i < mf.Length; ++i)
		{
			size.x = mf[i].sharedMesh.bounds.extents.x * goObject.transform.localScale.x;
			size.y = mf[i].sharedMesh.bounds.extents.y * goObject.transform.localScale.y;
			size.z = mf[i].sharedMesh.bounds.extents.z * goObject.transform.localScale.z;

			pos = mf[i].gameObject.transform.position + mf[i].sharedMesh.bounds.center;

			if (smallest.x > pos.x - size.x)
				smallest.x = pos.x - size.x;
			if (smallest.y > pos.y - size.y)
				smallest.y = pos.y - size.y;
			if (smallest.z > pos.z - size.z)
				smallest.z = pos.z - size.z;

			if (biggest.x < pos.x + size.x)
				biggest.x = pos.x + size.x;
			if (biggest.y < pos.y + size.y)
				biggest.y = pos.y + size.y;
			if (biggest.z < pos.z + size.z)
				biggest.z = pos.z + size.z;
		}

		// When an axis has equal minimum and maximum, biggest is negated, so that axis's size
		// becomes twice the absolute coordinate: min = max = 3 gives |−3 − 3| = 6.
		if (biggest.x == smallest.x) biggest.x *= -1;
		if (biggest.y == smallest.y) biggest.y *= -1;
		if (biggest.z == smallest.z) biggest.z *= -1;

		size.x = Mathf.Abs(biggest.x - smallest.x);
		size.y = Mathf.Abs(biggest.y - smallest.y);
		size.z = Mathf.Abs(biggest.z - smallest.z);

		return size;
	}

	public static void CalcObjectSize(GameObject goObject, ref Vector3 size, ref Vector3 center)
	{
		Vector3 smallest = Vector3.one * Mathf.Infinity;
		Vector3 biggest = Vector3.one * Mathf.NegativeInfinity;

		Vector3 pos = Vector3.zero;

		MeshFilter[] mf = goObject.GetComponentsInChildren<MeshFilter>();

		for (int i = 0; i < mf.Length; ++i)
		{
			// A filter with no renderer still counts; only an existing but disabled renderer
			// excludes it.
			MeshRenderer mr = mf[i].GetComponent<MeshRenderer>();
			if (mr && !mr.enabled)
				continue;

			if (mf[i] == null) { continue; }
			if (mf[i].sharedMesh == null) { continue; }

			// Updates the bounds stored on the shared mesh from its vertices before they are read.
			mf[i].sharedMesh.RecalculateBounds();

			size.x = mf[i].sharedMesh.bounds.extents.x * goObject.transform.localScale.x;
			size.y = mf[i].sharedMesh.bounds.extents.y * goObject.transform.localScale.y;
			size.z = mf[i].sharedMesh.bounds.extents.z * goObject.transform.localScale.z;

			pos = mf[i].gameObject.transform.position + mf[i].sharedMesh.bounds.center;

			if (smallest.x > pos.x - size.x)
				smallest.x = pos.x - size.x;
			if (smallest.y > pos.y - size.y)
				smallest.y = pos.y - size.y;
			if (smallest.z > pos.z - size.z)
				smallest.z = pos.z - size.z;

			if (biggest.x < pos.x + size.x)
				biggest.x = pos.x + size.x;
			if (biggest.y < pos.y + size.y)
				biggest.y = pos.y + size.y;
			if (biggest.z < pos.z + size.z)
				biggest.z = pos.z + size.z;
		}

		if (smallest + biggest != Vector3.zero)
		{
			// The world midpoint becomes an offset by subtracting the localPosition of the object
			// and of each ancestor in turn, ignoring their rotation and scale.
			center = (smallest + biggest) / 2;
			center = center - goObject.transform.localPosition;
			Transform t = goObject.transform.parent;
			while (t != null)
			{
				center = center - t.transform.localPosition;
				t = t.parent;
			}

			if (biggest.x == smallest.x) biggest.x *= -1;
			if (biggest.y == smallest.y) biggest.y *= -1;
			if (biggest.z == smallest.z) biggest.z *= -1;

			size.x = Mathf.Abs(biggest.x - smallest.x);
			size.y = Mathf.Abs(biggest.y - smallest.y);
			size.z = Mathf.Abs(biggest.z - smallest.z);
		}
		else
		{
			// Corners that mirror each other give the same width after taking absolute values: min
			// −2 and max 2 become 2 and 2, then biggest is negated to −2, so the size is 4. Here
			// the center subtracts only the ancestors' positions.
			smallest.x = Mathf.Abs(smallest.x);
			smallest.y = Mathf.Abs(smallest.y);
			smallest.z = Mathf.Abs(smallest.z);
			biggest.x = Mathf.Abs(biggest.x);
			biggest.y = Mathf.Abs(biggest.y);
			biggest.z = Mathf.Abs(biggest.z);
			center = Vector3.zero;
			Transform t = goObject.transform.parent;
			while (t != null)
			{
				center = center - t.transform.localPosition;
				t = t.parent;
			}

			if (biggest.x == smallest.x) biggest.x *= -1;
			if (biggest.y == smallest.y) biggest.y *= -1;
			if (biggest.z == smallest.z) biggest.z *= -1;

			size.x = Mathf.Abs(biggest.x - smallest.x);
			size.y = Mathf.Abs(biggest.y - smallest.y);
			size.z = Mathf.Abs(biggest.z - smallest.z);
		}
	}
}
