public class Loot
{
    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="id">The item id</param>
    /// <param name="count">The amount of item</param>
    public Loot(int id, int count)
    {
        ID = id;
        Count = count;
    }

    /// <summary>
    /// Holds the itemcategory
    /// </summary>
    public int ID { get; set; }

    /// <summary>
    /// Holds the amount of loot
    /// </summary>
    public int Count { get; set; }
}
