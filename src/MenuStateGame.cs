/*
 * Game-play menu state: entering slides the stage to local Y 0, plays dedicated clip 0 and starts
 * a new game; exiting slides it back to Y 2.4, stops the clip and resets the player and the enemy
 * queue.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MenuStateGame : IMenuState
{
    public Transform gameStageTransform;

    private Tweener gameStageTweener;

    private AudioManager audioManager;

    // Start is called before the first frame update
    void Start()
    {
        audioManager = AudioManager.Instance;
    }

    public override void onStateEntered()
    {
        if (gameStageTweener != null)
        {
            // Kill(false) stops an unfinished slide, e.g. one from a recent exit, where it is
            // without jumping to its end.
            gameStageTweener.Kill(false);
        }

        gameStageTweener = gameStageTransform.DOLocalMoveY(0.0f, 1.0f).SetEase(Ease.InOutQuad);

        gameObject.SetActive(true);

        PlayerDataManager playerDataManager = PlayerDataManager.Instance;
        GameManager gm = GameManager.Instance;

        audioManager.playDedicatedClip(0);

        // Tutorial mode runs if the initial tutorial is unfinished or the one-shot flag is set;
        // clearing the flag makes later entries normal games.
        if (!playerDataManager.playerData.isInitialTutorialComplete ||
            playerDataManager.tempIsTutorialGamePartOneTriggered)
        {
            playerDataManager.tempIsTutorialGamePartOneTriggered = false;
            gm.newGame(true);
        }
        else
        {
            gm.newGame(false);
        }

        gm.startGame();
    }
    public override void onStateExit()
    {
        gameStageTweener = gameStageTransform.DOLocalMoveY(2.4f, 1.0f).SetEase(Ease.InOutQuad);
        
        gameObject.SetActive(false);

        audioManager.stopDedicatedClip(0);
        GameManager.Instance.playerObject.init();
        StageManager.Instance.destroyEnemyQueue();
    }
    public override void onStateHibernate()
    {
        gameObject.SetActive(false);
    }
}
