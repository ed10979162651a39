/*
 * Simulates the enemy-row generator for a test run and reports how often special rows come up.
 * Start builds the fixed pattern list, calls onEmit a set number of times, then logs the conflict,
 * bomb-and-lane and special rows and writes them to a text file and a CSV under the project's
 * debuglogs folder. When no pattern is active, onEmit chooses a fixed or randomly generated
 * pattern and maps its ids to colours. While a pattern is active, it turns the next row of ids
 * into three elements and passes them to pushEnemyRow. pushEnemyRow chooses at most one bomb
 * candidate, rolls each column for a chestling, white or bomb replacement using odds scaled by
 * stageId, and records the outcome in the shared dictionaries and CSV lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageManager_Test : MonoBehaviour
{
    /// <summary>
    /// Scales the chestling, white and bomb odds in pushEnemyRow; each step raises them until both
    /// caps are reached at stageId 6.
    /// </summary>
    public int stageId;
    public readonly StageParams[] stageParams =
    {
        new StageParams(spd: 3f, rate: 0.65f)
    };

    // Control
    private int maxEnemies = 50;
    public int entityUid { get; private set; }
    public bool enemyForwardMovementFreeze { get; set; }

    // Ratio Calculation
    private List<int> colsWithLaneEnemies = new List<int>();
    /// <summary>
    /// Colour column of the bomb placed in the row being built (0 red, 1 green, 2 blue), while the
    /// list above holds row positions 0..2 that got a chestling or white enemy; pushEnemyRow clears
    /// both before rolling any column.
    /// </summary>
    private List<int> colsThatTriggerBombs = new List<int>();
    /// <summary>
    /// Number of onEmit calls made in Start; a row is pushed only on calls that find a pattern
    /// active, so the test yields fewer rows than this whenever calls are spent choosing or idling.
    /// </summary>
    public int generateRows = 10;
    /// <summary>
    /// One line per pushed row: row counter, requested elements, resulting elements and the
    /// decision tags, written out by writeToFileAsCSV at the end of Start.
    /// </summary>
    private List<string> outputCsv = new List<string>();
    /// <summary>
    /// Keyed by row counter; holds rows with two or more chestling, white or bomb entries, plus
    /// every row that mixes a bomb with a lane enemy.
    /// </summary>
    public Dictionary<int, string> specialRow = new Dictionary<int, string>();
    /// <summary>
    /// Rows holding both a bomb and a chestling or white enemy, keyed by row counter.
    /// </summary>
    public Dictionary<int, string> bombAndLaneSpecialRow = new Dictionary<int, string>();
    /// <summary>
    /// Those bomb-and-lane rows where a lane enemy sits in the position that matches the bomb's
    /// colour column.
    /// </summary>
    public Dictionary<int, string> conflictRow = new Dictionary<int, string>();
    public LinkedList<List<EnemyEntity>> enemyQueue;
    /// <summary>
    /// Counts consecutive onEmit calls that neither wove nor chose a pattern; at 5 the next call is
    /// forced to generate one.
    /// </summary>
    private int emitCyclesWithoutPattern = 0;

    // Emission
    private float waveEmitTimer;
    private float enemyMoveSpeed;
    private int currentGeneratedEnemies;
    private bool isHurtPlayerProcessed = false;
    private float originalEnemyTimeScale;

    // Managers
    private GameManager gameManager;
    private PlayerDataManager pdm;
    /// <summary>
    /// Filled by createEnemyWavePatterns; the fixed-pattern branch of onEmit draws from it
    /// uniformly.
    /// </summary>
    public List<Pattern> patternList;

    // Wave Generation
    private bool isInWaveGenerationMode = false;
    private bool isInPatternWeavingMode = false;
    /// <summary>
    /// Pattern being woven and the index of its next row; both are reset whenever a new pattern is
    /// chosen.
    /// </summary>
    private Pattern currentChosenPattern;
    private int currentPatternIndex;
    /// <summary>
    /// Maps each id of the active pattern to the element it stands for; id 0 becomes NULL, an empty
    /// column.
    /// </summary>
    private Dictionary<int, GameElement> patternElements;

    // Test
    private int tempPushCounter = 0;
    private int tempRowCounter = 0;
    /// <summary>
    /// Reused buffer for the exclusion overload of getRandomRgbElement, refilled on every call.
    /// </summary>
    private Dictionary<GameElement, bool> bombRgbDict;

    // Level Information
    private float targetWorldY;

    /// <summary>
    /// The debuglogs folder must already exist under Application.dataPath, since File.CreateText
    /// creates no directories; both output files are overwritten on every run.
    /// </summary>
    private void Start() {
        gameManager = GameManager.Instance;
        pdm = PlayerDataManager.Instance;

        // Must run before the emit loop, which picks from patternList.
        createEnemyWavePatterns();

        outputCsv = new List<string>();
        tempPushCounter = 0;
        tempRowCounter = 0;

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        string s = string.Empty;

        s = $"<b><color=#ffffff>=============Row Generation Test Started=============</color></b>";
        Debug.Log(s);
        sb.AppendLine(s);
        
        // Each call either chooses a pattern, idles, or pushes one row of the active pattern.
        for (int i = 0; i < generateRows; i++) {
            onEmit();
        }

        // Dictionary entries are formatted as "row: elements", one per line.
        string specS = string.Empty;
        foreach(KeyValuePair<int, string> pair in specialRow) {
            specS += $"{pair.Key}: {pair.Value}\n";
        }
        
        string bombSpecS = string.Empty;
        foreach(KeyValuePair<int, string> pair in bombAndLaneSpecialRow) {
            bombSpecS += $"{pair.Key}: {pair.Value}\n";
        }

        string confS = string.Empty;
        foreach(KeyValuePair<int, string> pair in conflictRow) {
            confS += $"{pair.Key}: {pair.Value}\n";
        }

        s = $"<b><color=#ff5a00>Conflicted Rows:</color></b>\n{confS}";
        Debug.Log(s);
        sb.AppendLine(s);
        s = $"<b><color=#24ff00>Bomb & Lane Special Rows:</color></b>\n{bombSpecS}";
        Debug.Log(s);
        sb.AppendLine(s);
        s = $"<b><color=#ffde00>All Special Rows:</color></b>\n{specS}";
        Debug.Log(s);
        sb.AppendLine(s);
        s = $"<b><color=#ffffff>=============Row Generation Test Ended=============</color></b>";
        Debug.Log(s);
        sb.AppendLine(s);

        // The summary text goes to its own file, separate from the per-row CSV written next.
        System.IO.StreamWriter writer = System.IO.File.CreateText(Application.dataPath + "/debuglogs/stagemanager_results.txt");
        writer.WriteLine(sb);
        writer.Close();
        writeToFileAsCSV(outputCsv);
    }

    /// <summary>
    /// Each row is three ids, left to right; 0 is an empty column, and ids 1..3 get a colour per
    /// use from determineElementsWithinPatternBlueprint, so one id keeps its colour for the whole
    /// pattern, e.g. diamond's row (1, 3, 1) puts one colour on both outer columns and another in
    /// the middle.
    /// </summary>
    public void createEnemyWavePatterns() {
        patternList = new List<Pattern>();
        
        Pattern base_ = new Pattern(0);
        base_.addRow(0, 1, 0);
        base_.addRow(1, 1, 2);
        base_.addRow(3, 1, 1);
        base_.addRow(0, 1, 0);
        patternList.Add(base_);

        Pattern basic_diagonal = new Pattern(1);
        basic_diagonal.addRow(0, 3, 0);
        basic_diagonal.addRow(1, 1, 2);
        basic_diagonal.addRow(1, 1, 2);
        basic_diagonal.addRow(3, 1, 1);
        basic_diagonal.addRow(3, 1, 1);
        basic_diagonal.addRow(3, 0, 3);
        patternList.Add(basic_diagonal);

        Pattern diamond = new Pattern(2);
        diamond.addRow(0, 2, 0);
        diamond.addRow(1, 3, 1);
        diamond.addRow(0, 2, 0);
        diamond.addRow(3, 1, 3);
        diamond.addRow(2, 1, 2);
        patternList.Add(diamond);

        Pattern J = new Pattern(3);
        J.addRow(0, 2, 1);
        J.addRow(0, 2, 3);
        J.addRow(0, 2, 1);
        J.addRow(1, 0, 2);
        J.addRow(1, 0, 3);
        J.addRow(1, 0, 1);
        J.addRow(2, 0, 3);
        J.addRow(1, 0, 3);
        J.addRow(2, 0, 3);
        J.addRow(1, 2, 3);
        J.addRow(3, 2, 1);
        patternList.Add(J);

        Pattern miniSquares = new Pattern(4);
        miniSquares.addRow(0, 1, 0);
        miniSquares.addRow(2, 1, 2);
        miniSquares.addRow(0, 1, 0);
        miniSquares.addRow(3, 0, 2);
        miniSquares.addRow(0, 1, 0);
        miniSquares.addRow(2, 0, 3);
        patternList.Add(miniSquares);

        Pattern S = new Pattern(5);
        S.addRow(0, 1, 3);
        S.addRow(2, 0, 3);
        S.addRow(3, 2, 0);
        S.addRow(3, 0, 1);
        S.addRow(0, 1, 3);
        S.addRow(2, 0, 1);
        S.addRow(2, 1, 0);
        patternList.Add(S);

        Pattern J_pair = new Pattern(6);
        J_pair.addRow(1, 2, 1);
        J_pair.addRow(1, 3, 1);
        J_pair.addRow(1, 2, 1);
        J_pair.addRow(1, 3, 1);
        J_pair.addRow(1, 2, 1);
        J_pair.addRow(1, 3, 1);
        J_pair.addRow(1, 2, 1);
        J_pair.addRow(1, 3, 1);
        patternList.Add(J_pair);

        Pattern worm = new Pattern(7);
        worm.addRow(2, 1, 3);
        worm.addRow(1, 2, 1);
        worm.addRow(3, 1, 2);
        worm.addRow(1, 2, 1);
        worm.addRow(2, 1, 3);
        patternList.Add(worm);

        Pattern bigL = new Pattern(8);
        bigL.addRow(2, 1, 0);
        bigL.addRow(2, 3, 0);
        bigL.addRow(0, 0, 0);
        bigL.addRow(0, 2, 3);
        bigL.addRow(0, 1, 3);
        patternList.Add(bigL);

        Pattern bigH = new Pattern(9);
        bigH.addRow(2, 1, 3);
        bigH.addRow(2, 2, 3);
        bigH.addRow(2, 1, 1);
        bigH.addRow(2, 3, 1);
        patternList.Add(bigH);

        Pattern weird = new Pattern(10);
        weird.addRow(1, 1, 2);
        weird.addRow(3, 3, 2);
        weird.addRow(3, 1, 1);
        weird.addRow(2, 3, 1);
        weird.addRow(1, 2, 2);
        weird.addRow(3, 2, 2);
        weird.addRow(1, 3, 3);
        weird.addRow(1, 2, 3);
        patternList.Add(weird);

        Pattern three = new Pattern(11);
        three.addRow(1, 2, 3);
        three.addRow(2, 1, 3);
        three.addRow(3, 2, 1);
        patternList.Add(three);
    }

    void Update()
    {
    }

    public int getMaxEnemies() {
        return maxEnemies;
    }

    /// <summary>
    /// Lets a caller supply a pattern and its id-to-element map directly; weaving starts at row 0
    /// on the next onEmit. The map must hold every id the pattern uses, or the lookups in onEmit
    /// throw KeyNotFoundException.
    /// </summary>
    public void setPatternData(Pattern _chosenPattern, Dictionary<int, GameElement> _patternElements) {
        currentChosenPattern = _chosenPattern;
        currentPatternIndex = 0;
        isInPatternWeavingMode = true;
        patternElements?.Clear();
        patternElements = _patternElements;
    }

    public void onEmit() {
        if (isInPatternWeavingMode) {
            emitCyclesWithoutPattern = 0;
            // Looking ids up in patternElements makes a repeated id give the same element in every
            // row of the pattern.
            int[] currentRow = currentChosenPattern.rowList[currentPatternIndex];
            GameElement col1Element = GameElement.NULL;
            GameElement col2Element = GameElement.NULL;
            GameElement col3Element = GameElement.NULL;

            col1Element = patternElements[currentRow[0]];
            col2Element = patternElements[currentRow[1]];
            col3Element = patternElements[currentRow[2]];

            pushEnemyRow(col1Element, col2Element, col3Element);

            // Once the last row is pushed, weaving stops, so the next call goes back to choosing,
            // and that call pushes no row.
            currentPatternIndex++;
            if (currentPatternIndex >= currentChosenPattern.rowList.Count) {
                isInPatternWeavingMode = false;
                isInWaveGenerationMode = false;
            }
        } else {
            // Integer Random.Range excludes the upper bound, so chance is 0..9: 1, 5 and 9 (30%)
            // pick a fixed pattern, 0, 3 and 8 (30%) generate one, and the other four values idle.
            var chance = Random.Range(0, 10);
            // After five idle calls chance is forced to 0, which takes the generated-pattern
            // branch.
            if (emitCyclesWithoutPattern >= 5) {
                chance = 0;
            }

            if (chance == 1 || chance == 5 || chance == 9) {
                currentChosenPattern = patternList[Random.Range(0, patternList.Count)];
                currentPatternIndex = 0;
                isInPatternWeavingMode = true;
                determineElementsWithinPatternBlueprint(currentChosenPattern);
            }
            else if (chance == 0 || chance == 3 || chance == 8) {
                // Defaults are 3..10 layers over ids 0..3. Only tier 0 keeps them.
                var layerCount = Random.Range(3, 11);
                var idCount = 4;
                // Tier 9 (10%) gives 4..8 rows over ids 0..2 or 0..3; tiers 2..8 (70%) give 4..6
                // rows over ids 0..2, since Random.Range(2, 3) is always 2; tier 1 gives 2..3 rows
                // over ids 0..1, so only empty columns and a single colour.
                var tier = Random.Range(0, 10);
                if (tier == 9) {
                    layerCount = Random.Range(4, 9);
                    idCount = Random.Range(2, 4) + 1;
                }
                else if (tier >= 2 && tier <= 8) {
                    layerCount = Random.Range(4, 7);
                    idCount = Random.Range(2, 3) + 1;
                }
                else if (tier == 1) {
                    layerCount = Random.Range(2, 4);
                    idCount = 2;
                }

                currentPatternIndex = 0;
                isInPatternWeavingMode = true;
                currentChosenPattern = new Pattern(1000);
                for (int i = 0; i < layerCount; i++) {
                    // Each column's id is drawn on its own, so a row can come out all empty or all
                    // one colour.
                    currentChosenPattern.addRow(Random.Range(0, idCount), Random.Range(0, idCount), Random.Range(0, idCount));
                }
                determineElementsWithinPatternBlueprint(currentChosenPattern);
            }
            else {
                emitCyclesWithoutPattern++;
            }
        }
    }

    /// <summary>
    /// Id 0 always maps to NULL; other ids draw RED, GREEN and BLUE without replacement, so up to
    /// three non-zero ids get distinct colours. Once the three are used up, a further id copies the
    /// element of a random id already mapped, which may be NULL if id 0 was mapped first.
    /// </summary>
    private void determineElementsWithinPatternBlueprint(Pattern currPattern) {
        List<int> uniqueIdentifiers = currPattern.getUniqueIdList();
        // Clears the previous pattern's mapping so its ids don't carry over; the ContainsKey
        // checks below skip ids that repeat in the list.
        patternElements?.Clear();
        if (patternElements == null) {
            patternElements = new Dictionary<int, GameElement>();
        }

        List<GameElement> tempElementDrawer = new List<GameElement>() {
            GameElement.RED,
            GameElement.GREEN,
            GameElement.BLUE,
        };

        for (int i = 0; i < uniqueIdentifiers.Count; i++) {
            if (uniqueIdentifiers[i] == 0) {
                if (!patternElements.ContainsKey(uniqueIdentifiers[i])) {
                    patternElements.Add(uniqueIdentifiers[i], GameElement.NULL);
                }
            } else {
                if (!patternElements.ContainsKey(uniqueIdentifiers[i])) {
                    if (tempElementDrawer.Count <= 0) {
                        var keys = new List<int>(patternElements.Keys);
                        var randElem = patternElements[keys[Random.Range(0, keys.Count)]];
                        patternElements.Add(uniqueIdentifiers[i], randElem);
                    } else {
                        int r_tempElementDrawer = Random.Range(0, tempElementDrawer.Count);
                        patternElements.Add(uniqueIdentifiers[i], tempElementDrawer[r_tempElementDrawer]);
                        tempElementDrawer.RemoveAt(r_tempElementDrawer); // Remove after adding for uniqueness from this pool
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear scan; the list holds at most three positions per row.
    /// </summary>
    private bool isColumnOccupiedWithLaneEnemies(int _col) {
        for (var i = 0; i < colsWithLaneEnemies.Count; i++) {
            if (colsWithLaneEnemies[i] == _col) return true;
        }
        return false;
    }

    private bool isColumnLinkedToBombEnemies(int _col) {
        for (var i = 0; i < colsThatTriggerBombs.Count; i++) {
            if (colsThatTriggerBombs[i] == _col) return true;
        }
        return false;
    }

    /// <summary>
    /// Each list entry becomes one line; File.CreateText replaces any earlier file.
    /// </summary>
    private void writeToFileAsCSV(List<string> _list) {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (var i = 0; i < _list.Count; i++) {
            sb.AppendLine(_list[i]);
        }
        System.IO.StreamWriter writer = System.IO.File.CreateText(Application.dataPath + "/debuglogs/stagemanager_test.csv");
        writer.WriteLine(sb);
        writer.Close();
    }

    /// <summary>
    /// Turns one requested row into its final elements. First it picks a bomb candidate from the
    /// colour pattern. Then it rolls each column in order against cumulative odds for chestling,
    /// white and bomb, with each column's choices limited by what earlier columns received. Last it
    /// classifies the row into the shared dictionaries. The result is appended to outputCsv, and
    /// both row counters advance.
    /// </summary>
    private void pushEnemyRow(GameElement col1, GameElement col2, GameElement col3) {
        var statementString = string.Empty;
        var attemptedPushString = "(" + col1.ToString() + " | " + col2.ToString() + " | " + col3.ToString()  + ")";
        
        // Both lists describe only the current row, so they are reset before any column is rolled.
        colsWithLaneEnemies.Clear();
        colsThatTriggerBombs.Clear();
        
        var cond2 = false;
        var didBomb = false;
        var foundBomb = GameElement.NULL;

        var whiteFound = false;
        var whiteCol = GameElement.NULL;

        var chestlingFound = false;
        var chestlingCol = GameElement.NULL;

        // Two or more empty columns leave no bomb candidate.
        if ((col1 == GameElement.NULL && col2 == GameElement.NULL) 
        || (col1 == GameElement.NULL && col3 == GameElement.NULL)
        || (col2 == GameElement.NULL && col3 == GameElement.NULL)) {
            cond2 = false;
            statementString += "(C1)| ";
        }
        else if (col1 != GameElement.NULL && col2 != GameElement.NULL && col3 != GameElement.NULL) {
            // With three filled columns the odd colour out is the candidate, e.g. (RED, RED, BLUE)
            // picks BLUE; if all three match, none of these branches fires and no bomb is
            // possible.
            if ((col1 == col2) && (col3 != col1)) {
                cond2 = true;
                foundBomb = col3;
                statementString += $"(C2.a.{foundBomb.ToString()})| ";
            }
            else if ((col2 == col3) && (col1 != col2)) {
                cond2 = true;
                foundBomb = col1;
                statementString += $"(C2.b.{foundBomb.ToString()})| ";
            }
            else if ((col1 == col3) && (col2 != col1)) {
                cond2 = true;
                foundBomb = col2;
                statementString += $"(C2.c.{foundBomb.ToString()})| ";
            }
            else if ((col1 != col2) && (col2 != col3) && (col1 != col3)) {
                //random bomb
                cond2 = true;
                // Random.value of 0.66 or more picks col1, 0.33 up to 0.66 picks col2, and below
                // 0.33 picks col3.
                var bombCheck = Random.value;
                if (bombCheck >= 0.66f) {
                    foundBomb = col1;
                }
                else if (bombCheck >= 0.33f) {
                    foundBomb = col2;
                }
                else {
                    foundBomb = col3;
                }
                statementString += $"(C2.d.{foundBomb.ToString()})| ";
            }
        }
        else if (col1 == GameElement.NULL 
        && col2 != GameElement.NULL && col3 != GameElement.NULL
        && col2 != col3) {
            //random bomb
            cond2 = true;
            // One empty column and two different colours: either filled column is the candidate at
            // even odds; two matching colours leave no candidate.
            foundBomb = (Random.value < 0.5f) ? col2 : col3;
            statementString += $"(C3.a.{foundBomb.ToString()})| ";
        }
        else if (col1 != GameElement.NULL && col2 == GameElement.NULL
        && col3 != GameElement.NULL && col1 != col3) {
            //random bomb
            cond2 = true;
            foundBomb = (Random.value < 0.5f) ? col1 : col3;
            statementString += $"(C3.b.{foundBomb.ToString()})| ";
        }
        else if (col1 != GameElement.NULL && col2 != GameElement.NULL
        && col3 == GameElement.NULL && col1 != col2) {
            //random bomb
            cond2 = true;
            foundBomb = (Random.value < 0.5f) ? col1 : col2;
            statementString += $"(C3.c.{foundBomb.ToString()})| ";
        }

        List<GameElement> pushed = new List<GameElement>();
        // The odds are cumulative thresholds on a 0..100 roll. At stageId 0 they are 0.5, 5.5 and
        // 10.5: a roll up to 0.5 gives a chestling, up to 5.5 a white, and a candidate column
        // turns into a bomb only for a roll in (5.5, 10.5], about 5%. Both terms cap at stageId 6,
        // giving 3.5, 38.5 and 73.5.
        var chestlingChance = Mathf.Min(0.5f * (stageId + 1f), 3.5f);
        var whiteChance = 0f;
        var bombChance = 0f;
        whiteChance = chestlingChance + Mathf.Min(5f * (stageId + 1f), 35f);
        bombChance = whiteChance + Mathf.Min(5f * (stageId + 1f), 35f);

        if (col1 != GameElement.NULL) {
            // The first column is rolled before any bomb exists; a bomb needs the roll to miss
            // both lane thresholds.
            var randomToken1 = Random.Range(0f, 100f);
            if (randomToken1 <= chestlingChance && !isColumnLinkedToBombEnemies(0)) {
                // UNDEF marks a chestling; chestlingCol records the position's colour (RED for the
                // first column) so later bomb checks can compare against it.
                col1 = GameElement.UNDEF;
                chestlingFound = true;
                chestlingCol = GameElement.RED;
                statementString += $"(C4.a.Chestling.{chestlingCol.ToString()})| ";
                colsWithLaneEnemies.Add(0);
            }
            else if (randomToken1 <= whiteChance && !isColumnLinkedToBombEnemies(0)) {
                col1 = GameElement.WHITE;
                whiteFound = true;
                whiteCol = GameElement.RED;
                statementString += $"(C4.b.White.{whiteCol.ToString()})| ";
                colsWithLaneEnemies.Add(0);
            }
            else if (cond2 && col1 == foundBomb && randomToken1 <= bombChance) {
                // The lane check uses the column tied to the bomb's colour, not the position being
                // rolled.
                if (!isColumnOccupiedWithLaneEnemies(getColumnIndexFromGameElement(col1))) {
                    col1 = getElementBombOpposites(col1);
                    // Clearing cond2 allows only one bomb per row.
                    cond2 = false;
                    didBomb = true;
                    statementString += $"(C4.c.Bomb.{col1.ToString()})| ";
                    colsThatTriggerBombs.Add(getColumnIndexFromGameElement(col1));
                }
            }
        }
        pushed.Add(col1);
        
        if (col2 != GameElement.NULL) {
            var randomToken2 = Random.Range(0f, 100f);
            if (randomToken2 <= chestlingChance) {
                // The middle position gets no lane enemy if a GREEN bomb was already placed, since
                // that bomb belongs to column 1; when this guard fails, the column keeps its
                // colour and does not fall through to the white or bomb rolls.
                if (!didBomb || foundBomb != GameElement.GREEN) {
                    if (!isColumnLinkedToBombEnemies(1)) {
                        col2 = GameElement.UNDEF;
                        chestlingFound = true;
                        chestlingCol = GameElement.GREEN;
                        statementString += $"(C5.a.Chestling.{chestlingCol.ToString()})| ";
                        colsWithLaneEnemies.Add(1);
                    }
                }
            }
            else if (randomToken2 <= whiteChance) {
                if (!didBomb || foundBomb != GameElement.GREEN) {
                    if (!isColumnLinkedToBombEnemies(1)) {
                        col2 = GameElement.WHITE;
                        whiteFound = true;
                        whiteCol = GameElement.GREEN;
                        statementString += $"(C5.b.White.{whiteCol.ToString()})| ";
                        colsWithLaneEnemies.Add(1);
                    }
                }
            }
            else if (cond2 && col2 == foundBomb && randomToken2 <= bombChance) {
                // A bomb is refused when a lane enemy already sits in the position tied to its
                // colour, e.g. a RED col2 after the first position turned WHITE.
                if ((!whiteFound || col2 != whiteCol)
                && (!chestlingFound || col2 != chestlingCol)) {
                    if (!isColumnOccupiedWithLaneEnemies(getColumnIndexFromGameElement(col2))) {
                        col2 = getElementBombOpposites(col2);
                        cond2 = false;
                        didBomb = true;
                        statementString += $"(C5.c.Bomb.{col2.ToString()})| ";
                        colsThatTriggerBombs.Add(getColumnIndexFromGameElement(col2));
                    }
                }
            }
        }
        pushed.Add(col2);

        if (col3 != GameElement.NULL) {
            var randomToken3 = Random.Range(0f, 100f);
            if (randomToken3 <= chestlingChance) {
                // Same as the middle column, but a BLUE bomb blocks lane enemies in the last
                // position, column 2.
                if (!didBomb || foundBomb != GameElement.BLUE) {
                    if (!isColumnLinkedToBombEnemies(2)) {
                        col3 = GameElement.UNDEF;
                        chestlingFound = true;
                        chestlingCol = GameElement.BLUE;
                        statementString += $"(C6.a.Chestling.{chestlingCol.ToString()})| ";
                        colsWithLaneEnemies.Add(2);
                    }
                }
            }
            else if (randomToken3 <= whiteChance) {
                if (!didBomb || foundBomb != GameElement.BLUE) {
                    if (!isColumnLinkedToBombEnemies(2)) {
                        col3 = GameElement.WHITE;
                        whiteFound = true;
                        whiteCol = GameElement.BLUE;
                        statementString += $"(C6.b.White.{whiteCol.ToString()})| ";
                        colsWithLaneEnemies.Add(2);
                    }
                }
            }
            else if (cond2 && col3 == foundBomb && randomToken3 <= bombChance) {
                // Same refusal as in the middle column, now checked against lanes set by either
                // earlier position.
                if ((!whiteFound || col3 != whiteCol)
                && (!chestlingFound || col3 != chestlingCol)) {
                    if (!isColumnOccupiedWithLaneEnemies(getColumnIndexFromGameElement(col3))) {
                        col3 = getElementBombOpposites(col3);
                        cond2 = false;
                        didBomb = true;
                        statementString += $"(C6.c.Bomb.{col3.ToString()})| ";
                        colsThatTriggerBombs.Add(getColumnIndexFromGameElement(col3));
                    }
                }
            }
        }
        pushed.Add(col3);

        string statement = string.Empty;
        int numberOfBombs = 0;
        bool bombFinder = false;
        bool emptyFinder = false;
        // numberOfBombs counts every special entry (bombs, chestlings and whites), not bombs
        // alone; bombFinder and emptyFinder tell the two kinds apart.
        for(var i = 0; i < pushed.Count; i++) {
            if (pushed[i] == GameElement.BOMB_BLUE 
            || pushed[i] == GameElement.BOMB_RED 
            || pushed[i] == GameElement.BOMB_GREEN 
            || pushed[i] == GameElement.UNDEF 
            || pushed[i] == GameElement.WHITE) {
                numberOfBombs++;
            }
            if (pushed[i] == GameElement.BOMB_BLUE 
            || pushed[i] == GameElement.BOMB_RED 
            || pushed[i] == GameElement.BOMB_GREEN) {
                bombFinder = true;
            }
            if (pushed[i] == GameElement.UNDEF 
            || pushed[i] == GameElement.WHITE) {
                emptyFinder = true;
            }
            statement += pushed[i].ToString();
            if (i < (pushed.Count - 1)) {
                statement += ", ";
            }
        }
        // The result is reformatted with " | " so it doesn't split into extra CSV fields.
        outputCsv.Add($"{tempPushCounter.ToString()}, {attemptedPushString}, {statement.Replace(", ", " | ")}, {statementString}");
        // Rows with both kinds go into both dictionaries. Each lane position is then compared with
        // each bomb's colour column, e.g. (WHITE, GREEN, BOMB_RED) has lane position 0 and bomb
        // column 0, so it counts as a conflict.
        if (emptyFinder && bombFinder) {
            bombAndLaneSpecialRow.Add(tempRowCounter, statement);
            specialRow.Add(tempRowCounter, statement);
            Debug.Log($"<b><color=#24ff00>Row {tempRowCounter}:</color></b> {statement}");

            List<int> emptyIndex = new List<int>();
            List<int> bombIndex = new List<int>();
            for(var i = 0; i < pushed.Count; i++) {
                if (pushed[i] == GameElement.UNDEF || pushed[i] == GameElement.WHITE) {
                    emptyIndex.Add(i);
                }
                
                if (pushed[i] == GameElement.BOMB_BLUE) {
                    bombIndex.Add(2);
                }
                else if (pushed[i] == GameElement.BOMB_GREEN) {
                    bombIndex.Add(1);
                }
                else if (pushed[i] == GameElement.BOMB_RED) {
                    bombIndex.Add(0);
                }
            }
            for(var i = 0; i < emptyIndex.Count; i++) {
                for(var j = 0; j < bombIndex.Count; j++) {
                    if (emptyIndex[i] == bombIndex[j]) {
                        conflictRow.Add(tempRowCounter, statement);
                    }
                }
            }
        }
        else if (numberOfBombs >= 2) {
            // Two or more special entries, without both a bomb and a lane enemy.
            specialRow.Add(tempRowCounter, statement);
            Debug.Log($"<b><color=#00baff>Row {tempRowCounter}:</color></b> {statement}");
        }
        else {
            Debug.Log($"Row {tempRowCounter}: {statement}");
        }
        // Both counters advance together once per pushed row and key the dictionaries and CSV
        // lines.
        tempRowCounter++;
        tempPushCounter++;
    }



    /// <summary>
    /// Random.Range(0, 3) yields 0..2, so each colour has a one-in-three chance and every draw hits
    /// a case; the final return is not reached for these values.
    /// </summary>
    public GameElement getRandomRgbElement() {
        var randomElement = Random.Range(0, 3);
        switch (randomElement) {
            case 0: return GameElement.RED;
            case 1: return GameElement.GREEN;
            case 2: return GameElement.BLUE;
        }
        return GameElement.RED; //default is red
    }

    /// <summary>
    /// Picks a colour uniformly from those not excluded, and returns its bomb form when isBombType
    /// is set.
    /// </summary>
    public GameElement getRandomRgbElement(bool isBombType, params GameElement[] exclusionList) {
        if (bombRgbDict == null) {
            bombRgbDict = new Dictionary<GameElement, bool>();
        } else {
            bombRgbDict.Clear();
        }

        bombRgbDict.Add(GameElement.RED, true);
        bombRgbDict.Add(GameElement.GREEN, true);
        bombRgbDict.Add(GameElement.BLUE, true);

        for(var i = 0; i < exclusionList.Length; i++) {
            if (bombRgbDict.ContainsKey(exclusionList[i])) {
                bombRgbDict.Remove(exclusionList[i]);
            }
        }

        // Draws a position among the remaining colours and walks the dictionary to it; if every
        // colour was excluded, the dictionary is empty, nothing matches, and RED or BOMB_RED is
        // returned.
        var randomID = Random.Range(0, bombRgbDict.Count);
        var normalEnum = GameElement.RED;
        var counter = 0;
        foreach(KeyValuePair<GameElement, bool> pair in bombRgbDict) {
            if (counter == randomID) {
                normalEnum = pair.Key;
                break;
            }
            counter++;
        }

        if (isBombType) {
            switch (normalEnum) {
                case GameElement.RED: return GameElement.BOMB_RED;
                case GameElement.GREEN: return GameElement.BOMB_GREEN;
                case GameElement.BLUE: return GameElement.BOMB_BLUE;
            }
            return GameElement.BOMB_RED; //default is red
        }
        return normalEnum; //return raw enum
    }

    /// <summary>
    /// Converts a colour to its bomb and a bomb back to its colour; pushEnemyRow uses only the
    /// colour-to-bomb direction. Any other element gives NULL.
    /// </summary>
    public GameElement getElementBombOpposites(GameElement elem) {
        switch(elem) {
            case GameElement.RED: return GameElement.BOMB_RED;
            case GameElement.GREEN: return GameElement.BOMB_GREEN;
            case GameElement.BLUE: return GameElement.BOMB_BLUE;
            case GameElement.BOMB_RED: return GameElement.RED;
            case GameElement.BOMB_GREEN: return GameElement.GREEN;
            case GameElement.BOMB_BLUE: return GameElement.BLUE;
        }
        return GameElement.NULL;
    }

    /// <summary>
    /// Colour families map to columns 0 red, 1 green and 2 blue; any other element gives -1, which
    /// matches no stored column.
    /// </summary>
    private int getColumnIndexFromGameElement(GameElement _element) {
        switch(_element) {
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
}
