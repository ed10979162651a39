using UnityEngine;

/// <summary>
/// Switches between the main menu and the game: the state left gets onStateExit, the state
/// entered gets onStateEntered.
/// </summary>
public class MenuStateManager : MonoBehaviour {

	private static MenuStateManager instance = null;

	public static MenuStateManager Instance {
		get {
			return instance;
		}
	}

	public IMenuState mainMenuState;
	public IMenuState gameState;

	private IMenuState currentState;
	private MenuScene currentScene;

	void Awake() {
		instance = this;
	}

	// False until the first state is entered.
	public static bool isMenuScene(MenuScene scene) {
		return instance != null && instance.currentState != null && instance.currentScene == scene;
	}

	public void changeState(MenuScene scene) {
		IMenuState nextState = (scene == MenuScene.GAME) ? gameState : mainMenuState;

		if (currentState != null) {
			currentState.onStateExit();
		} else {
			// The first state entered: the other one sleeps until it is entered.
			IMenuState otherState = (nextState == gameState) ? mainMenuState : gameState;
			otherState.onStateHibernate();
		}

		currentState = nextState;
		currentScene = scene;
		nextState.onStateEntered();
	}
}
