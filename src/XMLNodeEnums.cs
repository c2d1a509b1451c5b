/*
 * Kinds of XML node, and whether text is a single line or a block.
 */
using UnityEngine;

#region XMLNode
public enum XMLNodeType 
{
    Text = 0,
    Element = 1,
}

[SerializeField]
public enum TextType 
{
    TextLine = 0,
    TextBlock = 1,
}
#endregion
