/*
 * Caches one character per name and character class, and builds the character the first time it is
 * asked for. ResetPlayerPool empties the cache, so the next request builds a fresh character.
 */
using System;
using System.Collections.Generic;

public class PlayerService : IPlayerService
{
    private Dictionary<String, ICharacter> m_playerList = new Dictionary<String, ICharacter>();

    public PlayerService()
    { }

    public T GetPlayer<T>(string name) where T : class, ICharacter, new()
    {
        ICharacter player;
        // The key joins the name and the class name, for example "p1" + "HumanCharacter" gives
        // "p1HumanCharacter". The same name asked for with another class gets a separate instance.
        string characterType = name + typeof (T).Name;
        m_playerList.TryGetValue(characterType, out player);

        // On a miss, the new instance is initialised with CreateCharacter(name) before it is
        // cached.
        if (player == null)
        {
            player = new T();
            player.CreateCharacter(name);
            m_playerList.Add(characterType, player);
        }

        return player as T;
    }

    public void ResetPlayerPool()
    {
        m_playerList.Clear();
    }
}
