/// <summary>
/// Holds the game's components.
/// </summary>
public interface IGameComponentService
{
    bool Add(IGameComponent gameComponent);
    /// <summary>
    /// The new() constraint lets the lookup create an instance of T.
    /// </summary>
    T Get<T>() where T : class, new ();
    void RemoveComponent(IGameComponent gameComponent);
    void Clear();
}
