using System.Collections.Generic;

/// <summary>
/// An interface used to create nodes for use throughout the XMLParserService
/// </summary>
public interface IXMLNode
{
	string						value			{ get; set; }
	XMLNodeType					type			{ get; }
	/// <summary>
	/// Only readable here, so a node's parent is fixed by whatever builds the node.
	/// </summary>
	IXMLNode					Parent			{ get; }
	List<IXMLNode>				Children		{ get; set; }
	List<XMLAttribute>			Attributes		{ get; set; }

} // END interface IXMLNode
