/// <summary>
/// RED, GREEN and BLUE are the three lanes' colours; UNDEF is the chest enemy (chestling) and WHITE
/// turns into a colour when hit.
/// </summary>
public enum GameElement {
	NULL,
	RED,
	GREEN,
	BLUE,
	BOMB_RED,
	BOMB_GREEN,
	BOMB_BLUE,
	UNDEF,
	WHITE
}
