/*
 * Drives the mission map scene: Start either resumes, begins a run or handles a return with
 * backToMap set, then the map reacts to taps on missions and stones. A chosen mission is routed to
 * a shop, summon, event or battle preparation, and missionGO stages the status and loads the
 * battle scene. On a return, finished tasks are credited, rewards or queued events are shown,
 * experience is added and the map moves on. _mission holds the mission being viewed or played, and
 * _canSelect gates tap handling. Several public methods here share names with callback strings
 * passed to the service layer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using DG.Tweening;

public class MissionMapLayer : MonoBehaviour
{
    public MapLayer _mapLayer = null;
    public MapUILayer _uiLayer = null;

    public GameObject backgroundPic1 = null;
    public GameObject backgroundPic2 = null;

    public CardListLayer _cardlistLayer = null;
    public MissionPrepareLayer _prepareLayer = null;
    public MapTradeLayer _tradeLayer = null;
    public ServiceCardListLayer _serviceLayer = null;
    public MapSummonLayer _summonLayer = null;
    public MissionTreasureBoxLayer _treasureboxLayer = null;
    public CardGetEventLayer _cardGetEventLayer = null;
    public AttributeGetEventLayer _attrGetEventLayer = null;
    public CardServiceEventLayer _cardServiceLayer = null;
    public GameObject _selectStartLayer = null;
    public GameObject _hintLayer = null;
    public EventLayer _eventLayer = null;

    public GameObject _storyLayer = null;
    public TalkLayer _talkLayer = null;

    public LostLayer _lostLayer = null;
    public AchieveLayer _achieveLayer = null;

    public MapTradeLayer _safeboxLayer = null;

    public EndingLayer _endingLayer = null;
    public LvlupLayer _lvlupLayer = null;

    /// <summary>
    /// Starts false, so taps on missions and stones do nothing until showLayer, continueMap or the
    /// resume path in Start sets it true.
    /// </summary>
    private bool _canSelect;
    /// <summary>
    /// Set by showMissionInfo on tap, by Start when resuming or returning, and by continueMap;
    /// missionStart, missionGO and backToMap read it, so one of those setters must have run first.
    /// </summary>
    private JsonData _mission;
    private int _background;
    /// <summary>
    /// Particle emitter for the current background; kept so changeScene can destroy it and
    /// loadScene can skip creating a second one.
    /// </summary>
    private GameObject _emitter;

    void Start()
    {
        Tool.checkFullScreen();
        MISSION.initMission();
        // Task crediting runs before the map is built, and it also loads _mission from the saved
        // playing mission, which backToMap reads further down.
        if (Tool.SceneParam.isTrue("backToMap"))
        {
            updateTask();
        }
        _mapLayer.initMap(false);
        _mapLayer.initLayer();

        _uiLayer.updateInfo();
        _background = SM.getStatus()["background"].ToInt();
        loadScene();
        if (Tool.SceneParam.isTrue("backToMap"))
        {
            backToMap();
        }
        else if (Tool.SceneParam.isTrue("isNew"))
        {
            // A start-point choice is offered only when some unlocked achievement has type
            // selectstart; the first match ends the search.
            bool canSelectStart = false;
            JsonData achieves = DB.getAchieve();
            for (int i = 0; i < achieves.Count; i++)
            {
                if (achieves[i].isTrue("unlock") && achieves[i]["type"].ToString() == "selectstart")
                {
                    canSelectStart = true;
                    break;
                }
            }
            if (canSelectStart)
            {
                _mapLayer.showHero();
                showSelectStart();
            }
            else
            {
                // On the first play, when playTimes is 1, the story layer is shown and showLayer
                // waits 22.5 seconds instead of 0.5.
                float delaytime = 0.5f;
				if (DB.getOption()["playTimes"].ToInt() == 1)
                {
                    _storyLayer.SetActive(true);
                    delaytime = 22.5f;
                }
                Invoke("showLayer", delaytime);
            }
        }
        else
        {
            // Resuming a saved map: the saved playing mission and its tasks are restored, and a
            // saved prepare entry reopens battle preparation with the same mission touched.
            JsonData currentconfig = DB.getCurrent();
            if (currentconfig.isNotNull("playingmission"))
            {
                _mission = (MISSION.getMission())[currentconfig["playingmission"].ToString()];
                JsonData tasks = null;
                if (_mission.isNotNull("task")) {
                    tasks = _mission["task"];
                }
                TASK.initMission(tasks);

                if (currentconfig.isNotNull("prepare"))
                {
                    _mapLayer.setTouchMission(currentconfig["playingmission"].ToString());
                    _prepareLayer.initLayer(currentconfig["prepare"]);
                    _prepareLayer.randomCard();
                }
            }
            _mapLayer.showHero();
            _canSelect = true;
        }

    }

    void Update()
    {

    }

    /// <summary>
    /// Last step of a new run's intro: the hero jump, a map save, unlocking taps and the start
    /// talk.
    /// </summary>
    private void showLayer()
    {
        _mapLayer.showHeroJump();
        saveGame(PROGRESSSTATE.Map);
        _canSelect = true;
        _talkLayer.showStartTalk();
    }

    private void loadScene()
    {
        loadScene(_background);
    }

    /// <summary>
    /// Shows one background on both sprites at full opacity and plays its music; an emitter is
    /// created only when none exists.
    /// </summary>
    private void loadScene(int backgroundIndex)
    {
        SpriteRenderer bp1 = backgroundPic1.GetComponent<SpriteRenderer>();
        Sprite bg1 = Resources.Load(GC.getBackgroundPng(backgroundIndex), typeof(Sprite)) as Sprite;
        bp1.sprite = bg1;
        bp1.color = new Color32(255, 255, 255, 255);
        SpriteRenderer bp2 = backgroundPic2.GetComponent<SpriteRenderer>();
        bp2.sprite = bg1;
        bp2.color = new Color32(255, 255, 255, 255);
        if (_emitter == null)
        {
            GameObject emitterPrefab = (GameObject)Resources.Load(GC.getEmitter(backgroundIndex));
            _emitter = Instantiate(emitterPrefab, transform);
        }
        Tool.playBGM(GC.getBgm(backgroundIndex));
    }

    /// <summary>
    /// Crossfades to the background in _background over one second: the second sprite fades in with
    /// the new image while the first fades out, and the old emitter is destroyed after half a
    /// second as the new one appears. The loadScene call one second later puts the new image on
    /// both sprites at full opacity, and because _emitter is already set it adds no emitter.
    /// </summary>
    private void changeScene()
    {
        SpriteRenderer bp = backgroundPic2.GetComponent<SpriteRenderer>();
        Sprite bg = Resources.Load(GC.getBackgroundPng(_background), typeof(Sprite)) as Sprite;
        bp.sprite = bg;
        bp.color = new Color32(255, 255, 255, 0);
        backgroundPic2.GetComponent<SpriteRenderer>().DOFade(1, 1);
        Destroy(_emitter, 0.5f);
        GameObject emitterPrefab = (GameObject)Resources.Load(GC.getEmitter(_background));
        _emitter = Instantiate(emitterPrefab, transform);
        backgroundPic1.GetComponent<SpriteRenderer>().DOFade(0, 1);

        Invoke("loadScene", 1.0f);
    }

    /// <summary>
    /// Ignored while _canSelect is false; otherwise remembers the mission by key, opens its panel
    /// and marks it as touched on the map, which missionStart later reads through getTouchMission.
    /// </summary>
    public void showMissionInfo(string mission)
    {
        if (_canSelect)
        {
            Tool.playSE("se_button");
            _mission = (MISSION.getMission())[mission];
            _uiLayer.showMissionInfo(_mission);
            _mapLayer.setTouchMission(mission);
        }
    }

    public void showStoneInfo(string tile)
    {
        if (_canSelect)
        {
            Tool.playSE("se_button");
            JsonData stoneTile = JsonMapper.ToObject(tile);
            _uiLayer.showStoneInfo(stoneTile);
        }
    }

    public void closeMissionInfo()
    {
        _uiLayer.hideMissionInfo();
    }

    /// <summary>
    /// Trade and summon missions open their layer and save mission and map state at once. Other
    /// missions go to battle preparation, except that a normal, non-tutorial mission first shows
    /// the event stored in the status or a random one; preparation then waits for
    /// missionStartAfterEvent.
    /// </summary>
    public void missionStart()
    {
        _uiLayer.hideMissionInfo();

        if (_mission["type"].ToString() == "trade")//商店
        {
            _tradeLayer.initLayer(SM.getStatus()["nextShop"], _mission["background"].ToInt());
            SM.randomShop();
            MISSION.saveMission();
            _mapLayer.saveMap();
        }
        else if (_mission["type"].ToString() == "summon")//召唤
        {
            _summonLayer.initLayer();
            MISSION.saveMission();
            _mapLayer.saveMap();
        }
        else
        {
            bool iswithEvent = false;
            if (!_mission.isTrue("isTutorial") && _mission["type"].ToString() == "normal")
            {
                if (SM.getStatus().isNotNull("event"))
                {
                    _eventLayer.showEvent(SM.getStatus()["event"].ToString());
                    iswithEvent = true;
                }
                else
                {
                    // A null from randomEvent means no event, and preparation starts right away.
                    string eventType = _eventLayer.randomEvent(_mission["background"].ToInt());
                    if (eventType != null)
                    {
                        _eventLayer.showEvent(eventType);
                        iswithEvent = true;
                    }
                }
            }
            if (!iswithEvent)
            {
                // The touched mission is stored as playingmission so a resumed game and
                // continueMap can find it.
                JsonData currentconfig = DB.getCurrent();
                currentconfig["playingmission"] = _mapLayer.getTouchMission();
                DB.saveCurrent(currentconfig);
                _prepareLayer.initLayer(null);
                _prepareLayer.randomCard();
            }
        }
    }

    /// <summary>
    /// Called when a mission is done: the mission just played is read from playingmission, and
    /// either the ending layer opens or its tiles are dropped and the map becomes tappable again.
    /// </summary>
    public void continueMap()
    {
        JsonData currentconfig = DB.getCurrent();
        string beforemission = currentconfig["playingmission"].ToString();
        SM.passFloorCareer();
        // Mission O-11 always opens the ending, and O-9 does when difficult is 0.
        if (beforemission == "O-11" || (beforemission == "O-9" && SM.getStatus()["difficult"].ToInt() == 0))
        {
            _endingLayer.gameObject.SetActive(true);
        }
        else
        {
            _mapLayer.dropTiles(beforemission);

            // _mission is reloaded from playingmission after dropTiles, and only a background
            // different from the current one triggers changeScene.
            _mission = (MISSION.getMission())[currentconfig["playingmission"].ToString()];
            if (_background != _mission["background"].ToInt())
            {
                _background = _mission["background"].ToInt();
                changeScene();
            }

            _canSelect = true;
        }
    }

    /// <summary>
    /// The end words show once: the option flag is cleared and saved before the talk, and
    /// talkFinish then opens the lost layer as a win; with the flag off, the lost layer opens
    /// directly.
    /// </summary>
    public void showEndWords()
    {
        JsonData option = DB.getOption();
        if (option.isTrue("endWords"))
        {
            option["endWords"] = false;
            DB.saveOption(option);
            _talkLayer.showTalk("normal_win");
        }
        else
        {
            _lostLayer.initLayer(true);
        }
    }

    public void saveGame()
    {
        saveGame(PROGRESSSTATE.Map);
    }

    /// <summary>
    /// Saves the status with the given state, then the missions and the map.
    /// </summary>
    public void saveGame(PROGRESSSTATE state)
    {
        SM.saveGame(state);
        MISSION.saveMission();
        _mapLayer.saveMap();
    }

    public void showCardList()
    {
        JsonData cards = SM.getCards();
        showCardList(cards);
    }

    public void showCardListByJson(string cardsJson)
    {
        JsonData cards = JsonMapper.ToObject(cardsJson);
        showCardList(cards);
    }

    public void showCardList(JsonData cards)
    {
        _cardlistLayer.showLayer(cards);
    }

    public void updateMapUI()
    {
        _uiLayer.updateUI();
    }

    /// <summary>
    /// Each service entry passes a string matching one of the methods below; each of those
    /// refreshes the HUD and then returns control to its own layer.
    /// </summary>
    public void showServiceLayerByTrade(string json)
    {
        _serviceLayer.initLayer(JsonMapper.ToObject(json), "serviceToTrade");
    }

    public void showServiceLayerByNormalEvent(string json)
    {
        _serviceLayer.initLayer(JsonMapper.ToObject(json), "toCardService");
    }

    public void showServiceLayerByEvent(string json)
    {
        _serviceLayer.initLayer(JsonMapper.ToObject(json), "serviceToEvent");
    }

    public void serviceToTrade()
    {
        updateMapUI();
        _tradeLayer.updateFromService();
    }

    public void toCardService()
    {
        updateMapUI();
        _cardServiceLayer.exit();
    }

    public void serviceToEvent()
    {
        updateMapUI();
        _eventLayer.toNextDialogue();
    }

    private void showSelectStart()
    {
        _selectStartLayer.SetActive(true);
    }

    public void changeStart(int d)
    {
        _mapLayer.changeStartpoint(d);
    }

    public void finishSelectStartPoint()
    {
        _selectStartLayer.SetActive(false);
        showLayer();
    }

    /// <summary>
    /// An empty str skips the popup; otherwise index times 0.8 is passed to show, so index 2 gives
    /// 1.6.
    /// </summary>
    public void showEventResult(string json)
    {
        JsonData data = JsonMapper.ToObject(json);
        if (data["str"].ToString().Length > 0)
        {
            GameObject hint = Instantiate((GameObject)Resources.Load("Prefabs/EventResult"), _hintLayer.transform);
            hint.GetComponent<EventResult>().setText(data["str"].ToString(), data["color"].ToColor32());
            hint.GetComponent<EventResult>().show(data["index"].ToInt() * 0.8f);
        }
    }

    public void option()
    {
        Scenes.load("HomeScene");
    }

    /// <summary>
    /// Maps mission type to stage type: normal 0, many 1, elite 2, boss 3, anything else -1.
    /// </summary>
    private int getStageType(string typename)
    {
        if (typename == "normal")
        {
            return 0;
        }
        else if (typename == "many")
        {
            return 1;
        }
        else if (typename == "elite")
        {
            return 2;
        }
        else if (typename == "boss")
        {
            return 3;
        }
        return -1;
    }

    /// <summary>
    /// Stages the status for a battle with the chosen cards, picks the battle, resets tasks, saves
    /// with state Playing and loads GameScene.
    /// </summary>
    public void missionGO(string cardjson)
    {
        JsonData usecards = JsonMapper.ToObject(cardjson);
        JsonData user = SM.getStatus();
        JsonData stageinfo = SM.getStageInfo();
        JsonData updates = SM.getUpdates();
        user["isstatic"] = false;
        CM.setBattleUpdates(updates, user, usecards, _mission, SM.getCards());
        user["stageType"] = getStageType(_mission["type"].ToString());
        user["currentfloor"] = 0;
        user["background"] = _mission["background"].ToInt();

        string hint = "";
        if (_mission.isNotNull("hint"))
        {
            hint = _mission["hint"].ToString();
        }

        stageinfo["background"] = _mission["background"];
        // Boss missions with a battles list pick one at random; integer Range excludes its upper
        // bound, so with 3 battles the index is 0, 1 or 2. The hint then becomes hint_ plus the
        // first monster's name.
        if (_mission["type"].ToString() == "boss" && _mission.isNotNull("battles"))
        {
            int battleIndex = UnityEngine.Random.Range(0, _mission["battles"].Count);
            stageinfo["battle"] = _mission["battles"][battleIndex];
            hint = "hint_" + stageinfo["battle"]["monsters"][0]["name"].ToString();
        }
        else
        {
            stageinfo["battle"] = _mission["battle"];
        }
        user["hint"] = hint;
        // Boss stages start at floor 4, every other stage at floor 0.
        if (_mission["type"].ToString() == "boss")
        {
            user["currentfloor"] = 4;
        }

        JsonData tasks = null;
        if (_mission.isNotNull("task"))
        {
            tasks = _mission["task"];
        }
        TASK.initMission(tasks);

        _mapLayer.clearStoneCanRemove();
        saveGame(PROGRESSSTATE.Playing);
        MISSION.saveMission();
        _mapLayer.saveMap();

        // GameScene gets the task list when there are tasks, otherwise the hint string.
        if (TASK.getTasks().Count > 0)
        {
            Scenes.load("GameScene", TASK.getTasks(), _mission["background"].ToInt());
        }
        else
        {
            Scenes.load("GameScene", hint, _mission["background"].ToInt());
        }
    }

    /// <summary>
    /// For the saved playing mission, each task finished now but not yet marked isFin gets marked
    /// and adds one to both counters of its stars entry, so an entry of [2,5] becomes [3,6]; a task
    /// already marked adds nothing again. Tasks are matched to TASK.getTasks() by index, and the
    /// option data is saved once after the loop.
    /// </summary>
    private void updateTask()
    {
        JsonData currentconfig = DB.getCurrent();
        JsonData userconfig = DB.getOption();
        if (currentconfig.isNotNull("playingmission"))
        {
            _mission = (MISSION.getMission())[currentconfig["playingmission"].ToString()];
            if (_mission.isNotNull("task"))
            {
                for (int i = 0; i < _mission["task"].Count; i++)
                {
                    if (TASK.getTasks()[i].isFinish() && !_mission["task"][i].isTrue("isFin"))
                    {
                        _mission["task"][i]["isFin"] = TASK.getTasks()[i].isFinish();
                        userconfig["stars"][_mission["task"][i]["stars"].ToString()][0] = userconfig["stars"][_mission["task"][i]["stars"].ToString()][0].ToInt() + 1;
                        userconfig["stars"][_mission["task"][i]["stars"].ToString()][1] = userconfig["stars"][_mission["task"][i]["stars"].ToString()][1].ToInt() + 1;
                    }
                }
                DB.saveOption(userconfig);
                SteamAchieve.checkMissions();
            }
        }
    }

    /// <summary>
    /// A boss mission opens the treasure box, and a queued event opens the card event with the
    /// first entry's exp and removes that entry from the queue; in either case continueMap is not
    /// called here. The genie check and the experience gain run in every case.
    /// </summary>
    private void backToMap()
    {
        JsonData currentconfig = DB.getCurrent();
        JsonData userconfig = DB.getOption();
        bool ispass = true;
        if (_mission["type"].ToString() == "boss")
        {
            _treasureboxLayer.showLayer(_mission["background"].ToInt());
            ispass = false;
        }
        else if (SM.getStatus()["eventquene"].Count > 0)
        {
            ispass = false;
            JsonData events = SM.getStatus()["eventquene"];
            _cardGetEventLayer.initLayer(events[0]["exp"].ToInt());
            SM.getStatus()["eventquene"].RemoveAt(0);
        }

        //检查精灵
        _mapLayer.checkGenie();

        expIncrease();

        if (ispass)
        {
            continueMap();
        }

        _mapLayer.showHero();
    }

    /// <summary>
    /// Resumes missionStart after an event: saves the map state, records the touched mission as
    /// playingmission and opens preparation.
    /// </summary>
    public void missionStartAfterEvent()
    {
        saveGame(PROGRESSSTATE.Map);
        JsonData currentconfig = DB.getCurrent();
        currentconfig["playingmission"] = _mapLayer.getTouchMission();
        DB.saveCurrent(currentconfig);
        _prepareLayer.initLayer(null);
        _prepareLayer.randomCard();
    }

    public void talkFinish(string eventName)
    {
        if (eventName == "normal_win")
        {
            _lostLayer.initLayer(true);
        }
    }

    /// <summary>
    /// A win opens the safebox trade layer; a loss opens achievements, whose finish leads to
    /// lostToHome.
    /// </summary>
    public void lostFinish(bool isWin)
    {
        _lostLayer.gameObject.SetActive(false);
        if (isWin)
        {
            _safeboxLayer.initLayer(SM.getStatus()["nextShop"], 1, true);
        }
        else
        {
            toAchieve();
        }
    }

    public void achieveFinish()
    {
        lostToHome();
    }

    public void toAchieve()
    {
        _achieveLayer.initLayer();
    }

    /// <summary>
    /// Clears newput on every non-null safebox card before saving with state GameOver and returning
    /// home.
    /// </summary>
    public void lostToHome()
    {
        JsonData safeboxs = SM.getStatus()["safeboxcards"];
        foreach (string key in safeboxs.Keys)
        {
            JsonData cards = safeboxs[key];
            for (int i = 0; i < cards.Count; i++)
            {
                if (cards.isNotNull(i))
                {
                    cards[i]["newput"] = false;
                }
            }
        }
        SM.saveGame(PROGRESSSTATE.GameOver);
        Scenes.load("HomeScene");
    }

    public void giveUpGame()
    {
        _lostLayer.initLayer(false);
    }

    public void showCardServiceLayer(string json)
    {
        JsonData settedNode = JsonMapper.ToObject(json);
        _cardServiceLayer.initLayer(settedNode);
    }

    public void randomNextGenie(string tilename)
    {
        _mapLayer.randomNextGenie(tilename);
    }

    public void removeAllGenie()
    {
        _mapLayer.removeAllGenie();
    }

    public void showLvlupLayer()
    {
        _lvlupLayer.initLayer();
    }

    /// <summary>
    /// Adds one experience point while the level is below 6. For example, level 1 with 7 exp goes
    /// to 8, which reaches expArray[0] = 8, so the level becomes 2, exp resets to 0, the maximum
    /// becomes expArray[1] = 8 and attrbutepoint gains 3.
    /// </summary>
    public void expIncrease()
    {
        JsonData user = SM.getStatus();
        int[] expArray = new int[]{ 8,8,10,10,12,12};
        int newexp = user["newexp"].ToInt();
        int maxexp = expArray[user["newlvl"].ToInt() - 1];
        int newlvl = user["newlvl"].ToInt();
        if (newlvl < 6)
        {
            newexp ++;
            if (newexp >= maxexp)
            {
                newlvl++;
                // On reaching level 6, exp and the maximum are left as they were, so level 5 at 11
                // of 12 ends at level 6 showing 12 of 12, and later calls add no more experience.
                if (newlvl < 6)
                {
                    newexp = 0;
                    maxexp = expArray[newlvl - 1];
                }

                user["attrbutepoint"] = user["attrbutepoint"].ToInt() + 3;
            }

            user["newexp"] = newexp;
            user["newmaxexp"] = maxexp;
            user["newlvl"] = newlvl;
            _uiLayer.expIncrease();
        }

        // Whenever a level skill exists, each call grants one use and clears skillmark on every
        // card, even at level 6.
        if (SM.getStatus().isNotNull("lvlskill"))
        { 
            SM.getStatus()["lvlskillnum"] = 1;
            _uiLayer.showLvlSkill();
            JsonData cards = SM.getCards();
            for(int i=0;i<cards.Count;i++)
            {
                cards[i]["skillmark"] = false;
            }
        }
    }

    /// <summary>
    /// Maps lvlskill to a service index (remove 0, copy 1, upgrade 2, change 3, any other value 0)
    /// and opens the service layer at no cost; copy, for example, builds
    /// {"index":1,"cost":0,"isskill":true}.
    /// </summary>
    public void castLvlSkill()
    {
        int index = 0;
        if (SM.getStatus()["lvlskill"].ToString() == "remove")
        {
            index = 0;
        }
        else if (SM.getStatus()["lvlskill"].ToString() == "copy")
        {
            index = 1;
        }
        else if (SM.getStatus()["lvlskill"].ToString() == "upgrade")
        {
            index = 2;
        }
        else if (SM.getStatus()["lvlskill"].ToString() == "change")
        {
            index = 3;
        }
        JsonData conf = JsonMapper.ToObject("{\"index\":" + index + ",\"cost\":0,\"isskill\":true}");
        _serviceLayer.initLayer(conf, "serviceSkillFin");
    }

    /// <summary>
    /// Spends the level skill use granted in expIncrease, then refreshes the HUD and saves the map
    /// state.
    /// </summary>
    public void serviceSkillFin()
    {
        SM.getStatus()["lvlskillnum"] = 0;
        updateMapUI();
        saveGame();
    }
}
