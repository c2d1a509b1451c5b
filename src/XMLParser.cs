using System.Collections.Generic;
using System.Text;

/// <summary>
/// Reads an XML text into XMLElement and XMLText nodes: elements with their attributes and the
/// text between them. The declaration, comments and text of white space only are skipped.
/// </summary>
public class XMLParser
{
    private string m_Text;
    private int m_Pos;

    public XMLParser(string text)
    {
        m_Text = text;
    }

    /// <summary>
    /// Returns the document's root element, or null when the text holds no element.
    /// </summary>
    public XMLElement Parse()
    {
        XMLElement root = null;
        XMLElement current = null;
        m_Pos = 0;

        while (m_Pos < m_Text.Length)
        {
            string content;
            XMLTokenType token = NextToken(out content);
            switch (token)
            {
                case XMLTokenType.StartElement:
                case XMLTokenType.EntityElement:
                    List<XMLAttribute> attributes = new List<XMLAttribute>();
                    string name = ReadNameAndAttributes(content, attributes);
                    XMLElement element = new XMLElement(name, current, new List<IXMLNode>(), attributes);
                    if (root == null)
                    {
                        root = element;
                    }
                    if (token == XMLTokenType.StartElement)
                    {
                        current = element;
                    }
                    break;
                case XMLTokenType.EndElement:
                    if (current != null)
                    {
                        current = current.Parent as XMLElement;
                    }
                    break;
                case XMLTokenType.Text:
                    if (current != null && content.Trim().Length > 0)
                    {
                        new XMLText(Decode(content), current);
                    }
                    break;
            }
        }
        return root;
    }

    /// <summary>
    /// Reads the next markup or text run. For markup the content is what stands between the
    /// brackets, without the marks that give its kind.
    /// </summary>
    private XMLTokenType NextToken(out string content)
    {
        if (m_Text[m_Pos] != '<')
        {
            int next = m_Text.IndexOf('<', m_Pos);
            if (next < 0)
            {
                next = m_Text.Length;
            }
            content = m_Text.Substring(m_Pos, next - m_Pos);
            m_Pos = next;
            return XMLTokenType.Text;
        }

        if (string.CompareOrdinal(m_Text, m_Pos, "<!--", 0, 4) == 0)
        {
            content = ReadUntil("-->");
            return XMLTokenType.Entity;
        }

        string markup = ReadUntil(">");
        if (markup.StartsWith("<?"))
        {
            content = markup;
            return XMLTokenType.Declaration;
        }
        if (markup.StartsWith("<!"))
        {
            content = markup;
            return XMLTokenType.Entity;
        }
        if (markup.StartsWith("</"))
        {
            content = markup.Substring(2, markup.Length - 3).Trim();
            return XMLTokenType.EndElement;
        }
        if (markup.EndsWith("/>"))
        {
            content = markup.Substring(1, markup.Length - 3);
            return XMLTokenType.EntityElement;
        }
        content = markup.Substring(1, markup.Length - 2);
        return XMLTokenType.StartElement;
    }

    /// <summary>
    /// Returns the text from the current position up to and with the end mark, and moves past it.
    /// An unclosed mark takes the rest of the text.
    /// </summary>
    private string ReadUntil(string endMark)
    {
        int end = m_Text.IndexOf(endMark, m_Pos);
        end = end < 0 ? m_Text.Length : end + endMark.Length;
        string result = m_Text.Substring(m_Pos, end - m_Pos);
        m_Pos = end;
        return result;
    }

    /// <summary>
    /// Splits "name a='1' b=\"2\"" into the element name and its attributes.
    /// </summary>
    private static string ReadNameAndAttributes(string content, List<XMLAttribute> attributes)
    {
        int i = 0;
        while (i < content.Length && !char.IsWhiteSpace(content[i]))
        {
            i++;
        }
        string elementName = content.Substring(0, i);

        XMLParserAttrbuteMode mode = XMLParserAttrbuteMode.Name;
        StringBuilder attributeName = new StringBuilder();
        for (; i < content.Length; i++)
        {
            char c = content[i];
            if (mode == XMLParserAttrbuteMode.Name)
            {
                if (c == '=')
                {
                    mode = XMLParserAttrbuteMode.Assignment;
                }
                else if (!char.IsWhiteSpace(c))
                {
                    attributeName.Append(c);
                }
            }
            else if (mode == XMLParserAttrbuteMode.Assignment)
            {
                if (c == '"' || c == '\'')
                {
                    int close = content.IndexOf(c, i + 1);
                    if (close < 0)
                    {
                        close = content.Length;
                    }
                    attributes.Add(new XMLAttribute(attributeName.ToString(), Decode(content.Substring(i + 1, close - i - 1))));
                    attributeName.Length = 0;
                    i = close;
                    mode = XMLParserAttrbuteMode.Name;
                }
            }
        }
        return elementName;
    }

    private static string Decode(string text)
    {
        return text.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
    }
}
