using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the flows: the tutorial's steps, the back key over open panels, the pause
/// countdown, and the rewarded video's open/success/close handlers.
/// </summary>
public class FlowRuleTests : GameTest
{
	static string[] shown(TutorialFlow flow)
	{
		return flow.tutorialSteps.Where(s => s.gameObject.activeSelf).Select(s => s.name).ToArray();
	}

	// A step's prompt is up once one of its highlighters or text boxes shows.
	static bool prompted(TutorialStep step)
	{
		return step.GetComponentsInChildren<UnityEngine.UI.Image>(true)
			.Any(i => i.gameObject != step.gameObject && i.gameObject.activeSelf && (i.name.StartsWith("character") || i.name.StartsWith("textbox")));
	}

	static void waitFor(Func<bool> condition, float seconds = 20f)
	{
		for (float t = 0f; !condition(); t += Host.FrameTime) {
			Assert.True(t < seconds, "timed out");
			Host.Frame();
		}
	}

	[Fact]
	public void tutorial_steps_run_in_order_one_at_a_time_and_auto_steps_advance_by_themselves()
	{
		boot();
		run("click Play");
		TutorialFlow flow = TutorialManager.Instance.currentTutorialFlow;
		Assert.Equal(new[] { "StepSeq01", "StepSeq02", "StepSeq03", "StepSeq04", "StepSeq04b", "StepSeq04c", "StepSeq05",
			"StepSeq06", "StepSeq07", "StepSeq08", "StepSeq09", "StepSeq10" }, flow.tutorialSteps.Select(s => s.name));
		Assert.Equal(1, flow.currentStep);
		Assert.Equal(new[] { "StepSeq01" }, shown(flow));

		// Ignored while the step fades in.
		flow.nextStep();
		Assert.Equal(1, flow.currentStep);

		// A step that is not auto waits for its tap, which runs the step's own action (the red hero
		// slays the red enemy) before the next step shows and the previous one hides.
		waitFor(() => prompted(flow.tutorialSteps[0]));
		Host.Wait(1f);
		Assert.Equal(1, flow.currentStep);
		EnemyEntity red = StageManager.Instance.getFirstEnemyInQueue();
		Assert.Equal(GameElement.RED, red.element);
		run("click Next");
		Assert.NotSame(red, StageManager.Instance.getFirstEnemyInQueue());
		Assert.Equal(2, flow.currentStep);
		Host.Wait(0.5f);
		Assert.Equal(new[] { "StepSeq02" }, shown(flow));

		for (int step = 2; step <= 3; step++) {
			waitFor(() => prompted(flow.tutorialSteps[step - 1]));
			run("click Next");
		}
		Assert.Equal(4, flow.currentStep);

		// With 04b and 04c auto, one tap on 04 runs through both (their taps included) to 05.
		flow.tutorialSteps[4].isAuto = true;
		flow.tutorialSteps[5].isAuto = true;
		waitFor(() => prompted(flow.tutorialSteps[3]));
		run("click Next");
		Assert.Equal(5, flow.currentStep);
		Host.Wait(2f);
		Assert.Equal(7, flow.currentStep);
		Assert.Equal(new[] { "StepSeq05" }, shown(flow));
		Host.Wait(2f);
		Assert.Equal(7, flow.currentStep);
	}

	[Fact]
	public void the_back_key_closes_the_panel_shown_last_and_skips_those_closed_by_their_button()
	{
		boot();
		// A panel shown again moves to the top.
		run("click Options", "click Shop", "click Options", "back", "wait 0.6");
		string s = screen();
		Assert.DoesNotContain("button CloseOptions", s);
		Assert.Contains("button CloseShop", s);

		// Shown again, the shop moves to the top; closed by its own button, it is no longer the back
		// key's target, and the panel beneath is.
		run("click Options", "click Shop", "click CloseShop", "wait 0.6", "back", "wait 0.6");
		s = screen();
		Assert.DoesNotContain("button CloseShop", s);
		Assert.DoesNotContain("button CloseOptions", s);
	}

	[Fact]
	public void the_pause_countdown_restores_the_state_saved_when_the_pause_began()
	{
		GameObject root = boot();
		PlayerDataManager.Instance.playerData.isInitialTutorialComplete = true;
		run("click Play", "wait 1");
		GameManager gm = GameManager.Instance;
		AudioManager audio = AudioManager.Instance;
		GamePausePopupPanel pause = root.GetComponentInChildren<GamePausePopupPanel>(true);
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);

		run("click Pause");
		Assert.Equal(GameState.Paused, gm.gameStats.gameState);
		Assert.False(audio.isDedicatedClipPlaying(0));

		// Hiding again during the countdown neither restarts nor shortens it.
		run("click Resume", "wait 1.2");
		pause.hidePanel();
		run("wait 1");
		Assert.Contains("label Countdown: \"1\"", screen());

		// Pausing again during the countdown cancels it without saving Paused as the state to restore.
		run("click Pause", "wait 3");
		Assert.Equal(GameState.Paused, gm.gameStats.gameState);
		Assert.Contains("button Resume", screen());
		run("click Resume", "wait 2.5");
		Assert.Equal(GameState.Paused, gm.gameStats.gameState);
		run("wait 1");
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);
		Assert.True(audio.isDedicatedClipPlaying(0));
		Assert.DoesNotContain("label Countdown", screen());

		// Whatever state the pause interrupted comes back, not simply Playing.
		gm.gameStats.gameState = GameState.AnimationPause;
		run("click Pause", "click Resume", "wait 3.5");
		Assert.Equal(GameState.AnimationPause, gm.gameStats.gameState);
	}

	[Fact]
	public void a_rewarded_video_gives_10_coins_once_and_resumes_only_the_paused_music()
	{
		boot();
		PlayerDataManager pdm = PlayerDataManager.Instance;
		AudioManager audio = AudioManager.Instance;
		pdm.securePlayerData.freeChestClaimed = true;
		pdm.securePlayerData.coins = 5;
		pdm.playerData.rewardedChestSkipped = 3;
		GameManager.Instance.gameStats = new GameStats();
		MenuStateMainMenu.Instance.showState(MenuStateMainMenu.MainMenuSubState.MenuResults);
		Assert.True(audio.isDedicatedClipPlaying(1));
		Assert.False(audio.isDedicatedClipPlaying(0));

		// Declining a loaded video shows nothing.
		AdManager.Instance.FetchRewardedVideoAds();
		run("click Chest", "click No");
		Assert.True(AdManager.Instance.IsRewardedVideoLoaded());
		Assert.Equal(5, pdm.securePlayerData.coins);

		long before = DateTime.UtcNow.Ticks;
		run("click Chest", "click Watch");
		Assert.False(AdManager.Instance.IsRewardedVideoLoaded());
		Assert.Equal(15, pdm.securePlayerData.coins);
		Assert.Equal(0, pdm.playerData.rewardedChestSkipped);
		Assert.Equal(1, pdm.playerData.trackerLifetimeVidAds);
		Assert.Equal(1, pdm.securePlayerData.chestClaimed);
		Assert.InRange(pdm.playerData.adFreeInitiateTime, before, DateTime.UtcNow.Ticks);
		Assert.False(pdm.isRewardedChestDue());
		Assert.False(AdListeners.isRewardedSuccess);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(audio.isDedicatedClipPlaying(1));
		Assert.False(audio.isDedicatedClipPlaying(0));
		run("wait 1");
		string s = screen();
		Assert.Contains("label Coins: \"15\"", s);
		Assert.Contains("label RewardText", s);
		Assert.DoesNotContain("button Chest", s);

		// A video closed without success gives nothing, but the music still comes back.
		AdListeners.adListenerRewardedOpen();
		Assert.Equal(0f, Time.timeScale);
		Assert.False(audio.isDedicatedClipPlaying(1));
		AdListeners.adListenerRewardedClose();
		Assert.Equal(1f, Time.timeScale);
		Assert.True(audio.isDedicatedClipPlaying(1));
		Assert.Equal(15, pdm.securePlayerData.coins);
	}
}
