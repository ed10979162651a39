using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class PlayerAI : MonoBehaviour 
{
	GameManager gameManager;
	PlayerObject playerObject;
	StageManager stageManager;
	public SpriteRenderer line;

	/// <summary>
	/// -99999 marks "not yet computed". The first running Update fills it in.
	/// </summary>
	float yPosToExecuteAction = -99999f;

	void Start() 
	{
		gameManager = GameManager.Instance;
		stageManager = StageManager.Instance;
		playerObject = gameManager.playerObject;
	}

	void Update() 
	{
		// only interact if game is running
		if (MenuStateManager.isMenuScene(MenuScene.GAME) == false) 
		{
			return;
		}

		// only interact if game is running
		if (gameManager.gameStats.gameState != GameState.Playing) 
		{
			return;
		}

		// The automatic player only acts while the debug autoplay flag is on.
		if (ButtonDebug.isAutoPlay == false)
		{
			return;
		}

		if(yPosToExecuteAction == -99999f)
		{
			getNewYPosToExecuteAction();
		}

		// simulate touch if necessary

		// check if any of the enemies on top is close enough
		List<EnemyEntity> topEnemyChecked = stageManager.getFirstEnemyRowInQueue();

		if(topEnemyChecked != null)
		{
			// Reads element 0, so the returned row must not be empty. Only the first enemy's
			// height decides for the whole row, and rows above 8.5 are skipped.
			if(topEnemyChecked[0].transform.position.y <= 8.5f)
			{
				// check if it's around the executing bounds. Don't check on it still far away.
				if(isEnemyYAroundExecuteBounds(topEnemyChecked[0].transform.position.y))
				{
					for(int i=0; i<topEnemyChecked.Count; i++)
					{
						// simulate the possible touch returned by the row
						if(topEnemyChecked[i].element == GameElement.RED)
						{
							playerObject.OnTap(
								topEnemyChecked[i].element, 
								0
							);
						}
						else if(topEnemyChecked[i].element == GameElement.GREEN)
						{
							playerObject.OnTap(
								topEnemyChecked[i].element, 
								1
							);
						}
						else if(topEnemyChecked[i].element == GameElement.BLUE)
						{
							playerObject.OnTap(
								topEnemyChecked[i].element, 
								2
							);
						}
						else if(topEnemyChecked[i].element == GameElement.WHITE ||
							topEnemyChecked[i].element == GameElement.UNDEF)
						{
							// White and undef enemies are answered by lane: 0 gets red, 1 green, 2
							// blue. Any other lane id gets no tap.
							switch(topEnemyChecked[i].laneId)
							{
								case 0:
									playerObject.OnTap(
										GameElement.RED, 
										0
									);
									break;

								case 1:
									playerObject.OnTap(
										GameElement.GREEN, 
										1
									);
									break;

								case 2:
									playerObject.OnTap(
										GameElement.BLUE, 
										2
									);
									break;
							}


						}
					} // for(int i=0; i<topEnemyChecked.Count; i++)

					// Recomputed after every row the AI acts on. With the current code it always
					// comes back as -1.2.
					getNewYPosToExecuteAction();
				} // if(isEnemyYAroundExecuteBounds(topEnemyChecked[0].transform.position.y))
			}
		}
	}

	private void getNewYPosToExecuteAction()
	{
		yPosToExecuteAction = -1.2f;

		// debug
		if (line != null) 
		{
			Vector3 _temp = line.transform.position;
			_temp.y = yPosToExecuteAction;
			line.transform.position = _temp;
		}
	}

	/// <summary>
	/// True from the action height up to 0.3 above it, and for anything below it. With -1.2, any
	/// enemy at or below -0.9 triggers.
	/// </summary>
	private bool isEnemyYAroundExecuteBounds(float _enemPosY)
	{
		float maxBounds = 0.3f;

		if(_enemPosY >= yPosToExecuteAction && _enemPosY <= yPosToExecuteAction + maxBounds)
		{
			return true;
		}
		else if(_enemPosY < yPosToExecuteAction)
		{
			// if below the execution bounds, return true also. so AI executes it.
			return true;
		}

		return false;
	}
}
