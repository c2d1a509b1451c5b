/// <summary>
/// Defines the game's shared enumerations: skill and item effects, square attributes, turn and
/// animation step sequences, tutorial arrows and areas, world map screens and battle results.
/// SkillEffectEnum groups its values by numeric range: the 100s, 200s and 300s, the 1000s, the
/// 2000s for item-named effects, and five-digit values formed by appending a digit to a base
/// skill's value, so Trickery 1004 gives Trickery_1 10041 and Trickery_2 10042. A field of enum
/// type defaults to 0, so each enum's zero member is its starting value.
/// </summary>
public enum SkillEffectEnum
{
    Raid = 100,
    Greed = 101,
    Lionheart = 102,
    Trap = 103,
    MidasTouch = 104,
    Joker = 105,
    VowelWeaver = 200,
    RoyalDance = 201,
    CobraDance = 202,
    ConsonantWeaver = 203,
    SoothingSong = 204,
    Lullaby = 205,
    MagicZone = 300,
    MagicMaelstrom = 301,
    Meditate = 302,
    MagicFountain = 303,
    Powerboost = 304,
    PowerVortex = 305,
    ExchangeLetters = 1000,
    Devour = 1001,
    SplitPersonality = 1002,
    DemonicFury = 1003,
    Trickery = 1004,
    Bravado = 1005,
    Chaaarge = 1006,
    Regenerate = 1007,
    TailLash = 1008,
    Paralyze = 1009,
    FireAura = 1010,
    Firestorm = 1011,
    Riddle = 1012,
    Meditation = 1013,
    Storm = 1014,
    Shatter1 = 1015,
    Incantation = 1016,
    Exorcism = 1017,
    Roar = 1018,
    Shatter2 = 1019,
    Drown = 1021,
    Tsunami = 1022,
    Ritual = 1023,
    HolyLight = 1024,
    Judgement = 1025,
    Trickery_1 = 10041,
    Trickery_2 = 10042,
    Bravado_1 = 10051,
    SplitPersonality_1 = 10021,
    SplitPersonality_2 = 10022,
    DemonicFury_1 = 10031,
    DemonicFury_2 = 10032,
    Devour_1 = 10011,
    Devour_2 = 10012,
    Regenerate_1 = 10071,
    Regenerate_2 = 10072,
    TailLash_1 = 10081,
    TailLash_2 = 10082,
    FireAura_1 = 10101,
    FireAura_2 = 10102,
    Firestorm_1 = 10111,
    Firestorm_2 = 10112,
    Riddle_1 = 10121,
    Storm_1 = 10141,
    Storm_2 = 10142,
    Incantation_1 = 10161,
    Exorcism_1 = 10171,
    HealingPotion_S = 2001,
    HealingPotion_M = 2002,
    HealingPotion_L = 2003,
    EnergyPotion_S = 2004,
    EnergyPotion_M = 2005,
    EnergyPotion_L = 2006,
    OrangeSquib = 2007,
    OrangeGranade = 2008,
    OrangeBomb = 2009,
    Elixir = 2010,
    Rattle_S = 2011,
    Rattle_L = 2012,
    FortuneCookie = 2013,
    MidasPotion = 2014,
    SuperPotion = 2015,
    Strawberry = 2016,
    Banana = 2017,
    Orange = 2018,
    Fruitsalad = 2019,
    Holywater = 2020,
    Crystalphial = 2021,
}

/// <summary>
/// Unlike the other enums here, this one is internal, so it is visible only within its own
/// assembly.
/// </summary>
internal enum SoundStyle
{
    normal = 0,
    cleared = 1,
}

public enum SpecialRule
{
    None = 0,
    Puzzle1 = 1,
    Puzzle2 = 2,
}

/// <summary>
/// The values run consecutively from 0 to 3 in the listed order, so the following step is the
/// current value plus 1; for example, EffectText 1 is followed by StatUpdate 2.
/// </summary>
public enum SpellEffectStep
{
    SpellPpUp = 0,
    EffectText = 1,
    StatUpdate = 2,
    BoardUpdate = 3,
}

/// <summary>
/// Each ten-member block is contiguous: MagicLetterN is 1+N, MagicWordN is 11+N, TempMagicLetterN
/// is 35+N and TempMagicWordN is 45+N. For example, MagicWord3 is 11+3 = 14, and TempMagicLetter0
/// is 35.
/// </summary>
public enum SquareAttribute
{
    None = 0,
    MagicLetter0 = 1,
    MagicLetter1 = 2,
    MagicLetter2 = 3,
    MagicLetter3 = 4,
    MagicLetter4 = 5,
    MagicLetter5 = 6,
    MagicLetter6 = 7,
    MagicLetter7 = 8,
    MagicLetter8 = 9,
    MagicLetter9 = 10,
    MagicWord0 = 11,
    MagicWord1 = 12,
    MagicWord2 = 13,
    MagicWord3 = 14,
    MagicWord4 = 15,
    MagicWord5 = 16,
    MagicWord6 = 17,
    MagicWord7 = 18,
    MagicWord8 = 19,
    MagicWord9 = 20,
    CoinSmall = 21,
    CoinMedium = 22,
    CoinLarge = 23,
    HealCoinSmall = 24,
    HealCoinMedium = 25,
    HealCoinLarge = 26,
    DmgCoinSmall = 27,
    DmgCoinMedium = 28,
    DmgCoinLarge = 29,
    DmgHealCoinSmall = 30,
    DmgHealCoinMedium = 31,
    DmgHealCoinLarge = 32,
    Blocked = 33,
    Invisible = 34,
    TempMagicLetter0 = 35,
    TempMagicLetter1 = 36,
    TempMagicLetter2 = 37,
    TempMagicLetter3 = 38,
    TempMagicLetter4 = 39,
    TempMagicLetter5 = 40,
    TempMagicLetter6 = 41,
    TempMagicLetter7 = 42,
    TempMagicLetter8 = 43,
    TempMagicLetter9 = 44,
    TempMagicWord0 = 45,
    TempMagicWord1 = 46,
    TempMagicWord2 = 47,
    TempMagicWord3 = 48,
    TempMagicWord4 = 49,
    TempMagicWord5 = 50,
    TempMagicWord6 = 51,
    TempMagicWord7 = 52,
    TempMagicWord8 = 53,
    TempMagicWord9 = 54,
    Requirement = 55,
    StartWord = 56,
}

public enum SquareProperty
{
    Letter = 0,
    HighlightState = 1,
    MagicCircle = 2,
}

/// <summary>
/// Player is 0, so a TurnOwner that was never assigned reads as Player.
/// </summary>
public enum TurnOwner
{
    Player = 0,
    Opponent = 1,
}

/// <summary>
/// Idle is 0 and is the default; the active steps follow as 1 to 4.
/// </summary>
public enum TurnStep
{
    Idle = 0,
    TurnDisplay = 1,
    Spell = 2,
    WordPlace = 3,
    WordEffect = 4,
}

public enum TutorialArea
{
    WorldMap = 0,
    BoostBoard = 1,
    Battle = 2,
    Unknown = 3,
    Off = 4,
    BoostAndArrow = 5,
    FreeFloatTextBottom = 6,
    FreeFloatTextTop = 7,
}

/// <summary>
/// The zero member is UpLeft, not None (5) or Unknown (4), so an unassigned value reads as UpLeft.
/// </summary>
public enum TutorialArrowType
{
    UpLeft = 0,
    DownLeft = 1,
    UpRight = 2,
    DownRight = 3,
    Unknown = 4,
    None = 5,
    Left = 6,
    Right = 7,
    BattleLetter = 8,
}

/// <summary>
/// Unknown is 0, so this is the default value of an unassigned WinnerSide.
/// </summary>
public enum WinnerSide
{
    Unknown = 0,
    Player = 1,
    Enemy = 2,
}

/// <summary>
/// The steps run consecutively from 0 to 9, with ResetStep as the last value.
/// </summary>
public enum WordEffectStep
{
    ClearOldWord = 0,
    CoinAnimation = 1,
    CoinStat = 2,
    LetterMultiplierAnim = 3,
    WordMultiplierAnim = 4,
    EnergyAnim = 5,
    EnergyStat = 6,
    DamageAnim = 7,
    DamageStat = 8,
    ResetStep = 9,
}

/// <summary>
/// Unknown is 0 and is the default; OffFocus is the highest value, 9.
/// </summary>
public enum WorldMapState
{
    Unknown = 0,
    WorldMap = 1,
    ShopItems = 2,
    ShopBoosts = 3,
    HeroDetail = 4,
    BoostBoard = 5,
    Alchemy = 6,
    Stage = 7,
    IngameMapMenu = 8,
    OffFocus = 9,
}

/// <summary>
/// Names of the ActionEvents that Battle triggers at the end of a battle.
/// </summary>
public enum EventAnimationEnum
{
    BattleEnd_Victory = 0,
    BattleEnd_Defeat = 1,
}

/// <summary>
/// Bits of the difficulties a stage was won on, as in DifficultLevel; None is a stage not won yet.
/// </summary>
public enum eDifficultyState
{
    None = 0,
    Easy = 1,
    Normal = 2,
    Hard = 4,
}
