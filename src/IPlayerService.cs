/// <summary>
/// Interface for a generic PlayerService.
/// </summary>
public interface IPlayerService
{
    /// <summary>
    /// Retrieve (or generate) player.
    /// </summary>
    /// <typeparam name="T">Type of the character wished to be retrieved, <see cref="ICharacter"/> necessary</typeparam>
    /// <param name="name">Name of the character</param>
    /// <returns>character in this case</returns>
    T GetPlayer<T> ( string name ) where T : class, ICharacter, new ();

    /// <summary>
    /// Clears the list of stored characters.
    /// </summary>
    void ResetPlayerPool ();
}
