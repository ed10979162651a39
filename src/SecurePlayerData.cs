using System.Collections.Generic;

/// <summary>
/// Currency, purchases and records; saved as XML encrypted with DataManager.Encrypt.
/// </summary>
public class SecurePlayerData {
	public int coins = 0;
	public int highscore = 0;
	public int roundsPlayed = 0;
	public int chestClaimed = 0;
	public bool freeChestClaimed = false;
	public int resurrectionCounter = 0;

	public List<int> unlockedCharacters = new List<int>();
	public List<string> ownedShopItems = new List<string>();
}
