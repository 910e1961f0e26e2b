using UnityEngine;

/// <summary>
/// A level number that travels as a Notification value.
/// </summary>
public class GameLevelReference : Object
{
    public int ID { get; private set; }

    public static GameLevelReference ByNumber(int number)
    {
        return new GameLevelReference { ID = number };
    }
}
