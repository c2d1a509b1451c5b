// Stand-in for the sprite toolkit's text component (SpriteText), with the field the project added
// (m_CC): keeps its text and wraps it into lines by its width; draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public ContainerControler m_CC;

    /// <summary>Line width in world units; 0 breaks lines only at newlines.</summary>
    public float maxWidth;
    public float characterSize = 1f;
    public float lineSpacing = 1.1f;
    public Color color = Color.white;

    private string m_Text = "";
    private string[] m_Lines = new string[0];

    public Vector3[] vertices { get; private set; } = new Vector3[0];
    public Vector2[] UVs { get; private set; } = new Vector2[0];
    public string[] lines { get { return m_Lines; } }

    /// <summary>Size of the laid-out text: a character is half as wide as it is tall.</summary>
    public Vector2 PixelSize
    {
        get
        {
            float width = 0;
            foreach (string line in m_Lines) width = Mathf.Max(width, line.Length * characterSize * 0.5f);
            return new Vector2(width, m_Lines.Length * characterSize * lineSpacing);
        }
    }

    public string Text
    {
        get { return m_Text; }
        set
        {
            m_Text = value ?? "";
            m_Lines = Wrap(m_Text);
            int quads = m_Text.Replace("\n", "").Length;
            vertices = new Vector3[quads * 4];
            UVs = new Vector2[quads * 4];
        }
    }

    private string[] Wrap(string text)
    {
        List<string> result = new List<string>();
        int perLine = maxWidth > 0 ? Mathf.Max(1, Mathf.FloorToInt(maxWidth / (characterSize * 0.5f))) : int.MaxValue;
        foreach (string paragraph in text.TrimEnd('\n').Split('\n'))
        {
            string line = "";
            foreach (string word in paragraph.Split(' '))
            {
                string next = line.Length == 0 ? word : line + " " + word;
                if (next.Length > perLine && line.Length > 0)
                {
                    result.Add(line);
                    line = word;
                }
                else line = next;
            }
            result.Add(line);
        }
        return result.ToArray();
    }

    public void SetColor(Color c) { color = c; }

    public void SetFont(TextAsset newFont, Material fontMaterial) { }

    public void SetCharacterSize(float size)
    {
        characterSize = size;
        Text = m_Text;
    }
}
