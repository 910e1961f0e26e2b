/// <summary>
/// Where an ultralink appears and roams, and how it moves.
/// </summary>
public enum UltralinkSpawnLocation
{
    ANYWHERE,
    ABOVE,
    BELOW,
}

public enum UltralinkMovementType
{
    BACK_AND_FORTH,
    FREE_FORM,
    WORLD_EDGE,
}
