/*
 * Holds a mesh's working vertex and UV arrays next to saved originals, so that single x or y
 * coordinates can be restored and pushed back to the mesh. The reset methods copy one component
 * from the original arrays (m_OV, m_OUV, m_OUV2) into the working ones, reallocating a working UV
 * array when its length differs from its original. ApplyChanges then writes the vertices, the UVs
 * and, if original second UVs exist, the second UV set to the MeshFilter's mesh. Until
 * ApplyChanges runs, or an overload is called with bApply true, a reset changes only the arrays.
 */
using UnityEngine;

using System;

[Serializable()]
public class ClipObject
{	
	/// <summary>
	/// The gameobject, maybe a mesh, text, sprite
	/// </summary>
	 public GameObject m_GO;
	
	/// <summary>
	/// Sprite, can ba a tk2dclippedsprite or a SpritePlane anything which uses a sprite as texture
	/// </summary>
	 public Sprite m_Sprite;
	
	 public SpriteText m_SpriteText;
	
	 public SpriteGridCreator m_SGC;
	
	 public MeshFilter m_MF;
		
	 public MeshRenderer m_MR;

	 public Transform m_Transform;

	 public string m_TextureName = string.Empty;
		
	 public Vector3 m_v3OldPos = Vector3.zero;				
	
	 public Vector3[] m_V = new Vector3[0];	
	 public Vector2[] m_UV = new Vector2[0];
	 public Vector2[] m_UV2 = new Vector2[0];	
	 public Vector3[] m_OV = new Vector3[0];
	 public Vector2[] m_OUV = new Vector2[0];
	 public Vector2[] m_OUV2 = new Vector2[0];
	
	/// <param name="j">
	/// A <see cref="System.Int32"/>
	/// </param>
	/// <param name="bApply">
	/// A <see cref="System.Boolean"/>
	/// </param>
	public void ResetX(int j, bool bApply)
	{
		ResetX(j);
		
		if (bApply)
		{
			ApplyChanges();
		}
	}
	
	public void ResetX(int j)
	{		
		m_V[j].x = m_OV[j].x;
		
		// A reallocated array is all zeros, so only entry j gets its original value back here; the
		// other entries stay zero until they are reset as well.
		if (m_UV.Length != m_OUV.Length)
		{
			m_UV = new Vector2[m_OUV.Length];
		}
		m_UV[j].x = m_OUV[j].x;
		
		if (m_UV2.Length != m_OUV2.Length)
		{
			m_UV2 = new Vector2[m_OUV2.Length];
		}
		
		// An empty m_OUV2 means there is no second UV set, so index j is not read from it.
		if (m_OUV2.Length != 0)
		{
			m_UV2[j].x = m_OUV2[j].x;
		}
	}
	
	public void ResetX()
	{
		for(int i = 0; i < m_V.Length; i++)
		{
			ResetX(i);
		}
	}
	
	public void ResetY(int j, bool bApply)
	{
		ResetY(j);
		
		if (bApply)
		{
			ApplyChanges();
		}
	}
	
	public void ResetY(int j)
	{		
		m_V[j].y = m_OV[j].y;
		
		if (m_UV.Length != m_OUV.Length)
		{
			m_UV = new Vector2[m_OUV.Length];
		}
		m_UV[j].y = m_OUV[j].y;
		
		if (m_UV2.Length != m_OUV2.Length)
		{
			m_UV2 = new Vector2[m_OUV2.Length];
		}
		
		if (m_OUV2.Length != 0)
		{
			m_UV2[j].y = m_OUV2[j].y;
		}
	}
	
	public void ResetY()
	{
		for(int i = 0; i < m_V.Length; i++)
		{
			ResetY(i);
		}
	}
	
	public void ApplyChanges()
	{
		m_MF.mesh.vertices = m_V;
		m_MF.mesh.uv = m_UV;
		
		if (m_OUV2.Length != 0)
		{
			m_MF.mesh.uv2 = m_UV2;
		}
	}
}
