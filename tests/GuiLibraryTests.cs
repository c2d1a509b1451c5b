using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The GUI library: sprites and atlases, states and actions, events, lists, layout, texts.
/// </summary>
public class GuiLibraryTests
{
    public GuiLibraryTests()
    {
        TestGame.Boot();
    }

    /// <summary>
    /// A sprite on a 256 x 256 texture whose atlas description the test writes.
    /// </summary>
    private static Sprite AtlasSprite(string texture, string description)
    {
        string folder = Path.Combine(Application.dataPath, "Resources/TextureAtlasXmls");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, texture + ".txt"), description);
        return Scene.Make<Sprite>(sprite =>
        {
            sprite.m_bReadTexturAtlas = true;
            sprite.GetComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = new Texture2D(256, 256) { name = texture } };
        });
    }

    [Fact]
    public void SpriteTakesItsFrameFromTheAtlasXml()
    {
        Sprite sprite = AtlasSprite("XmlAtlas", "<?xml version=\"1.0\"?>\n<Atlas>\n  <Texture Name=\"Coin\" XPos=\"0\" YPos=\"0\" Width=\"32\" Height=\"32\"/>\n  <Texture Name=\"Gem\" XPos=\"64\" YPos=\"32\" Width=\"128\" Height=\"64\"></Texture>\n</Atlas>\n");

        Assert.Equal(2, sprite.m_AtlasTextures.Count);
        sprite.ChangeTextureAtlasTexture("Gem");

        Assert.Equal(new Rect(64, 32, 128, 64), sprite.m_rUV);
        Vector2[] uv = sprite.GetComponent<MeshFilter>().sharedMesh.uv;
        Assert.Equal(new Vector2(0.25f, 0.875f), uv[0]);
        Assert.Equal(new Vector2(0.75f, 0.625f), uv[2]);
        Assert.Equal(128f, sprite.m_fWidth);
    }
}
