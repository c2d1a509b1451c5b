/*
 * Sprite aggregation contract: Aggregate receives path, GUID and asset-loading callbacks, and
 * members expose source textures, sprite frames, a default frame, a packed material with an out
 * error string, UV setting and a no-trim flag.
 */
using UnityEngine;

public interface ISpriteAggregator
{

    void Aggregate ( PathFromGUIDDelegate guid2Path , LoadAssetDelegate load, GUIDFromPathDelegate path2Guid );

    // properties 
    Texture2D[] SourceTextures { get; }
    CSpriteFrame[] SpriteFrames { get; }
    Material GetPackedMaterial ( out string errString );

    // queries
    CSpriteFrame DefaultFrame { get; }

    // functions
    void SetUVs ( Rect uvs );

    GameObject gameObject { get; }

    bool DoNotTrimImages { get; }
}
