/*
 * Runs the enemy side of a three-lane game: it spawns rows of up to three enemies, moves every
 * queued row toward the player each frame, and resolves the player's hits against the front row.
 * Update alternates between waiting waveEmitRate seconds and a wave mode where onEmit fires every
 * emitRate seconds, feeding the active pattern's next row to pushEnemyRow or rolling to start a
 * new pattern. Rows sit in enemyQueue oldest first. pushBackEnemies drives enemyTimeScale negative
 * to send enemies back up; init sets movement speed and must run before rows spawn.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class StageManager : MonoBehaviour
{
    private static StageManager instance = null;

    /// <summary>
    /// Only index 0 is ever read; init scales its enemy speed by the stage factor.
    /// </summary>
    public readonly StageParams[] stageParams = new StageParams[]{
        new StageParams(3.0f, 0.65f)
    };

    public int stageId { get; private set; }
    /// <summary>
    /// Counts enemies spawned since the last init; it becomes each new enemy's id and name, and its
    /// negative becomes the sort order, so later enemies get lower sort orders than earlier ones.
    /// </summary>
    public int entityUid { get; private set; }
    /// <summary>
    /// Set true while a push-back runs and false again when it finishes.
    /// </summary>
    public bool enemyForwardMovementFreeze { get; set; }
    /// <summary>
    /// Seconds between emits in wave mode, scaled by enemyTimeScale; init overwrites it from
    /// stageParams.
    /// </summary>
    public float emitRate = 0.4f;
    /// <summary>
    /// Compared with currentGeneratedEnemies, which counts rows pushed rather than single enemies,
    /// so a stage allows 50 rows.
    /// </summary>
    private int maxEnemies = 50;
    /// <summary>
    /// Multiplies enemy movement and both emit timers: 1 is normal, 0 freezes, and the negative
    /// values of a push-back move enemies up and run the timers backward.
    /// </summary>
    public float enemyTimeScale = 1.0f;
    public Transform stageParent;
    public Transform[] enemyEmitter;
    /// <summary>
    /// Rows of enemies, oldest first; the front row is the one nearest the player and the only one
    /// popEnemy hits. Created with the first pushed row and emptied, not discarded, by
    /// destroyEnemyQueue.
    /// </summary>
    public LinkedList<List<EnemyEntity>> enemyQueue = null;
    private float emitTimer;
    /// <summary>
    /// Emits in a row that started no pattern; at 5 the next roll is forced to the random
    /// generator.
    /// </summary>
    private int emitCyclesWithoutPattern;
    /// <summary>
    /// Seconds of waiting between waves; init sets it to 1.
    /// </summary>
    public float waveEmitRate;
    private float waveEmitTimer;
    private float enemyMoveSpeed;
    private int currentGeneratedEnemies;
    private Tweener enemyPushBackTweener = null;
    /// <summary>
    /// Limits end-of-screen damage to one hit per crossing; set when that damage is dealt and
    /// cleared only when a push-back finishes.
    /// </summary>
    private bool isHurtPlayerProcessed = false;
    private float originalEnemyTimeScale;
    private float targetWorldY;

    private GameManager gameManager;
    private PlayerDataManager pdm;

    public List<Pattern> patternList;
    private bool isInWaveGenerationMode = false;
    private bool isInPatternWeavingMode = false;
    private Pattern currentChosenPattern;
    private int currentPatternIndex;
    /// <summary>
    /// Maps the ids used in the current pattern's rows to elements, with id 0 meaning an empty
    /// lane.
    /// </summary>
    private Dictionary<int, GameElement> patternElements;
    /// <summary>
    /// Scratch set reused by getRandomRgbElement; only its keys matter.
    /// </summary>
    private Dictionary<GameElement, bool> bombRgbDict;

    /// <summary>
    /// Per-row scratch lists filled by pushEnemyRow: lanes turned into UNDEF or WHITE enemies, and
    /// the indexes of placed bombs.
    /// </summary>
    private List<int> colsWithLaneEnemies = new List<int>();
    private List<int> colsThatTriggerBombs = new List<int>();

    public static StageManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        gameManager = GameManager.Instance;
        pdm = PlayerDataManager.Instance;

        createEnemyWavePatterns();
    }

    /// <summary>
    /// Each addRow gives the pattern ids for lanes 0, 1 and 2 of one emitted row. Id 0 leaves the
    /// lane empty and every other id is bound to an element when the pattern is chosen, so equal
    /// ids in one pattern always share a colour, and a pattern using ids 1 to 3 gets three distinct
    /// colours.
    /// </summary>
    public void createEnemyWavePatterns()
    {
        patternList = new List<Pattern>();
        // mostly reds
        Pattern newPattern1 = new Pattern(0);
        newPattern1.addRow(0, 1, 0);
        newPattern1.addRow(1, 1, 2);
        newPattern1.addRow(3, 1, 1);
        newPattern1.addRow(0, 1, 0);
        patternList.Add(newPattern1);

        // mostly reds
        Pattern newPattern2 = new Pattern(1);
        newPattern2.addRow(0, 3, 0);
        newPattern2.addRow(1, 1, 2);
        newPattern2.addRow(1, 1, 2);
        newPattern2.addRow(3, 1, 1);
        newPattern2.addRow(3, 1, 1);
        newPattern2.addRow(3, 0, 3);
        patternList.Add(newPattern2);

        // mostly reds
        Pattern newPattern3 = new Pattern(2);
        newPattern3.addRow(0, 2, 0);
        newPattern3.addRow(1, 3, 1);
        newPattern3.addRow(0, 2, 0);
        newPattern3.addRow(3, 1, 3);
        newPattern3.addRow(2, 1, 2);
        patternList.Add(newPattern3);

        // all reds
        Pattern newPattern4 = new Pattern(3);
        newPattern4.addRow(0, 2, 1);
        newPattern4.addRow(0, 2, 3);
        newPattern4.addRow(0, 2, 1);
        newPattern4.addRow(1, 0, 2);
        newPattern4.addRow(1, 0, 3);
        newPattern4.addRow(1, 0, 1);

        newPattern4.addRow(2, 0, 3);
        newPattern4.addRow(1, 0, 3);

        newPattern4.addRow(2, 0, 3);
        newPattern4.addRow(1, 2, 3);
        newPattern4.addRow(3, 2, 1);
        patternList.Add(newPattern4);

        // mostly reds
        Pattern newPattern5 = new Pattern(4);
        newPattern5.addRow(0, 1, 0);
        newPattern5.addRow(2, 1, 2);
        newPattern5.addRow(0, 1, 0);
        newPattern5.addRow(3, 0, 2);
        newPattern5.addRow(0, 1, 0);
        newPattern5.addRow(2, 0, 3);
        patternList.Add(newPattern5);

        Pattern newPattern6 = new Pattern(5);
        newPattern6.addRow(0, 1, 3);
        newPattern6.addRow(2, 0, 3);
        newPattern6.addRow(3, 2, 0);
        newPattern6.addRow(3, 0, 1);
        newPattern6.addRow(0, 1, 3);
        newPattern6.addRow(2, 0, 1);
        newPattern6.addRow(2, 1, 0);
        patternList.Add(newPattern6);

        // mostly reds
        Pattern newPattern7 = new Pattern(6);
        newPattern7.addRow(1, 2, 1);
        newPattern7.addRow(1, 3, 1);
        newPattern7.addRow(1, 2, 1);
        newPattern7.addRow(1, 3, 1);
        newPattern7.addRow(1, 2, 1);
        newPattern7.addRow(1, 3, 1);
        newPattern7.addRow(1, 2, 1);
        newPattern7.addRow(1, 3, 1);
        patternList.Add(newPattern7);

        // mostly reds
        Pattern newPattern8 = new Pattern(7);
        newPattern8.addRow(2, 1, 3);
        newPattern8.addRow(1, 2, 1);
        newPattern8.addRow(3, 1, 2);
        newPattern8.addRow(1, 2, 1);
        newPattern8.addRow(2, 1, 3);
        patternList.Add(newPattern8);

        // mostly reds
        Pattern newPattern9 = new Pattern(8);
        newPattern9.addRow(2, 1, 0);
        newPattern9.addRow(2, 3, 0);
        // An all-zero row spawns nothing: pushEnemyRow builds an empty row, which is neither
        // queued nor counted, so the wave just skips one emit.
        newPattern9.addRow(0, 0, 0);
        newPattern9.addRow(0, 2, 3);
        newPattern9.addRow(0, 1, 3);
        patternList.Add(newPattern9);

        Pattern newPattern10 = new Pattern(9);
        newPattern10.addRow(2, 1, 3);
        newPattern10.addRow(2, 2, 3);
        newPattern10.addRow(2, 1, 1);
        newPattern10.addRow(2, 3, 1);
        patternList.Add(newPattern10);

        // mostly reds
        Pattern newPattern11 = new Pattern(10);
        newPattern11.addRow(1, 1, 2);
        newPattern11.addRow(3, 3, 2);
        newPattern11.addRow(3, 1, 1);
        newPattern11.addRow(2, 3, 1);
        newPattern11.addRow(1, 2, 2);
        newPattern11.addRow(3, 2, 2);
        newPattern11.addRow(1, 3, 3);
        newPattern11.addRow(1, 2, 3);
        patternList.Add(newPattern11);

        Pattern newPattern12 = new Pattern(11);
        newPattern12.addRow(1, 2, 3);
        newPattern12.addRow(2, 1, 3);
        newPattern12.addRow(3, 2, 1);
        patternList.Add(newPattern12);
    }

    /// <summary>
    /// Spawning runs only in a non-tutorial game in Playing state, but moveEnemies runs on every
    /// frame of the game scene, so enemies still move during a tutorial.
    /// </summary>
    private void Update()
    {
        if (!MenuStateManager.isMenuScene(MenuScene.GAME)) return;

        if (!gameManager.isTutorialGame && gameManager.gameStats.gameState == GameState.Playing)
        {
            if (isInWaveGenerationMode)
            {
                emitTimer += Time.deltaTime * enemyTimeScale;
                // The timer is reset to 0 rather than reduced, so any time past emitRate in a
                // frame is dropped.
                if (emitTimer >= emitRate)
                {
                    onEmit();
                    emitTimer = 0;
                }
            }
            else
            {
                waveEmitTimer += Time.deltaTime * enemyTimeScale;
                // Once the wait ends, wave mode stays on until onEmit finishes a pattern and turns
                // it off.
                if (waveEmitTimer >= waveEmitRate)
                {
                    isInWaveGenerationMode = true;
                    waveEmitTimer = 0;
                }
            }
        }

        moveEnemies();
    }

    /// <summary>
    /// Resets per-stage state. Without resetStageId the stage number and the wave and pattern mode
    /// flags carry over, which nextStage relies on; with it the game restarts at stage 0 outside
    /// any wave.
    /// </summary>
    public void init(bool resetStageId = false)
    {
        // Stops a running push-back before the queue it checks is destroyed.
        if (enemyPushBackTweener != null)
        {
            enemyPushBackTweener.Kill();
            enemyPushBackTweener = null;
        }

        destroyEnemyQueue();

        entityUid = 0;
        emitTimer = 0;
        if (resetStageId)
        {
            stageId = 0;
            isInWaveGenerationMode = false;
            isInPatternWeavingMode = false;
        }

        var spawnRateParam = 0;
        var MAX_ENEMY_SPEED_M = 1.6f;

        emitRate = stageParams[spawnRateParam].spawnRate;
        // Speed grows 10% per stage from the base and stops at 1.6 times. Example: stageId 3 gives
        // 3 * 1.3 = 3.9, and stageId 6 and above give 3 * 1.6 = 4.8.
        enemyMoveSpeed = stageParams[spawnRateParam].enemySpeed * Mathf.Min(1f + stageId * 0.1f, MAX_ENEMY_SPEED_M);
        waveEmitRate = 1;
        waveEmitTimer = 0;
        enemyTimeScale = 1.0f;
        currentGeneratedEnemies = 0;
        enemyForwardMovementFreeze = false;
        isHurtPlayerProcessed = false;
        GameManager.Instance.setEnemyCounterLabel(0);

        // stageId is zero-based, so stage 0 shows as Stage 1.
        GameManager.Instance.stageLabel.text = "Stage " + (stageId + 1);

    }

    /// <summary>
    /// Moves every queued enemy straight down by speed times frame time times enemyTimeScale; at
    /// speed 3.9, scale 1 and a 0.02 s frame that is 0.078 units. The damage line sits 1.9 units
    /// above the red character, and any enemy at or below it marks the frame for damage.
    /// </summary>
    private void moveEnemies()
    {
        // Enemies hold still while paused or during an animation pause; a null queue means no row
        // has been pushed yet.
        if (enemyQueue == null || gameManager.gameStats.gameState == GameState.AnimationPause || gameManager.gameStats.gameState == GameState.Paused) return;

        float enemyMoveDist = enemyMoveSpeed * Time.deltaTime * enemyTimeScale;
        var enemyMoveVec3Dist = new Vector3(0, -enemyMoveDist, 0);
        targetWorldY = GameManager.Instance.playerObject.characterRed.transform.position.y + 1.9f;

        var reachedEndOfScreen = false;
        foreach (var enemyRow in enemyQueue)
        {
            foreach (var enemyEntity in enemyRow)
            {
                enemyEntity.transform.position += enemyMoveVec3Dist;
                if (!isHurtPlayerProcessed)
                {
                    if (enemyEntity.transform.position.y <= targetWorldY)
                    {
                        reachedEndOfScreen = true;
                    }
                }
            }
        }

        if (reachedEndOfScreen)
        {
            // At most one damagePlayer call per frame, after which isHurtPlayerProcessed blocks
            // further ones until a push-back completes.
            gameManager.playerObject.damagePlayer(false, GameElement.NULL);
            isHurtPlayerProcessed = true;
        }
    }

    /// <summary>
    /// Expects enemyQueue to exist; plays one random victory sound and poses every queued enemy.
    /// </summary>
    public void doEnemyVictoryPose()
    {
        // play victory end sound
        AudioManager.playOneShot(gameManager.audioBank.critterVictoryEnd[UnityEngine.Random.Range(0, gameManager.audioBank.critterVictoryEnd.Length)]);
        foreach (var enemyRow in enemyQueue)
        {
            foreach (var enemyEntity in enemyRow)
            {
                enemyEntity.doVictoryPose();
            }
        }
    }

    /// <summary>
    /// Uses the live scale as the one to restore when the push-back ends.
    /// </summary>
    public void pushBackEnemies()
    {
        pushBackEnemies(enemyTimeScale);
    }

    /// <summary>
    /// Tweens enemyTimeScale from the given scale to -3 over 2 seconds with an OutExpo ease, so
    /// enemies slow, stop and then move back up the screen.
    /// </summary>
    public void pushBackEnemies(float _currentActiveTimeScale)
    {
        enemyForwardMovementFreeze = true;
        originalEnemyTimeScale = _currentActiveTimeScale;

        var newTimeScale = -3f;
        enemyPushBackTweener = DOVirtual.Float(originalEnemyTimeScale, newTimeScale, 2f, value => {
            enemyTimeScale = value;
            // Each tween step ends the tween early once the front row's first enemy reaches y 7.7,
            // or at once when there are no enemies.
            if (enemyQueue != null && enemyQueue.First != null && enemyQueue.First.Value != null && enemyQueue.First.Value.Count > 0) // has enemies
            {
                if (enemyQueue.First.Value[0].transform.position.y >= 7.7f)
                {
                    enemyPushBackTweener.Complete();
                }
            }
            else // no enemies
            {
                enemyPushBackTweener.Complete();
            }
        }).SetEase(Ease.OutExpo).OnComplete(() => {
            // If the front enemy is still below 7.7 when the tween ends, a new push-back starts
            // from the same saved scale, repeating until the line is reached.
            if (enemyQueue != null && enemyQueue.First != null && enemyQueue.First.Value != null && enemyQueue.First.Value.Count > 0) // has enemies
            {
                if (enemyQueue.First.Value[0].transform.position.y < 7.7f)
                {
                    pushBackEnemies(originalEnemyTimeScale);
                    return;
                }
            }

            // Restoring here is what ends the freeze a caller set, since the scale passed in is
            // the one restored.
            enemyTimeScale = originalEnemyTimeScale;
            enemyForwardMovementFreeze = false;
            isHurtPlayerProcessed = false;
        });
    }

    #region game logic

    /// <summary>
    /// Advances stageId, reports an achievement when it reaches 2, 5 or 9 (shown as stages 3, 6 and
    /// 10), and re-inits without resetting the stage, which destroys queued enemies and raises the
    /// speed.
    /// </summary>
    public void nextStage()
    {
        stageId += 1;

        // Achievements
        // 2
        if (stageId == 2)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_1", 100.0, (bool success) =>
            {
                Debug.Log(success ? "Achievement Success!" : "Achievement Failed.");
            });
        }
        // 5
        if (stageId == 5)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_2", 100.0, (bool success) =>
            {
                Debug.Log(success ? "Achievement Success!" : "Achievement Failed.");
            });
        }
        // 9
        if (stageId == 9)
        {
            Social.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER_3", 100.0, (bool success) =>
            {
                Debug.Log(success ? "Achievement Success!" : "Achievement Failed.");
            });
        }

        init();
    }

    public int getMaxEnemies()
    {
        return maxEnemies;
    }

    /// <summary>
    /// Starts weaving the given pattern from its first row on the next emit, with the caller's
    /// id-to-element map taking the place of the current one.
    /// </summary>
    public void setPatternData(Pattern _chosenPattern, Dictionary<int, GameElement> _patternElements)
    {
        currentChosenPattern = _chosenPattern;
        currentPatternIndex = 0;
        isInPatternWeavingMode = true;
        if (patternElements != null)
        {
            patternElements.Clear();
        }
        patternElements = _patternElements;
    }

    /// <summary>
    /// Called on each emit tick in wave mode. While a pattern is active it pushes one row per call;
    /// otherwise it either holds spawning for the part-two tutorial or rolls to start a pattern,
    /// whose first row is then emitted on the next call.
    /// </summary>
    public void onEmit()
    {
        if (isInPatternWeavingMode)
        {
            emitCyclesWithoutPattern = 0;
            // Each id in the row is looked up in patternElements, so an id with no entry throws
            // KeyNotFoundException.
            int[] thisRow = currentChosenPattern.rowList[currentPatternIndex];
            var col1 = GameElement.NULL;
            var col2 = GameElement.NULL;
            var col3 = GameElement.NULL;

            col1 = patternElements[thisRow[0]];
            col2 = patternElements[thisRow[1]];
            col3 = patternElements[thisRow[2]];

            pushEnemyRow(col1, col2, col3);

            currentPatternIndex += 1;
            // After the last row both modes end, so Update goes back to waiting waveEmitRate
            // before the next wave.
            if (currentPatternIndex >= currentChosenPattern.rowList.Count)
            {
                isInPatternWeavingMode = false;
                isInWaveGenerationMode = false;
            }
        }
        else
        {
            // in Tutorial game part two? check the count of red critters
            if (!pdm.playerData.isPartTwoTutorialComplete || pdm.tempIsTutorialGamePartTwoTriggered)
            {
                // have killed X # of enemies
                if (gameManager.gameStats.score >= 120)
                {
                    // Spawning stays held once the score reaches 120 until the queue drains; then,
                    // if no tutorial manager exists, part two of the tutorial starts and the game
                    // switches to tutorial mode, which stops Update's spawning.
                    if (isEnemyQueueEmpty() && TutorialManager.Instance == null)
                    {
                        // Clearing the temp trigger makes the check above depend only on the
                        // saved completion flag from now on.
                        pdm.tempIsTutorialGamePartTwoTriggered = false;
                        gameManager.createTutorialManager("TutorialFlowPartTwo");
                        gameManager.isTutorialGame = true;
                    }
                    // Returning here skips the pattern roll, so no new enemies appear while the
                    // tutorial is pending.
                    return;
                }
            }

            // Range(0, 10) gives 0 to 9: 1, 5 and 9 pick a predefined pattern (30%), 0, 3 and 8
            // build a random one (30%), and the other four values count a miss. After five misses
            // in a row the roll is forced to 0, the generator.
            var chanceSelect = UnityEngine.Random.Range(0, 10);
            if (emitCyclesWithoutPattern >= 5)
            {
                chanceSelect = 0;
            }

            if (chanceSelect == 1 || chanceSelect == 5 || chanceSelect == 9)
            {
                // random pattern selector
                currentChosenPattern = patternList[UnityEngine.Random.Range(0, patternList.Count)];

                currentPatternIndex = 0;
                isInPatternWeavingMode = true;

                determineElementsWithinPatternBlueprint(currentChosenPattern);
            }
            else if (chanceSelect == 0 || chanceSelect == 3 || chanceSelect == 8)
            {
                // random pattern generator
                currentPatternIndex = 0;
                isInPatternWeavingMode = true;

                // Integer Range excludes its upper bound, so tier 0 keeps these defaults: 3 to 10
                // rows and ids 0 to 3. Tier 9 gives 4 to 8 rows and 3 or 4 id values, tiers 2 to 8
                // give 4 to 6 rows and 3 values, and tier 1 gives 2 or 3 rows with ids 0 and 1,
                // one colour plus gaps.
                var randomRows = UnityEngine.Random.Range(3, 11);
                var randomColumns = 4;

                var randomTier = UnityEngine.Random.Range(0, 10);
                if (randomTier == 9) // 1 in 10
                {
                    randomRows = UnityEngine.Random.Range(4, 9);
                    randomColumns = UnityEngine.Random.Range(2, 4) + 1;
                }
                else if (randomTier >= 2 && randomTier <= 8) // 7 in 10
                {
                    randomRows = UnityEngine.Random.Range(4, 7);
                    randomColumns = UnityEngine.Random.Range(2, 3) + 1;
                }
                else if (randomTier == 1) // 1 in 10
                {
                    randomRows = UnityEngine.Random.Range(2, 4);
                    randomColumns = 2;
                }

                // generate pattern
                currentChosenPattern = new Pattern(1000);
                for (int i = 0; i < randomRows; i++)
                {
                    // Each lane draws an id from 0 to randomColumns - 1, so with 3 values a row
                    // such as (2, 0, 1) becomes two colours around an empty middle lane, and (0,
                    // 0, 0) spawns nothing.
                    var col1 = UnityEngine.Random.Range(0, randomColumns);
                    var col2 = UnityEngine.Random.Range(0, randomColumns);
                    var col3 = UnityEngine.Random.Range(0, randomColumns);
                    currentChosenPattern.addRow(col1, col2, col3);
                }

                determineElementsWithinPatternBlueprint(currentChosenPattern);
            }
            else
            {
                // The miss counter resets only when a pattern row is emitted.
                emitCyclesWithoutPattern++;
            }
        }
    }

    /// <summary>
    /// Binds each unique id of the pattern to an element: 0 to NULL, and every other id to a colour
    /// drawn at random from red, green and blue without repeats. For ids 0, 1, 2 and 3 this gives
    /// NULL plus a random order of the three colours. A fourth non-zero id copies the element of a
    /// random id already mapped, which can be id 0's NULL.
    /// </summary>
    private void determineElementsWithinPatternBlueprint(Pattern currPattern)
    {
        var patternIdList = currPattern.getUniqueIdList();
        // The map is reused and cleared, so a dictionary handed in through setPatternData is
        // emptied here.
        if (patternElements != null)
        {
            patternElements.Clear();
        }
        else
        {
            patternElements = new Dictionary<int, GameElement>();
        }

        var rgbList = new List<GameElement>();
        rgbList.Add(GameElement.RED);
        rgbList.Add(GameElement.GREEN);
        rgbList.Add(GameElement.BLUE);
        for (int i = 0; i < patternIdList.Count; i++)
        {
            if (patternIdList[i] == 0)
            {
                if (!patternElements.ContainsKey(patternIdList[i]))
                {
                    patternElements.Add(patternIdList[i], GameElement.NULL);
                }
            }
            else
            {
                if (!patternElements.ContainsKey(patternIdList[i]))
                {
                    if (rgbList.Count <= 0) // fill up with random for now
                    {
                        var prevElementList = new List<int>(patternElements.Keys);
                        var randomComp = patternElements[prevElementList[UnityEngine.Random.Range(0, prevElementList.Count)]];
                        patternElements.Add(patternIdList[i], randomComp);
                    }
                    else
                    {
                        var randComp = UnityEngine.Random.Range(0, rgbList.Count);
                        patternElements.Add(patternIdList[i], rgbList[randComp]);
                        rgbList.RemoveAt(randComp);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys rows from the back, calling destroy on each enemy, and leaves an empty but non-null
    /// queue; a null row is removed without destroying anything.
    /// </summary>
    public void destroyEnemyQueue()
    {
        if (enemyQueue == null) return;
        if (enemyQueue.Count > 0)
        {
            while (enemyQueue.Count > 0)
            {
                if (enemyQueue.Last.Value != null)
                {
                    foreach (var enemyEntity in enemyQueue.Last.Value)
                    {
                        enemyEntity.destroy();
                    }
                    enemyQueue.Last.Value.Clear();
                }
                enemyQueue.RemoveLast();
            }
        }

        enemyQueue.Clear();
    }

    /// <summary>
    /// These getters return null when the queue is missing or too short; this one also returns null
    /// for an empty front row.
    /// </summary>
    public EnemyEntity getFirstEnemyInQueue()
    {
        if (enemyQueue == null) return null;
        if (enemyQueue.Count > 0 && enemyQueue.First.Value.Count > 0)
        {
            return enemyQueue.First.Value[0];
        }
        return null;
    }

    public List<EnemyEntity> getFirstEnemyRowInQueue()
    {
        if (enemyQueue == null) return null;
        if (enemyQueue.Count > 0)
        {
            return enemyQueue.First.Value;
        }
        return null;
    }

    public List<EnemyEntity> getSecondEnemyRowInQueue()
    {
        if (enemyQueue == null) return null;
        if (enemyQueue.Count > 1)
        {
            return enemyQueue.First.Next.Value;
        }
        return null;
    }

    public bool isEnemyQueueEmpty()
    {
        if (enemyQueue == null) return true;
        if (enemyQueue.Count == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    #endregion

    #region pushing enemies

    /// <summary>
    /// Linear scans of the per-row scratch lists, which hold at most three entries.
    /// </summary>
    private bool isColumnOccupiedWithLaneEnemies(int _col)
    {
        for (int i = 0; i < colsWithLaneEnemies.Count; i++)
        {
            if (colsWithLaneEnemies[i] == _col)
            {
                return true;
            }
        }
        return false;
    }

    private bool isColumnLinkedToBombEnemies(int _col)
    {
        for (int i = 0; i < colsThatTriggerBombs.Count; i++)
        {
            if (colsThatTriggerBombs[i] == _col)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// pushes an enemy onto the given lane
    /// </summary>
    /// <param name="elem"></param>
    /// <param name="laneId"></param>
    /// <returns></returns>
    private EnemyEntity pushEnemyOntoLane(GameElement elem, int laneId)
    {
        EnemyEntity _enemyEntity = createEnemyEntityPrefab(entityUid, elem);
        if (_enemyEntity != null)
        {
            _enemyEntity.gameObject.name = "Enemy_" + entityUid;
            _enemyEntity.setSortOrder(-entityUid);

            _enemyEntity.initialFormWhite = false;
            _enemyEntity.laneId = laneId;

            _enemyEntity.transform.position = enemyEmitter[laneId].position;

            entityUid++;
        }
        return _enemyEntity;
    }

    /// <summary>
    /// This method is VERY specific currently. It should only be called to push enemies on a per emit basis
    /// 
    /// Takes in 3 Game Elements and generates a specific pattern. Could also be used to push bombs onto the stream
    /// </summary>
    /// <param name="col1"></param>
    /// <param name="col2"></param>
    /// <param name="col3"></param>
    private void pushEnemyRow(GameElement col1, GameElement col2, GameElement col3)
    {
        // The cap counts rows, so 50 rows end spawning for the stage however many enemies each
        // held.
        if (hasAllEnemiesSpawned())
        {
            MojoHelper.Log(" -> Push Enemy was interrupted. Max enemy threshold has been exceeded.");
            return;
        }

        if (colsWithLaneEnemies == null)
        {
            colsWithLaneEnemies = new List<int>();
        }
        else
        {
            colsWithLaneEnemies.Clear();
        }
        if (colsThatTriggerBombs == null)
        {
            colsThatTriggerBombs = new List<int>();
        }
        else
        {
            colsThatTriggerBombs.Clear();
        }

        // determine bomb emits
        bool wantsBomb = false; // default to false
        // The sameWas flags and colours record this row's earlier lane decisions so later lanes
        // can avoid conflicting ones.
        bool sameWasBomb = false;
        GameElement sameWasBombCol = GameElement.NULL;
        bool sameWasWhiteColor = false;
        GameElement sameWasWhiteColorCol = GameElement.NULL;
        bool sameWasUndefColor = false;
        GameElement sameWasUndefColorCol = GameElement.NULL;

        // Choosing the bomb candidate: a row with two or more empty lanes, three equal colours, or
        // one empty lane and two equal colours gets none. With two equal colours and one odd one
        // the odd colour is chosen, e.g. (RED, RED, BLUE) chooses BLUE; with three different
        // colours, or one empty lane and two different ones, a present colour is chosen at random.
        // sameWasBombCol holds a colour, not a lane.
        if ((col1 == GameElement.NULL && col2 == GameElement.NULL) ||
            (col1 == GameElement.NULL && col3 == GameElement.NULL) ||
            (col2 == GameElement.NULL && col3 == GameElement.NULL))
        {
            wantsBomb = false;
        }
        else if (col1 != GameElement.NULL && col2 != GameElement.NULL && col3 != GameElement.NULL)
        {
            if (col1 == col2 && col3 != col1) // 1 & 2 are the same, 3 is diff
            {
                wantsBomb = true;
                sameWasBombCol = col3;
            }
            else if (col2 == col3 && col1 != col2) // 2 & 3 are the same, 1 is diff
            {
                wantsBomb = true;
                sameWasBombCol = col1;
            }
            else if (col1 == col3 && col2 != col1) // 3 & 1 are the same, 2 is diff
            {
                wantsBomb = true;
                sameWasBombCol = col2;
            }
            else if (col1 != col2 && col2 != col3 && col1 != col3) // all are different
            {
                wantsBomb = true;
                // Random.value below 0.33 chooses lane 3's colour, from 0.33 to below 0.66 lane
                // 2's, and the rest lane 1's.
                float bombSelect = UnityEngine.Random.value;
                if (bombSelect >= 0.66f)
                {
                    sameWasBombCol = col1;
                }
                else if (bombSelect >= 0.33f)
                {
                    sameWasBombCol = col2;
                }
                else
                {
                    sameWasBombCol = col3;
                }
            }
        }
        else if (col1 == GameElement.NULL && col2 != GameElement.NULL && col3 != GameElement.NULL && col2 != col3) // 1 is nu, 2 & 3 are different
        {
            wantsBomb = true;
            sameWasBombCol = UnityEngine.Random.value < 0.5f ? col2 : col3;
        }
        else if (col1 != GameElement.NULL && col2 == GameElement.NULL && col3 != GameElement.NULL && col1 != col3) // 1 & 3 are different, 2 is nu
        {
            wantsBomb = true;
            sameWasBombCol = UnityEngine.Random.value < 0.5f ? col1 : col3;
        }
        else if (col1 != GameElement.NULL && col2 != GameElement.NULL && col3 == GameElement.NULL && col1 != col2) // 3 is nu, 2 & 1 are diff
        {
            wantsBomb = true;
            sameWasBombCol = UnityEngine.Random.value < 0.5f ? col1 : col2;
        }

        var enemyRow = new List<EnemyEntity>();

        // determine color emits
        var percLvl1 = gameManager.isTutorialGame ? 0 : Mathf.Min(0.5f * (stageId + 1f), 3.5f);
        // Thresholds are in percent against a 0 to 100 roll per lane: up to percLvl1 the enemy
        // becomes UNDEF, up to percLvl2 WHITE, up to percLvl3 a bomb if this lane holds the
        // candidate colour. Above score 120 they are 0.5, 5.5 and 10.5 at stageId 0 and reach 3.5,
        // 38.5 and 73.5 from stageId 6; at 120 or below only the UNDEF band exists, and a tutorial
        // game zeroes all three.
        var percLvl2 = 0f;
        var percLvl3 = 0f;
        if (gameManager.playerObject.score > 120)
        {
            percLvl2 = gameManager.isTutorialGame ? 0 : percLvl1 + Mathf.Min(5f * (stageId + 1f), 35);
            percLvl3 = gameManager.isTutorialGame ? 0 : percLvl2 + Mathf.Min(5f * (stageId + 1f), 35);
        }

        // Lanes are handled in order 0, 1, 2, so earlier choices restrict later lanes; a lane
        // turned UNDEF or WHITE cannot also become the bomb, and wantsBomb goes false after a bomb
        // is placed, so a row has at most one bomb.
        if (col1 != GameElement.NULL)
        {
            float colRand1 = UnityEngine.Random.Range(0f, 100f);
            if (colRand1 <= percLvl1 && !isColumnLinkedToBombEnemies(0))
            {
                col1 = GameElement.UNDEF;
                sameWasUndefColor = true;
                // UNDEF and WHITE markers record lane 0 as RED, lane 1 as GREEN and lane 2 as
                // BLUE; the bomb checks of later lanes compare these with the lane's colour.
                sameWasUndefColorCol = GameElement.RED;

                colsWithLaneEnemies.Add(0);
            }
            else if (colRand1 <= percLvl2 && !isColumnLinkedToBombEnemies(0))
            {
                col1 = GameElement.WHITE;
                sameWasWhiteColor = true;
                sameWasWhiteColorCol = GameElement.RED;

                colsWithLaneEnemies.Add(0);
            }
            else
            {
                if (wantsBomb)
                {
                    if (col1 == sameWasBombCol && colRand1 <= percLvl3)
                    {
                        // The lookup turns the colour into index 0, 1 or 2 for red, green or blue
                        // through getColumnIndexFromGameElement rather than using the lane number.
                        if (!isColumnOccupiedWithLaneEnemies(getColumnIndexFromGameElement(col1)))
                        {
                            col1 = getElementBombOpposites(col1);
                            wantsBomb = false;
                            sameWasBomb = true;
                            // col1 already holds the bomb element here, which maps to the same
                            // index as its colour.
                            colsThatTriggerBombs.Add(getColumnIndexFromGameElement(col1));
                        }
                    }
                }
            }

            EnemyEntity e = pushEnemyOntoLane(col1, 0);
            enemyRow.Add(e);
        }

        if (col2 != GameElement.NULL)
        {
            float colRand2 = UnityEngine.Random.Range(0f, 100f);
            // Lanes 1 and 2 skip UNDEF and WHITE when an earlier lane already placed a bomb whose
            // colour is this lane's (green here, blue for lane 2).
            if (colRand2 <= percLvl1 && (!sameWasBomb || sameWasBombCol != GameElement.GREEN) && !isColumnLinkedToBombEnemies(1))
            {
                col2 = GameElement.UNDEF;
                sameWasUndefColor = true;
                sameWasUndefColorCol = GameElement.GREEN;

                colsWithLaneEnemies.Add(1);
            }
            else if (colRand2 <= percLvl2 && (!sameWasBomb || sameWasBombCol != GameElement.GREEN) && !isColumnLinkedToBombEnemies(1))
            {
                col2 = GameElement.WHITE;
                sameWasWhiteColor = true;
                sameWasWhiteColorCol = GameElement.GREEN;

                colsWithLaneEnemies.Add(1);
            }
            else
            {
                if (wantsBomb)
                {
                    if (col2 == sameWasBombCol && colRand2 <= percLvl3)
                    {
                        // No bomb is placed when an earlier lane of this row was marked UNDEF or
                        // WHITE under the same colour as this lane.
                        if (!sameWasWhiteColor || col2 != sameWasWhiteColorCol)
                        {
                            if (!sameWasUndefColor || col2 != sameWasUndefColorCol)
                            {
                                if (!isColumnOccupiedWithLaneEnemies(getColumnIndexFromGameElement(col2)))
                                {
                                    col2 = getElementBombOpposites(col2);
                                    wantsBomb = false;
                                    sameWasBomb = true;
                                    colsThatTriggerBombs.Add(getColumnIndexFromGameElement(col2));
                                }
                            }
                        }
                    }
                }
            }
            EnemyEntity e = pushEnemyOntoLane(col2, 1);
            enemyRow.Add(e);
        }

        if (col3 != GameElement.NULL)
        {
            float colRand3 = UnityEngine.Random.Range(0f, 100f);
            if (colRand3 <= percLvl1 && (!sameWasBomb || sameWasBombCol != GameElement.BLUE) && !isColumnLinkedToBombEnemies(2))
            {
                col3 = GameElement.UNDEF;
                sameWasUndefColor = true;
                sameWasUndefColorCol = GameElement.BLUE;

                colsWithLaneEnemies.Add(2);
            }
            else if (colRand3 <= percLvl2 && (!sameWasBomb || sameWasBombCol != GameElement.BLUE) && !isColumnLinkedToBombEnemies(2))
            {
                col3 = GameElement.WHITE;
                sameWasWhiteColor = true;
                sameWasWhiteColorCol = GameElement.BLUE;

                colsWithLaneEnemies.Add(2);
            }
            else
            {
                if (wantsBomb)
                {
                    if (col3 == sameWasBombCol && colRand3 <= percLvl3)
                    {
                        if (!sameWasWhiteColor || col3 != sameWasWhiteColorCol)
                        {
                            if (!sameWasUndefColor || col3 != sameWasUndefColorCol)
                            {
                                if (!isColumnOccupiedWithLaneEnemies(getColumnIndexFromGameElement(col3)))
                                {
                                    col3 = getElementBombOpposites(col3);
                                    wantsBomb = false;
                                    sameWasBomb = true;
                                    colsThatTriggerBombs.Add(getColumnIndexFromGameElement(col3));
                                }
                            }
                        }
                    }
                }
            }
            EnemyEntity e = pushEnemyOntoLane(col3, 2);
            enemyRow.Add(e);
        }

        // The queue is created with the first row; an empty row is neither queued nor counted
        // toward the cap.
        if (enemyQueue == null)
        {
            enemyQueue = new LinkedList<List<EnemyEntity>>();
        }

        if (enemyRow.Count > 0)
        {
            enemyQueue.AddLast(enemyRow);
            currentGeneratedEnemies++;
        }
    }

    /// <summary>
    /// Kills every enemy of the front row and drops it, returning 1, or -1 if the front row is
    /// null. Needs at least one row, since First is read directly.
    /// </summary>
    public int popEnemyFirstRow()
    {
        List<EnemyEntity> eeList = enemyQueue.First.Value;
        if (eeList == null) return -1;
        for (int i = eeList.Count - 1; i >= 0; i--)
        {
            eeList[i].kill();
        }
        eeList.Clear();
        enemyQueue.RemoveFirst();
        return 1;
    }

    /// <summary>
    /// Resolves a hit of colour elem in lane laneId against the front row only. Returns 1 when the
    /// row ends up empty and is removed, 0 when something was hit but enemies remain, and -1 when
    /// nothing was hit or the front row is null.
    /// </summary>
    public int popEnemy(GameElement elem, int laneId)
    {
        List<EnemyEntity> eeList = enemyQueue.First.Value;
        if (eeList == null) return -1;

        var collidedWithEnemy = false;
        var hasBomb = false;
        var canActivateBomb = true;
        // First pass: hasBomb marks a row with any bomb, and bombs are disarmed when another enemy
        // in the row has a bomb's plain colour; (RED, BOMB_RED, BLUE) is disarmed, (GREEN,
        // BOMB_RED, BLUE) is not.
        for (int i = eeList.Count - 1; i >= 0; i--) // check if bomb is present in row
        {
            if (eeList[i].element == GameElement.BOMB_RED || eeList[i].element == GameElement.BOMB_GREEN || eeList[i].element == GameElement.BOMB_BLUE)
            {
                hasBomb = true;
                var bombOpposite = getElementBombOpposites(eeList[i].element);
                for (int j = eeList.Count - 1; j >= 0; j--)
                {
                    if (j == i) continue;

                    if (eeList[j].element == bombOpposite)
                    {
                        canActivateBomb = false;
                        break;
                    }
                }
            }
        }

        // Walking backward keeps indexes valid while RemoveAt shrinks the list. UNDEF and WHITE
        // react only in the hit lane, while colour matches and bombs react in any lane.
        for (int i = eeList.Count - 1; i >= 0; i--)
        {
            if (eeList[i].element == GameElement.UNDEF && eeList[i].laneId == laneId) // kill any undef
            {
                awardKillComboScore(eeList[i].transform.position);
                eeList[i].kill();
                eeList.RemoveAt(i);
                collidedWithEnemy = true;
            }
            else if (eeList[i].element == GameElement.WHITE && eeList[i].laneId == laneId) // switch form a white to random color
            {
                var worldPos = eeList[i].transform.position;
                var entityId = eeList[i].entityId;

                var preventElementList = new List<GameElement>();
                for (int j = 0; j < eeList.Count; j++)
                {
                    if (eeList[j].element == GameElement.BOMB_RED)
                    {
                        preventElementList.Add(GameElement.RED);
                    }
                    if (eeList[j].element == GameElement.BOMB_GREEN)
                    {
                        preventElementList.Add(GameElement.GREEN);
                    }
                    if (eeList[j].element == GameElement.BOMB_BLUE)
                    {
                        preventElementList.Add(GameElement.BLUE);
                    }
                }

                // The replacement keeps the white enemy's id, position and lane and takes its list
                // slot, so the row keeps its size; its colour avoids every colour that has a bomb
                // in the row.
                var expirerEnemyEntity = createEnemyEntityPrefab(entityId, getRandomRgbElement(false, preventElementList.ToArray()));
                if (expirerEnemyEntity != null)
                {
                    expirerEnemyEntity.gameObject.name = "Enemy_" + entityId;
                    expirerEnemyEntity.initialFormWhite = true;
                    expirerEnemyEntity.transform.position = worldPos;
                    expirerEnemyEntity.setSortOrder(-entityId);
                    expirerEnemyEntity.laneId = laneId;
                }

                // The white enemy is set one sort step above its replacement before it is killed
                // toward the replacement's transform.
                eeList[i].setSortOrder((-entityId) + 1);
                eeList[i].kill(expirerEnemyEntity.transform);
                eeList[i] = expirerEnemyEntity;

                collidedWithEnemy = true;
            }
            else if ((eeList[i].element == GameElement.BOMB_RED && elem == GameElement.RED) ||
                (eeList[i].element == GameElement.BOMB_GREEN && elem == GameElement.GREEN) ||
                (eeList[i].element == GameElement.BOMB_BLUE && elem == GameElement.BLUE)) // kill any bomb like their color
            {
                // A matching armed bomb hurts the player and stays in the row; a disarmed one is
                // ignored, so that hit can count as a miss.
                if (canActivateBomb)
                {
                    gameManager.playerObject.damagePlayer(true, elem);
                    collidedWithEnemy = true;
                }
            }
            else if (eeList[i].element == elem) // kill any like color
            {
                awardKillComboScore(eeList[i].transform.position);
                eeList[i].kill();
                eeList.RemoveAt(i);
                collidedWithEnemy = true;
            }
        }

        // there's only 1 card left in the row and it's a bomb; kill it as well
        if (eeList.Count == 1 && hasBomb)
        {
            // hasBomb describes the row as it was before this hit.
            eeList[0].kill();
            eeList.RemoveAt(0);
            collidedWithEnemy = true;
        }

        if (eeList.Count == 0)
        {
            enemyQueue.RemoveFirst();
            return 1;
        }
        if (collidedWithEnemy)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Score per kill is (stageId + 1) * 5 plus one for every ten combo; stageId 2 with a combo of
    /// 27 gives 15 + 2 = 17.
    /// </summary>
    public void awardKillComboScore(Vector3 floatyTextPos)
    {
        int newScoreAmt = ((stageId + 1) * 5) + Mathf.FloorToInt(gameManager.playerObject.comboCount / 10f);
        if (newScoreAmt <= 0) return;
        awardScore(newScoreAmt, floatyTextPos);
    }

    /// <summary>
    /// Keeps the player's score and gameStats.score equal, which onEmit's tutorial check reads,
    /// then shows a pooled +n text at the given position.
    /// </summary>
    public void awardScore(int scoreAmt, Vector3 floatyTextPos)
    {
        gameManager.playerObject.score += scoreAmt;
        gameManager.playerObject.updateScoreLabel(gameManager.playerObject.score);
        gameManager.gameStats.score = gameManager.playerObject.score;

        // spawn floaty +n text
        FloatyText txt = GamePooler.Instance.spawnFloatyText();
        txt.init("+" + scoreAmt, floatyTextPos);
    }

    public bool hasAllEnemiesSpawned()
    {
        return currentGeneratedEnemies >= getMaxEnemies() ? true : false;
    }

    /// <summary>
    /// Pulls an enemy of the element from the pool and resets its scale and local position before
    /// the caller places it.
    /// </summary>
    private EnemyEntity createEnemyEntityPrefab(int nodeId, GameElement elem)
    {
        EnemyEntity _enemyEntity = GamePooler.Instance.spawnEnemyObject(elem);
        _enemyEntity.gameObject.transform.localScale = Vector3.one;
        _enemyEntity.gameObject.transform.localPosition = Vector3.zero;
        if (_enemyEntity != null)
        {
            _enemyEntity.entityId = nodeId;
        }
        return _enemyEntity;
    }

    #endregion

    #region util methods

    /// <summary>
    /// Returns NaN for a lane index past the last emitter.
    /// </summary>
    public float getLaneWorldPosX(int laneId)
    {
        if (laneId < enemyEmitter.Length)
        {
            return enemyEmitter[laneId].position.x;
        }
        return float.NaN;
    }

    /// <summary>
    /// Uniform pick among red, green and blue.
    /// </summary>
    public GameElement getRandomRgbElement()
    {
        int chanceToSelect = UnityEngine.Random.Range(0, 3);
        switch (chanceToSelect)
        {
            case 0:
                return GameElement.RED;
            case 1:
                return GameElement.GREEN;
            case 2:
                return GameElement.BLUE;
        }
        return GameElement.RED;
    }

    /// <summary>
    /// Picks uniformly among the colours not excluded by walking the remaining set to a random
    /// position, and returns the bomb form when isBombType is set. With RED excluded the pick is
    /// green or blue; with all three excluded the loop finds nothing and RED, or BOMB_RED, is
    /// returned.
    /// </summary>
    public GameElement getRandomRgbElement(bool isBombType, params GameElement[] exclusionList)
    {
        if (bombRgbDict == null)
        {
            bombRgbDict = new Dictionary<GameElement, bool>();
        }
        else
        {
            bombRgbDict.Clear();
        }

        bombRgbDict.Add(GameElement.RED, true);
        bombRgbDict.Add(GameElement.GREEN, true);
        bombRgbDict.Add(GameElement.BLUE, true);

        for (int i = 0; i < exclusionList.Length; i++)
        {
            if (bombRgbDict.ContainsKey(exclusionList[i]))
            {
                bombRgbDict.Remove(exclusionList[i]);
            }
        }

        int randCnt = UnityEngine.Random.Range(0, bombRgbDict.Count);
        GameElement computedElem = GameElement.RED;
        int iteration = 0;
        foreach (KeyValuePair<GameElement, bool> entry in bombRgbDict)
        {
            if (iteration == randCnt) // if target value found, break out of the loop
            {
                computedElem = entry.Key;
                break;
            }
            iteration++;
        }

        if (isBombType)
        {
            switch (computedElem)
            {
                case GameElement.RED:
                    return GameElement.BOMB_RED;
                case GameElement.GREEN:
                    return GameElement.BOMB_GREEN;
                case GameElement.BLUE:
                    return GameElement.BOMB_BLUE;
            }
            return GameElement.BOMB_RED; // default
        }
        else
        {
            return computedElem;
        }
    }

    /// <summary>
    /// Swaps a colour with its bomb form in either direction; any other element gives NULL.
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
        }
        return GameElement.NULL;
    }

    /// <summary>
    /// Red gives 0, green 1 and blue 2, each bomb sharing its colour's index; any other element
    /// gives -1.
    /// </summary>
    private int getColumnIndexFromGameElement(GameElement _element)
    {
        switch (_element)
        {
            case GameElement.RED:
            case GameElement.BOMB_RED:
                return 0;
            case GameElement.GREEN:
            case GameElement.BOMB_GREEN:
                return 1;
            case GameElement.BLUE:
            case GameElement.BOMB_BLUE:
                return 2;
        }
        return -1;
    }
    #endregion
}
