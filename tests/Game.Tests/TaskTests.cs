using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class TaskTests : GameTest
{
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
		ToBattle("A-2", "A-1");
		Run("click GameLayer showTask");
		Assert.Contains("_lTaskWin/_labels/_labels0: Kill 3 monsters [0/3]", Screen());
		Run("click GameTaskWinLayer closeTask");
		// A sturdy hero: this is about the task, not about the greedy player's survival.
		SM.getStatus()["maxhp"] = 99;
		SM.getStatus()["hp"] = 99;
		PlayUntilWon(40);
		GameTaskWinLayer win = Find<GameLayer>()._lTaskWin;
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
		JsonData elite = SM.getMonsters()[Enumerable.Range(0, 4).First(i => i != SM.getBossNumber() && !SM.getMonsters()[i].isTrue("isdead"))];
		elite["elitetype"] = ELITETYPE.attack;
		Touch(2, 2);
		Run("click GameLayer go", "wait 8");
		Assert.True(king.isTrue("isdead"));
		var slimes = Enumerable.Range(0, SM.getMonsters().Count).Select(i => SM.getMonsters()[i]).Where(m => m.isTrue("isFromBoss")).ToList();
		Assert.Equal(4, slimes.Count);
		// A living elite's bonus goes to each of the four alike.
		Assert.Single(slimes.Select(m => m["att"].ToInt() - m["oringinatt"].ToInt()).Distinct());
		Assert.All(slimes, m => Assert.Equal(3, SM.getTiles()[m["x"].ToInt()][m["y"].ToInt()]["type"].ToInt()));
		Assert.Empty(Engine.errors);
	}
}
