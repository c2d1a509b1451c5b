/// <summary>
/// An entry of the item repository, found by its ID.
/// </summary>
public interface IItem
{
    string ID { get; }
}
