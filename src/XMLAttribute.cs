/*
 * Serializable name and value pair; the one-argument constructor sets value to empty, and ToString
 * returns only the value.
 */
using System;

[Serializable]
public struct XMLAttribute
{
    public string name;
    public string value;

    public XMLAttribute(string name, string value)
    {
        this.name = name;
        this.value = value;
    }

    public XMLAttribute(string name)
    {
        this.name = name;
        value = String.Empty;
    }

    public override string ToString()
    {
        return value;
    }
}
