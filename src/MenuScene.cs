/// <summary>
/// Names the menu states that MenuStateManager.changeState switches between.
/// </summary>
public enum MenuScene {
	MAIN,
	GAME
}
