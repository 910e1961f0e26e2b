/// <summary>
/// Holds per-session capture counters for ultralinks and power-ups, both starting at zero.
/// </summary>
public class GameSession {

	public int UltralinksCaptured {get;set;}
	public int PowerUpsCaptured {get;set;}

	public GameSession () {
	}
}
