/*
 * Mesh contract for a sprite: it exposes texture, material, vertices, two UV arrays and a UseUV2
 * flag, with calls to initialise, refresh vertices, UVs and colours, and hide or query hiding.
 */
using UnityEngine;

public interface ISpriteMesh
{
  //---------------------------------------
  // Properties
  SpriteRoot sprite { get; set; }
  Texture texture { get; }
  Material material { get; }
  Vector3[] vertices { get; }
  Vector2[] uvs { get; }
  Vector2[] uvs2 { get; }
	
  bool UseUV2 { get; set; }
  //---------------------------------------
  // API
	void Init();
	void UpdateVerts();
	void UpdateUVs();
  void UpdateColors ( Color color );
	void Hide(bool tf);
  bool IsHidden();
}
