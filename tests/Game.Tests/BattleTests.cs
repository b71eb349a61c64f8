using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>Battle (job 7), rewards (job 9), run over (job 19) and the rules they rest on.</summary>
public class BattleTests : GameTest
{
	/// <summary>From the start to the first mission's battle, its tutorial part closed.</summary>
	void ToBattle()
	{
		Run("wait 3", "click HomeScene startGame", "wait 25", "click MissionMapLayer showMissionInfo A-1",
			"click MissionMapLayer missionStart", "wait 1", "click MissionPrepareLayer missionGo", "wait 4", "click TutorialLayer next");
	}

	static T Find<T>() => Engine.Roots().Select(r => r.GetComponentInChildren<T>(true)).FirstOrDefault(c => c != null);

	static GAMESTATE State() => (GAMESTATE)typeof(GameLayer).GetField("_state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<GameLayer>());

	void Touch(int x, int y) => Run("click GameLayer tileOnTouch {\"x\":" + x + ",\"y\":" + y + "}");

	static int Alive() => Enumerable.Range(0, SM.getMonsters().Count).Count(i => !SM.getMonsters()[i].isTrue("isdead"));

	/// <summary>The shortest route within the hero's steps to the tile whose colour's attack area holds the most live
	/// monsters (else the tile nearest one), and the monsters that area holds.</summary>
	static List<Vector2Int> BestRoute(out List<int> targets)
	{
		JsonData tiles = SM.getTiles(), monsters = SM.getMonsters();
		Vector3 s = SM.getStartpoint();
		var prev = new Dictionary<Vector2Int, Vector2Int>();
		var depth = new Dictionary<Vector2Int, int> { [new Vector2Int((int)s.x, (int)s.y)] = 0 };
		var open = new Queue<Vector2Int>(depth.Keys);
		Vector2Int best = depth.Keys.First();
		int bestScore = int.MinValue;
		targets = new List<int>();
		while (open.Count > 0)
		{
			Vector2Int p = open.Dequeue();
			if (depth[p] > 0)
			{
				JsonData area = SM.getHero().getAttackArea(p.x, p.y, tiles[p.x][p.y]["color"].ToInt(), 0);
				var hit = new List<int>();
				int near = 99;
				for (int i = 0; i < monsters.Count; i++)
					if (!monsters[i].isTrue("isdead"))
					{
						if (area[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt()].Equals(true)) hit.Add(i);
						near = Math.Min(near, Math.Max(Math.Abs(monsters[i]["x"].ToInt() - p.x), Math.Abs(monsters[i]["y"].ToInt() - p.y)));
					}
				if (hit.Count * 100 - near > bestScore) { bestScore = hit.Count * 100 - near; best = p; targets = hit; }
			}
			if (depth[p] == SM.getStatus()["charsAttr"]["step"].ToInt()) continue;
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
				{
					var q = new Vector2Int(p.x + dx, p.y + dy);
					if (q.x < 0 || q.x > 8 || q.y < 0 || q.y > 8 || depth.ContainsKey(q)) continue;
					JsonData t = tiles[q.x][q.y];
					if (t["type"].ToInt() != 2 && !(t["type"].ToInt() == 8 && t["trap"].isTrue("canMove"))) continue;
					depth[q] = depth[p] + 1; prev[q] = p; open.Enqueue(q);
				}
		}
		var route = new List<Vector2Int>();
		for (Vector2Int p = best; prev.ContainsKey(p); p = prev[p]) route.Insert(0, p);
		return route;
	}

	/// <summary>One round: the best route touched, go, and the frames until the turn is back (or the battle over).</summary>
	List<int> PlayRound()
	{
		if (Find<TutorialLayer>().gameObject.activeSelf) Run("click TutorialLayer next");
		List<Vector2Int> route = BestRoute(out List<int> targets);
		foreach (Vector2Int p in route) Touch(p.x, p.y);
		Run("click GameLayer go");
		for (int i = 0; i < 300 && State() == GAMESTATE.Action && Alive() > 0; i++) Run("wait 0.1");
		return targets;
	}

	[Fact]
	public void BattleTouchedRouteNextToAMonsterHitsIt()
	{
		ToBattle();
		Assert.Equal("GameScene", Engine.currentScene);
		Assert.Equal(GAMESTATE.Prepare, State());
		Vector3 start = SM.getStartpoint();
		Assert.Equal(0, SM.getTiles()[(int)start.x][(int)start.y]["type"].ToInt());

		List<Vector2Int> route = BestRoute(out List<int> targets);
		Assert.NotEmpty(targets);
		Touch(route[0].x, route[0].y);
		Assert.Equal(2, SM.getPath().getPath().Count);
		Run("click GameLayer cancel");
		Assert.Empty(SM.getPath().getPath());

		int target = targets[0];
		int hp = SM.getMonsters()[target]["hp"].ToInt();
		PlayRound();
		JsonData monster = SM.getMonsters()[target];
		Assert.True(monster.isTrue("isdead") || monster["hp"].ToInt() < hp);
		Assert.Equal(new Vector2(route[^1].x, route[^1].y), (Vector2)SM.getStartpoint());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void RewardsAfterAWinThenBackToMap()
	{
		ToBattle();
		int gold = SM.getStatus()["gold"].ToInt();
		int scrolls = Enumerable.Range(0, 3).Sum(i => SM.getStatus()["scrolls"][i].ToInt());
		for (int r = 0; r < 40 && Alive() > 0; r++) PlayRound();
		Run("wait 3");
		Assert.Equal(0, Alive());
		Assert.True(Find<GameRewardLayer>().gameObject.activeSelf);
		int gain = SM.getStatus()["gold"].ToInt() - gold;
		Assert.InRange(gain, 15, 25);
		Assert.Contains("_lReward/_gold/_qty/_qty: " + gain, Screen());
		Assert.Equal(scrolls + 1, Enumerable.Range(0, 3).Sum(i => SM.getStatus()["scrolls"][i].ToInt()));

		Run("click GameLayer backToMap", "wait 3");
		Assert.Equal("MapScene", Engine.currentScene);
		Assert.Equal(gold + gain, SM.getStatus()["gold"].ToInt());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void RunOverWhenTheHeroFallsThenHome()
	{
		ToBattle();
		SM.getStatus()["hp"] = 1;
		SM.getStatus()["armor"] = 0;
		for (int r = 0; r < 10 && State() != GAMESTATE.GameOver; r++) PlayRound();
		Run("wait 3");
		Assert.True(Find<LostLayer>().gameObject.activeSelf);
		string screen = Screen();
		Assert.Contains("_lostLayer/_title/_title: " + L.getText("lost_title"), screen);
		Assert.Contains("_lostLayer/_nodes/_nodes5/_text/_text: " + SM.getGamePoint(), screen);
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
		Run("click GameLayer giveUpGame", "wait 3");
		string screen = Screen();
		// (5*5 + 10*2 + 2*8 + 1*20 + 3*4) * (0.4 + 0.2) = 55.8: score 55, gems ceil(55.8 * 0.45) = 26.
		Assert.Contains("_lostLayer/_nodes/_nodes5/_text/_text: 55", screen);
		Assert.Contains("_lostLayer/_nodes/_nodes6/_text/_text: +26", screen);
		Assert.Equal(gems + 26, DB.getOption()["gem"].ToInt());
		Assert.Empty(Engine.errors);
	}

	/// <summary>Clears the board around the start for route rules: every other tile plain and red, one monster
	/// alive in a far corner. Returns the start and the directions (towards the board's middle).</summary>
	static (int sx, int sy, int dx, int dy) PlainBoard()
	{
		JsonData tiles = SM.getTiles(), monsters = SM.getMonsters();
		Vector3 s = SM.getStartpoint();
		int sx = (int)s.x, sy = (int)s.y, dx = sx <= 4 ? 1 : -1, dy = sy <= 4 ? 1 : -1;
		for (int x = 0; x < 9; x++)
			for (int y = 0; y < 9; y++)
				if (x != sx || y != sy)
				{
					tiles[x][y]["type"] = 2; tiles[x][y]["color"] = 1; tiles[x][y]["monster"] = null; tiles[x][y]["trap"] = null;
				}
		int cx = dx > 0 ? 8 : 0, cy = dy > 0 ? 0 : 8;
		for (int i = 0; i < monsters.Count; i++) { monsters[i]["isdead"] = i > 0; monsters[i]["x"] = cx; monsters[i]["y"] = cy; }
		tiles[cx][cy]["type"] = 3; tiles[cx][cy]["monster"] = monsters[0];
		return (sx, sy, dx, dy);
	}

	static void Stone(int x, int y)
	{
		JsonData tile = SM.getTiles()[x][y];
		tile["type"] = 8;
		tile["trap"] = I.TRAP["stone"].getStatus();
		tile["trap"]["x"] = x; tile["trap"]["y"] = y;
	}

	static Vector2 Last() => SM.getPath().getLastPoint();

	[Fact]
	public void RouteKeepsToTheStepsAndIsCutAtATouchedPoint()
	{
		ToBattle();
		var (sx, sy, dx, dy) = PlainBoard();
		Assert.Equal(3, SM.getStatus()["charsAttr"]["step"].ToInt());
		for (int k = 1; k <= 4; k++) Touch(sx + k * dx, sy + k * dy);
		Assert.Equal(4, SM.getPath().getPath().Count);
		Assert.Equal(new Vector2(sx + 3 * dx, sy + 3 * dy), Last());
		Touch(sx + 2 * dx, sy + 2 * dy + dy);
		Assert.Equal(4, SM.getPath().getPath().Count);
		Touch(sx + dx, sy + dy);
		Assert.Equal(2, SM.getPath().getPath().Count);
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
			Stone(sx + dx, sy);
			Touch(sx + 2 * dx, sy);
			Assert.True(SM.getPath().getPath()[1].isFlash);
			Assert.Equal(new Vector2(sx + 2 * dx, sy), Last());
		}
		else if (talent == "barserkar")
		{
			// A berserker charges in a line up to the tile before the stone.
			Stone(sx + 3 * dx, sy);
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
			Assert.Equal(new Vector2(8 - sx, 8 - sy), Last());
		}
		Assert.Equal(2, SM.getPath().getPath().Count);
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
		status["charsAttr"]["step"] = 0;
		status["movdown"] = 5;
		status["buff"] = JsonMapper.ToObject("[{\"name\":\"Power\",\"lv\":1,\"i\":0,\"last\":2},{\"name\":\"Release\",\"lv\":1,\"i\":1,\"last\":1},{\"name\":\"Smoke\"}]");
		SM.moveFinish();
		Assert.Equal(1, status["charsAttr"]["step"].ToInt());
		Assert.Equal(0, status["movdown"].ToInt());
		Assert.Equal(1, status["buff"].Count);
		Assert.Equal(1, status["buff"][0]["last"].ToInt());
		Assert.Equal(fireAtt + 1, status["charsAttr"]["fire"]["att"].ToInt());
		Assert.True(status["charsAttr"]["skill"][0].isTrue("isused"));
		Assert.Equal(new Vector2(sx + dx, sy + dy), (Vector2)SM.getStartpoint());
		Assert.Equal(0, SM.getTiles()[sx + dx][sy + dy]["type"].ToInt());
		Assert.Empty(SM.getPath().getPath());
	}

	[Theory]
	[InlineData("0")]
	[InlineData("2")]
	[InlineData("3")]
	public void BoardHoldsTheMonstersAndTrapsAndIsReachable(string layout)
	{
		JsonData enemies = JsonMapper.ToObject("[{\"name\":\"bat\"},{\"name\":\"imp\"},{\"name\":\"golem\",\"isBigBoss\":true}]");
		JsonData map = MAP.getMap(enemies, layout, 3, 2);
		JsonData tiles = map["tiles"];
		int sx = map["startpoint"]["x"].ToInt(), sy = map["startpoint"]["y"].ToInt();
		Assert.Equal(layout, map["index"].ToString());
		Assert.Equal(0, tiles[sx][sy]["type"].ToInt());
		foreach (JsonData m in enemies)
		{
			int x = m["x"].ToInt(), y = m["y"].ToInt();
			Assert.Equal(3, tiles[x][y]["type"].ToInt());
			Assert.True(Math.Max(Math.Abs(x - sx), Math.Abs(y - sy)) >= 2);
		}
		JsonData boss = enemies[2];
		Assert.Equal(5, tiles[boss["x"].ToInt() + 1][boss["y"].ToInt() + 1]["type"].ToInt());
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
		JsonData red = monk.getAttackArea(4, 4, 1, 0), blue = monk.getAttackArea(4, 4, 2, 0), green = monk.getAttackArea(4, 4, 3, 0);
		Assert.True(red[5][5].Equals(true) && red[5][4].Equals(false));
		Assert.True(blue[5][4].Equals(true) && blue[5][5].Equals(false));
		Assert.Equal((5, 5, 9, 9), (cells(red), cells(blue), cells(green), cells(monk.getAttackArea(4, 4, 1, 1))));
		Assert.Equal(4, cells(monk.getAttackArea(0, 0, 3, 0)));

		// Attributes: the updates' and the pet's att and def add to the hero's own.
		JsonData status = SM.getStatus();
		int skin = status["skin"].ToInt();
		JsonData updates = Tool.copyJson(SM.getUpdates());
		JsonData bare = monk.getAttribute(skin, updates, null);
		updates["fire"]["att"] = updates["fire"]["att"].ToInt() + 2;
		JsonData attr = monk.getAttribute(skin, updates, SM.getPet());
		JsonData pet = SM.getPet().getStatus();
		Assert.Equal(bare["fire"]["att"].ToInt() + 2 + pet["fire"]["att"].ToInt(), attr["fire"]["att"].ToInt());
		Assert.Equal(bare["earth"]["def"].ToInt() + pet["earth"]["def"].ToInt(), attr["earth"]["def"].ToInt());
		Assert.Equal(status["charsAttr"]["water"]["att"].ToInt(), monk.getAttribute(skin, SM.getUpdates(), SM.getPet())["water"]["att"].ToInt());
	}
}
