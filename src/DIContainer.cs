/// <summary>
/// Gives static access to one shared instance of each service interface. Each getter returns its
/// cached field, or on the first call creates the concrete implementation, stores it and returns
/// it. All later calls then get that same object.
/// </summary>
public class DIContainer
{
    private static IGameComponentService m_gameComponentService;
    private static IPlayerService m_playerService;
    private static IDictionaryService m_dictionaryService;
    private static IDatabaseService m_dictionarySourceService;
    private static IItemRepositoryService m_itemRepositoryService;
    private static ITreasureRepositoryService m_treasureRepositoryService;

    public static IGameComponentService GetGameComponentService()
    {
        return m_gameComponentService ?? (m_gameComponentService = new GameComponentService());
    }

    public static IPlayerService GetPlayerService()
    {
        return m_playerService ?? (m_playerService = new PlayerService());
    }

    public static IDictionaryService GetDictionaryService()
    {
        return m_dictionaryService ?? (m_dictionaryService = new DatabaseDictionary());
    }

    public static IDatabaseService GetDatabaseService()
    {
        // The database service is cached in m_dictionarySourceService, a field separate from the
        // one that holds the dictionary service.
        return m_dictionarySourceService ?? (m_dictionarySourceService = new SqlLiteDatabaseServiceImpl());
    }

    public static IItemRepositoryService GetItemRepositoryService()
    {
        return m_itemRepositoryService ?? (m_itemRepositoryService = new ItemRepositoryServiceImpl());
    }

    public static ITreasureRepositoryService GetTreasureRepositoryService()
    {
        return m_treasureRepositoryService ?? (m_treasureRepositoryService = new TreasureRepositoryServiceImpl());
    }
}
