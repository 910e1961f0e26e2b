/// <summary>
/// Run and pause flags that Game writes and FPV_GyroAccelScript reads.
/// </summary>
public static class GameState
{
    public static bool Running;
    public static bool Paused;
}
