using System;
using System.IO;
using System.Linq;
using LitJson;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>The home screen's jobs (new run, continue, upgrades, achievements, options, language, Steam) and the rules they rest on.</summary>
public class HomeTests : GameTest
{
	// L is loaded once a process; each test starts in the fresh player's language.
	public HomeTests() { L.Init(); }

	static GameObject Root(string name) { return Engine.Roots().First(r => r.name == name); }
	static HomeScene Home() { return Root("HomeScene").GetComponent<HomeScene>(); }

	static void SetOption(Action<JsonData> change)
	{
		JsonData option = DB.getOption();
		change(option);
		DB.saveOption(option);
	}

	// ---------------- jobs ----------------

	[Fact]
	public void NewRunStartsTheMapWithTheChosenHeroPetAndDifficulty()
	{
		SetOption(o => o["difficultunlock"] = true);
		// The monk's skin IDs skip 3: the third step lands on 4.
		Run("wait 3", "click HomeScene changeSkin 1", "click HomeScene changeSkin 1", "click HomeScene changeSkin 1");
		Assert.Equal(4, SM.getStatus()["skin"].ToInt());
		Run("click HomeScene changeHero mage", "click HomeScene changeSkin 1", "click HomeScene changeSkin -1",
			"click PetSelectLayer showLayer", "click PetSelectLayer changePet 1", "click PetSelectLayer closeLayer",
			"click InfoLayer diffcultChange true", "click InfoLayer startGame", "wait 4");
		Assert.Equal("MapScene", Engine.currentScene);
		JsonData status = SM.getStatus();
		Assert.Equal("mage", status["class"].ToString());
		Assert.Equal("fox", status["pet"].ToString());
		Assert.Equal(1, status["difficult"].ToInt());
		Assert.True(status.isNotNull("attrbutemap"));
		Assert.True(Tool.SceneParam.isTrue("isNew"));
		JsonData option = DB.getOption();
		Assert.Equal("monk", option["lastplaychar"].ToString()); // mage skin 0 is not owned
		Assert.Equal("fox", option["lastplaypet"].ToString());
		Assert.Equal(1, option["lastdifficult"].ToInt());
		Assert.Equal(1, option["playTimes"].ToInt());
		Assert.Contains("classLabel: Mage", Screen());
		Assert.Empty(Engine.errors);
	}

	[Theory]
	[InlineData(PROGRESSSTATE.Map, "MapScene")]
	[InlineData(PROGRESSSTATE.Playing, "GameScene")]
	public void ContinueResumesTheSavedRun(PROGRESSSTATE state, string scene)
	{
		// A new mage run reaches the map, which saves it (after the first play's story).
		Run("wait 3", "click HomeScene changeHero mage", "click InfoLayer startGame", "wait 24");
		// The first mission's battle starts, which saves the run as Playing.
		if (state == PROGRESSSTATE.Playing)
			Run("click MapLayer touchTile x10-y18", "click MissionMapLayer missionStart", "wait 2", "click MissionPrepareLayer missionGo", "wait 4");
		Assert.Equal((int)state, DB.getCurrent()["gamestate"].ToInt());
		// The program starts again.
		Engine.Reset();
		Player.Boot();
		Run("wait 3", "click HomeScene startGame", "wait 4");
		Assert.Equal(scene, Engine.currentScene);
		Assert.Equal("mage", SM.getStatus()["class"].ToString());
		Assert.Equal("monk", DB.getOption()["lastplaychar"].ToString());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void UpgradeBuysTheMissingPiecesWithGems()
	{
		SetOption(o => { o["gem"] = 150; o["piece"]["monk"][0] = 20; });
		Run("wait 3", "click UpgradeLayer showLayer");
		Assert.Contains("needLabel: 60", Screen()); // 30 pieces short x piecevalue 2
		Run("click UpgradeLayer upgrade", "click UpgradeLayer closeLayer", "wait 1", "click HeroPieceLayer showLayer");
		JsonData option = DB.getOption();
		Assert.Equal(1, option["skinrank"]["monk"][0].ToInt());
		Assert.Equal(0, option["piece"]["monk"][0].ToInt());
		Assert.Equal(90, option["gem"].ToInt());
		Assert.Contains("_qtyLabel: 0 / 100", Screen());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void AchievementsScreenShowsNewContentPagesAndDetail()
	{
		SetOption(o => o["stars"] = JsonMapper.ToObject("{\"fire\":[10,10],\"water\":[10,10],\"earth\":[10,10]}"));
		Run("wait 3", "click AchieveLayer initLayer", "wait 1");
		string first = Screen();
		Assert.Contains("New card: Fire Domain  <color=#ff4a4aff><size=12>New</size></color>", first);
		Assert.Contains("Shuffle +1  <color", first);
		Run("click AchieveLayer changePage 1");
		Assert.Contains("New suit: War God", Screen());
		Run("click AchieveLayer showAchieve fire", "click NewContent showDetail");
		Assert.Contains("_detailNode/Card1(Clone)/Title:  Fire Domain ", Screen());
		Run("click AchieveLayer closeLayer");
		Assert.False(Home()._achieveLayer.gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void OptionsAreSavedOnCloseAndTheButtonsLeave()
	{
		try { Options(); }
		finally { L.initLanguage(0); }
	}

	void Options()
	{
		Run("wait 3",
			"click HomeScene/_optionLayer/_bgmVolume/_bgmVolume value 0.25", "click OptionLayer bgmChange 0.25",
			"click HomeScene/_optionLayer/_seVolume/_seVolume value 0.5", "click OptionLayer seChange 0.5",
			"click HomeScene/_optionLayer/_isFullScreen/_isFullScreen isOn true", "click OptionLayer screenChange true",
			"click HomeScene/_optionLayer/_language/_language value 2", "click OptionLayer languageChange 2",
			"click OptionLayer closeLayer");
		JsonData option = DB.getOption();
		Assert.Equal(0.25f, option["bgm"].ToFloat());
		Assert.Equal(0.5f, option["se"].ToFloat());
		Assert.True(option.isTrue("fullscreen"));
		Assert.Equal(2, option["language"].ToInt());
		Assert.False(Home()._optionLayer.gameObject.activeSelf);

		bool quit = false;
		Action before = Engine.onQuit;
		Engine.onQuit = () => quit = true;
		try { Run("click OptionLayer exitGame"); }
		finally { Engine.onQuit = before; }
		Assert.True(quit);

		// In a run the menu's give up ends it: the map scene holds the option layer under its root.
		Run("click InfoLayer startGame", "wait 3");
		Root("MissionMapLayer").transform.Find("OptionLayer").GetComponent<OptionLayer>().giveup();
		Run("wait 4");
		Assert.Contains("_title/_title: 失敗", Screen());
		Run("click OptionLayer toHome", "wait 3");
		Assert.Equal("HomeScene", Engine.currentScene);
		Assert.Empty(Engine.errors);
	}

	[Theory]
	[InlineData(0, "Loading", "Armor: 5")]
	[InlineData(1, "加载中", "护甲：5")]
	[InlineData(2, "加載中", "護甲：5")]
	public void LanguageSwitchesLabels(int language, string loading, string armor)
	{
		Run("wait 3");
		// A TextLanguage label of the home scene.
		TextLanguage label = Root("HomeScene").transform.Find("label").GetComponent<TextLanguage>();
		label.textName = "loading";
		string screen;
		bool chinese;
		try
		{
			Run("wait 0.1", "click OptionLayer languageChange " + language, "wait 0.1");
			screen = Screen();
			chinese = L.isChinese();
		}
		finally { L.initLanguage(0); }
		Assert.Equal(loading, label.GetComponent<UnityEngine.UI.Text>().text);
		Assert.Contains("armorLabel: " + armor, screen);
		Assert.Equal(language != 0, chinese);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SteamAchievementsFollowTheGamesChecks()
	{
		// Every pet but the monkey owned, and every safebox at 3.
		SetOption(o =>
		{
			o["gem"] = 3000;
			foreach (string pet in new[] { "bear", "blackcat", "fox", "lion", "panda", "pangrin" }) o["petget"][pet] = true;
			foreach (string box in new[] { "normal", "monk", "mage", "archer" }) o["safeboxqty"][box] = 3;
		});
		SteamUserStats.GetAchievement("get_pets", out bool pets);
		SteamUserStats.GetAchievement("safebox", out bool safebox);
		Assert.False(pets || safebox);
		TextWriter stdout = Console.Out;
		StringWriter steam = new StringWriter();
		Console.SetOut(steam);
		try
		{
			// checkHeros after a pet is bought; checkGames and checkCards when the run is over.
			Run("wait 3", "click PetSelectLayer showLayer", "click PetSelectLayer changePet 3", "click PetSelectLayer unlockPet",
				"click PetSelectLayer closeLayer", "click InfoLayer startGame", "wait 3", "click MissionMapLayer giveUpGame", "wait 1");
		}
		finally { Console.SetOut(stdout); }
		Assert.Contains("[steam] achievement get_pets", steam.ToString());
		Assert.Contains("[steam] achievement safebox", steam.ToString());
		Assert.Equal(0, DB.getOption()["gem"].ToInt());
		Assert.Empty(Engine.errors);
	}

	// ---------------- rules ----------------

	[Fact]
	public void DbGivesFreshDefaultsReadsBackSavesAndMergesCurrent()
	{
		// A fresh player owns the monk's first skin and the pets without a cost, and has no run to continue.
		JsonData option = DB.getOption();
		Assert.True(option["skinget"]["monk"].isTrue(0));
		Assert.True(option["petget"].isTrue("dog"));
		Assert.False(option["petget"].isTrue("monkey"));
		Assert.True(DB.getCurrent().isNull());

		// A change inside a record that was already written out is still saved.
		JsonData achieve = DB.getAchieve();
		// Copying caches the list's ToJson text in LitJson, as AchieveLayer.initLayer's copy does before it unlocks.
		Tool.copyJson(achieve);
		achieve[0]["unlock"] = true;
		DB.saveAchieve(achieve);
		Assert.True(DB.getAchieve()[0].isTrue("unlock"));

		JsonData current = new JsonData();
		current["playingmission"] = "A-1";
		current["gamestate"] = 0;
		DB.saveCurrent(current);
		current = new JsonData();
		current["gamestate"] = 1;
		DB.saveCurrent(current);
		Assert.Equal("A-1", DB.getCurrent()["playingmission"].ToString());
		Assert.Equal(1, DB.getCurrent()["gamestate"].ToInt());
	}

	/// <summary>The mage's own hp, mp and steps plus the black cat's.</summary>
	[Fact]
	public void CreateStageStartsFromTheLastHeroPetAndDifficulty()
	{
		SetOption(o => { o["lastplaychar"] = "mage"; o["lastplaypet"] = "blackcat"; o["lastdifficult"] = 1; o["gem"] = 7; });
		Assert.Equal(PROGRESSSTATE.New, SM.createStage());
		JsonData status = SM.getStatus();
		Assert.Equal("mage", status["class"].ToString());
		Assert.Equal("blackcat", status["pet"].ToString());
		Assert.Equal(1, status["difficult"].ToInt());
		Assert.Equal(8, status["maxhp"].ToInt());
		Assert.Equal(27, status["maxmp"].ToInt());
		Assert.Equal(3, status["mov"].ToInt());
		Assert.Equal(7, status["gem"].ToInt());
		Assert.Equal(20, status["gold"].ToInt());
	}

	[Fact]
	public void CreateStageResumesASavedRunUnlessItWasLost()
	{
		SM.createStage();
		SM.getStatus()["gold"] = 55;
		SM.saveGame(PROGRESSSTATE.Map);
		SetOption(o => o["gem"] = 9);
		Assert.Equal(PROGRESSSTATE.Map, SM.createStage());
		Assert.Equal(55, SM.getStatus()["gold"].ToInt());
		Assert.Equal(9, SM.getStatus()["gem"].ToInt());
		SM.saveGame(PROGRESSSTATE.Lose);
		Assert.Equal(PROGRESSSTATE.New, SM.createStage());
		Assert.Equal(20, SM.getStatus()["gold"].ToInt());
	}

	[Theory]
	[InlineData(60, 0, true, "0", 1, 10, 0)]    // enough pieces: the surplus stays
	[InlineData(20, 59, false, "60", 0, 20, 59)] // too few gems: refused
	public void UpgradeCostsPiecesThenGems(int pieces, int gems, bool canBuy, string need, int rank, int piecesLeft, int gemsLeft)
	{
		SetOption(o => { o["gem"] = gems; o["piece"]["monk"][0] = pieces; });
		Run("wait 3", "click UpgradeLayer showLayer");
		UpgradeLayer layer = Home()._upgradeLayer;
		Assert.Equal(canBuy, layer.confirmButton.interactable);
		Assert.Equal(need, layer.needLabel.text);
		Assert.Equal(canBuy ? 1f : 0f, layer.needLabel.color.g);
		if (canBuy) Run("click UpgradeLayer upgrade");
		JsonData option = DB.getOption();
		Assert.Equal(rank, option["skinrank"]["monk"][0].ToInt());
		Assert.Equal(piecesLeft, option["piece"]["monk"][0].ToInt());
		Assert.Equal(gemsLeft, option["gem"].ToInt());
	}

	/// <summary>5/5/4 stars reach the 3-star entries but not selectstart's 5/5/5: every element must reach its own.</summary>
	[Fact]
	public void AchievementsUnlockWhenEveryElementsStarsAreReached()
	{
		SetOption(o => o["stars"] = JsonMapper.ToObject("{\"fire\":[0,5],\"water\":[0,5],\"earth\":[0,4]}"));
		Run("wait 3", "click AchieveLayer initLayer", "click AchieveLayer closeLayer", "click AchieveLayer initLayer");
		JsonData achieve = DB.getAchieve();
		string names = string.Join(",", Enumerable.Range(0, achieve.Count).Where(i => achieve[i].isTrue("unlock")).Select(i => achieve[i]["name"].ToString()));
		Assert.Equal("huozhilingyu,shuizhilingyu,tuzhilingyu", names);
		Assert.DoesNotContain("<size=12>", Screen()); // new only on the opening that unlocked them
	}
}
