/*
 * Element node of an XML tree whose value holds the element's name. Each constructor stores its
 * parent and, when the parent is not null, appends itself to that parent's Children, so creating a
 * node with a parent is what builds the tree. Constructors that take no lists start with new empty
 * child and attribute lists.
 */
using System;
using System.Collections.Generic;

[Serializable()]
public class XMLElement : IXMLNode
{
    protected string valueString;
    protected IXMLNode parentNode;
    protected List<IXMLNode> childList;
    protected List<XMLAttribute> attributeList;

    public XMLElement(string name, IXMLNode parent, List<IXMLNode> children, List<XMLAttribute> attributes)
    {
        valueString = name;
        parentNode = parent;
        // The given lists are stored by reference, so later changes made through the caller's list
        // show up in this node.
        childList = children;
        attributeList = attributes;
        if (parent != null)
        {
            // The parent's Children must not be null here.
            parent.Children.Add(this);
        }
    }

    public XMLElement(string name, IXMLNode parent, List<IXMLNode> children)
    {
        valueString = name;
        parentNode = parent;
        childList = children;
        attributeList = new List<XMLAttribute>();
        if (parent != null)
        {
            parent.Children.Add(this);
        }
    }

    public XMLElement(string name, IXMLNode parent)
    {
        valueString = name;
        parentNode = parent;
        childList = new List<IXMLNode>();
        attributeList = new List<XMLAttribute>();
        if (parent != null)
        {
            parent.Children.Add(this);
        }
    }

    public string value { get { return valueString; } set { valueString = value; } }
    public XMLNodeType type { get { return XMLNodeType.Element; } }
    public IXMLNode Parent { get { return parentNode; } }
    public List<IXMLNode> Children { get { return childList; } set { childList = value; } }
    public List<XMLAttribute> Attributes { get { return attributeList; } set { attributeList = value; } }
}
