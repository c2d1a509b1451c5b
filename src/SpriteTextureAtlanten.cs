/*
 * Keeps atlas names paired by index with lists of TextureInAtlas entries, on an object kept across
 * scene loads. Lookup returns the list for the first matching name that has one, or null; adding
 * doesn't check for duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteTextureAtlanten : MonoBehaviour {
    public List<string> m_AtlasNames = new List<string>();
    public List<List<TextureInAtlas>> m_TextureInAtlas = new List<List<TextureInAtlas>>();
    
    void Awake() 
    {
        DontDestroyOnLoad(gameObject);
    }

    public List<TextureInAtlas> GetTexturAtlasList(string AtlasName)
    {
        int i = 0;
        foreach (string AtlasAlreadyExist in m_AtlasNames)
        {
            if (AtlasAlreadyExist.Equals(AtlasName))
            {
                if (i < m_TextureInAtlas.Count)
                {
                    return m_TextureInAtlas[i];
                }
            }
            i++;
        }
        return null;
    }

    public void AddTextureInAtlasList(string Atlasname, List<TextureInAtlas> TextureInAtlasList)
    {
        m_AtlasNames.Add(Atlasname);
        m_TextureInAtlas.Add(TextureInAtlasList);
    }
}
