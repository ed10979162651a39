/*
 * Plays a timed revive effect: a white flash, an angel sprite that drops down with a spinning glow
 * behind it, and heart particles, while the game stage dips and springs back. init returns every
 * visual to its hidden start state and builds the looping glow spin once. doResurrectionAnimation
 * calls init, then places every step on one DOTween timeline by absolute start time. It freezes
 * enemies by zeroing StageManager's enemyTimeScale at the start, and hands the saved scale to
 * pushBackEnemies at the bestow step, which restores it when the push-back ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResurrectionAngel : MonoBehaviour
{
    public SpriteRenderer sRenderer;
    public Animator animator;
    public Image flashFilter;
    public ParticleSystem heartContainer;
    public ParticleSystem heartStream;
    public SpriteRenderer glowSpiral;
    Sequence seq;
    /// <summary>
    /// Built once by init and reused across revives; after that it is only played and paused, never
    /// rebuilt.
    /// </summary>
    Sequence glowTweener;

    void Start()
    {

    }

    public void init()
    {
        flashFilter.gameObject.SetActive(false);

        animator.SetBool("Bestow", false);
        animator.SetBool("Drop", false);

        glowSpiral.color = new Color(1f, 1f, 1f, 0f);
        sRenderer.color = new Color(1f, 1f, 1f, 0f);
        this.gameObject.transform.localPosition = new Vector3(0f, -1.03f, 0f);

        if (glowTweener == null)
        {
            glowTweener = DOTween.Sequence();
            // One full -360 degree turn every 8 seconds at constant speed, repeated without end.
            glowTweener.Insert(0f, glowSpiral.transform.DOLocalRotate(new Vector3(0f, 0f, -360f), 8f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
            glowTweener.SetLoops(-1, LoopType.Restart);
            glowTweener.Pause();
        }
    }

    public void doResurrectionAnimation(System.Action onComplete = null)
    {
        init();
        // The flash image starts fully transparent so the fade at 0.75 s ramps it up from zero.
        Color initColor = flashFilter.color; initColor.a = 0f; flashFilter.color = initColor;
        flashFilter.gameObject.SetActive(true);

        // The current scale is kept so the bestow step can restore it through pushBackEnemies;
        // setting it to 0 stops enemy movement while the sequence runs.
        float currentEnemyTimeScale = StageManager.Instance.enemyTimeScale;
        StageManager.Instance.enemyTimeScale = 0f;

        GameManager gmRef = GameManager.Instance;
        
        seq = DOTween.Sequence();
        seq.Insert(0f, gmRef.gameStageTransform.DOLocalMoveY(-0.9f, 0.75f, false).SetEase(Ease.OutQuart));
        seq.Insert(0.75f, flashFilter.DOFade(1f, 0.05f));
        seq.Insert(1.8f, flashFilter.DOFade(0f, 5.5f));
        seq.InsertCallback(0.968f, () =>
        {
            AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxHeroRevive);
        });
        seq.Insert(1f, sRenderer.DOFade(1f, 0.5f));
        seq.InsertCallback(0.75f, () =>
        {
            glowSpiral.DOFade(1f, 0.1f);
            glowTweener.Play();
        });

        float offsetTime = 0.25f;
        // With offsetTime 0.25 the drop starts at 1.45 s and reaches y -5.03 at 2.7 s, the same
        // moment the bounce, the stage return and the bestow callback begin.
        seq.Insert(1.2f + offsetTime, this.gameObject.transform.DOLocalMoveY(-5.03f, 1.25f, false).SetEase(Ease.InOutSine));
        seq.InsertCallback(1.2f + offsetTime, () =>
        {
            animator.SetBool("Drop", true);
        });

        seq.Insert(2.45f + offsetTime, this.gameObject.transform.DOLocalMoveY(-2f, 0.5f, false).SetEase(Ease.OutExpo));
        // The slow rise to y -1 runs from 3.2 s to 4.65 s.
        seq.Insert(2.95f + offsetTime, this.gameObject.transform.DOLocalMoveY(-1f, 1.45f, false).SetEase(Ease.Linear));

        seq.Insert(2.45f + offsetTime, gmRef.gameStageTransform.DOLocalMoveY(0f, 0.5f, false).SetEase(Ease.OutBack));
        seq.InsertCallback(2.45f + offsetTime, () =>
        {
            animator.SetBool("Bestow", true);
            heartContainer.Play();
            heartStream.Stop(true);
            heartStream.Play(true);
            // The saved scale has to be passed here because enemyTimeScale is still 0;
            // pushBackEnemies restores whatever scale it is given once the enemies are far enough
            // back.
            StageManager.Instance.pushBackEnemies(currentEnemyTimeScale);
        });

        seq.Insert(4.15f + offsetTime, sRenderer.DOFade(0f, 0.5f));
        seq.InsertCallback(4.15f + offsetTime, () =>
        {
            glowSpiral.DOFade(0f, 0.5f);
            glowTweener.Pause();
        });

        // Callers are notified at 4.65s, as the angel and glow finish fading, while the white
        // flash is still fading until 7.3s.
        seq.InsertCallback(4.40f + offsetTime, () =>
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });

        // Runs at the end of the whole timeline, at 7.3 s when the flash fade finishes, so the
        // next revive starts with the flash hidden and both animator flags cleared.
        seq.OnComplete(() => {
            flashFilter.gameObject.SetActive(false);
            animator.SetBool("Bestow", false);
            animator.SetBool("Drop", false);
        });
    }
}
