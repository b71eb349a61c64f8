/*
 * Plays the game headless through GameTest: ToBattle carries a new run into the first mission's
 * battle, PlayRound touches the route BestRoute picks and runs frames, and the asserts read the
 * run back through SM and DB. The flow tests play whole rounds to a win or a loss. The rule tests
 * instead rewrite SM's board with PlainBoard and PutTrap, touch tiles by hand and check the path
 * or the hero's place and hp. The last two tests call MAP.getMap and the hero's getAttackArea and
 * getAttribute directly. Most tests end by asserting that Engine.errors stayed empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>Battle (job 7), rewards (job 9), run over (job 19) and the rules they rest on.</summary>
public class BattleTests : GameTest
{
	[Fact]
	public void BattleTouchedRouteNextToAMonsterHitsIt()
	{
		ToBattle();
		Assert.Equal("GameScene", Engine.currentScene);
		// ToBattle ends in the Prepare state, which State() reads from GameLayer's private _state,
		// before any route is touched.
		Assert.Equal(GAMESTATE.Prepare, State());
		Vector3 start = SM.getStartpoint();
		// The start tile is type 0, the type moveFinish also writes on the tile a route ended on.
		Assert.Equal(0, SM.getTiles()[(int)start.x][(int)start.y]["type"].ToInt());

		// With Random seeded to 7 by GameTest, the first board has a live monster inside some
		// reachable tile's attack area, so targets is not empty.
		List<Vector2Int> route = BestRoute(out List<int> targets);
		Assert.NotEmpty(targets);
		// Touching only the first step gives a path of 2: the start point plus the touched tile.
		Touch(route[0].x, route[0].y);
		Assert.Equal(2, SM.getPath().getPath().Count);
		// Cancel empties the path completely, start point included.
		Run("click GameLayer cancel");
		Assert.Empty(SM.getPath().getPath());

		int target = targets[0];
		int hp = SM.getMonsters()[target]["hp"].ToInt();
		PlayRound();
		JsonData monster = SM.getMonsters()[target];
		Assert.True(monster.isTrue("isdead") || monster["hp"].ToInt() < hp);
		// After the round the hero's start point is the route's last tile.
		Assert.Equal(new Vector2(route[^1].x, route[^1].y), (Vector2)SM.getStartpoint());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void RewardsAfterAWinThenBackToMap()
	{
		ToBattle();
		int gold = SM.getStatus()["gold"].ToInt();
		// Scrolls are summed over the three slots, so the win's one scroll is counted whichever
		// slot it lands in.
		int scrolls = Enumerable.Range(0, 3).Sum(i => SM.getStatus()["scrolls"][i].ToInt());
		// At most 40 rounds, stopping as soon as no monster is alive; the wait then lets the
		// reward layer open.
		for (int r = 0; r < 40 && Alive() > 0; r++) PlayRound();
		Run("wait 3");
		Assert.Equal(0, Alive());
		Assert.True(Find<GameRewardLayer>().gameObject.activeSelf);
		int gain = SM.getStatus()["gold"].ToInt() - gold;
		// The gold gained is only asserted to fall between 15 and 25, and the same number must
		// show on the reward layer's quantity label.
		Assert.InRange(gain, 15, 25);
		Assert.Contains("_lReward/_gold/_qty/_qty: " + gain, Screen());
		Assert.Equal(scrolls + 1, Enumerable.Range(0, 3).Sum(i => SM.getStatus()["scrolls"][i].ToInt()));

		Run("click GameLayer backToMap", "wait 3");
		Assert.Equal("MapScene", Engine.currentScene);
		// Back on the map the gold is still gold plus gain, so the reward is not paid a second
		// time.
		Assert.Equal(gold + gain, SM.getStatus()["gold"].ToInt());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void RunOverWhenTheHeroFallsThenHome()
	{
		ToBattle();
		// With 1 hp and no armor the first monster hit ends the run, which the loop allows 10
		// rounds for.
		SM.getStatus()["hp"] = 1;
		SM.getStatus()["armor"] = 0;
		for (int r = 0; r < 10 && State() != GAMESTATE.GameOver; r++) PlayRound();
		Run("wait 3");
		Assert.True(Find<LostLayer>().gameObject.activeSelf);
		string screen = Screen();
		Assert.Contains("_lostLayer/_title/_title: " + L.getText("lost_title"), screen);
		Assert.Contains("_lostLayer/_nodes/_nodes5/_text/_text: " + SM.getGamePoint(), screen);
		// The lost run is written once to the history, as a loss, and the current save is marked
		// GameOver.
		Assert.Single(DB.getHistory());
		Assert.False(DB.getHistory()[0].isTrue("isWin"));
		Assert.Equal((int)PROGRESSSTATE.GameOver, DB.getCurrent()["gamestate"].ToInt());

		Run("click GameLayer lostToHome", "click AchieveLayer closeLayer", "wait 3");
		Assert.Equal("HomeScene", Engine.currentScene);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LostRunScoreAndGemsFromTheCareer()
	{
		ToBattle();
		JsonData career = SM.getCareer();
		career["stageclear"] = 5; career["normalmonsterkill"] = 10; career["elitemonsterkill"] = 2; career["bosskill"] = 1; career["taskcomplete"] = 3;
		int gems = SM.getStatus()["gem"].ToInt();
		// Giving up ends the run straight from the battle; the lost layer's score and gems come
		// from the career counts set above.
		Run("click GameLayer giveUpGame", "wait 3");
		string screen = Screen();
		// (5*5 + 10*2 + 2*8 + 1*20 + 3*4) * (0.4 + 0.2) = 55.8: score 55, gems ceil(55.8 * 0.45) = 26.
		Assert.Contains("_lostLayer/_nodes/_nodes5/_text/_text: 55", screen);
		Assert.Contains("_lostLayer/_nodes/_nodes6/_text/_text: +26", screen);
		// The gems are credited to the saved options, not only to the run's status.
		Assert.Equal(gems + 26, DB.getOption()["gem"].ToInt());
		Assert.Empty(Engine.errors);
	}

	/// <summary>Clears the board around the start for route rules: every other tile plain and red, one monster
	/// alive in a far corner. Returns the start and the directions (towards the board's middle).</summary>
	static (int sx, int sy, int dx, int dy) PlainBoard()
	{
		JsonData tiles = SM.getTiles(), monsters = SM.getMonsters();
		Vector3 s = SM.getStartpoint();
		// dx and dy point from the start towards the board's middle: start (2,6) gives dx 1, dy
		// -1.
		int sx = (int)s.x, sy = (int)s.y, dx = sx <= 4 ? 1 : -1, dy = sy <= 4 ? 1 : -1;
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				if (x != sx || y != sy)
				{
					// Every other tile becomes a plain floor (type 2, which BestRoute walks) of
					// colour 1, red, with no monster or trap.
					tiles[x][y]["type"] = 2; tiles[x][y]["color"] = 1; tiles[x][y]["monster"] = null; tiles[x][y]["trap"] = null;
				}
		// The corner is on the far side in x but on the start's own side in y: start (2,6) gives
		// corner (8,8), start (2,2) gives (8,0).
		int cx = dx > 0 ? 8 : 0, cy = dy > 0 ? 0 : 8;
		// Every monster is moved to the corner, but all but the first are marked dead, so one
		// monster stands on the board.
		for (int i = 0; i < monsters.Count; i++) { monsters[i]["isdead"] = i > 0; monsters[i]["x"] = cx; monsters[i]["y"] = cy; }
		// Type 3 marks a monster's tile, as BoardHoldsTheMonstersAndTrapsAndIsReachable asserts
		// for getMap's boards.
		tiles[cx][cy]["type"] = 3; tiles[cx][cy]["monster"] = monsters[0];
		return (sx, sy, dx, dy);
	}

	static void PutTrap(string name, int x, int y, int form = 0)
	{
		JsonData tile = SM.getTiles()[x][y];
		// Type 8 is a trap tile; its trap record is the status I.TRAP gives for the name, then
		// given this tile's x, y and form.
		tile["type"] = 8;
		tile["trap"] = I.TRAP[name].getStatus();
		tile["trap"]["x"] = x; tile["trap"]["y"] = y; tile["trap"]["form"] = form;
	}

	/// <summary>
	/// The last point of the current path, the tile the hero would end on.
	/// </summary>
	static Vector2 Last() => SM.getPath().getLastPoint();

	[Fact]
	public void RouteKeepsToTheStepsAndIsCutAtATouchedPoint()
	{
		ToBattle();
		var (sx, sy, dx, dy) = PlainBoard();
		// The hero starts with 3 steps, the limit the route below runs into.
		Assert.Equal(3, SM.getStatus()["charsAttr"]["step"].ToInt());
		for (int k = 1; k <= 4; k++) Touch(sx + k * dx, sy + k * dy);
		// Four diagonal touches leave 4 points, the start and 3 steps: the fourth touch is refused
		// and the route ends at the third.
		Assert.Equal(4, SM.getPath().getPath().Count);
		Assert.Equal(new Vector2(sx + 3 * dx, sy + 3 * dy), Last());
		// This tile is next to the route's end, but the steps are spent, so the path stays at 4.
		Touch(sx + 2 * dx, sy + 2 * dy + dy);
		Assert.Equal(4, SM.getPath().getPath().Count);
		// Touching a tile already on the route cuts it back to that tile: start plus one step.
		Touch(sx + dx, sy + dy);
		Assert.Equal(2, SM.getPath().getPath().Count);
		// Touching the start leaves only the start point.
		Touch(sx, sy);
		Assert.Single(SM.getPath().getPath());
		Assert.Empty(Engine.errors);
	}

	[Theory]
	[InlineData("ninja")]
	[InlineData("barserkar")]
	[InlineData("fairy")]
	public void SpecialSteps(string talent)
	{
		ToBattle();
		var (sx, sy, dx, dy) = PlainBoard();
		SM.getStatus()["talent"] = talent;
		SM.initSkinParam();
		if (talent == "ninja")
		{
			// A ninja jumps over the stone next to him.
			PutTrap("stone", sx + dx, sy);
			Touch(sx + 2 * dx, sy);
			Assert.True(SM.getPath().getPath()[1].isFlash);
			// The jump covers two tiles in one path entry, flagged isFlash.
			Assert.Equal(new Vector2(sx + 2 * dx, sy), Last());
		}
		else if (talent == "barserkar")
		{
			// A berserker charges in a line up to the tile before the stone.
			PutTrap("stone", sx + 3 * dx, sy);
			Touch(sx + 2 * dx, sy);
			Assert.True(SM.getPath().getPath()[1].isBarserkarCharge);
			Assert.Equal(new Vector2(sx + 2 * dx, sy), Last());
		}
		else
		{
			// A fairy next to the void flies to her tile mirrored through the board's middle.
			SM.getTiles()[sx + dx][sy]["type"] = 4;
			Touch(sx + dx, sy);
			Assert.True(SM.getPath().getPath()[1].isFly);
			// Mirroring through the middle of the 9×9 board maps each coordinate c to 8 − c: start
			// (2,6) lands on (6,2).
			Assert.Equal(new Vector2(8 - sx, 8 - sy), Last());
		}
		// Each special move is a single entry after the start.
		Assert.Equal(2, SM.getPath().getPath().Count);
		Assert.Empty(Engine.errors);
	}

	/// <summary>Ice on the board's edge: the hero steps onto it towards the edge and the route stops on the ice.</summary>
	[Fact]
	public void IceSlideStopsAtTheBoardsEdge()
	{
		ToBattle();
		var (sx, sy, dx, dy) = PlainBoard();
		// Nine steps, so the walk to the edge is never cut short by the step count.
		SM.getStatus()["charsAttr"]["step"] = 9;
		// The edge on the start's own side: dx 1 means the start's x is at most 4, so the edge is
		// 0.
		int ex = dx > 0 ? 0 : 8;
		Assert.NotEqual(ex, sx);
		PutTrap("ice", ex, sy);
		// Touches go away from the middle up to and including the edge: start x 2 with dx 1
		// touches 1 and then 0; the assert above keeps the loop from touching nothing.
		for (int x = sx - dx; x != ex - dx; x -= dx) Touch(x, sy);
		Assert.Equal(new Vector2(ex, sy), Last());
		Assert.Empty(Engine.errors);
	}

	/// <summary>The hero walks over a nail trap in form 0 onto one in form 1: only the second hurts, by 5.</summary>
	[Fact]
	public void NailTrapHurtsOnlyInFormOne()
	{
		ToBattle();
		var (sx, sy, dx, dy) = PlainBoard();
		JsonData status = SM.getStatus();
		// Armor 0 lets the nail's damage reach hp in full, so the loss is exactly 5.
		status["armor"] = 0;
		SM.getMonsters()[0]["wait"] = 9; // the monster left does not strike this turn
		int hp = status["hp"].ToInt();
		PutTrap("nail", sx + dx, sy, 0);
		PutTrap("nail", sx + 2 * dx, sy, 1);
		// Their pieces on the board, as GameLayer makes them for traps that a boss lays.
		Find<GameObjectLayer>().createTrapsByArrays(JsonMapper.ToObject("[{\"x\":" + (sx + dx) + ",\"y\":" + sy + "},{\"x\":" + (sx + 2 * dx) + ",\"y\":" + sy + "}]"), SM.getTiles(), false);
		Touch(sx + dx, sy);
		Touch(sx + 2 * dx, sy);
		Run("click GameLayer go", "wait 3");
		Assert.Equal(new Vector2(sx + 2 * dx, sy), (Vector2)SM.getStartpoint());
		// Only the form 1 nail took hp.
		Assert.Equal(hp - 5, status["hp"].ToInt());
		Assert.Empty(Engine.errors);
	}

	/// <summary>A mage's Fire Vortex step on red strikes its whole column, a stone there too; the passive reads only monster hits.</summary>
	[Fact]
	public void FireVortexStepBesideAStone()
	{
		ToBattle();
		var (sx, sy, dx, dy) = PlainBoard();
		SM.getStatus()["class"] = "mage";
		SM.getStatus()["passive"]["fire"] = JsonMapper.ToObject("[\"huoyanxuanwo\"]");
		// The stone sits at the touched tile's x, one row further, so the column strike covers it.
		PutTrap("stone", sx + dx, sy + dy);
		Find<GameObjectLayer>().createTrapsByArrays(JsonMapper.ToObject("[{\"x\":" + (sx + dx) + ",\"y\":" + (sy + dy) + "}]"), SM.getTiles(), false);
		Touch(sx + dx, sy);
		Run("click GameLayer go", "wait 3");
		// The move still finishes on the touched tile, with no error from the stone in the strike.
		Assert.Equal(new Vector2(sx + dx, sy), (Vector2)SM.getStartpoint());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void MoveFinishStartsTheNextTurnWhereTheRouteEnded()
	{
		ToBattle();
		var (sx, sy, dx, dy) = PlainBoard();
		Touch(sx + dx, sy + dy);
		JsonData status = SM.getStatus();
		int fireAtt = status["charsAttr"]["fire"]["att"].ToInt();
		// Steps 0 and movdown 5 are set just before moveFinish, so the asserts below show what it
		// sets them to.
		status["charsAttr"]["step"] = 0;
		status["movdown"] = 5;
		// Three buffs: Power with last 2, Release with last 1, and Smoke with no last; the asserts
		// expect one buff left, with last 1.
		status["buff"] = JsonMapper.ToObject("[{\"name\":\"Power\",\"lv\":1,\"i\":0,\"last\":2},{\"name\":\"Release\",\"lv\":1,\"i\":1,\"last\":1},{\"name\":\"Smoke\"}]");
		SM.moveFinish();
		Assert.Equal(1, status["charsAttr"]["step"].ToInt());
		Assert.Equal(0, status["movdown"].ToInt());
		Assert.Equal(1, status["buff"].Count);
		Assert.Equal(1, status["buff"][0]["last"].ToInt());
		Assert.Equal(fireAtt + 1, status["charsAttr"]["fire"]["att"].ToInt());
		Assert.True(status["charsAttr"]["skill"][0].isTrue("isused"));
		// The next turn starts on the touched tile, which now holds type 0, and the path is empty.
		Assert.Equal(new Vector2(sx + dx, sy + dy), (Vector2)SM.getStartpoint());
		Assert.Equal(0, SM.getTiles()[sx + dx][sy + dy]["type"].ToInt());
		Assert.Empty(SM.getPath().getPath());
	}

	[Fact]
	public void BoardHoldsTheMonstersAndTrapsAndIsReachable()
	{
		JsonData enemies = JsonMapper.ToObject("[{\"name\":\"bat\"},{\"name\":\"imp\"},{\"name\":\"golem\",\"isBigBoss\":true}]");
		// The counts asserted below, 3 obstacles and 2 traps, match getMap's last two arguments.
		JsonData map = MAP.getMap(enemies, "3", 3, 2);
		JsonData tiles = map["tiles"];
		int sx = map["startpoint"]["x"].ToInt(), sy = map["startpoint"]["y"].ToInt();
		Assert.Equal("3", map["index"].ToString());
		Assert.Equal(0, tiles[sx][sy]["type"].ToInt());
		foreach (JsonData m in enemies)
		{
			int x = m["x"].ToInt(), y = m["y"].ToInt();
			Assert.Equal(3, tiles[x][y]["type"].ToInt());
			// A Chebyshev distance of at least 2: no monster stands on a tile touching the start.
			Assert.True(Math.Max(Math.Abs(x - sx), Math.Abs(y - sy)) >= 2);
		}
		JsonData boss = enemies[2];
		// A big boss also marks the tile one down and right of its x, y with type 5.
		Assert.Equal(5, tiles[boss["x"].ToInt() + 1][boss["y"].ToInt() + 1]["type"].ToInt());
		// The 81 cells flattened row by row: i 40 is tile (4,4).
		var traps = Enumerable.Range(0, 81).Select(i => tiles[i / 9][i % 9]).Where(t => t["type"].ToInt() == 8).ToList();
		Assert.Equal(3, traps.Count(t => t["trapType"].ToString() == "obstacle"));
		Assert.Equal(2, traps.Count(t => t["trapType"].ToString() == "trap"));

		// Every floor and trap tile, and a tile next to each monster, is reached from the start over walkable tiles.
		bool Walk(int x, int y) => tiles[x][y]["type"].ToInt() == 2 || (tiles[x][y]["type"].ToInt() == 8 && tiles[x][y]["trapType"].ToString() == "trap");
		var seen = new HashSet<(int, int)> { (sx, sy) };
		var open = new Queue<(int, int)>(seen);
		while (open.Count > 0)
		{
			var (x, y) = open.Dequeue();
			// Breadth-first search over the 8 neighbours, clamped to 0..8.
			for (int nx = Math.Max(0, x - 1); nx <= Math.Min(8, x + 1); nx++)
				for (int ny = Math.Max(0, y - 1); ny <= Math.Min(8, y + 1); ny++)
					if (Walk(nx, ny) && seen.Add((nx, ny))) open.Enqueue((nx, ny));
		}
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				if (Walk(x, y)) Assert.Contains((x, y), seen);
		foreach (JsonData m in enemies)
			Assert.Contains(seen, p => Math.Abs(p.Item1 - m["x"].ToInt()) <= 1 && Math.Abs(p.Item2 - m["y"].ToInt()) <= 1);
	}

	[Fact]
	public void HeroAttackAreaByTileColourAndAttributes()
	{
		ToBattle();
		iHero monk = SM.getHero();
		// Red hits the diagonals, blue the straight neighbours, green all around; Release widens red.
		var cells = new Func<JsonData, int>(a => Enumerable.Range(0, 81).Count(i => a[i / 9][i % 9].Equals(true)));
		// Colour 1 is red, 2 blue and 3 green, each with the last argument 0; the Release case
		// below passes 1.
		JsonData red = monk.getAttackArea(4, 4, 1, 0), blue = monk.getAttackArea(4, 4, 2, 0), green = monk.getAttackArea(4, 4, 3, 0);
		Assert.True(red[5][5].Equals(true) && red[5][4].Equals(false));
		Assert.True(blue[5][4].Equals(true) && blue[5][5].Equals(false));
		// Red and blue each mark 5 tiles and green 9, its centre's 3×3; with the last argument 1,
		// red also marks 9.
		Assert.Equal((5, 5, 9, 9), (cells(red), cells(blue), cells(green), cells(monk.getAttackArea(4, 4, 1, 1))));
		// At corner (0,0) green's 3×3 keeps only the 2×2 on the board, so 4 tiles.
		Assert.Equal(4, cells(monk.getAttackArea(0, 0, 3, 0)));

		// Attributes: the updates' and the pet's att and def add to the hero's own.
		JsonData status = SM.getStatus();
		int skin = status["skin"].ToInt();
		// A copy, so raising fire att below leaves SM's own updates as they were.
		JsonData updates = Tool.copyJson(SM.getUpdates());
		JsonData bare = monk.getAttribute(skin, updates, null);
		updates["fire"]["att"] = updates["fire"]["att"].ToInt() + 2;
		JsonData attr = monk.getAttribute(skin, updates, SM.getPet());
		JsonData pet = SM.getPet().getStatus();
		// Fire att adds up: the bare value, the 2 added to the updates, and the pet's fire att.
		Assert.Equal(bare["fire"]["att"].ToInt() + 2 + pet["fire"]["att"].ToInt(), attr["fire"]["att"].ToInt());
		Assert.Equal(bare["earth"]["def"].ToInt() + pet["earth"]["def"].ToInt(), attr["earth"]["def"].ToInt());
		// With SM's own updates and pet, getAttribute gives the water att the status already
		// holds.
		Assert.Equal(status["charsAttr"]["water"]["att"].ToInt(), monk.getAttribute(skin, SM.getUpdates(), SM.getPet())["water"]["att"].ToInt());
	}
}
