/*
 * Has the same signature as LoadAssetDelegate: it returns an object for a path and a type.
 */
using UnityEngine;

public delegate Object AssetLoaderDelegate(string path, System.Type type);
