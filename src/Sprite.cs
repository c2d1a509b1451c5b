/*
 * Builds a single textured quad at runtime and in the editor, sized by width and height, laid in
 * one of three planes and shifted so a chosen anchor point sits on the local origin. The pixel
 * rectangles for its UVs come from texture-atlas entries loaded from Resources as XML or as an
 * HTML page with CSS rules. During play those entries are cached per texture name on a shared
 * scene object. Awake reads the atlas, picks the entry named by m_Texture and rebuilds the mesh.
 * UpdateMesh then redoes offset, vertices, triangles, UVs, bounds, normals and the optional box
 * collider, in that order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ExecuteInEditMode makes Awake run in the editor too, so the quad is rebuilt as soon as the
/// component loads in a scene.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class Sprite : MonoBehaviour
{
    public Mesh m_Mesh;
    protected MeshFilter m_MeshFilter;
    public MeshRenderer m_MeshRenderer;
    public BoxCollider m_BoxCollider;
    public bool m_bCollider;
    public eAxis m_Axis;
    public bool m_bUseUV2;
    public bool m_bUV2UseMainTexture;
    public bool m_bReadTexturAtlas;
    /// <summary>
    /// Triangle index buffer for the two triangles of the quad; OrderFaces refills it on every
    /// update.
    /// </summary>
    private int[] m_faces = new int[6];
    /// <summary>
    /// Corner order is top-left, bottom-left, bottom-right, top-right in the sprite's own
    /// width/height frame; OrderFaces and both UV arrays depend on this order.
    /// </summary>
    public Vector3[] m_v3Vertices = new Vector3[4];
    public float m_fWidth = 10f;
    public float m_fHeight = 10f;
    public Vector3 m_v3Offset = Vector3.zero;
    /// <summary>
    /// Index into m_sAnchorNames; the default 4 ("MM") leaves the quad centred on the origin.
    /// </summary>
    public int m_iAnchorPoint = 4;
    public string[] m_sAnchorNames = new string[] { "UL", "UM", "UR", "ML", "MM", "MR", "BL", "BM", "BR" };
    /// <summary>
    /// Pixel rectangle inside the texture, with x and y measured from the top-left corner; UpdateUv
    /// converts it to Unity's bottom-left UV space.
    /// </summary>
    public Rect m_rUV = new Rect(0f, 0f, 32f, 32f);
    public Vector2[] m_v2Uvs = new Vector2[] { new Vector2(0f, 1f), new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f) };
    public bool m_bUVUseMainTexture = true;
    public string m_sUVTextureName = string.Empty;
    public string m_sUV2TextureName = string.Empty;
    public Rect m_rUV2 = new Rect(0f, 0f, 32f, 32f);
    public Vector2[] m_v2Uv2s = new Vector2[] { new Vector2(0f, 1f), new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f) };
    /// <summary>
    /// When set, choosing an atlas entry also resizes the quad to that entry's pixel width and
    /// height, giving one world unit per pixel.
    /// </summary>
    public bool m_bSetWidthAndHeight = true;
    public List<TextureInAtlas> m_AtlasTextures = new List<TextureInAtlas>();
    /// <summary>
    /// Name of the selected atlas entry; if it is empty, ReadTextureAtlasXML fills it by matching
    /// m_rUV against the loaded entries.
    /// </summary>
    public string m_Texture = string.Empty;

    private void Awake()
    {
        // Reading the atlas first lets the name lookup on the next line find entries; that lookup
        // may already rebuild the mesh, and CreateMesh then rebuilds it once more.
        ReadTextureAtlasXML();
        ChangeTextureAtlasTexture(m_Texture);
        CreateMesh();
    }

    public void CreateMesh()
    {
        m_MeshFilter = gameObject.GetComponent<MeshFilter>();
        m_MeshRenderer = gameObject.GetComponent<MeshRenderer>();
        // Each call assigns a fresh Mesh, so every rebuild replaces the shared mesh on the filter
        // instead of editing it.
        m_MeshFilter.sharedMesh = new Mesh();
        m_Mesh = m_MeshFilter.sharedMesh;
        if (m_bCollider)
        {
            m_BoxCollider = gameObject.GetComponent<BoxCollider>();
            if (m_BoxCollider == null)
            {
                m_BoxCollider = gameObject.AddComponent<BoxCollider>();
            }
        }
        if (m_Mesh == null)
        {
            CreateMesh();
        }
        // UpdateMesh needs m_MeshRenderer and m_Mesh, which are only assigned above.
        UpdateMesh();
    }

    public void UpdateMesh()
    {
        if (m_Mesh == null)
        {
            CreateMesh();
        }
        // The offset must be computed before DoVertices, which adds it to every corner.
        UpdateOffset();
        DoVertices(m_Axis);
        OrderFaces();
        UpdateUv();
        // Bounds are recalculated after vertices change so culling and the collider size see the
        // new quad.
        m_Mesh.RecalculateBounds();
        m_Mesh.RecalculateNormals();
        if (m_bCollider)
        {
            UpdateBoxColliderBounds(m_Axis);
        }
    }

    public virtual void UpdateUv()
    {
        // Returns without touching UVs when there is no material or the chosen texture is missing,
        // so the mesh keeps its previous or default UVs.
        Material material = m_MeshRenderer.sharedMaterial;
        if (material == null)
        {
            return;
        }
        if (m_bUVUseMainTexture)
        {
            if (material.mainTexture == null)
            {
                return;
            }
        }
        else if (material.GetTexture(m_sUVTextureName) == null)
        {
            return;
        }

        Vector2 textureSize;
        if (m_bUVUseMainTexture)
        {
            textureSize = new Vector2(material.mainTexture.width, material.mainTexture.height);
        }
        else
        {
            Texture texture = material.GetTexture(m_sUVTextureName);
            textureSize = new Vector2(texture.width, texture.height);
        }

        // Pixel y is flipped to count from the bottom edge. Example: a 256x128 texture with m_rUV
        // (32, 16, 64, 32) gives pixelPos.y = 112, so corner 1 = (0.125, 0.625), corner 0 =
        // (0.125, 0.875), corner 3 = (0.375, 0.875), corner 2 = (0.375, 0.625).
        Vector2 pixelPos = new Vector2(m_rUV.x, m_rUV.y);
        pixelPos.y = textureSize.y - pixelPos.y;
        m_v2Uvs[1].x = pixelPos.x / textureSize.x;
        m_v2Uvs[1].y = (pixelPos.y - m_rUV.height) / textureSize.y;
        m_v2Uvs[0].x = pixelPos.x / textureSize.x;
        m_v2Uvs[0].y = pixelPos.y / textureSize.y;
        m_v2Uvs[3].x = (pixelPos.x + m_rUV.width) / textureSize.x;
        m_v2Uvs[3].y = pixelPos.y / textureSize.y;
        m_v2Uvs[2].x = (pixelPos.x + m_rUV.width) / textureSize.x;
        m_v2Uvs[2].y = (pixelPos.y - m_rUV.height) / textureSize.y;
        m_Mesh.uv = m_v2Uvs;
        // The second UV set is only written when m_bUseUV2 is set; otherwise the mesh has no uv2
        // data.
        if (m_bUseUV2)
        {
            UpdateUv2();
        }
    }

    /// <summary>
    /// Works exactly like UpdateUv, but uses m_rUV2 and either the main texture or the named
    /// texture slot m_sUV2TextureName, and writes mesh.uv2.
    /// </summary>
    public virtual void UpdateUv2()
    {
        Material material = m_MeshRenderer.sharedMaterial;
        if (material == null)
        {
            return;
        }
        if (m_bUV2UseMainTexture)
        {
            if (material.mainTexture == null)
            {
                return;
            }
        }
        else
        {
            // An empty slot name is refused before GetTexture is queried with it.
            if (m_sUV2TextureName == string.Empty)
            {
                return;
            }
            if (material.GetTexture(m_sUV2TextureName) == null)
            {
                return;
            }
        }

        Vector2 textureSize;
        if (m_bUV2UseMainTexture)
        {
            textureSize = new Vector2(material.mainTexture.width, material.mainTexture.height);
        }
        else
        {
            Texture texture = material.GetTexture(m_sUV2TextureName);
            textureSize = new Vector2(texture.width, texture.height);
        }

        Vector2 pixelPos = new Vector2(m_rUV2.x, m_rUV2.y);
        pixelPos.y = textureSize.y - pixelPos.y;
        m_v2Uv2s[1].x = pixelPos.x / textureSize.x;
        m_v2Uv2s[1].y = (pixelPos.y - m_rUV2.height) / textureSize.y;
        m_v2Uv2s[0].x = pixelPos.x / textureSize.x;
        m_v2Uv2s[0].y = pixelPos.y / textureSize.y;
        m_v2Uv2s[3].x = (pixelPos.x + m_rUV2.width) / textureSize.x;
        m_v2Uv2s[3].y = pixelPos.y / textureSize.y;
        m_v2Uv2s[2].x = (pixelPos.x + m_rUV2.width) / textureSize.x;
        m_v2Uv2s[2].y = (pixelPos.y - m_rUV2.height) / textureSize.y;
        m_Mesh.uv2 = m_v2Uv2s;
    }

    private void SetOffset(float x, float y, float z)
    {
        m_v3Offset.x = x;
        m_v3Offset.y = y;
        m_v3Offset.z = z;
    }

    /// <summary>
    /// Moves the quad so the anchored corner or edge midpoint lands on the local origin. Example:
    /// anchor 0 (UL) on the xy plane with width 10 and height 10 gives offset (5, -5, 0), so corner
    /// 0 ends up at (0, 0, 0).
    /// </summary>
    private void UpdateOffset()
    {
        float halfWidth = m_fWidth * 0.5f;
        float halfHeight = m_fHeight * 0.5f;
        switch (m_iAnchorPoint)
        {
            // In the yz plane the width runs along z and the height along y; in the zx plane the
            // width runs along x and the height along z. This matches DoVertices.
            case 0:
                if (m_Axis == eAxis.xy) SetOffset(halfWidth, -halfHeight, 0f);
                else if (m_Axis == eAxis.yz) SetOffset(0f, -halfHeight, halfWidth);
                else if (m_Axis == eAxis.zx) SetOffset(halfWidth, 0f, -halfHeight);
                break;
            case 1:
                if (m_Axis == eAxis.xy) SetOffset(0f, -halfHeight, 0f);
                else if (m_Axis == eAxis.yz) SetOffset(0f, -halfHeight, 0f);
                else if (m_Axis == eAxis.zx) SetOffset(0f, 0f, -halfHeight);
                break;
            case 2:
                if (m_Axis == eAxis.xy) SetOffset(-halfWidth, -halfHeight, 0f);
                else if (m_Axis == eAxis.yz) SetOffset(0f, -halfHeight, -halfWidth);
                else if (m_Axis == eAxis.zx) SetOffset(-halfWidth, 0f, -halfHeight);
                break;
            case 3:
                if (m_Axis == eAxis.xy) SetOffset(halfWidth, 0f, 0f);
                else if (m_Axis == eAxis.yz) SetOffset(0f, 0f, halfWidth);
                else if (m_Axis == eAxis.zx) SetOffset(halfWidth, 0f, 0f);
                break;
            case 4:
                // The centre anchor needs no shift on any plane.
                m_v3Offset = Vector3.zero;
                break;
            case 5:
                if (m_Axis == eAxis.xy) SetOffset(-halfWidth, 0f, 0f);
                else if (m_Axis == eAxis.yz) SetOffset(0f, 0f, -halfWidth);
                else if (m_Axis == eAxis.zx) SetOffset(-halfWidth, 0f, 0f);
                break;
            case 6:
                if (m_Axis == eAxis.xy) SetOffset(halfWidth, halfHeight, 0f);
                else if (m_Axis == eAxis.yz) SetOffset(0f, halfHeight, halfWidth);
                else if (m_Axis == eAxis.zx) SetOffset(halfWidth, 0f, halfHeight);
                break;
            case 7:
                if (m_Axis == eAxis.xy) SetOffset(0f, halfHeight, 0f);
                else if (m_Axis == eAxis.yz) SetOffset(0f, halfHeight, 0f);
                else if (m_Axis == eAxis.zx) SetOffset(0f, 0f, halfHeight);
                break;
            case 8:
                if (m_Axis == eAxis.xy) SetOffset(-halfWidth, halfHeight, 0f);
                else if (m_Axis == eAxis.yz) SetOffset(0f, halfHeight, -halfWidth);
                else if (m_Axis == eAxis.zx) SetOffset(-halfWidth, 0f, halfHeight);
                break;
            // Anchor indices outside 0 to 8 leave the previous offset unchanged.
            default:
                Debug.Log("No clue what to do");
                break;
        }
    }

    /// <summary>
    /// Triangles (0,3,1) and (3,2,1) split the quad along the diagonal from corner 3 to corner 1.
    /// On the xy plane they wind clockwise when seen from negative z, which Unity treats as the
    /// front face.
    /// </summary>
    private void OrderFaces()
    {
        m_faces[0] = 0;
        m_faces[1] = 3;
        m_faces[2] = 1;
        m_faces[3] = 3;
        m_faces[4] = 2;
        m_faces[5] = 1;
        if (m_Mesh != null)
        {
            m_Mesh.triangles = m_faces;
        }
    }

    /// <summary>
    /// Each corner is the offset plus or minus half the width and height along the plane's two
    /// axes. Example: on xy with width 10, height 4 and zero offset, corner 0 is (-5, 2, 0) and
    /// corner 2 is (5, -2, 0).
    /// </summary>
    private void DoVertices(eAxis Axis)
    {
        float halfWidth = m_fWidth * 0.5f;
        float halfHeight = m_fHeight * 0.5f;
        if (Axis == eAxis.xy)
        {
            m_v3Vertices[0] = new Vector3(m_v3Offset.x - halfWidth, m_v3Offset.y + halfHeight, m_v3Offset.z);
            m_v3Vertices[1] = new Vector3(m_v3Offset.x - halfWidth, m_v3Offset.y - halfHeight, m_v3Offset.z);
            m_v3Vertices[2] = new Vector3(m_v3Offset.x + halfWidth, m_v3Offset.y - halfHeight, m_v3Offset.z);
            m_v3Vertices[3] = new Vector3(m_v3Offset.x + halfWidth, m_v3Offset.y + halfHeight, m_v3Offset.z);
        }
        else if (Axis == eAxis.yz)
        {
            m_v3Vertices[0] = new Vector3(m_v3Offset.x, m_v3Offset.y + halfHeight, m_v3Offset.z - halfWidth);
            m_v3Vertices[1] = new Vector3(m_v3Offset.x, m_v3Offset.y - halfHeight, m_v3Offset.z - halfWidth);
            m_v3Vertices[2] = new Vector3(m_v3Offset.x, m_v3Offset.y - halfHeight, m_v3Offset.z + halfWidth);
            m_v3Vertices[3] = new Vector3(m_v3Offset.x, m_v3Offset.y + halfHeight, m_v3Offset.z + halfWidth);
        }
        else if (Axis == eAxis.zx)
        {
            m_v3Vertices[0] = new Vector3(m_v3Offset.x - halfWidth, m_v3Offset.y, m_v3Offset.z + halfHeight);
            m_v3Vertices[1] = new Vector3(m_v3Offset.x - halfWidth, m_v3Offset.y, m_v3Offset.z - halfHeight);
            m_v3Vertices[2] = new Vector3(m_v3Offset.x + halfWidth, m_v3Offset.y, m_v3Offset.z - halfHeight);
            m_v3Vertices[3] = new Vector3(m_v3Offset.x + halfWidth, m_v3Offset.y, m_v3Offset.z + halfHeight);
        }
        else
        {
            Debug.LogError("NO AXIS SELECTED");
        }
        if (m_Mesh == null)
        {
            Debug.LogError("mesh is null. maybe not created");
            return;
        }
        // Assigning the array hands the four corners to the mesh; later edits to m_v3Vertices only
        // show after the next UpdateMesh.
        m_Mesh.vertices = m_v3Vertices;
    }

    public void UpdateBoxColliderBounds(eAxis Axis)
    {
        if (!m_bCollider)
        {
            return;
        }
        Vector3 center = Vector3.zero;
        Vector3 size = Vector3.zero;
        // CalcObjectSize fills size and center through the ref arguments; the calls below map them
        // onto the chosen plane and use 1 for the axis the quad does not span.
        ObjectSizeCalulator.CalcObjectSize(gameObject, ref size, ref center);
        if (Axis == eAxis.xy)
        {
            // An infinite size falls back to a tiny 0.001 square, so the collider keeps a finite
            // size.
            if (size.x != float.PositiveInfinity || size.y != float.PositiveInfinity)
            {
                m_BoxCollider.size = new Vector3(size.x, size.y, 1f);
                m_BoxCollider.center = new Vector3(center.x, center.y, 1f);
            }
            else
            {
                m_BoxCollider.size = new Vector3(0.001f, 0.001f, 1f);
                m_BoxCollider.center = new Vector3(center.x, center.y, 1f);
            }
        }
        else if (Axis == eAxis.yz)
        {
            // For yz the measured x and y values are placed on z and y, so the box lies in the
            // plane of the quad.
            m_BoxCollider.size = new Vector3(1f, size.y, size.x);
            m_BoxCollider.center = new Vector3(1f, center.y, center.x);
        }
        else if (Axis == eAxis.zx)
        {
            m_BoxCollider.size = new Vector3(size.x, 1f, size.y);
            m_BoxCollider.center = new Vector3(center.x, 1f, center.y);
        }
    }

    /// <summary>
    /// Returns the first entry whose name matches. When atlas reading is off or nothing matches it
    /// returns 0, so an unknown name selects the first entry.
    /// </summary>
    public int GetTextureAtlasNameIndex(string TextureName)
    {
        if (m_bReadTexturAtlas)
        {
            for (int i = 0; i < m_AtlasTextures.Count; i++)
            {
                if (m_AtlasTextures[i].m_Name == TextureName)
                {
                    return i;
                }
            }
        }
        return 0;
    }

    public void ChangeTextureAtlasTexture(int iIndex)
    {
        if (!m_bReadTexturAtlas)
        {
            return;
        }
        // An out-of-range index, including any index into an empty list, changes nothing and skips
        // the rebuild.
        if (iIndex >= 0 && iIndex < m_AtlasTextures.Count)
        {
            TextureInAtlas entry = m_AtlasTextures[iIndex];
            m_Texture = entry.m_Name;
            m_rUV.x = entry.m_XPos;
            m_rUV.y = entry.m_YPos;
            m_rUV.width = entry.m_Width;
            m_rUV.height = entry.m_Height;
            if (m_bSetWidthAndHeight)
            {
                m_fWidth = m_rUV.width;
                m_fHeight = m_rUV.height;
            }
            // Rebuilds the whole mesh so the new rectangle and size show at once.
            CreateMesh();
        }
    }

    public void ChangeTextureAtlasTexture(string TextureName)
    {
        ChangeTextureAtlasTexture(GetTextureAtlasNameIndex(TextureName));
    }

    /// <summary>
    /// Returns a new list in atlas order, so changing it leaves m_AtlasTextures untouched.
    /// </summary>
    public List<string> GetTexturAtlasNames()
    {
        List<string> names = new List<string>();
        for (int i = 0; i < m_AtlasTextures.Count; i++)
        {
            names.Add(m_AtlasTextures[i].m_Name);
        }
        return names;
    }

    public void ReadTextureAtlasXML()
    {
        if (!m_bReadTexturAtlas)
        {
            return;
        }
        // Atlas files are looked up by the main texture's asset name, so nothing can be loaded
        // without a material and a main texture.
        if (gameObject.renderer.sharedMaterial == null || gameObject.renderer.sharedMaterial.mainTexture == null)
        {
            return;
        }

        // Recovers the entry name from the stored rectangle. An entry matching position and size
        // wins at once. Otherwise the last entry with the same width and height is used, and if
        // none matches m_Texture stays empty.
        if (m_Texture == string.Empty)
        {
            string sizeMatchName = string.Empty;
            bool sizeMatchFound = false;
            for (int i = 0; i < m_AtlasTextures.Count; i++)
            {
                TextureInAtlas entry = m_AtlasTextures[i];
                if (entry.m_XPos == m_rUV.x && entry.m_YPos == m_rUV.y && entry.m_Width == m_rUV.width && entry.m_Height == m_rUV.height)
                {
                    sizeMatchFound = false;
                    m_Texture = entry.m_Name;
                    break;
                }
                if (entry.m_Width == m_rUV.width && entry.m_Height == m_rUV.height)
                {
                    sizeMatchName = entry.m_Name;
                    sizeMatchFound = true;
                }
            }
            if (sizeMatchFound)
            {
                m_Texture = sizeMatchName;
            }
        }

        string textureName = gameObject.renderer.sharedMaterial.mainTexture.name;
        SpriteTextureAtlanten atlases = null;
        // During play, the lists are shared through one scene object named "TexturAtlases",
        // created on first use, so sprites using the same texture reuse a list that was already
        // parsed.
        if (Application.isPlaying)
        {
            GameObject atlasObject = GameObject.Find("TexturAtlases");
            if (atlasObject == null)
            {
                atlasObject = new GameObject();
                atlasObject.name = "TexturAtlases";
                atlases = atlasObject.AddComponent<SpriteTextureAtlanten>();
            }
            else
            {
                atlases = atlasObject.GetComponent<SpriteTextureAtlanten>();
            }
            // A non-null cached list is used as is and the files are not read again.
            m_AtlasTextures = atlases.GetTexturAtlasList(textureName);
            if (m_AtlasTextures != null)
            {
                return;
            }
            m_AtlasTextures = new List<TextureInAtlas>();
        }

        // The XML asset is tried first; the name with "css" appended is only tried when no XML
        // exists.
        TextAsset configFile = (TextAsset)Resources.Load("TextureAtlasXmls/" + textureName);
        if (configFile == null)
        {
            configFile = (TextAsset)Resources.Load("TextureAtlasXmls/" + textureName + "css");
            if (configFile != null)
            {
                ReadTextureAtlasCSSHTML(configFile);
                if (Application.isPlaying)
                {
                    // The parsed CSS list is stored in the cache under the texture name, the same
                    // as the XML list further down.
                    atlases.AddTextureInAtlasList(textureName, m_AtlasTextures);
                }
                return;
            }
        }
        if (configFile == null)
        {
            Debug.LogError("couldn't find config file: TextureAtlasXmls/" + textureName);
            return;
        }

        // Each child of the root element becomes one entry. Attributes are matched by exact name,
        // any others are ignored, and int.Parse throws if a position or size is not an integer.
        XMLParser parser = new XMLParser(configFile.text);
        XMLElement root = parser.Parse();
        m_AtlasTextures.Clear();
        for (int i = 0; i < root.Children.Count; i++)
        {
            TextureInAtlas entry = new TextureInAtlas();
            var attributes = root.Children[i].Attributes;
            for (int j = 0; j < attributes.Count; j++)
            {
                string name = attributes[j].name;
                string value = attributes[j].value;
                if (name == "Name")
                {
                    entry.m_Name = value;
                }
                else if (name == "XPos")
                {
                    entry.m_XPos = int.Parse(value);
                }
                else if (name == "YPos")
                {
                    entry.m_YPos = int.Parse(value);
                }
                else if (name == "Width")
                {
                    entry.m_Width = int.Parse(value);
                }
                else if (name == "Height")
                {
                    entry.m_Height = int.Parse(value);
                }
            }
            m_AtlasTextures.Add(entry);
        }
        if (Application.isPlaying)
        {
            atlases.AddTextureInAtlasList(textureName, m_AtlasTextures);
        }
    }

    /// <summary>
    /// Strips the property name, colon, "px" and semicolon before parsing. Example: "left: 32px;"
    /// becomes " 32", which parses to 32; "top:-16px;" gives -16.
    /// </summary>
    private static int ParseCssPixelValue(string line, string property)
    {
        line = line.Replace(property, string.Empty);
        line = line.Replace(":", string.Empty);
        line = line.Replace("px", string.Empty);
        line = line.Replace(";", string.Empty);
        return int.Parse(line);
    }

    /// <summary>
    /// A small line-by-line state machine. It waits for the exact style opening tag. Inside the
    /// style block, a line starting with "#" begins an entry named by the rest of the line.
    /// Property lines fill that entry until a line starting with "}" adds it.
    /// </summary>
    private void ReadTextureAtlasCSSHTML(TextAsset css)
    {
        // Lines are split on '\n' and tags are compared as whole lines, so each tag must sit alone
        // on its line.
        string[] lines = css.text.Split('\n');
        bool inStyle = false;
        bool inEntry = false;
        List<TextureInAtlas> entries = new List<TextureInAtlas>();
        TextureInAtlas entry = new TextureInAtlas();
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];
            if (inStyle)
            {
                if (line == "</style>")
                {
                    // The list replaces m_AtlasTextures only when the closing tag is reached. A
                    // file without it leaves the previous list in place.
                    m_AtlasTextures = entries;
                    inStyle = false;
                    break;
                }
                if (inEntry)
                {
                    // Tabs are removed so that indented property lines match the StartsWith
                    // checks.
                    line = line.Replace("\t", string.Empty);
                    if (line.StartsWith("left"))
                    {
                        entry.m_XPos = ParseCssPixelValue(line, "left");
                    }
                    else if (line.StartsWith("top"))
                    {
                        entry.m_YPos = ParseCssPixelValue(line, "top");
                    }
                    else if (line.StartsWith("width"))
                    {
                        entry.m_Width = ParseCssPixelValue(line, "width");
                    }
                    else if (line.StartsWith("height"))
                    {
                        entry.m_Height = ParseCssPixelValue(line, "height");
                    }
                    else if (line.StartsWith("}"))
                    {
                        entries.Add(entry);
                        inEntry = false;
                    }
                }
                else if (line.StartsWith("#"))
                {
                    // Example: "#button_ok {" becomes the entry name "button_ok" once '#', spaces
                    // and '{' are removed.
                    line = line.Replace("#", string.Empty);
                    line = line.Replace(" ", string.Empty);
                    line = line.Replace("{", string.Empty);
                    entry = new TextureInAtlas();
                    entry.m_Name = line;
                    inEntry = true;
                }
            }
            else if (line == "<style type=\"text/css\">")
            {
                inStyle = true;
            }
        }
    }

    /// <summary>
    /// Selects which two local axes the quad spans; the fixed numeric values keep serialized
    /// choices stable.
    /// </summary>
    public enum eAxis
    {
        xy = 0,
        yz = 1,
        zx = 2,
    }
}

/// <summary>
/// Serializable so Unity stores and shows it inside other components; it only holds a reference to
/// a sprite's game object.
/// </summary>
[System.Serializable]
public class Cell
{
    public GameObject m_goSpriteObject;
}

/// <summary>
/// Serializable settings pair: a size, 10 by default, and a flag telling whether that size is a
/// percentage.
/// </summary>
[System.Serializable]
public class TableLine
{
    public bool bPercent;
    public float fSize = 10f;
}
