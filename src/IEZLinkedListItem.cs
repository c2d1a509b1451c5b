/// <summary>
/// Items of type T link to their neighbours through settable prev and next.
/// </summary>
public interface IEZLinkedListItem<T>
{
    T prev { get; set; }

    T next { get; set; }
}
