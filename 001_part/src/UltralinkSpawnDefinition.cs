using System;

/// <summary>
/// How many ultralinks of a type a level spawns.
/// </summary>
[Serializable]
public class UltralinkSpawnDefinition
{
    public UltralinkType Type;
    public int Count;
}
