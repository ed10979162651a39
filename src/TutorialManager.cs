/*
 * Controls the tutorial's shared overlay and wave data from a single scene instance. Step
 * sequences fade a dimmed cut-out mask in, slide it and hide it through one DOTween sequence, and
 * each new mask call cancels the previous one. Tutorial step numbers map to hard-coded wave
 * patterns and element tables that steps pass to StageManager. init must run before endTutorial,
 * which records the finished part, saves player data, restores time scales and destroys the
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using DG.Tweening;

public class TutorialManager : MonoBehaviour
{
  /// <summary>
  /// Assigned in Awake and cleared in OnDestroy, so Instance is null after endTutorial destroys the
  /// object.
  /// </summary>
  private static TutorialManager instance = null;

  public static TutorialManager Instance
  {
    get
    {
      return instance;
    }
  }

  public const float MASK_MAX_ALPHA = 0.42f;

  public TutorialFlow currentTutorialFlow;

  public Image cutOutRect;

  public CanvasGroup cutOutCanvasGroup;

  private GameManager gameManager;

  /// <summary>
  /// Shared by all mask methods. Kill(false) skips completion, so an older sequence's deactivation
  /// callback cannot hide a mask that has just been shown again.
  /// </summary>
  private Sequence maskSeq;

  // Use this for initialization
  private void Awake()
  {
    instance = this;
  }

  private void OnDestroy()
  {
    instance = null;
  }

  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }

  /// <summary>
  /// gameManager is assigned only here, and endTutorial uses it.
  /// </summary>
  public void init(TutorialFlow currentFlow)
  {
    gameManager = GameManager.Instance;

    this.currentTutorialFlow = currentFlow;

    currentTutorialFlow.init();
  }


  public void moveAndResizeMask(Vector2 maskPos, Vector2 maskSize)
  {
    if (maskSeq != null)
    {
      maskSeq.Kill(false);
    }

    // DOTween multiplies this timeScale by the global one, so the inverse below keeps the mask at
    // real speed: a global 0.5 times 2 gives 1.
    maskSeq = DOTween.Sequence();

    // If timeScale = 0, then timeScale of sequence is Infinity.
    maskSeq.timeScale = 1 / DOTween.timeScale;
    maskSeq.Insert(0, cutOutRect.rectTransform.DOSizeDelta(maskSize, 0.35f));
    maskSeq.Insert(0, cutOutRect.rectTransform.DOAnchorPos(maskPos, 0.35f).SetEase(Ease.InOutSine));
  }

  /// <summary>
  /// Snaps the rect into place before fading, so nothing slides. The fade in runs from startDelay
  /// for 0.2 s. With fadeOut, the fade out starts at startDelay + 0.2 + lingerTime: for example,
  /// (1, 0) fades in over 0–0.2 s, fades out over 1.2–1.4 s, then deactivates. With fadeOut false,
  /// lingerTime is unused and the mask stays until hideMask.
  /// </summary>
  public void showMask(float lingerTime, float startDelay, Vector2 maskPos, Vector2 maskSize, bool fadeOut = true)
  {
    if (maskSeq != null)
    {
      maskSeq.Kill(false);
    }

    cutOutRect.rectTransform.sizeDelta = maskSize;
    cutOutRect.rectTransform.anchoredPosition = maskPos;
    cutOutRect.gameObject.SetActive(true);

    maskSeq = DOTween.Sequence();

    // If timeScale = 0, then timeScale of sequence is Infinity.
    maskSeq.timeScale = 1 / DOTween.timeScale;

    float duration = 0.2f;
    float fadeOutTime = duration + lingerTime;

    maskSeq.Insert(startDelay, cutOutCanvasGroup.DOFade(TutorialManager.MASK_MAX_ALPHA, duration));

    if (fadeOut)
    {
      maskSeq.Insert(startDelay + fadeOutTime, cutOutCanvasGroup.DOFade(0, duration));

      maskSeq.OnComplete(() =>
      {
        cutOutRect.gameObject.SetActive(false);
      });
    }
  }


  public void hideMask()
  {
    if (maskSeq != null)
    {
      maskSeq.Kill(false);
    }

    maskSeq = DOTween.Sequence();

    // If timeScale = 0, then timeScale of sequence is Infinity.
    maskSeq.timeScale = 1 / DOTween.timeScale;

    float duration = 0.2f;

    maskSeq.Insert(0, cutOutCanvasGroup.DOFade(0, duration));

    maskSeq.OnComplete(()=> 
    {
      cutOutRect.gameObject.SetActive(false);
    });
  }

  /// <summary>
  /// Marks only the first unfinished part: part one, otherwise part two. If both are done, it just
  /// saves and tears down. Both scales are reset to 1 because steps freeze enemies by setting
  /// enemyTimeScale to 0.
  /// </summary>
  public void endTutorial()
  {
    if (PlayerDataManager.Instance.playerData.isInitialTutorialComplete == false)
    {
      Analytics.CustomEvent("Tutorial Complete", null);

      PlayerDataManager.Instance.playerData.isInitialTutorialComplete = true; 

      // Submit achievement.
      string gpgsAchievementID = "ACHIEVEMENT_ID_PLACEHOLDER";

      Social.ReportProgress(
        gpgsAchievementID, 100.0, (bool isSuccess) => {
          string str = (isSuccess)?("Achievement Success!"):("Achievement Failed.");
          MojoHelper.Log(str);
        }
      );
    }    
    else if (PlayerDataManager.Instance.playerData.isPartTwoTutorialComplete == false)
    {
      Analytics.CustomEvent("Tutorial (Part 2) Complete", null);

      PlayerDataManager.Instance.playerData.isPartTwoTutorialComplete = true;
    }

    PlayerDataManager.Instance.savePlayerData();

    gameObject.SetActive(false);

    DOTween.timeScale = 1f;

    StageManager.Instance.enemyTimeScale = 1f;

    gameManager.isTutorialGame = false;

    Object.Destroy(gameObject);
  }

  /// <summary>
  /// Key 0 is always NULL, and unlisted steps get only that key. A step's row values in
  /// getTutorialWavePattern use only the keys added here; for example, step 4 rows use 1 and 2,
  /// meaning RED and GREEN.
  /// </summary>
  public Dictionary<int, GameElement> getTutorialWavePatternElements(int step)
  {
    Dictionary<int, GameElement> elements = new Dictionary<int, GameElement>();

    elements.Add(0, GameElement.NULL);

    if (step == 1)
    {
      elements.Add(1, GameElement.RED);
    }
    else if (step == 2)
    {
      elements.Add(1, GameElement.BLUE);
    }
    else if (step == 3)
    {
      elements.Add(1, GameElement.GREEN);
    }
    else if (step == 4)
    {
      elements.Add(1, GameElement.RED);
      elements.Add(2, GameElement.GREEN);
    }
    else if (step == 5)
    {
      elements.Add(1, GameElement.BLUE);
      elements.Add(2, GameElement.GREEN);
    }
    else if (step == 7)
    {
      elements.Add(1, GameElement.UNDEF);
    }
    else if (step == 8)
    {
      elements.Add(1, GameElement.UNDEF);
    }
    else if (step == 21)
    {
      elements.Add(1, GameElement.RED);
      elements.Add(2, GameElement.BOMB_BLUE);
    }
    else if (step == 22)
    {
      elements.Add(1, GameElement.WHITE);
    }

    return elements;
  }

  public Pattern getTutorialWavePattern(int step)
  {
    Pattern pattern = new Pattern(999); // Pattern ID doesn't matter here, use 999.
    if (step == 1)
    {
      pattern.addRow(0, 0, 1);
    }
    else if (step == 2)
    {
      pattern.addRow(0, 1, 0);
    }
    else if (step == 3)
    {
      pattern.addRow(0, 1, 0);
    }
    else if (step == 4)
    {
      pattern.addRow(1, 1, 1);
      pattern.addRow(1, 2, 1);
    }
    else if (step == 5)
    {
      pattern.addRow(1, 2, 2);
    }
    else if (step == 7)
    {
      pattern.addRow(1, 0, 0);
    }
    else if (step == 8)
    {
      pattern.addRow(0, 1, 0);
    }
    else if (step == 21)
    {
      pattern.addRow(1, 1, 2);
    }
    else if (step == 22)
    {
      pattern.addRow(0, 1, 0);
    }

    return pattern;
  }
}
