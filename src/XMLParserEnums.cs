/// <summary>
/// Parser states within an attribute (name, assignment, value), and the XML token kinds.
/// </summary>
public enum XMLParserAttrbuteMode
{
    Name = 0,
    Assignment = 1,
    Value = 2,
}

public enum XMLTokenType
{
    None = 0,
    Declaration = 1,
    EntityElement = 2,
    StartElement = 3,
    EndElement = 4,
    Attribute = 5,
    Text = 6,
    Entity = 7,
}
