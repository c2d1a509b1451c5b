/*
 * Holds references to one credits entry's header, body text, epilogue bubble and image.
 */
using UnityEngine;

public class VisualCreditItem:MonoBehaviour
{
    public TextSynchro m_Header;
    public TextSynchro m_Text;
    public GameObject m_EpilogueBubble;
    public Sprite m_Image;
}
