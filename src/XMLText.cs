/*
 * Leaf text node that appends itself to its parent's Children when built; ToString returns the
 * text.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class XMLText : IXMLNode
{
    protected string valueString;
    protected IXMLNode parentNode;

    public XMLText(string text, IXMLNode parent)
    {
        valueString = text;
        parentNode = parent;
        if (parent != null)
        {
            parent.Children.Add(this);
        }
    }

    public string value { get { return valueString; } set { valueString = value; } }
    public XMLNodeType type { get { return XMLNodeType.Text; } }
    public IXMLNode Parent { get { return parentNode; } }
    /// <summary>
    /// Each get returns a new empty list and set does nothing, so anything added through these
    /// properties is discarded.
    /// </summary>
    public List<IXMLNode> Children { get { return new List<IXMLNode>(); } set { } }
    public List<XMLAttribute> Attributes { get { return new List<XMLAttribute>(); } set { } }

    public override string ToString()
    {
        return valueString;
    }
}
