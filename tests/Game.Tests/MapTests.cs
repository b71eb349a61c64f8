/*
 * Drives the map scene through scripted click and wait commands given to Run, then checks the
 * on-screen text from Screen() and the game data read through DB, SM, MISSION and TASK. NewRun,
 * TapTalk and Play chain those commands: a run is started, its talk is tapped shut, and a mission
 * is played out to battle and back to the map. Tests that need saved achievements or options write
 * them through DB before starting the run. Other tests change live status or mission data during
 * the run. Most tests end by requiring Engine.errors to be empty.
 */
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>The map scene: mission map, events, preparation, level up, card list, talk/story/ending.</summary>
public class MapTests : GameTest
{
	/// <summary>A first run: start, the story, then the tutorial talk tapped through.</summary>
	void NewRun()
	{
		Run("wait 3", "click HomeScene startGame", "wait 25");
		TapTalk();
	}

	/// <summary>Taps the talk until it closes.</summary>
	void TapTalk()
	{
		// The talk layer is checked before each tap, so the loop stops once it closes. The bound
		// of 8 ends the loop even if the talk never closes.
		for (int i = 0; i < 8 && Find<TalkLayer>().gameObject.activeSelf; i++) Run("click TalkLayer tap");
	}

	/// <summary>Touch a mission tile, start it, go to battle with the dealt hand, and come back to the map.</summary>
	void Play(string tile)
	{
		// The dealt hand goes to battle unchanged, because missionGo is clicked with no card
		// selection. GameLayer backToMap returns to the map without playing the battle.
		Run("click MapLayer touchTile " + tile, "wait 1", "click MissionMapLayer missionStart", "wait 2",
			"click MissionPrepareLayer missionGo", "wait 3", "click GameLayer backToMap", "wait 4");
	}

	static int Gold() { return SM.getStatus()["gold"].ToInt(); }

	[Fact]
	public void MapStartsWithStoryAndTalkThenAMissionIsPlayedAndTheMapContinues()
	{
		Run("wait 3", "click HomeScene startGame", "wait 2");
		Assert.True(Find<StoryLayer>().gameObject.activeSelf);
		Run("wait 24");
		Assert.False(Find<StoryLayer>().gameObject.activeSelf);
		// Screen() text is matched as an object path followed by a colon and the label's text.
		Assert.Contains("_talkLayer/_label/_label: Welcome", Screen());
		TapTalk();
		Run("click MapLayer touchTile x10-y18", "wait 1");
		Assert.Contains("missiontargetLabel: Battle", Screen());
		Run("click MissionMapLayer closeMissionInfo");
		Assert.DoesNotContain("missiontargetLabel", Screen());
		Play("x10-y18");
		Assert.Equal("MapScene", Engine.currentScene);
		// One played mission fills the experience bar to 1 of 8.
		Assert.Contains("_exptext: 1/8", Screen());
		// The hero is stored on the tile of the mission just played, and the next mission becomes
		// playable.
		Assert.Equal("A-1", DB.getCurrent()["map"]["hero"].ToString());
		Assert.True(MISSION.getMission()["A-2"].isTrue("canPlay"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void StoneIsRemovedWithStarsAndItsMissionOpens()
	{
		// Stone achievements are unlocked and saved before the run starts, so the map of the new
		// run has stones.
		JsonData achieve = DB.getAchieve();
		for (int i = 0; i < achieve.Count; i++)
			if (achieve[i]["type"].ToString() == "stone") achieve[i]["unlock"] = true;
		DB.saveAchieve(achieve);
		JsonData option = DB.getOption();
		// Only index 0 of each element's star list is set to 2.
		foreach (string el in new[] { "fire", "water", "earth" }) option["stars"][el][0] = 2;
		DB.saveOption(option);
		NewRun();
		Play("x10-y18");
		Play("x12-y15");
		// Short of stars the button is off; once they are there, it is on again.
		option["stars"]["fire"][0] = 0;
		DB.saveOption(option);
		Run("click MapLayer touchTile x14-y13", "wait 1");
		Assert.False(Find<StoneInfo>().goButton.interactable);
		// A mission touched while the stone shows closes the stone.
		Run("click MapLayer touchTile x12-y15", "wait 1");
		Assert.False(Find<StoneInfo>().gameObject.activeSelf);
		option["stars"]["fire"][0] = 2;
		DB.saveOption(option);
		Run("click MapLayer touchTile x14-y13", "wait 1");
		Assert.True(Find<StoneInfo>().goButton.interactable);
		// The label reads have/need: 2 fire stars held against 1 required. Removing the stone
		// spends that 1, so 2 - 1 = 1 is checked below.
		Assert.Contains("requireLabels0: 2/1", Screen());
		Run("click MapLayer removeStone");
		Assert.True(MISSION.getMission()["A-6"].isTrue("canPlay"));
		Assert.Equal(1, DB.getOption()["stars"]["fire"][0].ToInt());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void EventOptionIsAppliedThenTheMissionIsPrepared()
	{
		NewRun();
		Play("x10-y18");
		// The status event is set before the mission starts, so starting it opens the shrine
		// event.
		SM.getStatus()["event"] = "event_shrine";
		Run("click MapLayer touchTile x12-y15", "wait 1", "click MissionMapLayer missionStart", "wait 1",
			"click EventLayer tap", "click EventLayer tap", "click EventLayer tap");
		Assert.Contains("Offer gold", Screen());
		Run("click EventLayer selectOption 0", "wait 1");
		Assert.Contains("EventResult(Clone)/_text/_text:  Pay 10 gold", Screen());
		Run("click EventLayer tap", "click EventLayer tap", "wait 1");
		// After the 10 gold is paid, 10 gold is left.
		Assert.Equal(10, Gold());
		JsonData scrolls = SM.getStatus()["scrolls"];
		// The three scroll counts are summed, and a total of either 7 or 8 is accepted.
		Assert.InRange(scrolls[0].ToInt() + scrolls[1].ToInt() + scrolls[2].ToInt(), 7, 8);
		Assert.Contains("_prepareLayer/_hintLabel/_hintLabel: Choose your cards", Screen());
		Assert.Equal("A-2", DB.getCurrent()["playingmission"].ToString());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void PreparedHandIsChangedAndTheBattleLoadsSavedAsPlaying()
	{
		NewRun();
		Run("click MapLayer touchTile x10-y18", "wait 1", "click MissionMapLayer missionStart", "wait 2",
			"click MissionPrepareLayer selectCard 0", "wait 1", "click MissionPrepareLayer selectChangeCard 0", "wait 1");
		Assert.Contains("_hintLabel: Start the battle", Screen());
		Assert.Equal(1, DB.getCurrent()["prepare"]["changedNum"].ToInt());
		Run("click MissionPrepareLayer missionGo", "wait 3");
		Assert.Equal("GameScene", Engine.currentScene);
		Assert.Equal((int)PROGRESSSTATE.Playing, DB.getCurrent()["gamestate"].ToInt());
		// The prepare entry is removed once the battle starts, while gamestate records Playing.
		Assert.False(DB.getCurrent().isNotNull("prepare"));
		Assert.Equal(0, SM.getStatus()["stageType"].ToInt());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LevelUpGivesPointsSpentOnTheAttributeTree()
	{
		NewRun();
		// The first test shows 1 of 8 experience after one mission, so the 7 set here plus that
		// mission's experience reaches 8 and level 2.
		SM.getStatus()["newexp"] = 7;
		Play("x10-y18");
		Assert.Contains("_lvltext: Lv 2", Screen());
		JsonData status = SM.getStatus(), map = status["attrbutemap"];
		// A type of "mov" maps to the status field "mov". Any other type is prefixed with "max" to
		// name its maximum field.
		string type = map[0][0]["type"].ToString(), field = type == "mov" ? "mov" : "max" + type;
		int value = status[field].ToInt();
		Run("click MissionMapLayer showLvlupLayer", "click LvlPoint onClick");
		// One point is spent on the click, leaving 2 points.
		Assert.Equal(2, status["attrbutepoint"].ToInt());
		Assert.True(map[0][0].isTrue("isselected"));
		Assert.Equal(value + map[0][0]["value"].ToInt(), status[field].ToInt());
		// The chosen point closes its own layer and opens only its next point.
		Assert.All(map[0].Cast<JsonData>(), p => Assert.False(p.isTrue("canselect")));
		// The first entry of the chosen point's next list is an index into layer 1.
		Assert.True(map[1][map[0][0]["next"][0].ToInt()].isTrue("canselect"));
		Assert.Contains("_attrPoint/_attrPoint: 2", Screen());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void CardListShowsTheDeckAndCloses()
	{
		NewRun();
		Run("click MissionMapLayer showCardList");
		string screen = Screen();
		// The new run's deck holds 6 cards, 2 of them fire.
		Assert.Contains("_totalLabel: Cards （ <i><color=#FFFF00FF>6</color></i> ） :", screen);
		Assert.Contains("_fireNums0: 2", screen);
		Run("click CardListLayer closeLayer");
		Assert.False(Find<CardListLayer>().gameObject.activeSelf);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LastMissionShowsTheEndingThenTheWinTalkAndTheVictory()
	{
		NewRun();
		JsonData current = DB.getCurrent();
		// With O-11 saved as the playing mission, continueMap goes to the ending instead of the
		// map.
		current["playingmission"] = "O-11";
		DB.saveCurrent(current);
		Run("click MissionMapLayer continueMap", "wait 5");
		Assert.True(Find<EndingLayer>().gameObject.activeSelf);
		Run("click EndingLayer skip", "wait 1");
		Assert.Contains("_talkLayer/_label", Screen());
		TapTalk();
		Assert.Contains("_lostLayer/_title/_title: Victory", Screen());
		// The endWords option is still false after the victory.
		Assert.False(DB.getOption().isTrue("endWords"));
		Assert.Empty(Engine.errors);
	}

	/// <summary>The map scene of a new run, without waiting for the story and the talk.</summary>
	void MapScene()
	{
		Run("wait 3", "click HomeScene startGame", "wait 4");
	}

	/// <summary>
	/// The argument picks the number that an option's effect should change. Attr reads gold, Scroll
	/// reads scroll 0, and UpCard counts upgraded cards. BattleItem reads cardEquipNum, and
	/// CardService counts the Card objects under the service layer. Every other kind counts the
	/// cards, so GetCard, BattleCard and BattleAttr's curse card each add one, and LostCard removes
	/// one.
	/// </summary>
	static int Measure(string kind)
	{
		JsonData status = SM.getStatus(), cards = SM.getCards();
		switch (kind)
		{
			case "Attr": return status["gold"].ToInt();
			case "Scroll": return status["scrolls"][0].ToInt();
			case "UpCard": return cards.Cast<JsonData>().Count(c => c.isTrue("hasup"));
			case "BattleItem": return status["cardEquipNum"].ToInt();
			case "CardService": return Find<ServiceCardListLayer>().GetComponentsInChildren<Card>().Length;
			default: return cards.Count;
		}
	}

	[Theory]
	[InlineData("Attr", "{'label':'event_attr_gold_lose','attr':[{'type':'gold','value':-30}]}", false, 0)]
	[InlineData("Scroll", "{'qty':[1],'scroll':0}", true, 1)]
	[InlineData("Scroll", "{'qty':[-3],'scroll':0}", false, 0)]
	[InlineData("GetCard", "{'card':['huoqiu']}", true, 1)]
	[InlineData("LostCard", "{'random':'randomafter','qty':[1],'rank':[0]}", true, -1)]
	[InlineData("LostCard", "{'random':'randomafter','qty':[7],'rank':[0]}", false, 0)]
	[InlineData("UpCard", "{'random':'randomafter','qty':[1]}", true, 1)]
	[InlineData("BattleAttr", "{'label':'event_battleattr_curse','card':[{'name':'zuzhou','png':'card_zuzhou','class':null,'element':'earth','type':'special','rank':0,'att':-1,'def':-1,'upatt':-1,'updef':-1,'attr':[],'upattr':[],'hasup':false}]}", true, 1)]
	[InlineData("BattleCard", "{'card':[{'name':'huoqiu','hasup':true}]}", true, 1)]
	[InlineData("BattleItem", "{'label':'event_battleitem_equip','item':[{'name':'cardEquipNum','value':4}]}", true, 1)]
	[InlineData("CardService", "{'type':0}", false, 0)]
	[InlineData("CardService", "{'type':2}", true, 6)]
	public void EventOptionKindIsEnabledOnTheStatusAndAppliesItsEffect(string kind, string json, bool enabled, int change)
	{
		MapScene();
		// The option class is looked up by name, "or" plus the kind, in the assembly that holds
		// orAttr. It is built with the EventLayer's game object as its one constructor argument.
		iEventOption option = (iEventOption)System.Activator.CreateInstance(typeof(orAttr).Assembly.GetType("or" + kind), new object[] { Find<EventLayer>().gameObject });
		// The parameters are written with single quotes inline, then turned to double quotes
		// before LitJson parses them.
		JsonData param = JsonMapper.ToObject(json.Replace('\'', '"'));
		// prepare runs before isEnabled, because the enabled check is made on the prepared option.
		option.prepare(param);
		Assert.Equal(enabled, option.isEnabled(param));
		// Disabled cases only check the refusal: losing 30 gold, losing 3 scrolls, losing 7 cards
		// from a 6-card deck, and service type 0. For these, doEffect is never called.
		if (!enabled) return;
		int before = Measure(kind);
		option.doEffect(param, 0);
		// A one-second wait runs before measuring, so results that come through the scene are
		// counted.
		Run("wait 1");
		// For example, CardService type 2 lists all 6 deck cards, so 0 + 6 is expected.
		Assert.Equal(before + change, Measure(kind));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void MissionsAndTasksInitAsMissionGoUsesThem()
	{
		MapScene();
		JsonData missions = MISSION.getMission();
		// At the start of a run, A-1 is the only playable mission.
		Assert.Equal(new[] { "A-1" }, missions.Keys.Where(k => missions[k].isTrue("canPlay")));
		// A-2 has one task. Initialising with null clears the task list.
		TASK.initMission(missions["A-2"]["task"]);
		Assert.Single(TASK.getTasks());
		TASK.initMission(null);
		Assert.Empty(TASK.getTasks());
		missions["A-1"]["canPlay"] = false;
		missions["A-2"]["canPlay"] = true;
		missions["A-2"]["isShow"] = true;
		missions["A-2"]["task"][0]["isFin"] = true;
		missions["A-6"]["locked"] = false;
		// The game and the missions are saved, then reloaded, so the checks below read the saved
		// state.
		SM.saveGame(PROGRESSSTATE.Map);
		MISSION.saveMission();
		MISSION.initMission();
		missions = MISSION.getMission();
		Assert.Equal(new[] { "A-2" }, missions.Keys.Where(k => missions[k].isTrue("canPlay")));
		Assert.True(missions["A-2"].isTrue("isShow") && missions["A-2"]["task"][0].isTrue("isFin"));
		Assert.False(missions["A-6"].isTrue("locked"));
	}

	/// <summary>A point is refused without a level point or when it is not open; the last layer's point gives the level skill.</summary>
	[Fact]
	public void LevelPointsNeedAPointAndAnOpenPointAndTheLastLayerGivesTheSkill()
	{
		MapScene();
		JsonData status = SM.getStatus(), map = status["attrbutemap"];
		// A new run has no level point, so this click leaves the point unselected.
		Run("click MissionMapLayer showLvlupLayer", "click LvlPoint onClick");
		Assert.False(map[0][0].isTrue("isselected"));
		status["attrbutepoint"] = 1;
		Run("click MissionMapLayer showLvlupLayer");
		LvlPoint[] points = Find<LvlupLayer>().GetComponentsInChildren<LvlPoint>();
		// A layer-1 point that is not open is picked. Its index among the LvlPoint children is
		// taken as layer 0's count plus its position, which treats the children as ordered layer
		// by layer.
		int other = Enumerable.Range(0, map[1].Count).First(j => !map[1][j].isTrue("canselect"));
		points[map[0].Count + other].onClick();
		// The point count stays at 1, so the closed point was refused.
		Assert.Equal(1, status["attrbutepoint"].ToInt());
		int last = map.Count - 1;
		map[last][0]["canselect"] = true;
		// The point is addressed by a JSON string of its layer (x) and its index (y).
		Find<LvlupLayer>().clickPoint("{\"x\":" + last + ",\"y\":0}");
		Assert.Equal(map[last][0]["value"].ToString(), status["lvlskill"].ToString());
		// The last layer's point stores its value as the level skill and sets the skill count to
		// 1.
		Assert.Equal(1, status["lvlskillnum"].ToInt());
	}

	[Fact]
	public void DroppedTilesLeaveOnlyThePlayedMissionsUnlockedNextPlayable()
	{
		MapScene();
		MapLayer mapLayer = Find<MapLayer>();
		JsonData missions = MISSION.getMission();
		// Dropping A-1 and then A-2 leaves A-4 as the only playable mission. A-4 is shown, while
		// A-6 stays hidden.
		mapLayer.dropTiles("A-1");
		mapLayer.dropTiles("A-2");
		Assert.Equal(new[] { "A-4" }, missions.Keys.Where(k => missions[k].isTrue("canPlay")));
		Assert.True(missions["A-4"].isTrue("isShow"));
		Assert.False(missions["A-6"].isTrue("isShow"));
		mapLayer.saveMap();
		// The fire entry of the saved map lists the dropped missions in the order they were
		// dropped.
		Assert.Equal("[\"A-1\",\"A-2\"]", DB.getCurrent()["map"]["fire"].ToJson());
		// The next card reward is placed on one of two tiles, and either one is accepted.
		Assert.Contains(SM.getStatus()["nextcardget"][0]["tile"].ToString(), new[] { "x12-y15", "x12-y21" });
		Assert.Empty(Engine.errors);
	}
}
