/*
 * Plain data for one credits entry, filled by XmlSerializer from the credits config.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;



public class CreditItem {

    [XmlAttribute]
    public Header header = new Header();

    [XmlElement]
    public String headerText;

    public String text;

    public bool epilogue;

    public String image;

    public int spacing;

}
