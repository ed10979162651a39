using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using E = GameElement;

/// <summary>
/// A plain round (both tutorials marked done) started with the Play button; the tests then lay rows
/// by hand or through the game's own row builder, with enemy time stopped so nothing emits or moves.
/// </summary>
public abstract class RoundTest : GameTest
{
	protected StageManager sm;
	protected GameManager gm;
	protected PlayerObject po;

	protected void startRound()
	{
		boot();
		PlayerDataManager.Instance.playerData.isInitialTutorialComplete = true;
		PlayerDataManager.Instance.playerData.isPartTwoTutorialComplete = true;
		run("click Play");
		Host.Wait(1.2f);
		sm = StageManager.Instance;
		gm = GameManager.Instance;
		po = gm.playerObject;
		Assert.False(gm.isTutorialGame);
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);
		sm.destroyEnemyQueue();
		sm.enemyTimeScale = 0f;
	}

	/// <summary>Advances to the stage (nextStage, as a stage clear does) and stops enemy time again.</summary>
	protected void stage(int id)
	{
		while (sm.stageId < id) sm.nextStage();
		sm.enemyTimeScale = 0f;
	}

	protected EnemyEntity enemy(E e, int lane, float y = 5f)
	{
		EnemyEntity en = GamePooler.Instance.spawnEnemyObject(e);
		en.laneId = lane;
		en.transform.position = new Vector3(sm.getLaneWorldPosX(lane), y, 0f);
		return en;
	}

	/// <summary>Queues a row of (element, lane) pairs at the back.</summary>
	protected List<EnemyEntity> row(params (E e, int lane)[] lanes)
	{
		if (sm.enemyQueue == null) sm.enemyQueue = new LinkedList<List<EnemyEntity>>();
		List<EnemyEntity> r = lanes.Select(l => enemy(l.e, l.lane)).ToList();
		sm.enemyQueue.AddLast(r);
		return r;
	}

	protected static object call(object o, string method, params object[] args)
	{
		try { return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(o, args); }
		catch (TargetInvocationException e) { throw e.InnerException; }
	}

	protected static void set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
	}

	protected static T get<T>(object o, string field)
	{
		return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}
}

public class StageRuleTests : RoundTest
{
	static readonly E R = E.RED, G = E.GREEN, B = E.BLUE, N = E.NULL;

	static bool isBomb(E e) { return e == E.BOMB_RED || e == E.BOMB_GREEN || e == E.BOMB_BLUE; }

	/// <summary>Builds n rows from the same lane colours with the game's row builder; each row as its lanes' elements.</summary>
	List<E[]> buildRows(E a, E b, E c, int n)
	{
		var rows = new List<E[]>();
		for (int i = 0; i < n; i++) {
			sm.init();
			call(sm, "pushEnemyRow", a, b, c);
			var lanes = new E[3];
			if (!sm.isEnemyQueueEmpty()) foreach (EnemyEntity e in sm.getFirstEnemyRowInQueue()) lanes[e.laneId] = e.element;
			rows.Add(lanes);
		}
		return rows;
	}

	/// <summary>Stage 7 and a score over 120: chests, whites and bombs are all possible.</summary>
	void lateStage()
	{
		startRound();
		stage(6);
		po.score = 500;
	}

	// A full row with a pair bombs its odd colour; three colours, or two with a gap, bomb any one of
	// them; one colour, a pair with a gap, or a single enemy never gets a bomb.
	[Theory]
	[InlineData(E.RED, E.RED, E.BLUE, new[] { 2 })]
	[InlineData(E.RED, E.GREEN, E.BLUE, new[] { 0, 1, 2 })]
	[InlineData(E.NULL, E.GREEN, E.BLUE, new[] { 1, 2 })]
	[InlineData(E.GREEN, E.GREEN, E.GREEN, new int[0])]
	[InlineData(E.RED, E.NULL, E.RED, new int[0])]
	[InlineData(E.NULL, E.NULL, E.BLUE, new int[0])]
	public void row_bomb_goes_on_the_chosen_colour_only(E a, E b, E c, int[] bombLanes)
	{
		lateStage();
		E[] cols = { a, b, c };
		var seen = new HashSet<int>();
		foreach (E[] lanes in buildRows(a, b, c, 150)) {
			Assert.True(lanes.Count(isBomb) <= 1, "two bombs in " + string.Join(",", lanes));
			for (int l = 0; l < 3; l++) {
				if (cols[l] == N) { Assert.Equal(N, lanes[l]); continue; }
				if (!isBomb(lanes[l])) { Assert.Contains(lanes[l], new[] { cols[l], E.UNDEF, E.WHITE }); continue; }
				Assert.Contains(l, bombLanes);
				Assert.Equal(sm.getElementBombOpposites(cols[l]), lanes[l]);
				seen.Add(l);
			}
		}
		Assert.Equal(bombLanes, seen.OrderBy(l => l).ToArray());
	}

	// Column links: a bomb of colour k (red 0, green 1, blue 2) keeps lane k free of chests and
	// whites, since the tap that clears lane k is colour k and would set the bomb off; and no
	// bomb is built next to its own colour, which would block it.
	[Fact]
	public void row_chests_and_whites_stay_off_the_lane_of_the_bomb_colour()
	{
		lateStage();
		E[] rgb = { R, G, B };
		int undef = 0, white = 0, bombs = 0;
		foreach (E a in rgb) foreach (E b in rgb) foreach (E c in rgb) {
			foreach (E[] lanes in buildRows(a, b, c, 80)) {
				undef += lanes.Count(e => e == E.UNDEF);
				white += lanes.Count(e => e == E.WHITE);
				foreach (E bomb in lanes.Where(isBomb)) {
					bombs++;
					E colour = sm.getElementBombOpposites(bomb);
					int column = colour == R ? 0 : colour == G ? 1 : 2;
					Assert.DoesNotContain(lanes[column], new[] { E.UNDEF, E.WHITE });
					Assert.DoesNotContain(colour, lanes);
				}
			}
		}
		Assert.True(undef > 0 && white > 0 && bombs > 0, $"undef {undef} white {white} bombs {bombs}");
	}

	// Up to a score of 120 only chests can appear (no whites, no bombs); a tutorial round gets
	// none of the three.
	[Fact]
	public void row_specials_follow_score_and_tutorial()
	{
		lateStage();
		po.score = 120;
		List<E[]> rows = buildRows(R, G, B, 300);
		Assert.Contains(rows, l => l.Contains(E.UNDEF));
		Assert.DoesNotContain(rows, l => l.Contains(E.WHITE) || l.Any(isBomb));

		po.score = 500;
		gm.isTutorialGame = true;
		rows = buildRows(R, G, B, 300);
		Assert.All(rows, l => Assert.Equal(new[] { R, G, B }, l));
	}

	// An all-empty row is not queued and does not count; the 51st row of a stage is refused.
	[Fact]
	public void row_limit_counts_rows_and_skips_empty_ones()
	{
		startRound();
		sm.init();
		call(sm, "pushEnemyRow", N, N, N);
		Assert.True(sm.isEnemyQueueEmpty());
		for (int i = 0; i < 50; i++) call(sm, "pushEnemyRow", R, N, N);
		Assert.Equal(50, sm.enemyQueue.Count);
		Assert.True(sm.hasAllEnemiesSpawned());
		call(sm, "pushEnemyRow", R, G, B);
		Assert.Equal(50, sm.enemyQueue.Count);
		Assert.Contains("Max enemy threshold", all);
	}

	// Id 0 is an empty lane; the first three other ids get three different colours; later ids copy
	// a colour already given (or the empty lane). Every preset pattern gets three distinct colours.
	[Fact]
	public void pattern_ids_map_to_colours()
	{
		startRound();
		var pattern = new Pattern(99);
		pattern.addRow(0, 1, 2);
		pattern.addRow(3, 4, 5);
		for (int seed = 0; seed < 20; seed++) {
			UnityEngine.Random.InitState(seed);
			call(sm, "determineElementsWithinPatternBlueprint", pattern);
			var map = get<Dictionary<int, E>>(sm, "patternElements");
			Assert.Equal(N, map[0]);
			Assert.Equal(new[] { B, G, R }, new[] { map[1], map[2], map[3] }.OrderByDescending(e => e).ToArray());
		}
		foreach (Pattern p in sm.patternList) {
			call(sm, "determineElementsWithinPatternBlueprint", p);
			var map = get<Dictionary<int, E>>(sm, "patternElements");
			List<E> colours = p.getUniqueIdList().Where(id => id != 0).Select(id => map[id]).ToList();
			Assert.Equal(colours.Count, colours.Distinct().Count());
			Assert.DoesNotContain(N, colours);
		}
	}

	// A set pattern emits one row a tick in its lanes' colours (a tutorial round keeps them plain),
	// then stops weaving: the next tick emits nothing of it.
	[Fact]
	public void pattern_emits_its_rows_in_order_then_stops()
	{
		startRound();
		gm.isTutorialGame = true;
		Pattern p = sm.patternList[11];
		sm.setPatternData(p, new Dictionary<int, E> { { 1, R }, { 2, G }, { 3, B } });
		for (int i = 0; i < 4; i++) sm.onEmit();
		Assert.Equal(3, sm.enemyQueue.Count);
		E[][] expected = { new[] { R, G, B }, new[] { G, R, B }, new[] { B, G, R } };
		int n = 0;
		foreach (List<EnemyEntity> r in sm.enemyQueue) {
			Assert.Equal(expected[n++], r.OrderBy(e => e.laneId).Select(e => e.element).ToArray());
		}
	}

	// popEnemy: -1 when nothing in the front row is hit (row untouched), 0 when a hit leaves some of
	// it, 1 when the row is emptied and removed; every like colour in the row dies at once.
	[Fact]
	public void pop_returns_miss_hit_and_clear()
	{
		startRound();
		List<EnemyEntity> front = row((R, 0), (G, 1), (R, 2));
		row((B, 2));
		Assert.Equal(-1, sm.popEnemy(B, 2));
		Assert.Equal(3, front.Count);
		Assert.Equal(0, po.score);
		Assert.Equal(0, sm.popEnemy(R, 0));
		Assert.Equal(new[] { G }, front.Select(e => e.element));
		Assert.Equal(10, po.score);
		Assert.Equal(1, sm.popEnemy(G, 1));
		Assert.Single(sm.enemyQueue);
		Assert.Equal(B, sm.getFirstEnemyInQueue().element);
	}

	// A chest dies only to the tap on its own lane, whatever the colour, and pays a coin.
	[Fact]
	public void pop_chest_dies_to_its_lane_and_pays()
	{
		startRound();
		int coins = PlayerDataManager.Instance.securePlayerData.coins;
		List<EnemyEntity> front = row((E.UNDEF, 1), (R, 0));
		Assert.Equal(-1, sm.popEnemy(B, 2));
		Assert.Equal(0, sm.popEnemy(G, 1));
		Assert.Equal(new[] { R }, front.Select(e => e.element));
		Assert.Equal(coins + EnemyEntity.CHEST_COIN_REWARD, PlayerDataManager.Instance.securePlayerData.coins);
		Assert.Equal(1, gm.gameStats.chestlingSlained);
		Assert.Equal(5, po.score);
	}

	// Bombs: a bomb next to its own colour cannot go off; a bomb left alone after the last kill dies
	// too (no score); a live bomb hit by its colour hurts and stays, until the revive removes it.
	[Fact]
	public void pop_bombs_blocked_lone_and_live()
	{
		startRound();
		set(po, "reviveChance", 100f);
		List<EnemyEntity> front = row((B, 0), (E.BOMB_BLUE, 1), (R, 2));
		Assert.Equal(0, sm.popEnemy(B, 2));
		Assert.Equal(new[] { E.BOMB_BLUE, R }, front.Select(e => e.element));
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);
		Assert.Equal(1, sm.popEnemy(R, 0));
		Assert.True(sm.isEnemyQueueEmpty());
		Assert.Equal(10, po.score);
		Assert.Equal(1, gm.gameStats.bombEnemySlained);

		front = row((R, 0), (E.BOMB_GREEN, 1));
		Assert.Equal(0, sm.popEnemy(G, 1));
		Assert.Equal(2, front.Count);
		Assert.Equal(GameState.AnimationPause, gm.gameStats.gameState);
		Assert.True(po.isInputFrozen);
		Assert.Equal(10, po.score);
		Host.Wait(7f);
		Assert.Equal(new[] { R }, front.Select(e => e.element));
		Assert.Equal(GameState.Playing, gm.gameStats.gameState);
	}

	// A white enemy tapped on its lane becomes a coloured one in its place (same id, lane and
	// spot), never of a colour that has a bomb in the row; its kill counts as a white one.
	[Fact]
	public void pop_white_turns_into_a_colour_the_row_bombs_allow()
	{
		startRound();
		List<EnemyEntity> front = row((E.WHITE, 0), (E.BOMB_GREEN, 1), (E.BOMB_BLUE, 2));
		EnemyEntity white = front[0];
		white.entityId = 7;
		Vector3 at = white.transform.position;
		Assert.Equal(0, sm.popEnemy(R, 0));
		EnemyEntity swapped = front[0];
		Assert.NotSame(white, swapped);
		Assert.Equal(R, swapped.element);
		Assert.True(swapped.initialFormWhite);
		Assert.Equal((7, 0, at), (swapped.entityId, swapped.laneId, swapped.transform.position));
		Assert.Equal(3, front.Count);
		Assert.Equal(0, sm.popEnemy(R, 0));
		Assert.Equal(1, gm.gameStats.whiteEnemySlained);

		var colours = new HashSet<E>();
		for (int i = 0; i < 30; i++) {
			sm.destroyEnemyQueue();
			front = row((E.WHITE, 2), (E.BOMB_GREEN, 1));
			Assert.Equal(0, sm.popEnemy(B, 2));
			colours.Add(front[0].element);
		}
		Assert.Equal(new[] { B, R }, colours.OrderByDescending(e => e).ToArray());
	}
}
