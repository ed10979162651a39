/*
 * Holds one hero's catalogue entry and parses it from a comma-separated line whose fields are read
 * by position.
 */
using System;

/// <summary>
/// One playable hero, read from a line of Resources/Data/characters:
/// uid,element,name,unlockMethod,cost,gender,physique,gameSpriteName
/// A CoinPurchase hero that costs 0 is unlocked from the start.
/// </summary>
public class CharacterData {
	public enum UnlockMethod { CoinPurchase, IAP, UserAction }
	public enum Gender { Female, Male }
	public enum Physique { L, M, S }

	public int uid;
	public GameElement element;
	public string characterName;
	public UnlockMethod unlockMethod;
	public int cost;
	public Gender gender;
	public Physique physique;
	public string gameSpriteName;

	public bool isStarter {
		get { return unlockMethod == UnlockMethod.CoinPurchase && cost == 0; }
	}

	public static CharacterData parse(string line) {
		// Every field is trimmed and nothing else is checked. Fewer than eight fields, a
		// non-number uid or cost, or an enum text that is not an exact member name throws, while
		// extra fields are ignored. For example, "3, RED, Hero, CoinPurchase, 0, Female, S, hero3"
		// gives uid 3, element RED and cost 0, so isStarter is true.
		string[] f = line.Split(',');
		CharacterData c = new CharacterData();
		c.uid = int.Parse(f[0].Trim());
		c.element = (GameElement) Enum.Parse(typeof(GameElement), f[1].Trim());
		c.characterName = f[2].Trim();
		c.unlockMethod = (UnlockMethod) Enum.Parse(typeof(UnlockMethod), f[3].Trim());
		c.cost = int.Parse(f[4].Trim());
		c.gender = (Gender) Enum.Parse(typeof(Gender), f[5].Trim());
		c.physique = (Physique) Enum.Parse(typeof(Physique), f[6].Trim());
		c.gameSpriteName = f[7].Trim();
		return c;
	}
}
