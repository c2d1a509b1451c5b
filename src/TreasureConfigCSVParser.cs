using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the treasure chests from Resources/TreasureConfig into the treasure repository.
/// Line 0 is a header; each row is "id;gold;items" with items as "itemId:count" pairs separated
/// by commas. Rows with fewer than three fields are skipped.
/// </summary>
public static class TreasureConfigCSVParser
{
    public static void Init()
    {
        TextAsset config = (TextAsset)Resources.Load("TreasureConfig");
        string[] lines = config.text.Replace("\r", string.Empty).Split('\n');
        int count = 0;
        for (int i = 1; i < lines.Length; i++)
        {
            string[] attrs = lines[i].Split(';');
            if (attrs.Length < 3)
            {
                continue;
            }
            List<Loot> items = new List<Loot>();
            foreach (string pair in attrs[2].Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                string[] idAndCount = pair.Split(':');
                items.Add(new Loot(int.Parse(idAndCount[0]), int.Parse(idAndCount[1])));
            }
            DIContainer.GetTreasureRepositoryService().AddItem(new TreasureData(int.Parse(attrs[0]), int.Parse(attrs[1]), items));
            count++;
        }
        Debug.Log("Treasure chests loaded: " + count);
    }
}
