using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class TaskTests : GameTest
{
	/// <summary>A new run; the map as after playing "played"; mission started and prepared; GameScene loaded by missionGo.</summary>
	void ToBattle(string mission, string played = "A-1")
	{
		Run("wait 3", "click HomeScene startGame", "wait 25", "click MapLayer dropTiles " + played, "wait 1",
			"click MissionMapLayer showMissionInfo " + mission, "click MissionMapLayer missionStart", "wait 1",
			"click MissionPrepareLayer missionGo", "wait 4");
	}

	static readonly int[][] dirs = { new[] { 1, 0 }, new[] { -1, 0 }, new[] { 0, 1 }, new[] { 0, -1 } };

	bool Walkable(JsonData tiles, int x, int y)
	{
		if (x < 0 || y < 0 || x > 8 || y > 8) return false;
		int t = tiles[x][y]["type"].ToInt();
		return t == 0 || t == 2 || (t == 8 && tiles[x][y]["trap"].isTrue("canMove"));
	}

	int Targets(int x, int y)
	{
		int c = SM.getTiles()[x][y]["color"].ToInt();
		JsonData area = SM.getHero().getAttackArea(x, y, c, 0);
		JsonData m = SM.getMonsters();
		string[] els = { "", "fire", "water", "earth" };
		int att = c >= 1 && c <= 3 ? SM.getStatus()["charsAttr"][els[c]]["att"].ToInt() : 0;
		int n = 0;
		for (int i = 0; i < m.Count; i++)
			if (!m[i].isTrue("isdead") && area[m[i]["x"].ToInt()][m[i]["y"].ToInt()].ToString() == "True") n += Math.Max(0, att - m[i]["def"].ToInt());
		return n;
	}

	int Danger(int x, int y)
	{
		JsonData m = SM.getMonsters();
		int n = 0;
		for (int i = 0; i < m.Count; i++)
			if (!m[i].isTrue("isdead") && m[i]["wait"].ToInt() == 0
				&& I.MONSTERS[m[i]["name"].ToString()].getAttackArea(m[i]["x"].ToInt(), m[i]["y"].ToInt(), m[i])[x][y].ToString() == "True") n += m[i]["att"].ToInt();
		return n;
	}

	/// <summary>One round of a greedy player: the reachable tile that hits most monsters, else a step toward the nearest.</summary>
	void PlayRound()
	{
		Run("click TutorialLayer next", "click TutorialLayer next", "click TutorialLayer next");
		JsonData tiles = SM.getTiles();
		Vector3 s = SM.getStartpoint();
		int steps = SM.getStatus()["charsAttr"]["step"].ToInt();
		var prev = new Dictionary<(int, int), (int, int)>();
		var dist = new Dictionary<(int, int), int> { [((int)s.x, (int)s.y)] = 0 };
		var q = new Queue<(int, int)>();
		q.Enqueue(((int)s.x, (int)s.y));
		while (q.Count > 0)
		{
			var c = q.Dequeue();
			foreach (var d in dirs)
			{
				var n = (c.Item1 + d[0], c.Item2 + d[1]);
				if (dist.ContainsKey(n) || !Walkable(tiles, n.Item1, n.Item2)) continue;
				dist[n] = dist[c] + 1; prev[n] = c; q.Enqueue(n);
			}
		}
		var best = dist.Keys.Where(k => dist[k] > 0 && dist[k] <= steps).OrderByDescending(k => Targets(k.Item1, k.Item2) * 10 - Danger(k.Item1, k.Item2) * 3 - dist[k]).FirstOrDefault();
		if (Targets(best.Item1, best.Item2) == 0)
		{
			JsonData m = SM.getMonsters();
			best = dist.Keys.Where(k => dist[k] > 0).OrderBy(k => Enumerable.Range(0, m.Count).Where(i => !m[i].isTrue("isdead"))
				.Select(i => Math.Abs(m[i]["x"].ToInt() - k.Item1) + Math.Abs(m[i]["y"].ToInt() - k.Item2)).DefaultIfEmpty(0).Min() * 10 + dist[k] + Danger(k.Item1, k.Item2) * 10).First();
			while (dist[best] > steps) best = prev[best];
		}
		var route = new List<(int, int)>();
		for (var c = best; dist[c] > 0; c = prev[c]) route.Insert(0, c);
		foreach (var c in route) Run("click GameLayer tileOnTouch {\"x\":" + c.Item1 + ",\"y\":" + c.Item2 + "}");
		Run("click GameLayer go", "wait 8");
	}

	void PlayUntilWon(int rounds)
	{
		for (int r = 0; r < rounds && SM.getStatus()["hp"].ToInt() > 0 && !SM.isKillAllMonster(); r++)
			PlayRound();
		Run("wait 3");
	}

	/// <summary>A-2 (task: kill 3): the task view in battle, the win shows it done, the map adds its fire star.</summary>
	[Fact]
	public void TaskCountedInBattleAddsStarOnTheMap()
	{
		ToBattle("A-2");
		Run("click TutorialLayer next", "click GameLayer showTask");
		Assert.Contains("_lTaskWin/_labels/_labels0: Kill 3 monsters [0/3]", Screen());
		Run("click GameTaskWinLayer closeTask");
		PlayUntilWon(20);
		GameTaskWinLayer win = Engine.Roots().SelectMany(g => g.GetComponentsInChildren<GameLayer>()).First()._lTaskWin;
		Assert.True(win.gameObject.activeSelf && win._winTitle.activeSelf && win._checks[0].activeSelf);
		Assert.Contains("_lTaskWin/_labels/_labels0: Kill 3 monsters [4/3]", Screen());
		Run("click GameLayer toReward", "wait 2", "click GameLayer backToMap", "wait 4");
		Assert.Equal("MapScene", Engine.currentScene);
		Assert.Equal("[1,1]", DB.getOption()["stars"]["fire"].ToJson());
		Assert.Empty(Engine.errors);
	}

	/// <summary>Each of the 15 kinds, with the calls GameLayer makes during a battle, met and missed.</summary>
	[Theory]
	[InlineData("Destroy", "[2]", "destroy destroy", true)]
	[InlineData("Destroy", "[2]", "destroy", false)]
	[InlineData("HurtLessThen", "[10]", "hurt:6:bat hurt:4:bat", true)]
	[InlineData("HurtLessThen", "[10]", "hurt:6:bat hurt:5:bat", false)]
	[InlineData("KillMonster", "[2]", "kill:bat:red kill:imp:blue", true)]
	[InlineData("KillMonster", "[2]", "kill:bat:red", false)]
	[InlineData("KillMonsterByElement", "[\"blue\",\"dryad\"]", "kill:dryad:blue", true)]
	[InlineData("KillMonsterByElement", "[\"blue\",\"dryad\"]", "kill:dryad:red kill:bat:blue", false)]
	[InlineData("KillMonsterFirst", "[\"bat\"]", "kill:bat:red kill:imp:red", true)]
	[InlineData("KillMonsterFirst", "[\"bat\"]", "kill:imp:red kill:bat:red", false)]
	[InlineData("KillMonsterLast", "[\"bat\"]", "kill:imp:red kill:bat:red", true)]
	[InlineData("KillMonsterLast", "[\"bat\"]", "kill:bat:red kill:imp:red", false)]
	[InlineData("KillMonsterLessThen", "[2,\"ghost\"]", "round round kill:ghost:red", true)]
	[InlineData("KillMonsterLessThen", "[2,\"ghost\"]", "round round round kill:ghost:red", false)]
	[InlineData("NoHurtByMonster", "[\"gargoyle\"]", "hurt:3:bat", true)]
	[InlineData("NoHurtByMonster", "[\"gargoyle\"]", "block:3:gargoyle", false)]
	[InlineData("BlockAllFromMonster", "[\"medusa\"]", "block:3:medusa hurt:3:bat", true)]
	[InlineData("BlockAllFromMonster", "[\"medusa\"]", "hurt:3:medusa", false)]
	[InlineData("NoHurtByTrap", "[]", "hurt:3:bat", true)]
	[InlineData("NoHurtByTrap", "[]", "hurt:5:nail", false)]
	[InlineData("NoUseSkill", "[]", "move round", true)]
	[InlineData("NoUseSkill", "[]", "skill", false)]
	[InlineData("OneHitMoreThen", "[\"red\",8]", "hit:red:7 hit:red:8", true)]
	[InlineData("OneHitMoreThen", "[\"red\",8]", "hit:red:7 hit:blue:9", false)]
	[InlineData("RoundLessThen", "[2]", "round round", true)]
	[InlineData("RoundLessThen", "[2]", "round round round", false)]
	[InlineData("StepLessThen", "[2]", "move move", true)]
	[InlineData("StepLessThen", "[2]", "move move move", false)]
	[InlineData("TotalHitMoreThen", "[\"green\",10]", "hit:green:6 hit:green:4", true)]
	[InlineData("TotalHitMoreThen", "[\"green\",10]", "hit:green:6 hit:red:4", false)]
	public void TaskConditions(string kind, string param, string events, bool finished)
	{
		TASK.initMission(JsonMapper.ToObject("[{\"name\":\"" + kind + "\",\"param\":" + param + ",\"stars\":\"fire\"}]"));
		foreach (string e in events.Split(' '))
		{
			string[] a = e.Split(':');
			JsonData who = a.Length > 2 ? JsonMapper.ToObject("{\"name\":\"" + a[2] + "\"}") : null;
			switch (a[0])
			{
				case "destroy": TASK.destroy(JsonMapper.ToObject("{}")); break;
				case "hurt": case "block": TASK.hurt(JsonMapper.ToObject("{\"d\":" + a[1] + ",\"isblock\":" + (a[0] == "block" ? "true" : "false") + "}"), who); break;
				case "kill": TASK.killMons(JsonMapper.ToObject("{\"name\":\"" + a[1] + "\"}"), a[2]); break;
				case "hit": TASK.hitMons(JsonMapper.ToObject("{\"c\":\"" + a[1] + "\",\"d\":" + a[2] + "}"), JsonMapper.ToObject("{}")); break;
				case "round": TASK.roundEnd(); break;
				case "move": TASK.move(JsonMapper.ToObject("{}")); break;
				case "skill": TASK.useKill(0); break;
			}
		}
		Assert.Equal(finished, TASK.getTasks()[0].isFinish());
	}

	/// <summary>An elite mission makes every monster elite, each shown with its crown; randomElite follows the per-mille rate.</summary>
	[Fact]
	public void ElitesByRateAndType()
	{
		ToBattle("A-4", "A-2");
		string[] crowns = { "", "crown_blue", "crown_red", "crown_yellow" };
		JsonData monsters = SM.getMonsters();
		MonsterInfo[] infos = Engine.Roots().SelectMany(g => g.GetComponentsInChildren<MonsterInfo>()).ToArray();
		Assert.Equal(monsters.Count, infos.Length);
		for (int i = 0; i < monsters.Count; i++)
		{
			int type = monsters[i]["elitetype"].ToInt();
			Assert.InRange(type, 1, 3);
			Assert.Contains(infos, info => info.getName() == monsters[i]["name"].ToString() && info._eliteIcon.sprite.name.EndsWith(crowns[type]));
		}
		Assert.Equal(0, MM.randomElite(JsonMapper.ToObject("{\"elitetype\":0}"), 0, new[] { 2 })["elitetype"].ToInt());
		Assert.Equal(2, MM.randomElite(JsonMapper.ToObject("{\"elitetype\":0}"), 1000, new[] { 2 })["elitetype"].ToInt());
		Assert.Empty(Engine.errors);
	}

	/// <summary>The slime king (A-5 boss; seeded roll) at 1 hp, hit from (2,2), splits into four slimes on a 2x2 block when it dies.</summary>
	[Fact]
	public void SlimeKingSplitsWhenKilled()
	{
		ToBattle("A-5", "A-4");
		JsonData king = SM.getBoss();
		Assert.Equal("slimeking", king["name"].ToString());
		king["hp"] = 1;
		Run("click TutorialLayer next", "click GameLayer tileOnTouch {\"x\":2,\"y\":2}", "click GameLayer go", "wait 8");
		Assert.True(king.isTrue("isdead"));
		var slimes = Enumerable.Range(0, SM.getMonsters().Count).Select(i => SM.getMonsters()[i]).Where(m => m.isTrue("isFromBoss")).ToList();
		Assert.Equal(4, slimes.Count);
		Assert.All(slimes, m => Assert.Equal(3, SM.getTiles()[m["x"].ToInt()][m["y"].ToInt()]["type"].ToInt()));
		Assert.Empty(Engine.errors);
	}

	/// <summary>A nail trap hurts the tile it stands on only in form 1, for 5; a trap's hurt (as GameLayer reports it) fails NoHurtByTrap.</summary>
	[Fact]
	public void NailTrapHurtsInFormOne()
	{
		iTrap nail = I.TRAP["nail"];
		Assert.Equal("True", nail.getAttackArea(4, 4, 1)[4][4].ToString());
		Assert.Equal("False", nail.getAttackArea(4, 4, 0)[4][4].ToString());
		Assert.Equal(5, nail.getDamage());
		TASK.initMission(JsonMapper.ToObject("[{\"name\":\"NoHurtByTrap\",\"param\":[],\"stars\":\"earth\"}]"));
		TASK.hurt(JsonMapper.ToObject("{\"d\":" + nail.getDamage() + ",\"isblock\":false}"), nail.getStatus());
		Assert.False(TASK.getTasks()[0].isFinish());
	}

	/// <summary>The pet adds its hp, mp and step to the hero's status: the dog 10 hp, the monkey 1 step.</summary>
	[Fact]
	public void PetAddsToHeroStatus()
	{
		Run("wait 3");
		JsonData status = SM.getStatus();
		status["pet"] = "dog";
		SM.updateStatus();
		int hp = status["maxhp"].ToInt(), mov = status["mov"].ToInt();
		status["pet"] = "monkey";
		SM.updateStatus();
		Assert.Equal(hp - 10, status["maxhp"].ToInt());
		Assert.Equal(mov + 1, status["mov"].ToInt());
	}
}
