using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using E = GameElement;

public class RoundRuleTests : RoundTest
{
	static readonly E R = E.RED, G = E.GREEN;

	float comboPanelX { get { return ((RectTransform)gm.comboPanel.transform).anchoredPosition.x; } }

	// A kill scores (stage + 1) * 5 plus a tenth of the combo, rounded down; the score field, the
	// round's stats and the label agree.
	[Fact]
	public void score_per_kill_is_five_a_stage_plus_a_tenth_of_the_combo()
	{
		startRound();
		row((R, 0));
		po.OnTap(R, 0);
		Assert.Equal(5, po.score);
		stage(2);
		po.comboCount = 25;
		row((R, 0), (R, 2));
		Assert.Equal(1, sm.popEnemy(R, 0));
		Assert.Equal(5 + 2 * 17, po.score);
		Assert.Equal(po.score, gm.gameStats.score);
		Assert.Equal("39", gm.scoreLabel.text);
	}

	// The combo label appears from the third hit in a row (never in a tutorial round); a wrong tap
	// resets the combo and slides the label out, keeping the round's best.
	[Fact]
	public void combo_label_shows_from_the_third_hit_and_a_miss_resets_it()
	{
		startRound();
		for (int i = 0; i < 4; i++) row((R, 0));
		po.OnTap(R, 0);
		po.OnTap(R, 0);
		Assert.DoesNotContain("COMBO", gm.comboLabel.text);
		po.OnTap(R, 0);
		Assert.Equal("COMBO 3", gm.comboLabel.text);
		Host.Wait(0.5f);
		Assert.Equal(0f, comboPanelX);

		gm.isTutorialGame = true;
		po.OnTap(R, 0);
		Assert.Equal(4, po.comboCount);
		Assert.Equal("COMBO 3", gm.comboLabel.text);
		gm.isTutorialGame = false;

		row((G, 1));
		po.OnTap(R, 0);
		Assert.Equal(0, po.comboCount);
		Assert.Equal(4, gm.gameStats.highestCombo);
		Host.Wait(0.5f);
		Assert.Equal(-468f, comboPanelX);
	}

	// A wrong tap freezes input 1 s less a tenth per stage, never under 0.65 s; taps in the freeze
	// do nothing, and the first after it hits.
	[Theory]
	[InlineData(2, 0.8f)]
	[InlineData(6, 0.65f)]
	public void wrong_tap_freezes_input_for_the_stage_time(int stageId, float seconds)
	{
		startRound();
		stage(stageId);
		List<EnemyEntity> front = row((R, 0));
		po.OnTap(G, 1);
		Assert.True(po.isInputFrozen);
		po.OnTap(R, 0);
		Assert.Single(front);
		int frames = 0;
		while (po.isInputFrozen && frames < 200) { Host.Frame(); frames++; }
		Assert.InRange(frames * Host.FrameTime, seconds - 0.02f, seconds + 0.02f);
		po.OnTap(R, 0);
		Assert.True(sm.isEnemyQueueEmpty());
	}

	// Rows move at the base speed times 1 + 0.1 a stage, capped at 1.6 from stage 7 (id 6) on;
	// the stage label counts from 1.
	[Fact]
	public void stage_speed_grows_a_tenth_a_stage_up_to_its_cap()
	{
		startRound();
		int[] stages = { 0, 3, 6, 9 };
		float[] mult = { 1f, 1.3f, 1.6f, 1.6f };
		for (int i = 0; i < stages.Length; i++) {
			stage(stages[i]);
			Assert.Equal("Stage " + (stages[i] + 1), gm.stageLabel.text);
			EnemyEntity e = row((R, 0))[0];
			sm.enemyTimeScale = 1f;
			Host.Frame();
			sm.enemyTimeScale = 0f;
			Assert.Equal(sm.stageParams[0].enemySpeed * mult[i] * Host.FrameTime, 5f - e.transform.position.y, 4);
			sm.destroyEnemyQueue();
		}
	}

	// The bomb sequence's guard: when the front row holds no bomb of that colour, the revive
	// removes nothing from it.
	[Fact]
	public void bomb_revive_without_its_bomb_in_the_row_removes_nothing()
	{
		startRound();
		set(po, "reviveChance", 100f);
		List<EnemyEntity> front = row((G, 0));
		po.damagePlayer(true, R);
		Host.Wait(7f);
		Assert.DoesNotContain("error:", all);
		Assert.Single(front);
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);
	}

	// The stage clears when the 50th row dies with the queue empty (not before), once: a second
	// call, or one after game over, does nothing. The next stage starts after the notice, with the
	// slow skill reset.
	[Fact]
	public void stage_clears_once_on_the_fiftieth_row_with_an_empty_queue()
	{
		startRound();
		PowerSkill.Slow(10f);
		sm.enemyTimeScale = 0f;
		po.killCount = 49;
		row((R, 0));
		row((G, 1));
		po.OnTap(R, 0);
		Assert.Equal(50, po.killCount);
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);

		int mark = all.Length;
		po.OnTap(G, 1);
		Assert.Equal(GameState.Idle, gm.gameStats.gameState);
		Assert.Equal((0, 51), (po.killCount, po.accumulatedKillCount));
		Assert.Equal("Stage 2", gm.nextStageHeader.text);
		gm.onStageClear();
		Host.Wait(3f);
		Assert.Single(Regex.Matches(all.Substring(mark), "play sfxNextStage"));
		Assert.Equal(1, sm.stageId);
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);
		Assert.Equal("Stage 2", gm.stageLabel.text);
		Assert.False(PowerSkill.Instance.isSlowActivated());

		gm.onGameOver();
		gm.onStageClear();
		Host.Wait(3f);
		Assert.Equal(1, sm.stageId);
		Assert.Equal(GameState.Ended, gm.gameStats.gameState);
	}
}
