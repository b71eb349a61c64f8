using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;

/// <summary>
/// The mission map. Json/Map holds its tiles by name ("x15-y35" is the tile at x 15, y 35); a tile
/// is shown once the mission named by its "show" is shown. Mission tiles carry their mission,
/// stones guard a locked mission. The hero stands on the mission he played last, and genies wait
/// on missions ahead. Touches go up to MissionMapLayer (showMissionInfo, showStoneInfo), a genie's
/// click goes up from the genie itself.
/// </summary>
public class MapLayer : MonoBehaviour
{
    public SpriteRenderer _hero = null;

    /// <summary>
    /// The start mission for each status mapStart, as in MISSION.initMission.
    /// </summary>
    private static string[] _startMissions = new string[] { "A-1", "G-1", "F-1", "D-1" };

    private JsonData _map;
    private Dictionary<string, string> _missionTiles;
    /// <summary>
    /// Missions played in this run: their torches burn.
    /// </summary>
    private JsonData _fires;
    private string _heroMission;
    private string _touchMission;
    private string _touchStone;
    private List<string> _canRemoves;
    private Dictionary<string, MapTile> _tiles = new Dictionary<string, MapTile>();
    private List<Genie> _genies = new List<Genie>();

    /// <summary>
    /// Reads the map's state. A run that goes on (the test of MISSION.initMission) keeps its saved
    /// map; a new run, or isReset, starts on the start mission of mapStart with no genie yet.
    /// MISSION.initMission must have run first.
    /// </summary>
    public void initMap(bool isReset)
    {
        _map = Map.getMap();
        _missionTiles = new Dictionary<string, string>();
        foreach (string name in _map.Keys)
        {
            if (_map[name].ContainsKey("mission"))
            {
                _missionTiles[_map[name]["mission"].ToString()] = name;
            }
        }
        _touchMission = null;
        _touchStone = null;

        JsonData current = DB.getCurrent();
        if (!isReset && !current.ToJson().Equals("") && current["gamestate"].ToInt() != (int)PROGRESSSTATE.Lose)
        {
            _fires = current["map"]["fire"];
            _heroMission = current["map"]["hero"].ToString();
        }
        else
        {
            _fires = JsonMapper.ToObject("[]");
            _heroMission = _startMissions[SM.getStatus()["mapStart"].ToInt()];
            MISSION.getMission()[_heroMission]["isShow"] = true;
            SM.getStatus()["nextcardget"] = JsonMapper.ToObject("[]");
        }
        checkStones();
    }

    /// <summary>
    /// Makes the shown tiles and the genies anew. The hero waits hidden for showHero.
    /// </summary>
    public void initLayer()
    {
        foreach (MapTile tile in _tiles.Values)
        {
            Destroy(tile.gameObject);
        }
        _tiles.Clear();
        removeAllGenie();
        _hero.gameObject.SetActive(false);

        JsonData missions = MISSION.getMission();
        foreach (string name in _map.Keys)
        {
            if (missions[_map[name]["show"].ToString()].isTrue("isShow"))
            {
                addTile(name);
            }
        }
        JsonData genies = SM.getStatus()["nextcardget"];
        for (int i = 0; i < genies.Count; i++)
        {
            addGenie(genies[i]);
        }
    }

    public void showHero()
    {
        string tile = _missionTiles[_heroMission];
        Sprite sp = Resources.Load("Image/object/" + SM.getHero().getPng(SM.getStatus()["skin"].ToInt()), typeof(Sprite)) as Sprite;
        _hero.sprite = sp;
        _hero.transform.localPosition = getTilePosition(tile) + new Vector3(0, 0.5f, 0);
        _hero.sortingOrder = getZOrder(tile) + 50;
        _hero.gameObject.SetActive(true);
    }

    /// <summary>
    /// The run's start: the hero drops from 2 units above onto his tile in 0.5 s.
    /// </summary>
    public void showHeroJump()
    {
        showHero();
        Vector3 pos = _hero.transform.localPosition;
        _hero.transform.localPosition = pos + new Vector3(0, 2, 0);
        _hero.transform.DOLocalJump(pos, 1, 1, 0.5f);
    }

    public void setTouchMission(string mission)
    {
        _touchMission = mission;
        _tiles[_missionTiles[mission]].touch();
    }

    public JsonData getTouchMission()
    {
        return _touchMission;
    }

    /// <summary>
    /// A touched mission that can be played is the one being started (a shop or a summon ends
    /// through continueMap, which reads it back as playingmission); otherwise it is the hero's.
    /// </summary>
    public void saveMap()
    {
        JsonData current = DB.getCurrent();
        if (_touchMission != null && MISSION.getMission()[_touchMission].isTrue("canPlay"))
        {
            current["playingmission"] = _touchMission;
        }
        else
        {
            current["playingmission"] = _heroMission;
        }
        JsonData map = new JsonData();
        map["hero"] = _heroMission;
        map["fire"] = _fires;
        current["map"] = map;
        DB.saveCurrent(current);
    }

    /// <summary>
    /// The hero has played mission: he stands on it and its torch burns. Only its "next" missions
    /// can be played now; those not shown yet drop in with their tiles, a locked one waits behind
    /// its stone. With no genie on the map, one is placed ahead.
    /// </summary>
    public void dropTiles(string mission)
    {
        JsonData missions = MISSION.getMission();
        if (!isFire(mission))
        {
            _fires.Add(mission);
        }
        _heroMission = mission;
        foreach (string key in missions.Keys)
        {
            if (missions[key].isTrue("canPlay") && _tiles.ContainsKey(_missionTiles[key]))
            {
                _tiles[_missionTiles[key]].disableMission();
            }
            missions[key]["canPlay"] = false;
        }
        _tiles[_missionTiles[mission]].fireOn();

        JsonData next = missions[mission]["next"];
        for (int i = 0; i < next.Count; i++)
        {
            if (!missions[next[i].ToString()].isTrue("locked"))
            {
                openMission(next[i].ToString());
            }
        }
        checkStones();
        for (int i = 0; i < _canRemoves.Count; i++)
        {
            _tiles[_canRemoves[i]].showStoneIcon();
        }
        if (SM.getStatus()["nextcardget"].Count == 0 && SM.getCareer()["cardget"].ToInt() < 18)
        {
            randomNextGenie(_missionTiles[mission]);
        }
        showHero();
    }

    /// <summary>
    /// The start point is picked before the run begins: d steps through the four start missions.
    /// </summary>
    public void changeStartpoint(int d)
    {
        JsonData status = SM.getStatus();
        status["mapStart"] = (status["mapStart"].ToInt() + d + 4) % 4;
        MISSION.initMission();
        initMap(true);
        initLayer();
        showHero();
    }

    /// <summary>
    /// The hero leaves for a battle, so no stone can be removed from where he stood.
    /// </summary>
    public void clearStoneCanRemove()
    {
        for (int i = 0; i < _canRemoves.Count; i++)
        {
            _tiles[_canRemoves[i]].stoneIconNode.SetActive(false);
        }
        _canRemoves.Clear();
    }

    /// <summary>
    /// Back from a battle: a genie on the mission just played can talk; one the hero passed by is
    /// gone, and dropTiles places a new one.
    /// </summary>
    public void checkGenie()
    {
        string tile = _missionTiles[DB.getCurrent()["playingmission"].ToString()];
        JsonData genies = SM.getStatus()["nextcardget"];
        bool passed = false;
        for (int i = 0; i < genies.Count; i++)
        {
            genies[i]["cantalk"] = genies[i]["tile"].ToString() == tile;
            _genies[i].setCantalk(genies[i].isTrue("cantalk"));
            if (!genies[i].isTrue("cantalk"))
            {
                passed = true;
            }
        }
        if (passed)
        {
            SM.getStatus()["nextcardget"] = JsonMapper.ToObject("[]");
            removeAllGenie();
        }
    }

    /// <summary>
    /// Places a genie of a random service on a mission with a battle that can be played next, other
    /// than the tile named: only a battle's return (checkGenie) lets it talk. It goes into status
    /// nextcardget, which the service layers clear once it is used.
    /// </summary>
    public void randomNextGenie(string tilename)
    {
        JsonData missions = MISSION.getMission();
        List<string> tiles = new List<string>();
        foreach (string key in missions.Keys)
        {
            if (missions[key].isTrue("canPlay") && _missionTiles[key] != tilename
                && (missions[key].isNotNull("battle") || missions[key].isNotNull("battles")))
            {
                tiles.Add(_missionTiles[key]);
            }
        }
        if (tiles.Count > 0)
        {
            JsonData info = new JsonData();
            info["type"] = SM.randomCardGetTypes(1)[0];
            info["tile"] = tiles[Random.Range(0, tiles.Count)];
            info["faceto"] = cc.p(0, -1);
            info["cantalk"] = false;
            SM.getStatus()["nextcardget"].Add(info);
            addGenie(info);
        }
    }

    public void removeAllGenie()
    {
        for (int i = 0; i < _genies.Count; i++)
        {
            Destroy(_genies[i].gameObject);
        }
        _genies.Clear();
    }

    /// <summary>
    /// A touch on a shown tile: a mission shows its info, a stone still standing its price.
    /// </summary>
    public void touchTile(string name)
    {
        if (_tiles.ContainsKey(name))
        {
            JsonData info = getTileInfo(name);
            if (info.isTrue("isStone") && !info.isTrue("stoneRemoved"))
            {
                _touchStone = name;
                SendMessageUpwards("showStoneInfo", info.ToJson());
            }
            else if (info.ContainsKey("mission"))
            {
                SendMessageUpwards("showMissionInfo", info["mission"].ToString());
            }
        }
    }

    /// <summary>
    /// The stone info's go button: the stars of stoneDestory are spent and the stone's mission is
    /// unlocked for good, and can be played now.
    /// </summary>
    public void removeStone()
    {
        JsonData stone = _map[_touchStone];
        JsonData option = DB.getOption();
        foreach (string star in stone["stoneDestory"].Keys)
        {
            option["stars"][star][0] = option["stars"][star][0].ToInt() - stone["stoneDestory"][star].ToInt();
        }
        DB.saveOption(option);
        MISSION.getMission()[stone["unlock"].ToString()]["locked"] = false;
        _canRemoves.Remove(_touchStone);
        Destroy(_tiles[_touchStone].gameObject);
        addTile(_touchStone);
        openMission(stone["unlock"].ToString());
        MISSION.saveMission();
        SendMessageUpwards("updateMapUI");
    }

    /// <summary>
    /// The mission can be played; if it was not shown, it and its tiles drop in.
    /// </summary>
    private void openMission(string mission)
    {
        JsonData missions = MISSION.getMission();
        missions[mission]["canPlay"] = true;
        if (missions[mission].isTrue("isShow"))
        {
            _tiles[_missionTiles[mission]].enableMission(missions[mission]["type"].ToString());
        }
        else
        {
            missions[mission]["isShow"] = true;
            foreach (string name in _map.Keys)
            {
                if (_map[name]["show"].ToString() == mission)
                {
                    addTile(name).drop();
                }
            }
        }
    }

    /// <summary>
    /// Once the stone achievement is unlocked, a stone can be removed while the hero stands on a
    /// played mission whose next is the mission it locks.
    /// </summary>
    private void checkStones()
    {
        _canRemoves = new List<string>();
        bool unlocked = false;
        JsonData achieves = DB.getAchieve();
        for (int i = 0; i < achieves.Count; i++)
        {
            if (achieves[i].isTrue("unlock") && achieves[i]["type"].ToString() == "stone")
            {
                unlocked = true;
            }
        }
        if (!unlocked || !isFire(_heroMission))
        {
            return;
        }
        JsonData missions = MISSION.getMission();
        JsonData next = missions[_heroMission]["next"];
        foreach (string name in Map.stoneList)
        {
            string mission = _map[name]["unlock"].ToString();
            for (int i = 0; i < next.Count; i++)
            {
                if (next[i].ToString() == mission && missions[mission].isTrue("locked"))
                {
                    _canRemoves.Add(name);
                }
            }
        }
    }

    /// <summary>
    /// The tile's Json/Map entry with what MapTile.setInfo needs from the missions and the run.
    /// </summary>
    private JsonData getTileInfo(string name)
    {
        JsonData info = Tool.copyJson(_map[name]);
        JsonData missions = MISSION.getMission();
        if (info.isTrue("isStone"))
        {
            info["stoneRemoved"] = !missions[info["unlock"].ToString()].isTrue("locked");
            info["canRemove"] = _canRemoves.Contains(name);
        }
        else if (info.ContainsKey("mission"))
        {
            JsonData mission = missions[info["mission"].ToString()];
            info["missionIcon"] = "tile_mission_" + mission["type"];
            info["missionCanPlay"] = mission.isTrue("canPlay");
            info["isOn"] = isFire(info["mission"].ToString());
            // One star per star renderer: a finished task shows its element, the rest are blank.
            if (mission.ContainsKey("task"))
            {
                info["missionStar"] = JsonMapper.ToObject("[]");
                for (int i = 0; i < mission["task"].Count; i++)
                {
                    if (mission["task"][i].isTrue("isFin"))
                    {
                        info["missionStar"].Add("icon_" + mission["task"][i]["stars"]);
                    }
                    else
                    {
                        info["missionStar"].Add("icon_star_blank");
                    }
                }
            }
        }
        return info;
    }

    private MapTile addTile(string name)
    {
        GameObject go = Instantiate((GameObject)Resources.Load("Prefabs/MapTile"), transform);
        MapTile tile = go.GetComponent<MapTile>();
        int background = MISSION.getMission()[_map[name]["show"].ToString()]["background"].ToInt();
        JsonData info = getTileInfo(name);
        // setInfo reads one star name for each star renderer, so the row is filled up with none.
        if (info.ContainsKey("missionStar"))
        {
            while (info["missionStar"].Count < tile.stars.Length)
            {
                info["missionStar"].Add("");
            }
        }
        tile.setInfo(background, info);
        tile.changeTileShadowColor(background);
        go.transform.localPosition = getTilePosition(name);
        tile.setLocalZOrder(getZOrder(name));
        _tiles[name] = tile;
        return tile;
    }

    private void addGenie(JsonData info)
    {
        GameObject go = Instantiate((GameObject)Resources.Load("Prefabs/Genie"), transform);
        Genie genie = go.GetComponent<Genie>();
        genie.init(info);
        string tile = info["tile"].ToString();
        // The genie stands at the back right of the mission's tile.
        go.transform.localPosition = getTilePosition(tile) + new Vector3(0.8f, 0.6f, 0);
        go.transform.setLocalZOrder(getZOrder(tile) + 60);
        _genies.Add(genie);
    }

    private bool isFire(string mission)
    {
        for (int i = 0; i < _fires.Count; i++)
        {
            if (_fires[i].ToString() == mission)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// "x15-y35" gives (15, 35).
    /// </summary>
    private Vector2Int getPoint(string name)
    {
        string[] xy = name.Split('-');
        return new Vector2Int(int.Parse(xy[0].Substring(1)), int.Parse(xy[1].Substring(1)));
    }

    /// <summary>
    /// The battle board's isometric step: x runs down to the right, y up to the right.
    /// </summary>
    private Vector3 getTilePosition(string name)
    {
        Vector2Int p = getPoint(name);
        return new Vector3((p.x + p.y) * 111.0f / 90, (p.y - p.x) * 65.0f / 90, 0);
    }

    /// <summary>
    /// Lower tiles draw in front, 100 orders for each row, which leaves room for the hero and the
    /// genies standing on a tile.
    /// </summary>
    private int getZOrder(string name)
    {
        Vector2Int p = getPoint(name);
        return 100 * (p.x - p.y);
    }
}
