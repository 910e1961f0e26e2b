using UnityEngine;

/// <summary>
/// A badge and the level earned, sent with GameBadgeEarned.
/// </summary>
public class BadgeReference : Object
{
    public Badge Badge { get; private set; }
    public BadgeLevel Level { get; private set; }

    public BadgeReference(Badge badge, BadgeLevel level)
    {
        Badge = badge;
        Level = level;
    }
}
