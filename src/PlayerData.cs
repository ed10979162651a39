using System.Collections.Generic;

/// <summary>
/// Settings, progress flags and ad tracking, saved in plain XML through DataManager.
/// </summary>
public class PlayerData {
	public bool settingSFX = true;
	public bool settingBGM = true;
	public string settingLanguage = "English";

	public bool isInitialTutorialComplete = false;
	public bool isPartTwoTutorialComplete = false;

	// Equipped hero uid per colour; 0 means the colour's starter hero.
	public int selectedCharacterRed = 0;
	public int selectedCharacterGreen = 0;
	public int selectedCharacterBlue = 0;

	// DateTime.UtcNow.Ticks of the last chest opened (rewarded video or golden pass).
	public long adFreeInitiateTime = 0;
	// Rounds ended since the last chest was opened.
	public int rewardedChestSkipped = 0;
	public int trackerLifetimeVidAds = 0;

	// A flag is set when its key is present.
	public List<string> miscMetaDataFlags = new List<string>();
}
