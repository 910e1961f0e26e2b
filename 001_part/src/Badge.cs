/// <summary>
/// The six badges and their levels. The files name them in several ways; each alias has the value
/// of its first name, which GameData stores in PlayerPrefs.
/// </summary>
public enum Badge
{
    LEVEL = 0, Score = LEVEL, Level = LEVEL,
    ULTRALINK = 1, Collector = ULTRALINK, Ultralink = ULTRALINK,
    TIMECRUNCH = 2, TimeLurker = TIMECRUNCH, TimeCrunch = TIMECRUNCH,
    SPECIAL = 3, VisualGlitch = SPECIAL, Medal = SPECIAL,
    RARE = 4, UberLinker = RARE,
    TRANSPORT = 5, BadgeTransport = TRANSPORT,
}

public enum BadgeLevel
{
    NONE = 0, None = NONE, BadgeLevelNone = NONE,
    BRONZE = 1, One = BRONZE, BadgeLevelBronze = BRONZE, Bronze = BRONZE,
    SILVER = 2, Two = SILVER, BadgeLevelSilver = SILVER, Silver = SILVER,
    GOLD = 3, Three = GOLD, BadgeLevelGold = GOLD, Gold = GOLD,
    DIAMOND = 4, Four = DIAMOND, BadgeLevelDiamond = DIAMOND, Platinum = DIAMOND,
    PLATINUM = 5, Five = PLATINUM, BadgeLevelPlatinum = PLATINUM, Legendary = PLATINUM,
}
