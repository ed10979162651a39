/*
 * Debug-panel MonoBehaviour whose handlers forward to other managers: scene swaps, the autoplay
 * AI, starting a tutorial game, showing ads, and rate or alert dialogs. On Start it runs doTest, a
 * self-check of the enemy-row generator. doTest builds 300 random three-column rows through
 * pushEnemyRow and logs the suspicious ones. pushEnemyRow first picks at most one column colour as
 * the bomb candidate. It then rolls once per column to replace the element with UNDEF, WHITE or
 * its bomb form, using getElementBombOpposites for the conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;

public class ButtonDebug : MonoBehaviour
{
	/// <summary>
	/// Static, so the flag is shared across scenes and by any code that reads
	/// ButtonDebug.isAutoPlay.
	/// </summary>
	public static bool isAutoPlay = false;

	private int currentGeneratedEnemies = 0;


	// Use this for initialization
	void Start ()
	{
		Debug.Log("--------- Start Test. ---------");
		// The self-test runs every time this component starts, so its 300 log lines appear on each
		// load.
		doTest();
		Debug.Log("--------- End Test. -----------");
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void OnClick()
	{
		
	}

    public void OnGoToScene(string str)
    {
        MainLoader.Instance.swapSceneWithTransition(str);
    }

    public void OnAutoToggle(bool isOn)
    {
        isAutoPlay = isOn;
        if(isAutoPlay)
		{
			// Only switching on acts on the player; switching off just clears the flag.
			GameManager.Instance.playerObject.gameObject.AddComponent<PlayerAI>();
		}
    }

    public void OnTutorialClick()
    {
        var pm = PlayerDataManager.Instance;
        pm.tempIsTutorialGamePartOneTriggered = true;
        pm.tempIsTutorialGamePartTwoTriggered = true;
        GameManager.Instance.optionsPanel.hidePanel();
        // With the integer overload, Random.Range(0, 2) returns 0 or 1. Coming from the results
        // menu, the scenery therefore changes half the time.
        if (MenuStateMainMenu.menuState == MenuStateMainMenu.MainMenuSubState.MenuResults && UnityEngine.Random.Range(0, 2) == 1)
        {
            SceneryManager.Instance.changeScenery();
        }
        MenuStateManager.Instance.changeState(MenuScene.GAME);
    }

    public void OnAdMediationShow()
    {
    }

    public void OnShowAdRewarded()
    {
        AdManager.Instance.ShowRewardedVideo();
    }

    public void OnShowAdStatic()
    {
        AdManager.Instance.ShowStaticInterstitial();
    }

    public void OnShowAdVideo()
    {
        AdManager.Instance.ShowVideoInterstitial();
    }

    public void onClickShowRate()
    {
        // Clears the plugin's stored ask-for-review state, then sets the three button titles and
        // shows the prompt at once.
        EtceteraAndroid.resetAskForReview();
        EtceteraAndroid.askForReviewSetButtonTitles("Remind Me Later", "No", "Yes");
        EtceteraAndroid.askForReviewNow("Rate App Demo", "This is just a dummy rate dialog box. Thanks for clicking!", false);
    }

    public void onClickShowAlert()
    {
        EtceteraAndroid.showAlert("Title", "Here's a message", "Yes", "No");
    }

    public void onClickStage(int stageNum)
    {
        
    }

    /// <summary>
    /// Only rows that contain both a bomb and a WHITE or UNDEF cell are logged. A row is marked
    /// Error when a bomb's own column is WHITE or UNDEF, or its plain color is also in the row.
    /// </summary>
    public void doTest()
    {
        // Integer Random.Range excludes its upper bound, so each column is RED, GREEN, BLUE or
        // NULL with equal chance.
        List<GameElement> elementTypes = new List<GameElement> { GameElement.RED, GameElement.GREEN, GameElement.BLUE, GameElement.NULL };
        for (int i = 0; i < 300; i++)
        {
            GameElement enemyCol1 = elementTypes[UnityEngine.Random.Range(0, elementTypes.Count)];
            GameElement enemyCol2 = elementTypes[UnityEngine.Random.Range(0, elementTypes.Count)];
            GameElement enemyCol3 = elementTypes[UnityEngine.Random.Range(0, elementTypes.Count)];
            var elements = pushEnemyRow(enemyCol1, enemyCol2, enemyCol3);

            if (elements.Contains(GameElement.BOMB_RED) || elements.Contains(GameElement.BOMB_GREEN) || elements.Contains(GameElement.BOMB_BLUE))
            {
                if (elements.Contains(GameElement.WHITE) || elements.Contains(GameElement.UNDEF))
                {
                    var temp = elements.ToArray();
                    var log = "[" + enemyCol1.ToString() + ", " + enemyCol2.ToString() + ", " + enemyCol3.ToString() + "] => { " + temp[0].ToString() + ", " + temp[1].ToString() + ", " + temp[2].ToString() + "}";
                    // Each bomb colour is checked against a fixed column: red against column 0,
                    // green against 1, blue against 2. Example: {RED, WHITE, BOMB_BLUE} has no
                    // BLUE and temp[2] is the bomb, so it logs Pass.
                    if(elements.Contains(GameElement.BOMB_RED) && (temp[0] == GameElement.UNDEF || temp[0] == GameElement.WHITE || elements.Contains(GameElement.RED)) ||
                        elements.Contains(GameElement.BOMB_GREEN) && (temp[1] == GameElement.UNDEF || temp[1] == GameElement.WHITE || elements.Contains(GameElement.GREEN)) ||
                        elements.Contains(GameElement.BOMB_BLUE) && (temp[2] == GameElement.UNDEF || temp[2] == GameElement.WHITE || elements.Contains(GameElement.BLUE)))
                    {
                        // Rich-text tags colour the label red or green in the Unity console.
                        log = "<b><color=#FF0000>Error</color></b> " + log;
                    }
                    else
                    {
                        log = "<b><color=#00FF00>Pass</color></b> " + log;
                    }
                    
                    Debug.Log("(" + i + ") " + log);
                }
            }
        }
    }

    /// <summary>
    /// Returns a row of columns. (The last row of the grid)
    /// </summary>
    List<GameElement> pushEnemyRow(GameElement col1, GameElement col2, GameElement col3)
    {
        // The three swap flags record which replacements have already been made in this row. Later
        // columns read them to avoid a second bomb or a conflicting swap.
        bool isBombSwapHappend = false;
        GameElement bomb = GameElement.NULL;

        bool isElemSwapHappend = false;
        GameElement element = GameElement.NULL;

        bool isWhiteElemSwapHappend = false;
        // Like element, this records the colour tied to the column position (RED, GREEN or BLUE
        // for columns 1 to 3), not the colour that was replaced.
        GameElement white = GameElement.NULL;

        bool isValid = false;

        // Rows with two or more empty columns get no bomb candidate, and isValid stays false.
        if ((col1 == GameElement.NULL && col2 == GameElement.NULL) ||
            (col1 == GameElement.NULL && col3 == GameElement.NULL) ||
            (col2 == GameElement.NULL && col3 == GameElement.NULL))
        {
            isValid = false;
        }
        /* No column is null */
        else if (col1 != GameElement.NULL && col2 != GameElement.NULL && col3 != GameElement.NULL)
        {
            /* Column 1 and 2 are the same element, but column 3 is different element */
            if (col1 == col2 && col3 != col1)
            {
                isValid = true;
                bomb = col3;
            }
            /* Column 2 and 3 are the same element, but column 1 is different element */
            else if (col2 == col3 && col1 != col2)
            {
                isValid = true;
                bomb = col1;
            }
            /* Column 1 and 3 are the same element, but column 2 is different element */
            else if (col1 == col3 && col2 != col1)
            {
                isValid = true;
                bomb = col2;
            }
            /* All column have different elements */
            else if (col1 != col2 && col2 != col3 && col1 != col3)
            {
                isValid = true;
                float rand = UnityEngine.Random.value;
                // The thresholds give column 1 about 34%, column 2 33% and column 3 33% when all
                // three colours differ.
                if (rand >= 0.66f)
                {
                    bomb = col1;
                }
                else if (rand >= 0.33f)
                {
                    bomb = col2;
                }
                else
                {
                    bomb = col3;
                }
            }
        }
        /* Column 1 is null, the other two columns are different */
        else if (col1 == GameElement.NULL && col2 != GameElement.NULL && col3 != GameElement.NULL && col2 != col3)
        {
            isValid = true;
            if (UnityEngine.Random.value < 0.5f)
            {
                bomb = col2;
            }
            else
            {
                bomb = col3;
            }
        }
        /* Column 2 is null, the other two columns are different */
        else if (col2 == GameElement.NULL && col1 != GameElement.NULL && col3 != GameElement.NULL && col1 != col3)
        {
            isValid = true;
            if (UnityEngine.Random.value < 0.5f)
            {
                bomb = col1;
            }
            else
            {
                bomb = col3;
            }
        }
        /* Column 3 is null, the other two columns are different */
        else if (col3 == GameElement.NULL && col1 != GameElement.NULL && col2 != GameElement.NULL && col1 != col2)
        {
            isValid = true;
            if (UnityEngine.Random.value < 0.5f)
            {
                bomb = col1;
            }
            else
            {
                bomb = col2;
            }
        }

        // combo is fixed here, so the thresholds are constant. UNDEF is min(5.5, 3.5) = 3.5,
        // swapBombOnly is min(55, 35) = 35, WHITE is up to 38.5 and bomb is up to 73.5.
        int combo = 10;
        List<GameElement> row = new List<GameElement>();
        float normalSpawnUndef = Mathf.Min(0.5f * (combo + 1), 3.5f);
        float swapNormalSpawnWhite = 0;
        float swapBombSpawnBomb = 0;

        /// Swapping chance from per combo
        float swapBombOnly = Mathf.Min(5 * (combo + 1), 35);
        swapNormalSpawnWhite = normalSpawnUndef + swapBombOnly;
        swapBombSpawnBomb = swapNormalSpawnWhite + swapBombOnly;

        //Swaping logic
        if (col1 != GameElement.NULL)
        {
            var rand = UnityEngine.Random.Range(0f, 100f);
            if (rand <= normalSpawnUndef)
            {
                col1 = GameElement.UNDEF;
                isElemSwapHappend = true;
                element = GameElement.RED;

			} 
            else if (rand <= swapNormalSpawnWhite)
            {
                col1 = GameElement.WHITE;
                isWhiteElemSwapHappend = true;
                white = GameElement.RED;
			}
            else if (isValid && (col1 == bomb) && (rand <= swapBombSpawnBomb))
            {
                // Setting isValid false stops any later column from becoming a second bomb.
                col1 = getElementBombOpposites(col1);
                isValid = false;
                isBombSwapHappend = true;
            }
            row.Add(col1);
        }
        else
        {
            row.Add(GameElement.NULL);
        }
        if (col2 != GameElement.NULL)
        {
            var rand = UnityEngine.Random.Range(0f, 100f);
            
            //Makes sure, it's not itself. E.G, not Row with 3 Bomb Types. FIxes bug with All Undefined.
            if (rand <= normalSpawnUndef && (!isBombSwapHappend || bomb != GameElement.GREEN))
            {
                col2 = GameElement.UNDEF;
                isElemSwapHappend = true;
                element = GameElement.GREEN;
            }
            else if (rand <= swapNormalSpawnWhite && (!isBombSwapHappend || bomb != GameElement.GREEN))
            {
                col2 = GameElement.WHITE;
                isWhiteElemSwapHappend = true;
                white = GameElement.GREEN;
            }
            else if (isValid && (col2 == bomb) && (rand <= swapBombSpawnBomb))
            {
                //Fixes a bug where the colors in a row all become bombs
                if (isWhiteElemSwapHappend && col2 == white)
                {

                }
                else if (isElemSwapHappend && col2 == element)
                {

                }
                else
                {
                    col2 = getElementBombOpposites(col2);
                    isValid = false;
                    isBombSwapHappend = true;
                }

 
            }
            row.Add(col2);
        }
        else
        {
            row.Add(GameElement.NULL);
        }
        // Worked example: (RED, RED, BLUE) makes BLUE the candidate. Rolls of 50, 20 and 60 give
        // RED, then WHITE (white = GREEN), then BOMB_BLUE, since 60 is above 38.5 but within 73.5.
        if (col3 != GameElement.NULL)
        {
            var rand = UnityEngine.Random.Range(0f, 100f);
            if (rand <= normalSpawnUndef && (!isBombSwapHappend || bomb != GameElement.BLUE))
            {
                col3 = GameElement.UNDEF;
                isElemSwapHappend = true;
                element = GameElement.BLUE;
            }
            else if (rand <= swapNormalSpawnWhite && (!isBombSwapHappend || bomb != GameElement.BLUE))
            {
                col3 = GameElement.WHITE;
                isWhiteElemSwapHappend = true;
                white = GameElement.BLUE;
            }
            else if (isValid && (col3 == bomb) && (rand <= swapBombSpawnBomb))
            {
                //Fixes a bug where the colors in a row all become bombs
                if (isWhiteElemSwapHappend && col3 == white)
                {

                }
                else if (isElemSwapHappend && col3 == element)
                {

                }
                else
                {
                    col3 = getElementBombOpposites(col3);
                    isValid = false;
                    isBombSwapHappend = true;
                }


            }
            row.Add(col3);
        }
        else
        {
            row.Add(GameElement.NULL);
        }
        return row;
    }

    /// <summary>
    /// Maps each plain colour to its bomb and each bomb back to its colour. NULL, WHITE, UNDEF and
    /// any other value map to NULL.
    /// </summary>
    public GameElement getElementBombOpposites(GameElement elem)
    {
        switch (elem)
        {

            case GameElement.RED:
                return GameElement.BOMB_RED;
                

            case GameElement.GREEN:
                return GameElement.BOMB_GREEN;


            case GameElement.BLUE:
                return GameElement.BOMB_BLUE;


            case GameElement.BOMB_RED:
                return GameElement.RED;


            case GameElement.BOMB_GREEN:
                return GameElement.GREEN;


            case GameElement.BOMB_BLUE:
                return GameElement.BLUE;


            default:
                return GameElement.NULL;

        }
    }
}
