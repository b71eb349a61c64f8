using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BattleTests : GameTest
{
	readonly ITestOutputHelper log;
	public BattleTests(ITestOutputHelper log) { this.log = log; }

	void ToBattle()
	{
		Run("wait 3", "click HomeScene startGame", "wait 25", "click MissionMapLayer showMissionInfo A-1",
			"click MissionMapLayer missionStart", "wait 1", "click MissionPrepareLayer missionGo", "wait 4");
	}

	static T Find<T>() => Engine.Roots().Select(r => r.GetComponentInChildren<T>(true)).FirstOrDefault(c => c != null);

	static GAMESTATE State() => (GAMESTATE)typeof(GameLayer).GetField("_state", BindingFlags.NonPublic | BindingFlags.Instance)
		.GetValue(Find<GameLayer>());

	static bool Walkable(JsonData t) => t["type"].ToInt() == 2 || (t["type"].ToInt() == 8 && t["trap"].isTrue("canMove"));

	/// <summary>The shortest route (within the hero's steps) to the tile whose colour's attack area holds the most live monsters.</summary>
	static List<Vector2Int> BestRoute()
	{
		JsonData tiles = SM.getTiles(), monsters = SM.getMonsters();
		Vector3 s = SM.getStartpoint();
		int steps = SM.getStatus()["charsAttr"]["step"].ToInt();
		var prev = new Dictionary<Vector2Int, Vector2Int>();
		var depth = new Dictionary<Vector2Int, int> { [new Vector2Int((int)s.x, (int)s.y)] = 0 };
		var open = new Queue<Vector2Int>(depth.Keys);
		Vector2Int best = depth.Keys.First();
		int bestHits = int.MinValue;
		while (open.Count > 0)
		{
			Vector2Int p = open.Dequeue();
			if (depth[p] > 0)
			{
				JsonData area = SM.getHero().getAttackArea(p.x, p.y, tiles[p.x][p.y]["color"].ToInt(), 0);
				int hits = 0, near = 99;
				for (int i = 0; i < monsters.Count; i++)
					if (!monsters[i].isTrue("isdead"))
					{
						if (area[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt()].Equals(true)) hits += 100;
						near = Math.Min(near, Math.Max(Math.Abs(monsters[i]["x"].ToInt() - p.x), Math.Abs(monsters[i]["y"].ToInt() - p.y)));
					}
				hits -= near;
				if (hits > bestHits) { bestHits = hits; best = p; }
			}
			if (depth[p] == steps) continue;
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
				{
					var q = new Vector2Int(p.x + dx, p.y + dy);
					if (q.x < 0 || q.x > 8 || q.y < 0 || q.y > 8 || depth.ContainsKey(q) || !Walkable(tiles[q.x][q.y])) continue;
					depth[q] = depth[p] + 1; prev[q] = p; open.Enqueue(q);
				}
		}
		var route = new List<Vector2Int>();
		for (Vector2Int p = best; prev.ContainsKey(p); p = prev[p]) route.Insert(0, p);
		return route;
	}

	/// <summary>Plays rounds until the battle is no longer in the prepare state after a round.</summary>
	void PlayBattle(int maxRounds)
	{
		for (int r = 0; r < maxRounds && Engine.currentScene == "GameScene"; r++)
		{
			var tutor = Find<TutorialLayer>();
			if (tutor != null && tutor.gameObject.activeSelf) Run("click TutorialLayer next");
			if (State() != GAMESTATE.Prepare) return;
			var route = BestRoute();
			if (route.Count == 0) return;
			foreach (var p in route) Run("click GameLayer tileOnTouch {\"x\":" + p.x + ",\"y\":" + p.y + "}");
			Run("click GameLayer go");
			for (int i = 0; i < 200 && State() == GAMESTATE.Action; i++) Run("wait 0.1");
			log.WriteLine("round " + r + " route " + string.Join(" ", route) + " -> " + State() + " hp " + SM.getStatus()["hp"] + " monsters " + string.Join(" ", Enumerable.Range(0, SM.getMonsters().Count).Select(i => SM.getMonsters()[i]["name"] + ":" + SM.getMonsters()[i]["hp"] + (SM.getMonsters()[i].isTrue("isdead") ? "x" : ""))));
		}
	}

	[Fact]
	public void Explore()
	{
		ToBattle();
		PlayBattle(30);
		Run("wait 3");
		log.WriteLine(Screen());
		log.WriteLine("gold " + SM.getStatus()["gold"] + " scrolls " + SM.getStatus()["scrolls"].ToJson());
		Run("click GameLayer backToMap", "wait 4");
		log.WriteLine(Screen());
		log.WriteLine(string.Join("\n", Engine.errors));
	}

	[Theory]
	[InlineData("monk")]
	[InlineData("mage")]
	[InlineData("archer")]
	public void ExploreSkills(string hero)
	{
		Run("wait 3", "click HomeScene changeHero " + hero);
		ToBattle();
		Run("click TutorialLayer next");
		for (int k = 0; k < 3; k++)
		{
			Run("click GameLayer caseMagic " + k, "wait 3");
			log.WriteLine("skill " + k + " state " + State() + " mp " + SM.getStatus()["mp"] + " buff " + SM.getStatus()["buff"].ToJson());
			var tutor = Find<TutorialLayer>();
			if (tutor != null && tutor.gameObject.activeSelf) Run("click TutorialLayer next");
		}
		PlayBattle(25);
		Run("wait 3");
		log.WriteLine("scene " + Engine.currentScene + " reward " + Find<GameRewardLayer>()?.gameObject.activeSelf);
		log.WriteLine(string.Join("\n", Engine.errors));
	}

	[Fact]
	public void ExploreLost()
	{
		ToBattle();
		Run("click TutorialLayer next");
		SM.getStatus()["hp"] = 1; SM.getStatus()["armor"] = 0;
		PlayBattle(10);
		Run("wait 4");
		log.WriteLine(Screen());
		log.WriteLine("gem " + SM.getStatus()["gem"] + " hist " + DB.getHistory().Count + " opt gem " + DB.getOption()["gem"]);
		Run("click GameLayer lostToHome", "wait 1");
		log.WriteLine(Screen());
		Run("click AchieveLayer closeLayer", "wait 3");
		log.WriteLine(Screen());
		log.WriteLine(string.Join("\n", Engine.errors));
	}
}
