using UnityEngine;

/// <summary>
/// Keeps a text and its glow copy showing the same words: setting Text sets both SpriteTexts at
/// once, so the wrapped lines can be read right after.
/// </summary>
public class TextSynchro : MonoBehaviour
{
    public SpriteText m_stText;
    [SerializeField]
    private SpriteText m_stGlowText;

    private string m_Text = string.Empty;

    public SpriteText GlowText
    {
        get { return m_stGlowText; }
    }

    public string Text
    {
        get { return m_Text; }
        set
        {
            m_Text = value;
            if (m_stText != null)
            {
                m_stText.Text = value;
            }
            if (m_stGlowText != null)
            {
                m_stGlowText.Text = value;
            }
        }
    }

    /// <summary>
    /// Sets the alpha of the text and of its glow, 0 (invisible) to 1.
    /// </summary>
    public void SetTransparency(float value)
    {
        foreach (SpriteText spriteText in new SpriteText[] { m_stText, m_stGlowText })
        {
            if (spriteText != null)
            {
                Color color = spriteText.color;
                color.a = value;
                spriteText.SetColor(color);
            }
        }
    }
}
