/// <summary>
/// Upgrades as bit flags, stored by GameData.
/// </summary>
[System.Flags]
public enum PlayerUpgrade
{
    None = 0,
}
