using System;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Singleton, created and loaded on first use, that survives scene loads. Holds the saved player
/// data, the character list and the values kept only for this session (temp*).
/// </summary>
public class PlayerDataManager : MonoBehaviour {

	private const string PLAYER_DATA_KEY = "playerData";
	private const string SECURE_PLAYER_DATA_KEY = "securePlayerData";

	// Total unlocked heroes needed for each revive level, and the revive chance (percent) of each
	// level; level 0 is the three starters alone.
	private static readonly int[] REVIVE_LEVEL_UNLOCKS = { 4, 6, 9, 13 };
	private static readonly float[] REVIVE_LEVEL_CHANCE = { 0f, 10f, 15f, 20f, 25f };

	// A chest is offered every third round after the last one opened.
	private const int CHEST_ROUND_INTERVAL = 3;
	// No interstitials in the first rounds ever played, nor for 10 minutes after a chest.
	private const int AD_FREE_FIRST_ROUNDS = 3;
	private const long AD_FREE_TICKS = TimeSpan.TicksPerMinute * 10;

	public PlayerData playerData;
	public SecurePlayerData securePlayerData;

	public GameStats tempGameStats;
	public int tempSessionGameRounds = 0;
	public bool tempIsTutorialGamePartOneTriggered = false;
	public bool tempIsTutorialGamePartTwoTriggered = false;

	private List<CharacterData> characterList;

	private static PlayerDataManager instance = null;

	public static PlayerDataManager Instance {
		get {
			if(instance == null) {
				GameObject gameObj = new GameObject();
				instance = gameObj.AddComponent<PlayerDataManager>();
				gameObj.name = "singleton_playerdatamanager";
				instance.loadCharacterList();
				instance.loadPlayerData();
				DontDestroyOnLoad(gameObj);
			}
			return instance;
		}
	}

	#region SAVE / LOAD
	private void loadCharacterList() {
		characterList = new List<CharacterData>();
		TextAsset listAsset = Resources.Load<TextAsset>("Data/characters");
		string[] lines = listAsset.text.Split('\n');
		for(int i = 0; i < lines.Length; i++) {
			string line = lines[i].Trim();
			if(line.Length == 0 || line.StartsWith("#")) continue;
			characterList.Add(CharacterData.parse(line));
		}
	}

	private void loadPlayerData() {
		playerData = DataManager.Load<PlayerData>(PLAYER_DATA_KEY);
		if(playerData == null) {
			playerData = new PlayerData();
		}

		string secureStr = DataManager.Load<string>(SECURE_PLAYER_DATA_KEY);
		if(secureStr == null) {
			securePlayerData = new SecurePlayerData();
		} else {
			XmlSerializer serializer = new XmlSerializer(typeof(SecurePlayerData));
			using(StringReader reader = new StringReader(DataManager.Decrypt(secureStr))) {
				securePlayerData = (SecurePlayerData)serializer.Deserialize(reader);
			}
		}

		// Starter heroes are always owned, also those added to the list after the save was made.
		for(int i = 0; i < characterList.Count; i++) {
			if(characterList[i].isStarter && !securePlayerData.unlockedCharacters.Contains(characterList[i].uid)) {
				securePlayerData.unlockedCharacters.Add(characterList[i].uid);
			}
		}
	}

	public void savePlayerData() {
		DataManager.Save<PlayerData>(PLAYER_DATA_KEY, playerData);

		XmlSerializer serializer = new XmlSerializer(typeof(SecurePlayerData));
		StringWriter writer = new StringWriter();
		serializer.Serialize(writer, securePlayerData);
		DataManager.Save<string>(SECURE_PLAYER_DATA_KEY, DataManager.Encrypt(writer.ToString()));

		DataManager.ForceSaveData();
	}
	#endregion

	#region CHARACTERS
	public CharacterData getCharacterData(int uid, GameElement element) {
		for(int i = 0; i < characterList.Count; i++) {
			if(characterList[i].uid == uid && characterList[i].element == element) {
				return characterList[i];
			}
		}
		return null;
	}

	public bool isCharacterUnlocked(int uid) {
		return securePlayerData.unlockedCharacters.Contains(uid);
	}

	/// <summary>
	/// The equipped hero of a colour; the colour's starter when none (or a locked one) is saved.
	/// </summary>
	public int getSelectedCharacter(GameElement element) {
		int uid = 0;
		switch(element) {
			case GameElement.RED: uid = playerData.selectedCharacterRed; break;
			case GameElement.GREEN: uid = playerData.selectedCharacterGreen; break;
			case GameElement.BLUE: uid = playerData.selectedCharacterBlue; break;
		}

		if(uid != 0 && isCharacterUnlocked(uid) && getCharacterData(uid, element) != null) {
			return uid;
		}

		for(int i = 0; i < characterList.Count; i++) {
			if(characterList[i].element == element && characterList[i].isStarter) {
				return characterList[i].uid;
			}
		}
		return 0;
	}

	public void selectCharacter(GameElement element, int uid) {
		switch(element) {
			case GameElement.RED: playerData.selectedCharacterRed = uid; break;
			case GameElement.GREEN: playerData.selectedCharacterGreen = uid; break;
			case GameElement.BLUE: playerData.selectedCharacterBlue = uid; break;
		}
		savePlayerData();
	}

	/// <summary>
	/// Returns 0 when unlocked, -1 when coins are short, -2 for an unknown, already unlocked or
	/// store-only (IAP) hero. isFree skips the price and the IAP check.
	/// </summary>
	public int unlockCharacter(int uid, GameElement element, bool isFree) {
		CharacterData cData = getCharacterData(uid, element);
		if(cData == null || isCharacterUnlocked(uid)) {
			return -2;
		}

		if(!isFree) {
			if(cData.unlockMethod == CharacterData.UnlockMethod.IAP) {
				return -2;
			}
			if(securePlayerData.coins < cData.cost) {
				return -1;
			}
			securePlayerData.coins -= cData.cost;
		}

		securePlayerData.unlockedCharacters.Add(uid);
		savePlayerData();
		return 0;
	}
	#endregion

	#region REVIVE
	private int getReviveLevel() {
		int unlocked = securePlayerData.unlockedCharacters.Count;
		int level = 0;
		while(level < REVIVE_LEVEL_UNLOCKS.Length && unlocked >= REVIVE_LEVEL_UNLOCKS[level]) {
			level++;
		}
		return level;
	}

	/// <summary>
	/// Percent, 0 to 100.
	/// </summary>
	public float getReviveChance() {
		return REVIVE_LEVEL_CHANCE[getReviveLevel()];
	}

	/// <summary>
	/// Unlocks still missing for the next level; 0 at the top level.
	/// </summary>
	public int getCharactersToNextReviveLevel() {
		int level = getReviveLevel();
		if(level >= REVIVE_LEVEL_UNLOCKS.Length) return 0;
		return REVIVE_LEVEL_UNLOCKS[level] - securePlayerData.unlockedCharacters.Count;
	}

	/// <summary>
	/// Unlocks between the current level and the next; at the top level, those of the last step.
	/// </summary>
	public int getTotalCharactersNeededForNextReviveLevel() {
		int level = Mathf.Min(getReviveLevel(), REVIVE_LEVEL_UNLOCKS.Length - 1);
		int prev = (level == 0) ? getStarterCount() : REVIVE_LEVEL_UNLOCKS[level - 1];
		return REVIVE_LEVEL_UNLOCKS[level] - prev;
	}

	private int getStarterCount() {
		int count = 0;
		for(int i = 0; i < characterList.Count; i++) {
			if(characterList[i].isStarter) count++;
		}
		return count;
	}
	#endregion

	#region ADS AND SHOP
	/// <summary>
	/// The first chest is free; after that one is due every CHEST_ROUND_INTERVAL rounds.
	/// </summary>
	public bool isRewardedChestDue() {
		if(!securePlayerData.freeChestClaimed) return true;
		return playerData.rewardedChestSkipped >= CHEST_ROUND_INTERVAL;
	}

	/// <summary>
	/// Interstitials play every second round of a session, once the first rounds are over and the
	/// ad-free time after the last chest has passed.
	/// </summary>
	public bool isNonRewardedAdsDue() {
		if(securePlayerData.roundsPlayed < AD_FREE_FIRST_ROUNDS) return false;
		if(DateTime.UtcNow.Ticks - playerData.adFreeInitiateTime < AD_FREE_TICKS) return false;
		return tempSessionGameRounds % 2 == 0;
	}

	public bool isGameShopItemOwned(string id) {
		return securePlayerData.ownedShopItems.Contains(id);
	}

	public void addGameShopItem(string id) {
		if(!securePlayerData.ownedShopItems.Contains(id)) {
			securePlayerData.ownedShopItems.Add(id);
		}
	}
	#endregion

	#region META DATA FLAGS
	public bool getMiscMetaDataFlag(string key) {
		return playerData.miscMetaDataFlags.Contains(key);
	}

	public void setMiscMetaDataFlag(string key, bool isSaveDeferred) {
		if(!playerData.miscMetaDataFlags.Contains(key)) {
			playerData.miscMetaDataFlags.Add(key);
		}
		if(!isSaveDeferred) savePlayerData();
	}

	public void removeMiscMetaDataFlag(string key, bool isSaveDeferred) {
		playerData.miscMetaDataFlags.Remove(key);
		if(!isSaveDeferred) savePlayerData();
	}
	#endregion
}
