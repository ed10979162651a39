/// <summary>
/// Lists the states a game round can be in, including two kinds of pause.
/// </summary>
public enum GameState {
	Playing,
	Idle,
	Ended,
	Paused,
	AnimationPause
}
