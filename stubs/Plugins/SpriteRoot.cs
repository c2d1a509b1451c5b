// Stand-in for the sprite toolkit's types that its interface files (ISpriteMesh, ISpritePackable,
// ISpriteAggregator) name: SpriteRoot with ANCHOR_METHOD, CSpriteFrame, TextureAnim. Nothing calls them.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
    public enum ANCHOR_METHOD { UPPER_LEFT, UPPER_CENTER, UPPER_RIGHT, MIDDLE_LEFT, MIDDLE_CENTER, MIDDLE_RIGHT, BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT, TEXTURE_OFFSET }
}

public class CSpriteFrame { }

public class TextureAnim { }
