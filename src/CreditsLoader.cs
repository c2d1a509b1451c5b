/*
 * Loads the credits list on Awake from the "CreditsConfig" resource by deserializing its XML into
 * a list of CreditItem. If the resource is missing, a warning is logged and m_CreditsItems is left
 * as it was. SaveTestCreditsToXML writes a two-entry sample in the same format to a file path, and
 * DebugCredits logs each loaded entry's fields.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class CreditsLoader : MonoBehaviour {

    public List<CreditItem> m_CreditsItems;

    public void LoadCreditsFromFile(string filename)
    {
        // Resources.Load takes a path under a Resources folder without extension; the as cast
        // yields null when the asset is missing or not a TextAsset.
        TextAsset credits = (Resources.Load(filename)) as TextAsset;
        if (credits == null)
        {
            Debug.LogWarning("credits config file not found or cant be read");
            return;
        }

        XmlSerializer serializer = new XmlSerializer(typeof(List<CreditItem>));
        Stream reader = new MemoryStream(credits.bytes);
        this.m_CreditsItems = (List<CreditItem>)serializer.Deserialize(reader);
    }

    public void SaveTestCreditsToXML(string filename)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<CreditItem>));
        TextWriter writer = new StreamWriter(filename);

        CreditItem item1 = new CreditItem();
        item1.header = Header.H1;
        item1.headerText = "Programmed by";
        item1.text = "Blupp text";
        item1.epilogue = false;
        item1.image = String.Empty;
        item1.spacing = 200;

        CreditItem item2 = new CreditItem();
        item2.header = Header.H2;
        item2.headerText = "Another noobs";
        item2.text = "Und das war es auch";
        item2.epilogue = true;
        item2.image = String.Empty;
        item2.spacing = 200;

        List<CreditItem> items = new List<CreditItem>() { item1, item2 };

        serializer.Serialize(writer, items);
        writer.Close();
    }

    private void DebugCredits()
    {
        foreach (CreditItem item in m_CreditsItems)
        {
            Debug.Log("Header: " + item.header);
            Debug.Log("Text: " + item.text);
            Debug.Log("Is it prolog: " + item.epilogue);
            Debug.Log("Image: " + item.image);
            Debug.Log("Spacing: " + item.spacing);
        }
    }

    /// <summary>
    /// Loading in Awake fills the list when the object is created, before any Start method runs.
    /// </summary>
    void Awake()
    {
        LoadCreditsFromFile("CreditsConfig");
    }

}
