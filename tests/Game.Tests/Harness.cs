using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the player from the first scene with a fresh save folder and a seeded Random.</summary>
public abstract class GameTest : IDisposable
{
	protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		Directory.CreateDirectory(saveDir);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
		Engine.Reset();
		UnityEngine.Random.InitState(7);
		Player.Boot();
	}

	protected void Run(params string[] lines)
	{
		foreach (string line in lines) Player.Execute(line, output);
	}

	protected string Screen()
	{
		output.GetStringBuilder().Clear();
		Run("screen");
		return output.ToString();
	}

	/// <summary>The first T under the live roots, active or not.</summary>
	protected static T Find<T>() => Engine.Roots().Select(r => r.GetComponentInChildren<T>(true)).FirstOrDefault(c => c != null);

	/// <summary>From the start to a mission's battle (the map first played up to "played" by MapLayer.dropTiles),
	/// GameScene loaded by missionGo, its tutorial part closed.</summary>
	protected void ToBattle(string mission = "A-1", string played = null)
	{
		Run("wait 3", "click HomeScene startGame", "wait 25");
		if (played != null) Run("click MapLayer dropTiles " + played, "wait 1");
		Run("click MissionMapLayer showMissionInfo " + mission, "click MissionMapLayer missionStart", "wait 1",
			"click MissionPrepareLayer missionGo", "wait 4");
		if (Find<TutorialLayer>().gameObject.activeSelf) Run("click TutorialLayer next");
	}

	protected static GAMESTATE State() => (GAMESTATE)typeof(GameLayer).GetField("_state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<GameLayer>());

	protected void Touch(int x, int y) => Run("click GameLayer tileOnTouch {\"x\":" + x + ",\"y\":" + y + "}");

	protected static int Alive() => Enumerable.Range(0, SM.getMonsters().Count).Count(i => !SM.getMonsters()[i].isTrue("isdead"));

	/// <summary>The shortest route within the hero's steps (to any of the 8 neighbours) to the tile whose colour's attack
	/// area holds the most live monsters (else the tile nearest one), and the monsters that area holds.</summary>
	protected static List<Vector2Int> BestRoute(out List<int> targets)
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
	protected void PlayRound()
	{
		if (Find<TutorialLayer>().gameObject.activeSelf) Run("click TutorialLayer next");
		List<Vector2Int> route = BestRoute(out _);
		foreach (Vector2Int p in route) Touch(p.x, p.y);
		Run("click GameLayer go");
		for (int i = 0; i < 300 && State() == GAMESTATE.Action && Alive() > 0; i++) Run("wait 0.1");
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(saveDir, true);
	}
}
