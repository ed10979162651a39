/*
 * Holds one run's game state and score counters.
 */
using UnityEngine;

public class GameStats
{
	public GameState gameState = GameState.Playing;
	public GameState prevState = GameState.Playing;

	public int score = 0;
	public int highestCombo = 0;
	public int chestlingSlained = 0;
	public int whiteEnemySlained = 0;
	public int bombEnemySlained = 0;

	/// <summary>
	/// The constructor overrides the Playing initializers, so each new instance starts Idle with
	/// all counters at zero.
	/// </summary>
	public GameStats()
	{
		gameState = GameState.Idle;
		prevState = GameState.Idle;

		score = 0;
		highestCombo = 0;
		chestlingSlained = 0;
		whiteEnemySlained = 0;
		bombEnemySlained = 0;
	}
}
