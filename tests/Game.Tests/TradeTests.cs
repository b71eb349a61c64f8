using System;
using System.IO;
using LitJson;
using UnityEngine;
using Xunit;

public class TradeTests : GameTest, IDisposable
{
	const string Trade = "MissionMapLayer/_tradeLayer";
	readonly TextWriter stderr = Console.Error;
	readonly StringWriter err = new StringWriter();

	public TradeTests()
	{
		Console.SetError(err);
	}

	void IDisposable.Dispose()
	{
		Console.SetError(stderr);
		Dispose();
	}

	/// <summary>No exception in frames nor in the clicks (the player reports those on stderr), no click missed.</summary>
	void NoErrors()
	{
		Assert.Empty(Engine.errors);
		Assert.DoesNotContain("exception", err.ToString());
		Assert.DoesNotContain("error:", err.ToString() + output);
	}

	/// <summary>A new run on the map; continueMap (what the battle's return calls) plays A-1 out, so open.</summary>
	void ToMapAfterA1()
	{
		Run("wait 3", "click HomeScene startGame", "wait 30", "click MissionMapLayer continueMap", "wait 1");
	}

	void ToShop(int gold)
	{
		ToMapAfterA1();
		SM.getStatus()["gold"] = gold;
		Run("click MapLayer touchTile x12-y21", "click MissionMapLayer missionStart", "wait 1");
	}

	[Fact]
	public void ShopSellsPotionScrollAndCardForGold()
	{
		ToShop(200);
		JsonData status = SM.getStatus();
		int scrolls = status["scrolls"][0].ToInt() + status["scrolls"][1].ToInt() + status["scrolls"][2].ToInt();
		int deck = SM.getCards().Count;
		string dump = Screen();
		int cost(int j) => int.Parse(System.Text.RegularExpressions.Regex.Match(dump, "_cost" + j + ": (\\d+)").Groups[1].Value);
		Run("click " + Trade + "/_goods/_goods0 MouseClick", "click " + Trade + "/_goods/_goods6 MouseClick", "click " + Trade + "/_goods/_goods9 MouseClick");
		Assert.Equal(deck + 1, SM.getCards().Count);
		Assert.True(status["scrolls"][0].ToInt() + status["scrolls"][1].ToInt() + status["scrolls"][2].ToInt() > scrolls);
		Assert.Equal(1, SM.getCareer()["hpbuy"].ToInt());
		Assert.Equal(200 - cost(0) - cost(6) - cost(9), status["gold"].ToInt());
		Run("click MapTradeLayer go", "wait 1");
		Assert.True(MISSION.getMission()["A-4"].isTrue("canPlay"));
		NoErrors();
	}

	[Fact]
	public void SafeboxSlotBoughtWithGemsKeepsACardForTheNextRun()
	{
		JsonData option = DB.getOption();
		option["gem"] = 100;
		DB.saveOption(option);
		ToShop(0);
		Run("click " + Trade + "/_goods/_goods4 MouseClick", "click MapTradeLayer safeBoxButton 0");
		Assert.Equal(0, SM.getStatus()["gem"].ToInt());
		Assert.Equal(1, SM.getStatus()["safeboxqty"]["normal"].ToInt());
		int deck = SM.getCards().Count;
		Run("click MapTradeLayer safeBoxButton 0", "click " + Trade + "/_safeboxCardListContext/_safeboxCardListContext/Card1(Clone) MouseClick");
		string name = SM.getStatus()["safeboxcards"]["normal"][0]["name"].ToString();
		Assert.Equal(deck - 1, SM.getCards().Count);
		Run("click MapTradeLayer go", "wait 1", "click MissionMapLayer giveUpGame", "wait 1", "click LostLayer closeLayer", "wait 1", "click AchieveLayer closeLayer", "wait 3");
		Assert.Equal("HomeScene", Engine.currentScene);

		Run("click HomeScene startGame", "wait 3");
		Assert.Equal(name, SM.getStatus()["safeboxcards"]["normal"][0]["name"].ToString());
		string start = "AGFD"[SM.getStatus()["mapStart"].ToInt()] + "-";
		Run("click MissionMapLayer showMissionInfo " + start + "1", "click MissionMapLayer continueMap", "wait 1");
		SM.getStatus()["gold"] = 50;
		Run("click MissionMapLayer showMissionInfo " + start + "3", "click MissionMapLayer missionStart", "wait 1");
		deck = SM.getCards().Count;
		Run("click " + Trade + "/_goods/_goods4 MouseClick", "click " + Trade + "/safeBoxCards/safeBoxCards0 MouseClick");
		Assert.Equal(deck + 1, SM.getCards().Count);
		Assert.Equal(name, SM.getCards()[deck]["name"].ToString());
		Assert.True(SM.getStatus()["safeboxcards"]["normal"][0] == null);
		Assert.Equal(1, SM.getCareer()["safeboxtime"].ToInt());
		Assert.True(SM.getStatus()["gold"].ToInt() <= 50 - 10);
		NoErrors();
	}

	/// <summary>The level skill's service (MissionMapLayer.castLvlSkill, free) on the first card offered.</summary>
	[Theory]
	[InlineData("remove")]
	[InlineData("copy")]
	[InlineData("upgrade")]
	[InlineData("change")]
	public void CardServiceChangesTheDeck(string service)
	{
		ToMapAfterA1();
		SM.getStatus()["lvlskill"] = service;
		int picked = 2;
		SM.getCards()[picked]["skillmark"] = true;
		JsonData before = Tool.copyJson(SM.getCards());
		Run("click MissionMapLayer castLvlSkill", "click ServiceCardListLayer selectCard 0", "click ServiceCardListLayer confirmSelect", "wait 2");
		JsonData after = SM.getCards();
		if (service == "remove") Assert.Equal(before.Count - 1, after.Count);
		if (service == "copy") Assert.Equal(before[picked]["name"].ToString(), after[before.Count]["name"].ToString());
		if (service == "upgrade") Assert.True(after[picked].isTrue("hasup"));
		if (service == "change")
		{
			Assert.Equal(before.Count, after.Count);
			JsonData added = after[after.Count - 1];
			Assert.NotEqual(before[picked]["name"].ToString(), added["name"].ToString());
			Assert.True(added["rank"].ToInt() >= before[picked]["rank"].ToInt());
		}
		Assert.Equal(20, SM.getStatus()["gold"].ToInt());
		Assert.Equal(0, SM.getStatus()["lvlskillnum"].ToInt());
		NoErrors();
	}

	[Fact]
	public void ShopCardServiceCostsGold()
	{
		ToShop(100);
		int deck = SM.getCards().Count;
		Run("click " + Trade + "/_goods/_goods5 MouseClick", "click ServiceCardListLayer selectCard 0", "click ServiceCardListLayer confirmSelect", "wait 2", "click ServiceCardListLayer closeLayer");
		Assert.Equal(0, SM.getStatus()["gold"].ToInt());
		Assert.True(deck != SM.getCards().Count || SM.getCards()[0].isTrue("hasup"));
		Assert.Contains("_cost5: " + L.getText("sellout"), Screen());
		NoErrors();
	}

	/// <summary>The genie stands on a battle mission opened after A-1; the battle's return there (checkGenie) lets it talk.</summary>
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void GenieGivesAFreeServiceOrRest(int choice)
	{
		ToMapAfterA1();
		JsonData genie = SM.getStatus()["nextcardget"][0];
		JsonData current = DB.getCurrent();
		current["playingmission"] = Map.getMap()[genie["tile"].ToString()]["mission"];
		DB.saveCurrent(current);
		SM.getStatus()["hp"] = 1;
		int deck = SM.getCards().Count;
		Run("click MapLayer checkGenie", "click Genie onClick", "wait 1", "click MissionMapLayer/_cardServiceLayer/_cards/_cards" + choice + " MouseClick");
		if (choice == 0)
		{
			Run("click ServiceCardListLayer selectCard 0", "click ServiceCardListLayer confirmSelect", "wait 2", "click ServiceCardListLayer closeLayer");
			Assert.NotEqual(deck, genie["type"].ToString() == "upgrade" ? -1 : SM.getCards().Count);
		}
		else
			Assert.Equal(1 + System.Math.Max(SM.getStatus()["maxhp"].ToInt() * 15 / 100, 3), SM.getStatus()["hp"].ToInt());
		Assert.Equal(20, SM.getStatus()["gold"].ToInt());
		Assert.Equal(1, SM.getCareer()["cardget"].ToInt());
		// A genie stands only on a mission with a battle: never on the shop A-3, which ends without checkGenie.
		for (int i = 0; i < 8; i++) Run("click MapLayer randomNextGenie x0-y0");
		foreach (JsonData g in SM.getStatus()["nextcardget"])
			Assert.True(MISSION.getMission()[Map.getMap()[g["tile"].ToString()]["mission"].ToString()].isNotNull("battle"));
		NoErrors();
	}

	/// <summary>O-2 is opened (as the map saves it after O-1) and the run continued from home.</summary>
	[Fact]
	public void SummonDealsAndSellsCards()
	{
		ToMapAfterA1();
		MISSION.getMission()["O-2"]["isShow"] = true;
		MISSION.getMission()["O-2"]["canPlay"] = true;
		SM.getStatus()["gold"] = 80;
		Run("click MissionMapLayer saveGame", "click MissionMapLayer option", "wait 2", "click HomeScene startGame", "wait 3");
		int deck = SM.getCards().Count;
		Run("click MapLayer touchTile x21-y27", "click MissionMapLayer missionStart", "wait 1", "click MapSummonLayer turnOverCard", "wait 2");
		Run("click MissionMapLayer/_summonLayer/_cards/_cards0 MouseClick", "click MissionMapLayer/_summonLayer/_cards/_cards1 MouseClick", "click MissionMapLayer/_summonLayer/_cards/_cards2 MouseClick");
		Assert.Equal(deck + 2, SM.getCards().Count);
		Assert.Equal(5, SM.getStatus()["gold"].ToInt());
		Run("click MapSummonLayer exit", "wait 1");
		Assert.True(MISSION.getMission()["O-4"].isTrue("canPlay"));
		NoErrors();
	}

	/// <summary>Back on the map from the A-5 boss (as GameLayer.backToMap loads it): the box gives a card, then the rewards.</summary>
	[Fact]
	public void TreasureBoxAfterBossGivesCardTokenGemsAndPieces()
	{
		ToMapAfterA1();
		MISSION.getMission()["A-5"]["isShow"] = true;
		MISSION.getMission()["A-5"]["canPlay"] = true;
		Run("click MissionMapLayer saveGame");
		JsonData current = DB.getCurrent();
		current["playingmission"] = "A-5";
		DB.saveCurrent(current);
		Tool.SceneParam["backToMap"] = true;
		Scenes.load("MapScene", "", 0);
		Run("wait 2");
		int deck = SM.getCards().Count, gem = SM.getStatus()["gem"].ToInt();
		Run("click MissionTreasureBoxLayer openTreasurebox", "wait 1", "click MissionMapLayer/_treasureboxLayer/_cards/_cards1 MouseClick", "wait 1", "click MissionTreasureBoxLayer openTreasurebox", "wait 1");
		Assert.Equal(deck + 1, SM.getCards().Count);
		Assert.Equal(1, SM.getCards()[deck]["rank"].ToInt());
		Assert.Equal(2, SM.getStatus()["cardChangeNum"].ToInt());
		Assert.InRange(SM.getStatus()["gem"].ToInt() - gem, 10, 19);
		Assert.Equal(50, DB.getOption()["piece"]["mage"][0].ToInt());
		Assert.False(DB.getOption().isTrue("firstboss"));
		Run("click MissionTreasureBoxLayer exit", "wait 2");
		Assert.True(MISSION.getMission()["O-1"].isTrue("canPlay"));
		NoErrors();
	}

	[Fact]
	public void ShortGoldOrGemsRefuseTheBuy()
	{
		ToShop(20);
		int deck = SM.getCards().Count;
		Run("click " + Trade + "/_goods/_goods0 MouseClick", "click " + Trade + "/_goods/_goods9 MouseClick", "click " + Trade + "/_goods/_goods4 MouseClick", "click MapTradeLayer safeBoxButton 0");
		Assert.Equal(20, SM.getStatus()["gold"].ToInt());
		Assert.Equal(deck, SM.getCards().Count);
		Assert.Equal(0, SM.getCareer()["hpbuy"].ToInt());
		Assert.Equal(0, SM.getStatus()["safeboxqty"]["normal"].ToInt());
		NoErrors();
	}

	/// <summary>Draws take only names the pool still holds (classless or the hero's class), by the rank each draw asks for.</summary>
	[Fact]
	public void CardDrawsFollowRankClassAndPool()
	{
		Run("wait 1");
		JsonData pool = CM.getOriginCardPool("mage");
		foreach (string name in pool.Keys)
			Assert.True(CM.getOneNewCard(name)["class"] == null || CM.getOneNewCard(name)["class"].ToString() == "mage");
		pool["liehuo"] = 0;
		for (int n = 0; n < 30; n++)
		{
			JsonData summon = CM.randomSummonCardsNew("mage", pool);
			Assert.Equal(new[] { 2, 1, 0, 0 }, new[] { summon[0]["rank"].ToInt(), summon[1]["rank"].ToInt(), summon[2]["rank"].ToInt(), summon[3]["rank"].ToInt() });
			Assert.NotEqual(summon[2]["name"].ToString(), summon[3]["name"].ToString());
			JsonData boss = CM.randomBossRewardNew("mage", n % 4, pool);
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal(n % 4 < 2 ? 1 : 2, boss[i]["rank"].ToInt());
				Assert.True(pool[boss[i]["name"].ToString()].ToInt() > 0);
			}
			JsonData shopRandom = JsonMapper.ToObject("[0,0,0,0,0," + UnityEngine.Random.Range(0, 10000) + "," + UnityEngine.Random.Range(0, 10000) + "," + UnityEngine.Random.Range(0, 10000) + "," + UnityEngine.Random.Range(0, 10000) + "]");
			var trade = CM.getRandomTradeCard(new System.Collections.Generic.List<JsonData>(), pool, 0, shopRandom);
			Assert.Single(trade.FindAll(c => c.isTrue("hasup")));
			Assert.True(trade.TrueForAll(c => c["rank"].ToInt() < 2 && c["name"].ToString() != "liehuo"));
			JsonData old = CM.getOneNewCard("liehuo", true);
			JsonData changed = CM.randomChangeCard(pool, old);
			Assert.True(changed["rank"].ToInt() >= 1 && changed.isTrue("hasup") && changed["name"].ToString() != "liehuo");
		}
		// Each candidate can be drawn, the list's last too: offered in place of a card, or equipped.
		JsonData hand = JsonMapper.ToObject("[]");
		foreach (string name in new[] { "huozhijiyi", "shuizhijiyi", "tuzhijiyi", "liehuo", "douqijiyi" }) hand.Add(CM.getOneNewCard(name));
		var offered = new System.Collections.Generic.HashSet<int>();
		var equipped = new System.Collections.Generic.HashSet<string>();
		for (int n = 0; n < 20; n++)
		{
			foreach (JsonData i in CM.randomChangeCards(hand, 0, JsonMapper.ToObject("[]"))) offered.Add(i.ToInt());
			equipped.Add(CM.randomEquipCard(Tool.copyJson(hand), 1)["equip"][0]["name"].ToString());
		}
		Assert.Equal(5, offered.Count);
		Assert.Equal(5, equipped.Count);
	}

	/// <summary>A suit's bonus comes with two different members; two copies of one member are not a suit.</summary>
	[Theory]
	[InlineData("douqijiyi", 1)]
	[InlineData("huozhijiyi", 0)]
	public void SuitCompletesWithDifferentMembers(string second, int bonus)
	{
		Run("wait 3", "click HomeScene startGame", "wait 1");
		JsonData plain = Tool.copyJson(SM.getUpdates()), suit = Tool.copyJson(SM.getUpdates());
		JsonData one = JsonMapper.ToObject("[]");
		one.Add(CM.getOneNewCard("huozhijiyi"));
		JsonData two = Tool.copyJson(one);
		two.Add(CM.getOneNewCard(second));
		CM.setBattleUpdates(plain, Tool.copyJson(SM.getStatus()), one, MISSION.getMission()["A-2"], Tool.copyJson(SM.getCards()));
		CM.setBattleUpdates(suit, Tool.copyJson(SM.getStatus()), two, MISSION.getMission()["A-2"], Tool.copyJson(SM.getCards()));
		Assert.Equal(plain["fire"]["attup"].ToInt() + bonus, suit["fire"]["attup"].ToInt());
	}
}
