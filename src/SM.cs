/*
 * Holds the state of a single run in static fields and supplies the rules that move it forward.
 * createStage either resumes the record from DB.getCurrent() or builds a fresh status, career and
 * deck from the last-played hero, skin and pet. nextStage and newStage turn _nextStage["battle"]
 * into a tile grid, an enemy list and a path, then seed skin and passive parameters. moveFinish
 * advances one turn: it rebuilds charsAttr, ticks buffs, regrows dropped tiles, updates each
 * living monster and, in Defend stages, spawns reinforcements. Most methods change the one _status
 * JSON object in place, and the getters hand out these live objects, so a caller's change becomes
 * part of the run that saveGame and saveHistory write back. The fresh template has no "battle" key
 * in _nextStage, so that key must be filled before a stage is built.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;
using System;

public class SM
{
    /// <summary>
    /// Main record of the run. It holds hero stats, passives, buffs, scrolls, shop seeds, the
    /// deck-slot offset and the per-stage skin and passive parameters. Nearly every method reads or
    /// writes it in place, and saveGame stores this same object under "status".
    /// </summary>
    private static JsonData _status;
    /// <summary>
    /// Career counters: stages cleared, boss, elite and normal kills, tasks and purchases.
    /// getGamePoint and getLostGem compute their scores from these counters, and killMonster and
    /// passFloorCareer increase them.
    /// </summary>
    private static JsonData _career;
    /// <summary>
    /// Board of the current stage, indexed [x][y]. Each cell is a JSON object with type and color,
    /// plus optional trap, monster, potion, gold and drop fields. randomTiles builds it in
    /// newStage, and moveFinish rewrites it every turn.
    /// </summary>
    private static JsonData _tiles;
    /// <summary>
    /// Movement path of the hero for the current turn. newStage creates it and randomMap sets its
    /// start; moveFinish replaces it with a new path that starts where the old one ended.
    /// </summary>
    private static GamePath _path;
    /// <summary>
    /// Enemy list of the stage. Dead monsters stay in the list and are only flagged isdead, so
    /// _bossIndex keeps pointing at the same entry. Defend refills append new monsters at the end.
    /// </summary>
    private static JsonData _monsters;
    private static Vector2 _endpoint;
    /// <summary>
    /// Cell where the hero starts. It comes from the map in randomMap, and moveFinish moves it to
    /// the last point of the finished path.
    /// </summary>
    private static Vector2 _startpoint;
    /// <summary>
    /// Upgrade record of the hero from getOriginUpdate. It is passed into getAttribute each time
    /// charsAttr is rebuilt, so changes made to it show up in the hero's attributes on the next
    /// rebuild.
    /// </summary>
    private static JsonData _updates;
    /// <summary>
    /// Index of the isBigBoss monster in _monsters, or -1 when the stage has none. The boss helpers
    /// check it before they index the list.
    /// </summary>
    private static int _bossIndex;
    /// <summary>
    /// Descriptor of the coming stage. Its "battle" object supplies the monsters, elite rate,
    /// obstacle and trap counts read by newStage, randomMap, moveFinish and getNewMonster.
    /// </summary>
    private static JsonData _nextStage;
    /// <summary>
    /// Monsters spawned by the latest Defend refill. moveFinish empties it at the start of every
    /// turn, so getNewMonsters reports only that turn's spawns.
    /// </summary>
    private static JsonData _newMonsters;
    /// <summary>
    /// Text source built from the hero's skin name. newStage rebuilds it, and getWords creates it
    /// on first use if no stage has been built yet.
    /// </summary>
    private static Words _words;
    /// <summary>
    /// Current deck as a JSON array of card objects. updateStatus replaces it with the starting
    /// cards, and addCard, removeCard and upCard change it in place.
    /// </summary>
    private static JsonData _cards;
    /// <summary>
    /// Points added per kill (20 for a boss, 8 for an elite, 2 for a normal monster) and 5 per
    /// cleared floor. newStage sets it back to 0.
    /// </summary>
    private static int _missionPoint;

    /// <summary>
    /// Shortcut for a non-tutorial start. It takes the resume-or-create path below.
    /// </summary>
    public static PROGRESSSTATE createStage()
    {
        return createStage(false);
    }
    /// <summary>
    /// Returns the state to continue from. A tutorial start returns New and leaves every field
    /// untouched. Otherwise the method either resumes the stored run or builds a fresh one and
    /// seeds its shop.
    /// </summary>
    public static PROGRESSSTATE createStage(bool isTutorail)
    {
        if (!isTutorail)
        {

            // The stored run is resumed only when it serializes to some text and its gamestate is
            // not Lose. A lost run falls through to the fresh-run branch, which replaces it in
            // memory; the stored copy stays as it is until saveGame writes over it.
            JsonData save = DB.getCurrent();
            if (!save.ToJson().Equals("") && save["gamestate"].ToInt() != (int)PROGRESSSTATE.Lose)
            {
                JsonData option = DB.getOption();
                _status = save["status"];
                // The gem count is taken from the option record rather than from the stored
                // status, so the option's value wins on resume. saveGame copies it back to the
                // option record.
                _status["gem"] = option["gem"].ToInt();
                _updates = save["updates"];
                _career = save["career"];
                _nextStage = save["nextStage"];
                _cards = save["cards"];
                // Hands back the stored PROGRESSSTATE, so the caller continues from the point at
                // which saveGame was last called.
                return (PROGRESSSTATE)(int)save["gamestate"];
            }
            else
            {
                JsonData option = DB.getOption();
                // Gold in the option record is zeroed and saved at once when a fresh run starts,
                // before any other setup.
                option["gold"] = 0;
                DB.saveOption(option);
                string HeroName = option["lastplaychar"].ToString();
                int skinLevel = option["lastplayskin"].ToInt();
                iHero playerInfo = I.HERO[HeroName];
                // Starting status built as JSON text. HP, MP and armor start equal to their
                // maximums from the skin, scrolls start at [2,2,2] and cardEquipNum starts at 3,
                // which is the baseline getCardEquipNum measures its offset from. Stars,
                // difficulty and safebox data are copied from the option record. updateStatus
                // below overwrites most of the stat fields again.
                _status = JsonMapper.ToObject(
            "{\"currentfloor\":0,\"stage\":1,\"stageType\":0,\"class\":\"" + HeroName + "\",\"gold\":20,"
                + "\"gem\":" + option["gem"] + ",\"star\":0,\"lvl\":0,\"exp\":0,\"maxexp\":8,"
                + "\"hp\":" + playerInfo.getOriginHP(skinLevel) + ",\"maxhp\":" + playerInfo.getOriginHP(skinLevel) + ","
                + "\"passive\":{\"fire\":[],\"water\":[],\"earth\":[]},\"background\":0,\"pet\":\"" + option["lastplaypet"] + "\","
                + "\"isstatic\":false,\"mp\":" + playerInfo.getOriginMP(skinLevel) + ",\"maxmp\":" + playerInfo.getOriginMP(skinLevel) + ","
                + "\"adsbox\":true,\"armor\":" + playerInfo.getOriginArmor(skinLevel) + ",\"maxarmor\":" + playerInfo.getOriginArmor(skinLevel) + ","
                + "\"dooropen\":false,\"charsAttr\":null,\"dooropen\":false,\"buff\":[],\"mapindex\":null,\"normalTileNum\":0,"
                + "\"stars\":" + JsonMapper.ToJson(option["stars"]) + ",\"skin\":" + skinLevel + ",\"skinParam\":{},\"totalcross\":3,"
                + "\"cross\":3,\"passiveParam\":{},\"monsterdrop\":[],\"petSkill\":{},\"difficult\":" + option["lastdifficult"].ToString() + ","
                + "\"scrolls\":[2,2,2],\"cardEquipNum\":3,\"cardChangeNum\":1,\"mapStart\":0,\"talent\":\"" + playerInfo.getTalent(skinLevel) + "\","
                + "\"mov\":3,\"attrup\":{},\"attrMax\":{},\"eventquene\":[],\"nextShop\":null,\"cardPool\":{},\"safeboxqty\":" + option["safeboxqty"].ToJson() + ","
                + "\"safeboxcards\":" + JsonMapper.ToJson(option["safeboxcards"]) + ",\"event\":null,\"eventPercent\":0,\"nextcardget\":[],"
                + "\"newlvl\":1,\"newexp\":0,\"newmaxexp\":8,"
                + "\"attrbutepoint\":0,\"attrbutemap\":null,\"lvlskillnum\":0,\"lvlskill\":null}");

                // The first stage descriptor: five floors, a first floor of 1 and a named boss. It
                // holds no "battle" object, so newStage cannot run until one is added.
                _nextStage = JsonMapper.ToObject("{" +
            "\"firstfloor\": 1," +
            "\"boss\": \"slimeking\"," +
            "\"background\": 0," +
            "\"totalfloor\": 5," +
            "\"stageNum\":1,\"npc\":[]}");
                // On the first play (playTimes 0) mapStart stays 0. Later runs pick 0 to 3,
                // because the integer overload of Random.Range excludes its upper bound.
                if (option["playTimes"].ToInt() > 0)
                {
                    _status["mapStart"] = UnityEngine.Random.Range(0, 4);
                }

                // All career counters start at zero, and events starts as an empty list.
                _career = JsonMapper.ToObject("{\"stageclear\":0," +
            "\"bosskill\":0," +
            "\"normalmonsterkill\":0," +
            "\"elitemonsterkill\":0," +
            "\"taskcomplete\":0," +
            "\"hpbuy\":0," +
            "\"mpbuy\":0," +
            "\"scrollbuy\":0," +
            "\"events\":[]," +
            "\"safeboxtime\":0," +
            "\"cardget\":0}");
                // Must run after _status is assigned, because it reads class, skin and pet from
                // it. It then rebuilds the stats, the deck and the card pool from the hero and the
                // pet.
                updateStatus();

                // Nine fresh shop seeds are stored in _status, so they travel with the save.
                randomShop();
                return PROGRESSSTATE.New;
            }
        }
        else
        {
            return PROGRESSSTATE.New;
        }

    }

    /// <summary>
    /// Looks the hero up by the "class" field of _status. It fails with a null reference if neither
    /// createStage branch that fills _status has run.
    /// </summary>
    public static iHero getHero()
    {
        return I.HERO[_status["class"].ToString()];
    }

    public static JsonData getUpdates()
    {
        return _updates;
    }
    /// <summary>
    /// Returns the live record, not a copy. Whatever a caller changes on it is part of the run and
    /// is written out by the next saveGame.
    /// </summary>
    public static JsonData getStatus()
    {
        return _status;
    }
    public static JsonData getStageInfo()
    {
        return _nextStage;
    }
    /// <summary>
    /// Asks the hero for the starting cards of the current skin. The result does not depend on the
    /// cards now in _cards.
    /// </summary>
    public static JsonData getOriginCards()
    {
        return getHero().getOriginCards(_status["skin"].ToInt());
    }
    public static JsonData getCards()
    {
        return _cards;
    }
    public static JsonData getCareer()
    {
        return _career;
    }
    public static JsonData getTiles()
    {
        return _tiles;
    }
    public static JsonData getMonsters()
    {
        return _monsters;
    }
    /// <summary>
    /// Converts the stored Vector2 to a Vector3 with z set to 0.
    /// </summary>
    public static Vector3 getStartpoint()
    {
        return _startpoint;
    }
    public static GamePath getPath()
    {
        return _path;
    }
    //--------------------------------
    public static void updateStatus()
    {
        // Resets the hero to base values for the current class, skin and pet. _updates is reset
        // first, because getAttribute on the next line builds charsAttr from it.
        _updates = I.HERO[_status["class"].ToString()].getOriginUpdate(_status["skin"].ToInt());
        _status["charsAttr"] = getHero().getAttribute(_status["skin"].ToInt(), _updates, getPet());
        _status["petSkill"] = null;
        _status["maxhp"] = getHero().getOriginHP(_status["skin"].ToInt());
        // Current HP, MP and armor are each set equal to their new maximums, so a call to
        // updateStatus also acts as a full refill.
        _status["hp"] = _status["maxhp"].ToInt();
        _status["maxmp"] = getHero().getOriginMP(_status["skin"].ToInt());
        _status["mp"] = _status["maxmp"].ToInt();
        _status["maxarmor"] = getHero().getOriginArmor(_status["skin"].ToInt());
        _status["armor"] = _status["maxarmor"].ToInt();
        _status["talent"] = getHero().getTalent(_status["skin"].ToInt());
        _status["mov"] = getHero().getOriginStep(_status["skin"].ToInt());
        _status["attrup"] = getHero().getAttrUp();
        // The pet adds HP, MP and step on top of the hero values, but adds no armor. The current
        // values are filled to the new maximums again afterwards.
        if (getPet() != null)
        {
            _status["maxhp"] = _status["maxhp"].ToInt() + getPet().getStatus()["hp"].ToInt();
            _status["hp"] = _status["maxhp"].ToInt();
            _status["maxmp"] = _status["maxmp"].ToInt() + getPet().getStatus()["mp"].ToInt();
            _status["mp"] = _status["maxmp"].ToInt();
            _status["mov"] = _status["mov"].ToInt() + getPet().getStatus()["step"].ToInt();
        }
        // attrMax keeps the final maximums, pet bonus included. restoreUpdates later copies maxhp,
        // maxmp and maxarmor back from here, and the template's attrMax object must exist for
        // these writes to work.
        _status["attrMax"]["hp"] = _status["maxhp"].ToInt();
        _status["attrMax"]["mp"] = _status["maxmp"].ToInt();
        _status["attrMax"]["armor"] = _status["maxarmor"].ToInt();
        _status["scrolls"] = getHero().getOriginScroll(_status["skin"].ToInt());
        // The deck is replaced by the skin's starting cards, so any cards already in _cards are
        // discarded.
        _cards = getOriginCards();
        _status["cardPool"] = CM.getOriginCardPool(_status["class"].ToString());
        // Starting gold is 20. A "pirate" skin of rank 2 or higher starts with 100 instead; this
        // overrides the 20 in the status template.
        _status["gold"] = 20;
        if (getHero().getSkin(_status["skin"].ToInt()) == "pirate" && getHero().getSkinRank(_status["skin"].ToInt()) >= 2)
        {
            _status["gold"] = 100;
        }
    }
    /// <summary>
    /// Removes the card at the given position; later cards move down one index.
    /// </summary>
    public static void removeCard(int index)
    {
        _cards.RemoveAt(index);
    }

    /// <summary>
    /// Looks the pet up by the "pet" name in _status. updateStatus tests the result against null
    /// before it adds pet stats.
    /// </summary>
    public static iPet getPet()
    {
        return I.PET[_status["pet"].ToString()];
    }
    /// <summary>
    /// Replaces nextShop with a new array of nine integers, each in 0..9999. The array lives in
    /// _status, so after a save and a reload the same numbers come back.
    /// </summary>
    public static void randomShop()
    {
        _status["nextShop"] = new JsonData();
        _status["nextShop"].SetJsonType(JsonType.Array);
        _status["nextShop"].Add(UnityEngine.Random.Range(0, 10000));
        _status["nextShop"].Add(UnityEngine.Random.Range(0, 10000));
        _status["nextShop"].Add(UnityEngine.Random.Range(0, 10000));
        _status["nextShop"].Add(UnityEngine.Random.Range(0, 10000));
        _status["nextShop"].Add(UnityEngine.Random.Range(0, 10000));
        _status["nextShop"].Add(UnityEngine.Random.Range(0, 10000));
        _status["nextShop"].Add(UnityEngine.Random.Range(0, 10000));
        _status["nextShop"].Add(UnityEngine.Random.Range(0, 10000));
        _status["nextShop"].Add(UnityEngine.Random.Range(0, 10000));
    }
    /// <summary>
    /// Marks the card as upgraded and returns the same card object. canUpgradeCard counts the cards
    /// that lack this flag.
    /// </summary>
    public static JsonData upCard(int index)
    {
        _cards[index]["hasup"] = true;
        return _cards[index];
    }

    /// <summary>
    /// Writes the whole run as the current save, storing the same objects as _status, _updates,
    /// _career, _nextStage and _cards. It then mirrors gem and safebox data into the option record,
    /// which createStage reads on the next start.
    /// </summary>
    public static void saveGame(PROGRESSSTATE state)
    {
        JsonData current = new JsonData();
        current["status"] = _status;
        current["updates"] = _updates;
        current["career"] = _career;
        current["nextStage"] = _nextStage;
        current["gamestate"] = (int)state;
        current["cards"] = _cards;
        DB.saveCurrent(current);

        // The option record is read fresh so that its other fields are saved back unchanged; only
        // gem, safeboxcards and safeboxqty are overwritten.
        JsonData option = DB.getOption();
        option["gem"] = _status["gem"];
        option["safeboxcards"] = _status["safeboxcards"];
        option["safeboxqty"] = _status["safeboxqty"];
        DB.saveOption(option);
    }


    /// <summary>
    /// Adds a snapshot of the finished run to the history list and keeps only the newest 40
    /// entries. A win also sets difficultunlock in the option record.
    /// </summary>
    public static void saveHistory(bool isWin)
    {
        JsonData history = new JsonData();
        history["status"] = _status;
        history["updates"] = _updates;
        history["career"] = _career;
        history["nextStage"] = _nextStage;
        history["isWin"] = isWin;
        history["cards"] = _cards;

        JsonData loadHistory = DB.getHistory();
        // A history that serializes to empty text is replaced by an empty JSON array, so Add below
        // has a list to append to.
        if (loadHistory.ToJson().Length == 0)
        {
            loadHistory = JsonMapper.ToObject("[]");
        }

        loadHistory.Add(history);
        // Trims from the front, where the oldest entries are. Example: 41 entries give removeTimes
        // 1, and entry 0 is dropped.
        if (loadHistory.Count > 40)
        {
            int removeTimes = loadHistory.Count - 40;
            for (int i = 0; i < removeTimes; i++)
            {
                loadHistory.RemoveAt(0);
            }
        }
        DB.saveHistory(loadHistory);
        if (isWin)
        {
            JsonData option = DB.getOption();
            option["difficultunlock"] = true;
            DB.saveOption(option);
        }
    }
    /// <summary>
    /// Counts the distinct element and type pairs in the deck, at most nine (three elements times
    /// three types). It answers true only when that count is greater than the number of equip
    /// slots. Example: fire normal, fire magic, water normal and water normal make 3 pairs; with 3
    /// slots the result is false.
    /// </summary>
    public static bool canDeleteCard()
    {
        int cardQtys = 0;
        // A fresh checker of all-false flags, keyed by element and then by type, is built on every
        // call. Each pair is counted once however many cards share it.
        JsonData checker = JsonMapper.ToObject("{ \"fire\":{ \"normal\":false,\"magic\":false,\"special\":false},\"water\":{ \"normal\":false,\"magic\":false,\"special\":false},\"earth\":{ \"normal\":false,\"magic\":false,\"special\":false}}");
        for (int i = 0; i < _cards.Count; i++)
        {
            if (!checker[_cards[i]["element"].ToString()].isTrue(_cards[i]["type"].ToString()))
            {
                cardQtys++;
                checker[_cards[i]["element"].ToString()][_cards[i]["type"].ToString()] = true;
            }
        }
        return cardQtys > getCardEquipNum();
    }
    /// <summary>
    /// Base of three slots, plus one each at 14, 22 and 30 cards. cardEquipNum is read as an offset
    /// from 3, except that 0 removes every slot. The result is clamped to 0..6. Example: 23 cards
    /// and cardEquipNum 4 give 3+1+1+1 = 6; 31 cards and cardEquipNum 5 give 8, which is clamped to
    /// 6.
    /// </summary>
    public static int getCardEquipNum()
    {
        int slots = 3;
        if (getCards().Count >= 14)
        {
            slots += 1;
        }
        if (getCards().Count >= 22)
        {
            slots += 1;
        }
        if (getCards().Count >= 30)
        {
            slots += 1;
        }

        if (_status["cardEquipNum"].ToInt() == 0)
        {
            slots = 0;
        }
        else if (_status["cardEquipNum"].ToInt() != 3)
        {
            slots += _status["cardEquipNum"].ToInt() - 3;
        }
        if (slots < 0)
        {
            slots = 0;
        }
        if (slots > 6)
        {
            slots = 6;
        }
        return slots;
    }

    /// <summary>
    /// True as soon as one card lacks the hasup flag that upCard sets; an empty deck gives false.
    /// </summary>
    public static bool canUpgradeCard()
    {
        int cardQtys = 0;
        for (int i = 0; i < _cards.Count; i++)
        {
            if (!(_cards[i]).isTrue("hasup"))
            {
                cardQtys++;
            }
        }
        return cardQtys > 0;
    }

    /// <summary>
    /// Same as the three-argument form with reNewCards true, so the added card becomes the only one
    /// flagged isNew.
    /// </summary>
    public static void addCard(JsonData card, bool isNotInPool = false)
    {
        addCard(card, isNotInPool, true);
    }
    /// <summary>
    /// Adds a card to the deck. Unless the card is marked tempToUse or reNewCards is false, every
    /// other card loses isNew and only the added card keeps it.
    /// </summary>
    public static void addCard(JsonData card, bool isNotInPool, bool reNewCards)
    {
        if (!card.isTrue("tempToUse") & reNewCards)
        {
            for (int i = 0; i < _cards.Count; i++)
            {
                _cards[i]["isNew"] = false;
            }
            card["isNew"] = true;
        }

        // A card drawn from the pool lowers that card's pool count by one, floored at 0. Example:
        // a count of 1 becomes 0; a count of 0 becomes -1 and is set back to 0.
        if (!isNotInPool)
        {
            _status["cardPool"][card["name"].ToString()] = _status["cardPool"][card["name"].ToString()].ToInt() - 1;
            if (_status["cardPool"][card["name"].ToString()].ToInt() < 0)
            {
                _status["cardPool"][card["name"].ToString()] = 0;
            }
        }
        _cards.Add(card);

        // Cards that are not temporary are recorded under their name in the option's cardget, and
        // the option record is saved at once.
        if (!card.isTrue("tempToUse"))
        {
            JsonData option = DB.getOption();
            option["cardget"][card["name"].ToString()] = true;
            DB.saveOption(option);
        }
    }
    /// <summary>
    /// Offers up to two attribute raises. The class chooses the amounts (monk, mage or archer), and
    /// the weights come from _status["attrup"]. A weight total of 11 or 10 gives a fixed pair; any
    /// other total draws from a weighted pool.
    /// </summary>
    public static JsonData randomAttrUp()
    {
        int powerup = 0;
        JsonData ups = JsonMapper.ToObject("[]");
        JsonData arrtup = null;
        if (_status["class"].ToString() == "monk")
        {
            arrtup = JsonMapper.ToObject("{\"hp\":5,\"mp\":3,\"armor\":2,\"mov\":1}");
        }
        else if (_status["class"].ToString() == "mage")
        {
            arrtup = JsonMapper.ToObject("{\"hp\":4,\"mp\":4,\"armor\":2,\"mov\":1}");
        }
        else if (_status["class"].ToString() == "archer")
        {
            arrtup = JsonMapper.ToObject("{\"hp\":5,\"mp\":4,\"armor\":1,\"mov\":1}");
        }

        JsonData attrPng = JsonMapper.ToObject("{ \"hp\":\"card/card_icon_hp\",\"mp\":\"card/card_icon_mp\",\"armor\":\"card/card_icon_armor\",\"mov\":\"card/card_icon_step\"}");
        JsonData attrText = JsonMapper.ToObject("{ \"hp\":\"" + L.getText("maxhp") + "\", \"mp\":\"" + L.getText("maxmp") + "\", \"armor\":\"" + L.getText("armor") + "\", \"mov\":\"" + L.getText("step") + "\" }");
        // Sum of the four weights. It selects one of the fixed pairs or the weighted pool, and the
        // pool branch also uses it in the mov rule.
        powerup = _status["attrup"]["hp"].ToInt() + _status["attrup"]["mp"].ToInt() + _status["attrup"]["armor"].ToInt() + _status["attrup"]["mov"].ToInt();
        // Total 11 always offers HP and armor together, with no random choice.
        if (powerup == 11)
        {
            ups = JsonMapper.ToObject("[{ \"png\":\"" + attrPng["hp"].ToString() + "\"," +
              "\"qty\":0," + "\"desc\":\"" + attrText["hp"].ToString() + "\"," +
                "\"detail\":\"+" + arrtup["hp"].ToString() + "\"," + "\"type\":\"hp\"," +
                "\"value\":" + arrtup["hp"].ToString() + "}," +
              "{ \"png\":\"" + attrPng["armor"].ToString() + "\"," +
                "\"qty\":0," + "\"desc\":\"" + attrText["armor"].ToString() + "\"," +
                "\"detail\":\"+" + arrtup["armor"].ToString() + "\"," + "\"type\":\"armor\"," +
                "\"value\":" + arrtup["armor"].ToString() + "}]");
            return ups;
        }
        else if (powerup == 10)
        {
            // Total 10 always offers MP and step together, with no random choice.
            ups = JsonMapper.ToObject("[{ \"png\":\"" + attrPng["mp"].ToString() + "\"," +
                "\"qty\":0," + "\"desc\":\"" + attrText["mp"].ToString() + "\"," +
                "\"detail\":\"+" + arrtup["mp"].ToString() + "\"," + "\"type\":\"mp\"," +
                "\"value\":" + arrtup["mp"].ToString() + "}," +
              "{ \"png\":\"" + attrPng["mov"].ToString() + "\"," +
                "\"qty\":0," + "\"desc\":\"" + attrText["mov"].ToString() + "\"," +
                "\"detail\":\"+" + arrtup["mov"].ToString() + "\"," + "\"type\":\"mov\"," +
                "\"value\":" + arrtup["mov"].ToString() + "}]");
            return ups;
        }
        else
        {
            // The pool holds one entry per weight unit, so a type with weight 3 is three times as
            // likely to be drawn as a type with weight 1.
            JsonData attrs = JsonMapper.ToObject("[]");
            for (int i = 0; i < _status["attrup"]["hp"].ToInt(); i++)
            {
                attrs.Add(JsonMapper.ToObject("{ \"png\":\"" + attrPng["hp"].ToString() + "\"," +
                  "\"qty\":0," + "\"desc\":\"" + attrText["hp"].ToString() + "\"," +
                    "\"detail\":\"+" + arrtup["hp"].ToString() + "\"," + "\"type\":\"hp\"," +
                    "\"value\":" + arrtup["hp"].ToString() + "}"));
            }
            for (int i = 0; i < _status["attrup"]["mp"].ToInt(); i++)
            {
                attrs.Add(JsonMapper.ToObject("{ \"png\":\"" + attrPng["mp"].ToString() + "\"," +
                  "\"qty\":0," + "\"desc\":\"" + attrText["mp"].ToString() + "\"," +
                    "\"detail\":\"+" + arrtup["mp"].ToString() + "\"," + "\"type\":\"mp\"," +
                    "\"value\":" + arrtup["mp"].ToString() + "}"));
            }
            for (int i = 0; i < _status["attrup"]["armor"].ToInt(); i++)
            {
                attrs.Add(JsonMapper.ToObject("{ \"png\":\"" + attrPng["armor"].ToString() + "\"," +
                  "\"qty\":0," + "\"desc\":\"" + attrText["armor"].ToString() + "\"," +
                    "\"detail\":\"+" + arrtup["armor"].ToString() + "\"," + "\"type\":\"armor\"," +
                    "\"value\":" + arrtup["armor"].ToString() + "}"));
            }
            // Step entries join the pool only when the mov weight is above 1, or when it is
            // exactly 1 and the total weight is at most 5. Example: hp 2, mp 1, armor 1, mov 1
            // gives a total of 5, so step is offered; with hp 3 the total is 6 and step is left
            // out.
            if (((powerup <= 5 && _status["attrup"]["mov"].ToInt() == 1) || (_status["attrup"]["mov"].ToInt() > 1)))
            {
                for (int i = 0; i < _status["attrup"]["mov"].ToInt(); i++)
                {
                    attrs.Add(JsonMapper.ToObject("{ \"png\":\"" + attrPng["mov"].ToString() + "\"," +
                      "\"qty\":0," + "\"desc\":\"" + attrText["mov"].ToString() + "\"," +
                        "\"detail\":\"+" + arrtup["mov"].ToString() + "\"," + "\"type\":\"mov\"," +
                        "\"value\":" + arrtup["mov"].ToString() + "}"));
                }
            }
            // The first offer is drawn uniformly from the pool entries and then removed from the
            // pool.
            int firstIndex = UnityEngine.Random.Range(0, attrs.Count);
            JsonData attr1 = attrs[firstIndex];
            ups.Add(attr1);
            attrs.RemoveAt(firstIndex);
            // The second offer is drawn only from entries of a different type, so the two offers
            // never share a type. If every remaining entry matches the first type, just one offer
            // is returned.
            JsonData tempAttrs = JsonMapper.ToObject("[]");
            for (int i = 0; i < attrs.Count; i++)
            {
                if (attrs[i]["type"].ToString() != attr1["type"].ToString())
                {
                    tempAttrs.Add(attrs[i]);
                }
            }
            if (tempAttrs.Count > 0)
            {
                int secondIndex = UnityEngine.Random.Range(0, tempAttrs.Count);
                JsonData attr2 = tempAttrs[secondIndex];
                ups.Add(attr2);
            }
            return ups;
        }
    }

    /// <summary>
    /// Prepares the next stage. It clears buffs, rebuilds charsAttr from the hero, resets the
    /// passive parameters and refills armor, then builds the board through newStage.
    /// </summary>
    public static void nextStage()
    {
        _status["buff"] = JsonMapper.ToObject("[]");
        _status["charsAttr"]["skill"][0]["isused"] = false;
        _status["charsAttr"]["skill"][1]["isused"] = false;
        _status["charsAttr"]["skill"][2]["isused"] = false;

        // A Defend stage starts its kill count from 0; isKillAllMonster compares this count with
        // 10.
        if (_status["stageType"].ToInt() == (int)BATTLE_TYPE.Defend)
        {
            _status["killQty"] = 0;
        }
        _status["charsAttr"] = getHero().getAttribute(_status["skin"].ToInt(), _updates, getPet());
        // Step is copied from "mov" after the rebuild, so the rebuilt charsAttr uses the status
        // value rather than the hero default.
        _status["charsAttr"]["step"] = _status["mov"].ToInt();
        // The passive parameters are emptied here, and newStage's initPassiveParam fills in only
        // those the hero owns.
        _status["passiveParam"] = JsonMapper.ToObject("{ }");
        _status["armor"] = _status["maxarmor"].ToInt();
        newStage();
    }
    /// <summary>
    /// Builds a stage board. It resets the path and texts, loads scroll counts into the skills,
    /// creates the enemies, picks the map, colors the tiles, then seeds skin, passive and boss
    /// data. The steps after randomTiles need _tiles and _monsters to exist, so that order must be
    /// kept.
    /// </summary>
    public static void newStage()
    {
        _path = new GamePath();
        _words = new Words(getHero().getSkinJson(_status["skin"].ToInt())["skin"].ToString());
        // Each of the three skill slots gets its quantity from the matching scrolls entry;
        // moveFinish repeats this every turn.
        _status["charsAttr"]["skill"][0]["qty"] = _status["scrolls"][0].ToInt();
        _status["charsAttr"]["skill"][1]["qty"] = _status["scrolls"][1].ToInt();
        _status["charsAttr"]["skill"][2]["qty"] = _status["scrolls"][2].ToInt();
        _missionPoint = 0;
        _status["isTutorial"] = false;
        _newMonsters = JsonMapper.ToObject("[]");
        // Enemy list for the stage, built from the battle monsters, the elite rate, the stage type
        // and the difficulty. randomMap stores it as _monsters.
        JsonData eliteEnemys =MM.newRandomMonsters(_nextStage["battle"]["monsters"], _nextStage["battle"]["eliterate"].ToInt(), _status["stageType"].ToInt(), _status["difficult"].ToInt());
        _monsters = JsonMapper.ToObject("[]");
        // The boss index is taken from the same list that randomMap then stores as _monsters, so
        // the index stays valid for that list.
        _bossIndex = getBossIndex(eliteEnemys);
        // The template sets mapindex to null, so the first board passes null. After that the index
        // returned with the map is stored and handed back on every later call, because nextStage
        // does not clear it.
        string index = (!_status.isNotNull("mapindex")) ? null : _status["mapindex"].ToString();
        JsonData root = randomMap(eliteEnemys, index);
        _status["mapindex"] = root["index"].ToString();
        // The tile grid is taken from the map and its normal and trap cells are colored. initBoss
        // below needs these colors.
        _tiles = randomTiles(root);
        initSkinParam();
        initPassiveParam();
        initBoss();
        _status["movdown"] = 0;
    }

    /// <summary>
    /// Returns the position of the first monster flagged isBigBoss, or -1 if there is none.
    /// </summary>
    static int getBossIndex(JsonData enemys)
    {
        for (int i = 0; i < enemys.Count; i++)
        {
            if (enemys[i].isTrue("isBigBoss"))
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Fixes the obstacle and trap counts and asks MAP.getMap for a layout. It stores the enemies
    /// as _monsters and places the start of the path and _startpoint from the map's start point.
    /// </summary>
    static JsonData randomMap(JsonData enemys, string mapIndex)
    {
        int obstacle = 0; int trap = 0;
        // With no counts given, obstacles are 0..3 and traps 0..2. With one count given, the other
        // is drawn below min(3, 5 - given). Example: trap 3 gives a limit of 2, so obstacle is 0
        // or 1.
        if (!_nextStage["battle"].isNotNull("obstacle") && !_nextStage["battle"].isNotNull("trap"))
        {
            obstacle = UnityEngine.Random.Range(0, 4);
            trap = UnityEngine.Random.Range(0, 3);
        }
        else if (!_nextStage["battle"].isNotNull("obstacle"))
        {
            trap = _nextStage["battle"]["trap"].ToInt();
            int maxObstacle = Mathf.Min(3, 5 - trap);
            obstacle = UnityEngine.Random.Range(0, maxObstacle);
        }
        else if (!_nextStage["battle"].isNotNull("trap"))
        {
            obstacle = _nextStage["battle"]["obstacle"].ToInt();
            int maxTrap = Mathf.Min(3, 5 - obstacle);
            trap = UnityEngine.Random.Range(0, maxTrap);
        }
        else
        {
            obstacle = _nextStage["battle"]["obstacle"].ToInt();
            trap = _nextStage["battle"]["trap"].ToInt();
        }
        // The chosen counts are written into the battle data, so building this stage again takes
        // the branch where both counts are given and reuses them.
        _nextStage["battle"]["obstacle"] = obstacle;
        _nextStage["battle"]["trap"] = trap;
        JsonData arr = MAP.getMap(enemys, mapIndex, obstacle, trap);
        // _monsters is assigned here, not in newStage, so it holds this stage's enemies from this
        // point on.
        _monsters = enemys;
        _path.setStart(arr["startpoint"]["x"].ToInt(), arr["startpoint"]["y"].ToInt());
        _startpoint = new Vector2(arr["startpoint"]["x"].ToInt(), arr["startpoint"]["y"].ToInt());
        return arr;
    }

    /// <summary>
    /// Colors the board from a shuffled bag. The bag holds ceil(normalTileNum / 3) + 1 rounds of
    /// the colors 1, 2 and 3, and normal and trap cells draw from it without replacement. Example:
    /// 10 normal tiles give 4 + 1 = 5 rounds, so 15 entries with five of each color.
    /// </summary>
    static JsonData randomTiles(JsonData mapJson)
    {
        JsonData arr = mapJson["tiles"];
        _status["normalTileNum"] = mapJson["normalTileNum"];

        float colorTilesQty = Mathf.Ceil(mapJson["normalTileNum"].ToInt() / 3f) + 1;
        List<int> colorArr = new List<int>();
        for (int c = 0; c < colorTilesQty; c++)
        {
            colorArr.Add(1);
            colorArr.Add(2);
            colorArr.Add(3);
        }
        // Both loops run to arr.Count, so the grid is walked as a square with as many columns as
        // rows.
        for (int i = 0; i < arr.Count; i++)
        {
            for (int j = 0; j < arr.Count; j++)
            {
                JsonData tile = arr[i][j];
                // Normal cells only take a color; trap cells take a color from the same bag and
                // also get a trap.
                if (tile["type"].ToInt() == (int)TILETYPE.NORMAL)
                {
                    int random = UnityEngine.Random.Range(0, colorArr.Count);
                    int color = colorArr[random];
                    colorArr.RemoveAt(random);
                    arr[i][j]["color"] = color;
                }
                else if (tile["type"].ToInt() == (int)TILETYPE.TRAP)
                {
                    int random = UnityEngine.Random.Range(0, colorArr.Count);
                    int color = colorArr[random];
                    colorArr.RemoveAt(random);
                    arr[i][j]["color"] = color;
                    // An "obstacle" trap becomes stone whatever its color. Other traps follow the
                    // color: 1 becomes lava, 2 ice and 3 nail.
                    if (tile["trapType"].ToString() == "obstacle")
                    {
                        arr[i][j]["trap"] = I.TRAP["stone"].getStatus();
                    }
                    else
                    {
                        if (color == 1)
                        {
                            arr[i][j]["trap"] = I.TRAP["lava"].getStatus();
                        }
                        else if (color == 2)
                        {
                            arr[i][j]["trap"] = I.TRAP["ice"].getStatus();
                        }
                        else if (color == 3)
                        {
                            arr[i][j]["trap"] = I.TRAP["nail"].getStatus();
                        }
                    }
                    // Each trap stores its own cell coordinates.
                    arr[i][j]["trap"]["x"] = i;
                    arr[i][j]["trap"]["y"] = j;
                    // trapType is cleared after use. Later recoloring in reRandomTiles tells traps
                    // apart by the trap's canMove flag instead.
                    tile["trapType"] = null;
                }
            }
        }

        return arr;
    }

    /// <summary>
    /// Builds the text source on first use if no stage has done so yet, then asks it for the given
    /// type of text.
    /// </summary>
    public static string getWords(string wordType)
    {
        if (_words == null)
        {
            _words = new Words(getHero().getSkinJson(_status["skin"].ToInt())["skin"].ToString());
        }
        return _words.getWords(wordType);
    }

    public static bool isSkin(string name)
    {
        return isSkin(name, null);
    }
    /// <summary>
    /// Compares against the "talent" field that updateStatus fills from getTalent, not against the
    /// skin number. The second name is optional.
    /// </summary>
    public static bool isSkin(string name, string name2)
    {
        bool matches = _status["talent"].ToString() == name; if (name2 != null) matches = matches || _status["talent"].ToString() == name2;
        return matches;
    }

    /// <summary>
    /// Creates a fresh skin parameter object for every stage. Each skin that has its own counter or
    /// flag gets its starting value; fairy gets 1 flight and fairy2 gets 2.
    /// </summary>
    public static void initSkinParam()
    {
        _status["skinParam"] = JsonMapper.ToObject("{ }");

        if (isSkin("monkey", "monkey2"))
        {
            _status["skinParam"]["hasSmallMonkey"] = true;
        }
        if (isSkin("pirate", "pirate2"))
        {
            _status["skinParam"]["attup"] = 0;
        }
        if (isSkin("fairy"))
        {
            _status["skinParam"]["flytime"] = 1;
        }
        if (isSkin("fairy2"))
        {
            _status["skinParam"]["flytime"] = 2;
        }
        if (isSkin("barserkar", "barserkar2"))
        {
            _status["skinParam"]["chargetime"] = 1;
        }
        if (isSkin("cowboy", "cowboy2"))
        {
            _status["skinParam"]["fire"] = false;
            _status["skinParam"]["water"] = false;
            _status["skinParam"]["earth"] = false;
        }
        if (isSkin("gunner", "gunner2"))
        {
            _status["skinParam"]["bombdmg"] = 5;
        }
    }
    /// <summary>
    /// True when the passive belongs to the hero's class, or to "all", and is listed under the
    /// given element in _status["passive"].
    /// </summary>
    public static bool hasNewPassive(string passive, string element)
    {
        bool has = false;
        if (_status["class"].ToString() == I.PASSIVE[passive]["CHAR"].ToString() || I.PASSIVE[passive]["CHAR"].ToString() == "all")
        {
            if (Tool.indexOf(_status["passive"][element], passive) > -1)
            {
                has = true;
            }
        }
        return has;
    }
    /// <summary>
    /// Seeds the per-stage values for each passive the hero owns: counters start at 0, lists start
    /// empty and first-use flags start true. moveFinish resets the list and flag entries after
    /// every turn.
    /// </summary>
    public static void initPassiveParam()
    {
        if (hasNewPassive("jiqiao", "fire") || hasNewPassive("jiqiao2", "fire"))
        {
            _status["passiveParam"]["t4attup"] = 0;
        }
        if (hasNewPassive("chengshengzhuiji", "water") || hasNewPassive("chengshengzhuiji2", "water"))
        {
            _status["passiveParam"]["stepup"] = 0;
        }

        if (hasNewPassive("jinjijiebei", "earth"))
        {
            _status["passiveParam"]["jinjijiebei"] = JsonMapper.ToObject("[]");
        }

        if (hasNewPassive("baibuchuanyang", "earth") || hasNewPassive("baibuchuanyang2", "earth"))
        {
            _status["passiveParam"]["baibuchuanyang"] = JsonMapper.ToObject("[]");
        }
        if (hasNewPassive("xianfazhiren", "water") || hasNewPassive("xianfazhiren2", "water"))
        {
            _status["passiveParam"]["isFirstWater"] = true;
        }
        if (hasNewPassive("liushuizhuangjia", "water") || hasNewPassive("liushuizhuangjia2", "water"))
        {
            // Records the armor at the start of the stage. moveFinish caps armor to this value and
            // then stores the new value.
            _status["passiveParam"]["originArmor"] = _status["armor"].ToInt();
        }
        if (hasNewPassive("qixi", "fire"))
        {
            _status["passiveParam"]["isFirstFire"] = true;
        }
        if (hasNewPassive("yemanshengzhang", "earth") || hasNewPassive("yemanshengzhang2", "earth"))
        {
            _status["passiveParam"]["earthattup"] = 0;
        }

    }
    /// <summary>
    /// Only tartarus needs setup after the board exists: its area depends on tile colors, so this
    /// call must follow randomTiles.
    /// </summary>
    public static void initBoss()
    {
        if (hasBoss("tartarus"))
        {
            setTartarusArea(getBoss());
        }
    }

    public static bool hasBoss(string boss)
    {
        return hasBoss(boss,false);
    }
    /// <summary>
    /// Name check on the boss slot. A dead boss counts only when includeDead is true, and a stage
    /// without a boss always gives false.
    /// </summary>
    public static bool hasBoss(string boss,bool includeDead)
    {
        bool has = false;
        if (_bossIndex > -1)
        {
            if (includeDead || !_monsters[_bossIndex].isTrue("isdead"))
            {
                has = _monsters[_bossIndex]["name"].ToString() == boss;
            }
        }
        return has;
    }
    /// <summary>
    /// Returns the living boss, or null when there is no boss or it is dead.
    /// </summary>
    public static JsonData getBoss()
    {
        JsonData boss = null;
        if (_bossIndex > -1 && !_monsters[_bossIndex].isTrue("isdead"))
        {
            boss = _monsters[_bossIndex];
        }
        return boss;
    }
    public static int getBossNumber()
    {
        return _bossIndex;
    }
    /// <summary>
    /// Rebuilds the boss area as the offsets, relative to the boss, of every tile whose color is
    /// listed in areaElement. An empty areaElement leaves the area empty.
    /// </summary>
    public static void setTartarusArea(JsonData boss)
    {
        boss["area"] = JsonMapper.ToObject("[]");

        for (int i = 0; i < _tiles.Count; i++)
        {
            for (int j = 0; j < _tiles[i].Count; j++)
            {
                if (Tool.indexOf(boss["areaElement"], _tiles[i][j]["color"].ToInt()) > -1)
                {
                    // The offset is the tile position minus the boss position. Example: boss at
                    // (4,4) and a matching tile at (2,5) give (-2,1).
                    JsonData p = cc.p(i - boss["x"].ToInt(), j - boss["y"].ToInt());
                    boss["area"].Add(p);
                }
            }
        }
    }
    public static int hasBuff(string buffName)
    {
        return hasBuff(buffName, null);
    }
    /// <summary>
    /// Returns 0 when the buff is absent. Release, Smoke and Dagger further test arg1, and the
    /// result can be 2 for Release with the kongmingquan plus.
    /// </summary>
    public static int hasBuff(string buffName, JsonData arg1)
    {
        int result = 0;
        int i = 0;
        // The loop breaks on the first match, leaving i at that buff's index; the Release branch
        // reads the plus field through this i.
        for (i = 0; i < _status["buff"].Count; i++)
        {
            if (_status["buff"][i]["name"].ToString() == buffName)
            {
                result = 1;
                break;
            }
        }
        if (result == 1 && buffName == "Release")
        {
            result = 0;
            JsonData buff = getBuff("Release");
            // For Release, arg1 chooses a case. Case 2 gives 1 at any level; case 3 needs level 2
            // or higher; case 1 needs level 3 or higher. Cases 2 and 1 give 2 when the plus is
            // kongmingquan, and any other value gives 0.
            switch (arg1.ToInt())
            {
                case 2:
                    result = 1;
                    if (_status["buff"][i].isNotNull("plus") && (_status["buff"][i]["plus"].ToString() == "kongmingquan"))
                    {
                        result = 2;
                    }
                    break;

                case 3:
                    if (buff["lv"].ToInt() >= 2)
                    {
                        result = 1;
                    }
                    break;

                case 1:
                    if (buff["lv"].ToInt() >= 3)
                    {
                        result = 1;
                        if (_status["buff"][i].isNotNull("plus") && (_status["buff"][i]["plus"].ToString() == "kongmingquan"))
                        {
                            result = 2;
                        }
                    }
                    break;
            }
        }
        else if (result == 1 && buffName == "Smoke")
        {
            // For Smoke, arg1 is a point, and the result is 1 only when one of the buff's cells
            // has the same x and y.
            result = 0;
            JsonData buff = getBuff("Smoke");
            for (i = 0; i < buff["arr"].Count; i++)
            {
                if ((buff["arr"][i]["x"].ToInt() == arg1["x"].ToInt()) && (buff["arr"][i]["y"].ToInt() == arg1["y"].ToInt()))
                {
                    result = 1;
                    break;
                }
            }
        }
        else if (((result == 1) && (buffName == "Dagger")) && ((arg1 != null) && (getBuff("Dagger")["plus"].ToString() == "shoulijian")))
        {
            // A Dagger with the shoulijian plus reports absent when arg1 is 3.
            if (arg1.ToInt() == 3)
            {
                result = 0;
            }
        }
        return result;
    }
    /// <summary>
    /// Returns the first buff with the given name, or null when none has it.
    /// </summary>
    public static JsonData getBuff(string buffName)
    {
        for (int i = 0; i < _status["buff"].Count; i++)
        {
            if (_status["buff"][i]["name"].ToString() == buffName)
            {
                return _status["buff"][i];
            }
        }
        return null;
    }

    /// <summary>
    /// Tile-based variant of hasNewPassive. The passive must fit the class, must match the tile's
    /// color when it defines COLOR, and must be listed under the element that GC.elementName gives
    /// for that color.
    /// </summary>
    public static bool isNewPassive(string passive, int x, int y)
    {
        bool isActive = false;
        if (_status["class"].ToString() == I.PASSIVE[passive]["CHAR"].ToString() || I.PASSIVE[passive]["CHAR"].ToString() == "all")
        {
            if (!I.PASSIVE[passive].isNotNull("COLOR") || _tiles[x][y]["color"].ToInt() == I.PASSIVE[passive]["COLOR"].ToInt())
            {
                if (Tool.indexOf(_status["passive"][GC.elementName[_tiles[x][y]["color"].ToInt()]], passive) > -1)
                {
                    isActive = true;
                }
            }
        }
        return isActive;
    }

    //------------
    public static int getSkinRank()
    {
        return getHero().getSkinRank(_status["skin"].ToInt());
    }
    /// <summary>
    /// Monsters, Boss and Event stages need every monster to be dead, so an empty list counts as
    /// all killed. Defend needs 10 kills, and any other stage type gives false.
    /// </summary>
    public static bool isKillAllMonster()
    {
        bool isKillAll = false;
        if (_status["stageType"].ToInt() == (int)BATTLE_TYPE.Monsters || _status["stageType"].ToInt() == (int)BATTLE_TYPE.Boss || _status["stageType"].ToInt() == (int)BATTLE_TYPE.Event)
        {
            isKillAll = true;
            for (int i = 0; i < _monsters.Count; i++)
            {
                if (!_monsters[i].isTrue("isdead"))
                {
                    isKillAll = false; break;
                }
            }
        }
        else if (_status["stageType"].ToInt() == (int)BATTLE_TYPE.Defend)
        {
            isKillAll = _status["killQty"].ToInt() >= 10;
        }
        return isKillAll;
    }
    /// <summary>
    /// Uses the index of the last battle entry with this name, or 0 when no entry has the name.
    /// </summary>
    public static JsonData getNewMonster(string name)
    {
        JsonData baseMonster = _nextStage["battle"]["monsters"];
        int index = 0;
        for (int i = 0; i < baseMonster.Count; i++)
        {
            if (baseMonster[i]["name"].ToString() == name)
            {
                index = baseMonster[i]["index"].ToInt();
            }
        }
        return I.MONSTERS[name].getStatus(index);
    }
    /// <summary>
    /// Raises one career counter by the monster's rank and adds 20, 8 or 2 mission points. These
    /// are the same weights getGamePoint applies to the kill counters.
    /// </summary>
    public static void killMonster(JsonData monster)
    {
        if (monster.isTrue("isBigBoss"))
        {
            _career["bosskill"] = _career["bosskill"].ToInt() + 1;
            _missionPoint += 20;
        }
        else if (monster["elitetype"].ToInt() != (int)ELITETYPE.normal)
        {
            _career["elitemonsterkill"] = _career["elitemonsterkill"].ToInt() + 1;
            _missionPoint += 8;
        }
        else
        {
            _career["normalmonsterkill"] = _career["normalmonsterkill"].ToInt() + 1;
            _missionPoint += 2;
        }
    }
    public static JsonData getNewMonsters()
    {
        return _newMonsters;
    }
    /// <summary>
    /// Ends a turn. It rebuilds charsAttr, ticks buffs, refreshes skill counts, regrows dropped
    /// tiles and cycles traps. It then moves the start to the path's end, updates each living
    /// monster, refills Defend stages and reapplies passive and skin bonuses, because the rebuild
    /// erased them.
    /// </summary>
    public static void moveFinish()
    {
        _newMonsters = JsonMapper.ToObject("[]");
        JsonData _maxstep = _status["charsAttr"]["maxstep"]; //初始化角色屬性減少之影響
        // The rebuild discards any change made to charsAttr during the turn. Only maxstep is
        // copied over from the old object.
        _status["charsAttr"] = getHero().getAttribute(_status["skin"].ToInt(), _updates, getPet());
        _status["charsAttr"]["maxstep"] = _maxstep;
        _status["charsAttr"]["step"] = _status["mov"].ToInt();
        // Step is mov minus movdown, with a minimum of 1. Example: mov 3 and movdown 4 give -1,
        // which becomes 1.
        if (_status.isNotNull("movdown"))
        {
            _status["charsAttr"]["step"] = _status["mov"].ToInt() - _status["movdown"].ToInt();
            if (_status["charsAttr"]["step"].ToInt() < 1)
            {
                _status["charsAttr"]["step"] = 1;
            }
        }
        _status["movdown"] = 0;
        JsonData newBuff = JsonMapper.ToObject("[]");
        // Buffs without a "last" field are dropped. The others lose one turn and stay only while
        // above 0; a kept buff marks its skill slot used and, for Power, is applied again to the
        // fresh charsAttr.
        for (int i = 0; i < _status["buff"].Count; i++)
        {
            if (_status["buff"][i].isNotNull("last"))
            {
                _status["buff"][i]["last"] = _status["buff"][i]["last"].ToInt() - 1;
                if (_status["buff"][i]["last"].ToInt() > 0)
                {
                    newBuff.Add(_status["buff"][i]);
                    _status["charsAttr"]["skill"][_status["buff"][i]["i"].ToInt()]["isused"] = true;
                    // Power level 1 adds 1 attack to every element. Level 2 adds 2 attack and 1
                    // defence; level 3 adds 3 attack and 2 defence.
                    if (_status["buff"][i]["name"].ToString() == "Power")
                    {
                        switch (_status["buff"][i]["lv"].ToInt())
                        {
                            case 1:
                                _status["charsAttr"]["fire"]["att"] = _status["charsAttr"]["fire"]["att"].ToInt() + 1;
                                _status["charsAttr"]["water"]["att"] = _status["charsAttr"]["water"]["att"].ToInt() + 1;
                                _status["charsAttr"]["earth"]["att"] = _status["charsAttr"]["earth"]["att"].ToInt() + 1;
                                break;
                            case 2:
                                _status["charsAttr"]["fire"]["att"] = _status["charsAttr"]["fire"]["att"].ToInt() + 2;
                                _status["charsAttr"]["water"]["att"] = _status["charsAttr"]["water"]["att"].ToInt() + 2;
                                _status["charsAttr"]["earth"]["att"] = _status["charsAttr"]["earth"]["att"].ToInt() + 2;
                                _status["charsAttr"]["fire"]["def"] = _status["charsAttr"]["fire"]["def"].ToInt() + 1;
                                _status["charsAttr"]["water"]["def"] = _status["charsAttr"]["water"]["def"].ToInt() + 1;
                                _status["charsAttr"]["earth"]["def"] = _status["charsAttr"]["earth"]["def"].ToInt() + 1;
                                break;
                            case 3:
                                _status["charsAttr"]["fire"]["att"] = _status["charsAttr"]["fire"]["att"].ToInt() + 3;
                                _status["charsAttr"]["water"]["att"] = _status["charsAttr"]["water"]["att"].ToInt() + 3;
                                _status["charsAttr"]["earth"]["att"] = _status["charsAttr"]["earth"]["att"].ToInt() + 3;
                                _status["charsAttr"]["fire"]["def"] = _status["charsAttr"]["fire"]["def"].ToInt() + 2;
                                _status["charsAttr"]["water"]["def"] = _status["charsAttr"]["water"]["def"].ToInt() + 2;
                                _status["charsAttr"]["earth"]["def"] = _status["charsAttr"]["earth"]["def"].ToInt() + 2;
                                break;
                        }
                    }
                }
            }
        }
        _status["buff"] = newBuff;
        _status["charsAttr"]["skill"][0]["qty"] = _status["scrolls"][0].ToInt();
        _status["charsAttr"]["skill"][1]["qty"] = _status["scrolls"][1].ToInt();
        _status["charsAttr"]["skill"][2]["qty"] = _status["scrolls"][2].ToInt();

        // Every cell loses its moved flag. A dropped cell is rebuilt as normal with a random color
        // 1..3 and no monster, gold or potions; any other trap advances its form.
        for (int i = 0; i < _tiles.Count; i++)
        {
            for (int j = 0; j < _tiles[i].Count; j++)
            {
                _tiles[i][j]["moved"] = false;
                if (_tiles[i][j].isTrue("drop"))
                {
                    _tiles[i][j]["type"] = (int)TILETYPE.NORMAL;
                    _tiles[i][j]["monster"] = null;
                    _tiles[i][j]["gold"] = 0;
                    _tiles[i][j]["hppotion"] = false;
                    _tiles[i][j]["mppotion"] = false;
                    // The integer overload of Random.Range excludes its upper bound, so the color
                    // drawn here is 1, 2 or 3.
                    _tiles[i][j]["color"] = UnityEngine.Random.Range(1, 4);
                    // A roll of 0..799 below eliterate makes the new cell a trap, so the chance is
                    // eliterate/800. Example: eliterate 40 gives a 5% chance.
                    int value = UnityEngine.Random.Range(0, 800);
                    bool noTrapLava = false;

                    // Owning huozhige2, shuizhige2 or tuzhige2 keeps a trap off a new cell of the
                    // matching color 1, 2 or 3.
                    if (_tiles[i][j]["color"].ToInt() == 1 && SM.hasNewPassive("huozhige2","fire"))
                    {
                        noTrapLava = true;
                    }
                    if (_tiles[i][j]["color"].ToInt() == 2 && SM.hasNewPassive("shuizhige2", "water"))
                    {
                        noTrapLava = true;
                    }
                    if (_tiles[i][j]["color"].ToInt() == 3 && SM.hasNewPassive("tuzhige2", "earth"))
                    {
                        noTrapLava = true;
                    }
                    if (!noTrapLava && value < _nextStage["battle"]["eliterate"].ToInt()){
                        _tiles[i][j]["type"] = (int)TILETYPE.TRAP;
                        if (_tiles[i][j]["color"].ToInt() == 1)
                        {
                            _tiles[i][j]["trap"] = I.TRAP["lava"].getStatus();
                        }
                        else if (_tiles[i][j]["color"].ToInt() == 2)
                        {
                            _tiles[i][j]["trap"] = I.TRAP["ice"].getStatus();
                        }
                        else if (_tiles[i][j]["color"].ToInt() == 3)
                        {
                            _tiles[i][j]["trap"] = I.TRAP["nail"].getStatus();
                        }
                        _tiles[i][j]["trap"]["x"] = i;
                        _tiles[i][j]["trap"]["y"] = j;
                    }
                }
                else if (_tiles[i][j]["type"].ToInt() == (int)TILETYPE.TRAP)
                {
                    // Trap forms count up and wrap. Example: totalform 3 cycles through 0, 1, 2
                    // and back to 0.
                    _tiles[i][j]["trap"]["form"] = _tiles[i][j]["trap"]["form"].ToInt() + 1;
                    if (_tiles[i][j]["trap"]["form"].ToInt() >= _tiles[i][j]["trap"]["totalform"].ToInt())
                    {
                        _tiles[i][j]["trap"]["form"] = 0;
                    }
                }
            }
        }

        // The hero's new start is the end of the finished path, and that cell is set to type 0.
        _startpoint = _path.getLastPoint();
        _tiles[(int)_startpoint.x][(int)_startpoint.y]["type"] = 0;
        int _enemyNum = 0;
        // Dead monsters are skipped. Each living one has its debuffs expired, its attack count
        // restored and its wait counted down; tartarus and golem get their own turn rules, and the
        // living count feeds the Defend refill and the no-enemy check.
        for (int i = 0; i < _monsters.Count; i++)
        {
            if (!_monsters[i].isTrue("isdead"))
            {
                if (_monsters[i].isNotNull("debuff") && _monsters[i]["debuff"].Count > 0)
                {
                    for (int st = 0; st < _monsters[i]["debuff"].Count; st++)
                    {
                        JsonData buffInfo = _monsters[i]["debuff"][st];
                        switch (buffInfo["name"].ToString())
                        {
                            case "Frost":
                                // An expiring Frost adds its qty[1] back onto oringinatt, and att
                                // is then reset from it with a minimum of 1.
                                _monsters[i]["oringinatt"] = _monsters[i]["oringinatt"].ToInt() + buffInfo["qty"][1].ToInt();

                                _monsters[i]["att"] = _monsters[i]["oringinatt"].ToInt();
                                if (_monsters[i]["att"].ToInt() < 1)
                                {
                                    _monsters[i]["att"] = 1;
                                }
                                // A jidushenhan plus returns 2 defence and jidushenhan2 returns 4,
                                // each with defence floored at 0.
                                if (buffInfo["plus"].ToString() == "jidushenhan")
                                {
                                    _monsters[i]["origindef"] = _monsters[i]["origindef"].ToInt() + 2;
                                    _monsters[i]["def"] = _monsters[i]["origindef"].ToInt();
                                    if (_monsters[i]["def"].ToInt() < 0)
                                    {
                                        _monsters[i]["def"] = 0;
                                    }
                                }
                                else if (buffInfo["plus"].ToString() == "jidushenhan2")
                                {
                                    _monsters[i]["origindef"] = _monsters[i]["origindef"].ToInt() + 4;
                                    _monsters[i]["def"] = _monsters[i]["origindef"].ToInt();
                                    if (_monsters[i]["def"].ToInt() < 0)
                                    {
                                        _monsters[i]["def"] = 0;
                                    }
                                }
                                break;
                        }
                    }
                    // Every debuff is cleared after this pass; only Frost has an effect here.
                    _monsters[i]["debuff"] = JsonMapper.ToObject("[]");
                }
                if (_monsters[i].isNotNull("attTimes") && _monsters[i].isNotNull("originAttTimes"))
                {
                    _monsters[i]["attTimes"] = _monsters[i]["originAttTimes"].ToInt();
                }
                // Wait is checked before the decrement below, so xueruodaji resets attack on the
                // turn the monster reaches 0.
                if (_monsters[i]["wait"].ToInt() == 0)
                {
                    if (SM.hasNewPassive("xueruodaji", "fire")|| SM.hasNewPassive("xueruodaji2", "fire"))
                    {
                        _monsters[i]["att"] = _monsters[i]["oringinatt"].ToInt();
                        if (_monsters[i]["att"].ToInt() < 1)
                        {
                            _monsters[i]["att"] = 1;
                        }
                    }
                }
                _monsters[i]["wait"] = _monsters[i]["wait"].ToInt() - 1;
                if (_monsters[i]["wait"].ToInt() < 0)
                {
                    // When wait falls below 0, a new wait is drawn from waitlist; it becomes both
                    // maxwait and the current wait.
                    int random = UnityEngine.Random.Range(0, _monsters[i]["waitlist"].Count);
                    _monsters[i]["maxwait"] = _monsters[i]["waitlist"][random].ToInt();
                    _monsters[i]["wait"] = _monsters[i]["maxwait"].ToInt();
                }

                if (_monsters[i]["name"].ToString() == "tartarus")
                {
                    // The tartarus area colors are cleared every turn and refilled only when its
                    // wait is 0, so on other turns the area is empty.
                    _monsters[i]["areaElement"] = JsonMapper.ToObject("[]");

                    if (_monsters[i]["wait"].ToInt() == 0)
                    {
                        List<GC.colorIndex> allColors = new List<GC.colorIndex> {
                GC.colorIndex.red,
                GC.colorIndex.blue,
                GC.colorIndex.green
              };
                        // Form below 2 gives one area color, below 4 gives two, and any higher
                        // form gives three. The colors are drawn without repeats.
                        int range = 0;
                        if (_monsters[i]["form"].ToInt() < 2)
                        {
                            range = 1;
                        }
                        else if (_monsters[i]["form"].ToInt() < 4)
                        {
                            range = 2;
                        }
                        else
                        {
                            range = 3;
                        }
                        for (int ff = 0; ff < range; ff++)
                        {
                            int value = UnityEngine.Random.Range(0, allColors.Count);
                            _monsters[i]["areaElement"].Add((int)allColors[value]);
                            allColors.RemoveAt(value);
                        }
                    }

                    setTartarusArea(_monsters[i]);
                }
                // A golem lowered last turn gets its 10 defence back first. At wait 0 it then
                // loses 10 defence (floored at 0) and origindef is lowered by 10, so the loss
                // lasts one turn.
                if (_monsters[i]["name"].ToString() == "golem")
                {
                    if (_monsters[i].isTrue("islowdef"))
                    {
                        _monsters[i]["origindef"] = _monsters[i]["origindef"].ToInt() + 10;
                        _monsters[i]["def"] = _monsters[i]["origindef"].ToInt();
                        if (_monsters[i]["def"].ToInt() < 0)
                        {
                            _monsters[i]["def"] = 0;
                        }
                        _monsters[i]["islowdef"] = false;
                    }
                    if (_monsters[i]["wait"].ToInt() == 0)
                    {
                        _monsters[i]["def"] = _monsters[i]["def"].ToInt() - 10;
                        if (_monsters[i]["def"].ToInt() < 0)
                        {
                            _monsters[i]["def"] = 0;
                        }
                        _monsters[i]["origindef"] = _monsters[i]["origindef"].ToInt() - 10;
                        _monsters[i]["islowdef"] = true;
                    }
                }
                _enemyNum++;
            }
        }
        // A Defend stage with fewer than 4 living monsters is refilled up to 4 living, without the
        // list passing 10 entries. Example: 1 living monster and 8 entries give min(3, 2) = 2.
        if (_status["stageType"].ToInt() == (int)BATTLE_TYPE.Defend && _enemyNum < (4))
        {

            int maxEnemyNum = Mathf.Min((4) - _enemyNum, 10 - _monsters.Count);
            Vector2Int[] legalDir = {
         new Vector2Int(1,0),
        new Vector2Int(1,-1),
        new Vector2Int(0,-1),
        new Vector2Int(-1,-1),
        new Vector2Int(-1,0),
        new Vector2Int(-1,1),
        new Vector2Int(0,1),
       new Vector2Int(1,1),
       };
            // Counts the open normal cells around the hero; only neighbours with both coordinates
            // from 1 to 8 are checked.
            int near = 0;
            for (int i = 0; i < legalDir.Length; i++)
            {
                int nextX = (int)_startpoint.x + legalDir[i].x;
                int nextY = (int)_startpoint.y + legalDir[i].y;
                if (nextX > (0) && nextX < (4) + 5 && nextY > (0) && nextY < (4) + 5 && _tiles[nextX][nextY]["type"].ToInt() == (int)TILETYPE.NORMAL)
                {
                    near++;
                }
            }

            _newMonsters = MM.newDropMonster(_nextStage["battle"]["monsters"], _nextStage["battle"]["eliterate"].ToInt(), _status["stageType"].ToInt(), maxEnemyNum, _status["difficult"].ToInt());

            JsonData legalPoint = JsonMapper.ToObject("[]");
            bool specilRule = true;
            // When the hero has no more open neighbours than the number to spawn, cells next to
            // the hero are excluded as spawn points.
            if (near <= (maxEnemyNum))
            {
                specilRule = false;
            }
            for (int i = 0; i < _tiles.Count; i++)
            {
                for (int j = 0; j < _tiles[i].Count; j++)
                {
                    // A candidate cell is normal, holds no potion and shares neither its row nor
                    // its column with the hero. It also needs more than 3 walkable neighbours
                    // inside the 9 by 9 grid, either normal cells or traps whose canMove flag is
                    // set.
                    if (_tiles[i][j]["type"].ToInt() == (int)TILETYPE.NORMAL && i != _startpoint.x && j != _startpoint.y
                        && !_tiles[i][j].isTrue("hppotion")
                        && !_tiles[i][j].isTrue("mppotion"))
                    {
                        int check = 0;
                        bool isNearEnd = false;
                        for (int k = 0; k < legalDir.Length; k++)
                        {
                            int x = i + legalDir[k].x;
                            int y = j + legalDir[k].y;
                            if (x >= 0 && x < 9 && y >= 0 && y < 9)
                            {
                                if (_tiles[x][y]["type"].ToInt() == (int)TILETYPE.NORMAL || (_tiles[x][y]["type"].ToInt() == (int)TILETYPE.TRAP && _tiles[x][y]["trap"].isTrue("canMove")))
                                {
                                    check++;
                                }
                            }
                            if (x == _startpoint.x && y == _startpoint.y)
                            {
                                isNearEnd = true;
                            }
                        }
                        if (check > 3)
                        {
                            if (specilRule || (!specilRule && !isNearEnd))
                            {
                                legalPoint.Add(cc.p(i, j));
                            }
                        }
                    }
                }
            }
            // The spawn list is cut from the end so that no more monsters are placed than there
            // are candidate cells.
            if (_newMonsters.Count > legalPoint.Count)
            {
                for (int i = _newMonsters.Count - 1; i >= legalPoint.Count; i--)
                {
                    _newMonsters.RemoveAt(i);
                }
            }
            MM.setEnemyEliteAttribute(_monsters, _newMonsters);
            MM.setEnemyEliteAttribute(_newMonsters, _monsters);
            // Each monster takes a random remaining candidate, so no two share a cell. The cell
            // becomes a monster cell with color 0 and is flagged changeColor unless it was a
            // dropped cell.
            for (int i = 0; i < _newMonsters.Count; i++)
            {
                int value = UnityEngine.Random.Range(0, legalPoint.Count);
                int x = legalPoint[value]["x"].ToInt();
                int y = legalPoint[value]["y"].ToInt();
                legalPoint.RemoveAt(value);
                _newMonsters[i]["x"] = x;
                _newMonsters[i]["y"] = y;
                _tiles[x][y]["type"] = (int)TILETYPE.MONSTER;
                _tiles[x][y]["color"] = 0;
                if (!_tiles[x][y].isTrue("drop"))
                {
                    _tiles[x][y]["changeColor"] = true;
                }

                // _monsters and the tile get the object returned by Tool.copyJson, while
                // _newMonsters keeps the entry that was drawn.
                JsonData monsterInfo = Tool.copyJson(_newMonsters[i]);
                _monsters.Add(monsterInfo);
                _tiles[x][y]["monster"] = monsterInfo;
            }
            _enemyNum = maxEnemyNum + _enemyNum;
        }
        // With no enemy left, step becomes 999 and every skill is flagged isAllMonsterDead.
        if (_enemyNum == 0)
        {
            _status["charsAttr"]["step"] = 999;
            _status["charsAttr"]["skill"][0]["isAllMonsterDead"] = true;
            _status["charsAttr"]["skill"][1]["isAllMonsterDead"] = true;
            _status["charsAttr"]["skill"][2]["isAllMonsterDead"] = true;
        }
        // A fresh path starts on the new start cell for the coming turn.
        _path = new GamePath();
        _path.setStart((int)_startpoint.x, (int)_startpoint.y);
        // The stored jiqiao, tupo and yemanshengzhang counters are added to the attack of the
        // rebuilt charsAttr again every turn.
        if (Tool.indexOf(_status["passive"]["fire"], "jiqiao") > -1 || Tool.indexOf(_status["passive"]["fire"], "jiqiao2") > -1)
        {
            if (_status["passiveParam"].isNotNull("t4attup"))
            {
                _status["charsAttr"]["fire"]["att"] = _status["charsAttr"]["fire"]["att"].ToInt() + _status["passiveParam"]["t4attup"].ToInt();
            }
        }
        if (hasNewPassive("chengshengzhuiji", "water") || hasNewPassive("chengshengzhuiji2", "water"))
        {
            if (_status["passiveParam"].isNotNull("stepup"))
            {
                _status["charsAttr"]["step"] = _status["charsAttr"]["step"].ToInt() + _status["passiveParam"]["stepup"].ToInt();
                // Extra step from chengshengzhuiji is capped at 9, but the no-enemy value of 999
                // is left alone. Example: 7 + 4 = 11 becomes 9.
                if (_status["charsAttr"]["step"].ToInt() > 9 && _status["charsAttr"]["step"].ToInt() < 999)
                {
                    _status["charsAttr"]["step"] = 9;
                }
            }
        }
        //reset
        if (hasNewPassive("jinjijiebei", "earth"))
        {
            // Per-turn lists and first-use flags go back to their starting values after every
            // turn.
            _status["passiveParam"]["jinjijiebei"] = JsonMapper.ToObject("[]");
        }
        if (hasNewPassive("baibuchuanyang", "earth") || hasNewPassive("baibuchuanyang2", "earth"))
        {
            _status["passiveParam"]["baibuchuanyang"] = JsonMapper.ToObject("[]");
        }
        if (hasNewPassive("xianfazhiren", "water") || hasNewPassive("xianfazhiren2", "water"))
        {
            _status["passiveParam"]["isFirstWater"] = true;
        }
        if (hasNewPassive("qixi", "fire"))
        {
            _status["passiveParam"]["isFirstFire"] = true;
        }
        // Armor above the stored snapshot is cut back to it, and the snapshot then takes the
        // current armor. Example: snapshot 5 and armor 8 give 5; armor 3 lowers the snapshot to 3.
        if (hasNewPassive("liushuizhuangjia", "water") || hasNewPassive("liushuizhuangjia2", "water"))
        {
            if (_status["armor"].ToInt() > _status["passiveParam"]["originArmor"].ToInt())
            {
                _status["armor"] = _status["passiveParam"]["originArmor"].ToInt();
            }
            _status["passiveParam"]["originArmor"] = _status["armor"];
        }
        if (Tool.indexOf(_status["passive"]["fire"], "tupo") > -1 || Tool.indexOf(_status["passive"]["fire"], "tupo2") > -1)
        {
            if (_status["passiveParam"].isNotNull("t11attup"))
            {
                _status["charsAttr"]["fire"]["att"] = _status["charsAttr"]["fire"]["att"].ToInt() + _status["passiveParam"]["t11attup"].ToInt();
            }
        }
        if (hasNewPassive("yemanshengzhang", "earth") || hasNewPassive("yemanshengzhang2", "earth"))
        {
            if (_status["passiveParam"].isNotNull("earthattup"))
            {
                _status["charsAttr"]["earth"]["att"] = _status["charsAttr"]["earth"]["att"].ToInt() + _status["passiveParam"]["earthattup"].ToInt();
            }
        }
        // The pirate skin adds its counter to the attack of the start tile's element; pirate2 adds
        // it to all three elements. The counter itself is not reset here.
        if (isSkin("pirate", "pirate2") && _status["skinParam"]["attup"].ToInt() > 0)
        {
            if (isSkin("pirate"))
            {
                string colorName = GC.elementName[getTiles()[(int)_startpoint.x][(int)_startpoint.y]["color"].ToInt()];
                _status["charsAttr"][colorName]["att"] = _status["charsAttr"][colorName]["att"].ToInt() + _status["skinParam"]["attup"].ToInt();
            }
            else if (isSkin("pirate2"))
            {
                _status["charsAttr"]["fire"]["att"] = _status["charsAttr"]["fire"]["att"].ToInt() + _status["skinParam"]["attup"].ToInt();
                _status["charsAttr"]["water"]["att"] = _status["charsAttr"]["water"]["att"].ToInt() + _status["skinParam"]["attup"].ToInt();
                _status["charsAttr"]["earth"]["att"] = _status["charsAttr"]["earth"]["att"].ToInt() + _status["skinParam"]["attup"].ToInt();
            }
        }
        // The per-turn skin values are reset to the starting values that initSkinParam sets, all
        // except pirate's attup.
        if (isSkin("fairy"))
        {
            _status["skinParam"]["flytime"] = 1;
        }
        if (isSkin("fairy2"))
        {
            _status["skinParam"]["flytime"] = 2;
        }
        if (isSkin("barserkar", "barserkar2"))
        {
            _status["skinParam"]["chargetime"] = 1;
        }
        if (isSkin("cowboy", "cowboy2"))
        {
            _status["skinParam"]["fire"] = false;
            _status["skinParam"]["water"] = false;
            _status["skinParam"]["earth"] = false;
        }
        if (isSkin("monkey", "monkey2"))
        {
            _status["skinParam"]["hasSmallMonkey"] = true;
        }
        if (isSkin("gunner", "gunner2"))
        {
            _status["skinParam"]["bombdmg"] = 5;
        }
        // Items on picked-up cells are cleared last, after all other tile changes of the turn.
        clearItems();
    }

    /// <summary>
    /// Cells flagged isPick lose their potions and gold; the isPick flag itself stays set.
    /// </summary>
    static void clearItems()
    {
        for (int i = 0; i < _tiles.Count; i++)
        {
            for (int j = 0; j < _tiles[i].Count; j++)
            {
                if (_tiles[i][j].isTrue("isPick"))
                {
                    _tiles[i][j]["hppotion"] = false;
                    _tiles[i][j]["mppotion"] = false;
                    _tiles[i][j]["gold"] = 0;
                }
            }
        }
    }
    public static void reRandomTiles()
    {
        // Recolors the board from the same kind of bag as randomTiles. The bag size comes from the
        // stored normalTileNum, and every recolored cell is flagged changeColor.
        float colorTilesQty = Mathf.Ceil(_status["normalTileNum"].ToFloat() / 3f) + 1;
        JsonData colorArr = JsonMapper.ToObject("[]");
        for (int c = 0; c < colorTilesQty; c++)
        {
            colorArr.Add(1);
            colorArr.Add(2);
            colorArr.Add(3);
        }
        for (int i = 0; i < _tiles.Count; i++)
        {
            for (int j = 0; j < _tiles[i].Count; j++)
            {
                JsonData tile = _tiles[i][j];
                if (tile["type"].ToInt() == (int)TILETYPE.NORMAL)
                {
                    int random = UnityEngine.Random.Range(0, colorArr.Count);
                    int color = colorArr[random].ToInt();
                    colorArr.RemoveAt(random);
                    _tiles[i][j]["color"] = color;
                    tile["changeColor"] = true;
                }
                else if (tile["type"].ToInt() == (int)TILETYPE.TRAP)
                {
                    int random = UnityEngine.Random.Range(0, colorArr.Count);
                    int color = colorArr[random].ToInt();
                    colorArr.RemoveAt(random);
                    _tiles[i][j]["color"] = color;

                    // Only traps whose canMove flag is set get a new trap of the new color. Other
                    // traps keep their trap and change only their color.
                    if (tile["trap"].isTrue("canMove"))
                    {
                        if (color == 1)
                        {
                            _tiles[i][j]["trap"] = I.TRAP["lava"].getStatus();
                        }
                        else if (color == 2)
                        {
                            _tiles[i][j]["trap"] = I.TRAP["ice"].getStatus();
                        }
                        else if (color == 3)
                        {
                            _tiles[i][j]["trap"] = I.TRAP["nail"].getStatus();
                        }
                    }
                    // Coordinates are written again because a replaced trap object has none.
                    _tiles[i][j]["trap"]["x"] = i;
                    _tiles[i][j]["trap"]["y"] = j;
                    tile["changeColor"] = true;
                }
            }
        }
    }
    /// <summary>
    /// Runs the Defend refill on its own, without ending the turn, and returns the spawned
    /// monsters. Stages of other types, or with 4 or more living monsters, return an empty list.
    /// </summary>
    public static JsonData createNewMonsters()
    {

        _newMonsters = JsonMapper.ToObject("[]");
        int _enemyNum = 0;
        for (int i = 0; i < _monsters.Count; i++)
        {
            if (!_monsters[i].isTrue("isdead"))
            {
                _enemyNum++;
            }
        }
        if (_status["stageType"].ToInt() == (int)BATTLE_TYPE.Defend && _enemyNum < (4))
        {
            // The spawn count is the same as in moveFinish: up to 4 living monsters and no more
            // than 10 entries in the list.
            int start = Mathf.Min((4) - _enemyNum, 10 - _monsters.Count);
            Vector2Int[] legalDir = {
         new Vector2Int(1,0),
        new Vector2Int(1,-1),
        new Vector2Int(0,-1),
        new Vector2Int(-1,-1),
        new Vector2Int(-1,0),
        new Vector2Int(-1,1),
        new Vector2Int(0,1),
       new Vector2Int(1,1),
       };
            int near = 0;
            for (int i = 0; i < legalDir.Length; i++)
            {
                int nextX = (int)_startpoint.x + legalDir[i].x;
                int nextY = (int)_startpoint.y + legalDir[i].y;
                if (nextX > (0) && nextX < (4) + 5 && nextY > (0) && nextY < (4) + 5 && _tiles[nextX][nextY]["type"].ToInt() == (int)TILETYPE.NORMAL)
                {
                    near++;
                }
            }

            _newMonsters = MM.newDropMonster(_nextStage["battle"]["monsters"], _nextStage["battle"]["eliterate"].ToInt(), _status["stageType"].ToInt(), start, _status["difficult"].ToInt());

            JsonData legalPoint = JsonMapper.ToObject("[]");
            bool specilRule = true;
            if (near <= (start))
            {
                specilRule = false;
            }
            for (int i = 0; i < _tiles.Count; i++)
            {
                for (int j = 0; j < _tiles[i].Count; j++)
                {
                    if (_tiles[i][j]["type"].ToInt() == (int)TILETYPE.NORMAL && i != _startpoint.x && j != _startpoint.y
                        && !_tiles[i][j].isTrue("hppotion")
                        && !_tiles[i][j].isTrue("mppotion"))
                    {
                        int check = 0;
                        bool isNearEnd = false;
                        for (int k = 0; k < legalDir.Length; k++)
                        {
                            int x = i + legalDir[k].x;
                            int y = j + legalDir[k].y;
                            if (x >= 0 && x < 9 && y >= 0 && y < 9)
                            {
                                if (_tiles[x][y]["type"].ToInt() == (int)TILETYPE.NORMAL || (_tiles[x][y]["type"].ToInt() == (int)TILETYPE.TRAP && _tiles[x][y]["trap"].isTrue("canMove")))
                                {
                                    check++;
                                }
                            }
                            if (x == _startpoint.x && y == _startpoint.y)
                            {
                                isNearEnd = true;
                            }
                        }
                        if (check > 3)
                        {
                            if (specilRule || (!specilRule && !isNearEnd))
                            {
                                legalPoint.Add(cc.p(i, j));
                            }
                        }
                    }
                }
            }
            if (_newMonsters.Count > legalPoint.Count)
            {
                for (int i = _newMonsters.Count - 1; i >= legalPoint.Count; i--)
                {
                    _newMonsters.RemoveAt(i);
                }
            }
            MM.setEnemyEliteAttribute(_monsters, _newMonsters);
            MM.setEnemyEliteAttribute(_newMonsters, _monsters);
            for (int i = 0; i < _newMonsters.Count; i++)
            {
                int value = UnityEngine.Random.Range(0, legalPoint.Count);
                int x = legalPoint[value]["x"].ToInt();
                int y = legalPoint[value]["y"].ToInt();
                legalPoint.RemoveAt(value);
                _newMonsters[i]["x"] = x;
                _newMonsters[i]["y"] = y;
                _tiles[x][y]["type"] = (int)TILETYPE.MONSTER;
                _tiles[x][y]["color"] = 0;
                if (!_tiles[x][y].isTrue("drop"))
                {
                    _tiles[x][y]["changeColor"] = true;
                }
                JsonData monsterInfo = Tool.copyJson(_newMonsters[i]);
                _monsters.Add(monsterInfo);
                _tiles[x][y]["monster"] = monsterInfo;
            }
            _enemyNum = start + _enemyNum;
        }
        return _newMonsters;
    }
    /// <summary>
    /// Takes the _updates bonuses off HP, MP and step, then rebuilds _updates and restores the
    /// maximums from attrMax, capping the current values. Stored overrides in attrMax are applied
    /// last.
    /// </summary>
    public static void restoreUpdates()
    {
        if (_updates["hp"].ToInt() > 0)
        {
            _status["hp"] = _status["hp"].ToInt() - _updates["hp"].ToInt();
            if (_status["hp"].ToInt() < 0)
            {
                // A current value that drops below zero is set to 1. Example: HP 3 minus an update
                // of 5 gives -2, which becomes 1.
                _status["hp"] = 1;
            }
            _status["maxhp"] = _status["maxhp"].ToInt() - _updates["hp"].ToInt();
        }
        if (_updates["mp"].ToInt() > 0)
        {
            _status["mp"] = _status["mp"].ToInt() - _updates["mp"].ToInt();
            if (_status["mp"].ToInt() < 0)
            {
                _status["mp"] = 1;
            }
            _status["maxmp"] = _status["maxmp"].ToInt() - _updates["mp"].ToInt();
        }
        if (_updates["step"].ToInt() > 0)
        {
            _status["mov"] = _status["mov"].ToInt() - _updates["step"].ToInt();
        }
        _updates = I.HERO[_status["class"].ToString()].getOriginUpdate(_status["skin"].ToInt()); ;
        // The maximums come back from the attrMax snapshot, and the current values are capped to
        // them.
        _status["maxhp"] = _status["attrMax"]["hp"].ToInt();
        _status["maxmp"] = _status["attrMax"]["mp"].ToInt();
        _status["maxarmor"] = _status["attrMax"]["armor"].ToInt();
        if (_status["hp"].ToInt() > _status["maxhp"].ToInt())
        {
            _status["hp"] = _status["maxhp"].ToInt();
        }
        if (_status["mp"].ToInt() > _status["maxmp"].ToInt())
        {
            _status["mp"] = _status["maxmp"].ToInt();
        }
        if (_status["armor"].ToInt() > _status["maxarmor"].ToInt())
        {
            _status["armor"] = _status["maxarmor"].ToInt();
        }
        // The scrolls, cardChangeNum, cardEquipNum and mov overrides are applied once and then set
        // to null.
        if (_status["attrMax"].isNotNull("scrolls"))
        {
            _status["scrolls"] = _status["attrMax"]["scrolls"];
            _status["attrMax"]["scrolls"] = null;
        }
        if (_status["attrMax"].isNotNull("cardChangeNum"))
        {
            _status["cardChangeNum"] = _status["attrMax"]["cardChangeNum"].ToInt();
            _status["attrMax"]["cardChangeNum"] = null;
        }
        if (_status["attrMax"].isNotNull("cardEquipNum"))
        {
            _status["cardEquipNum"] = _status["attrMax"]["cardEquipNum"].ToInt();
            _status["attrMax"]["cardEquipNum"] = null;
        }

        // The element attack and defence entries in attrMax are added into the fresh _updates and
        // are not cleared, so they apply again on every call.
        if (_status["attrMax"].isNotNull("fire_att"))
        {
            _updates["fire"]["att"] = _updates["fire"]["att"].ToInt() + _status["attrMax"]["fire_att"].ToInt();
        }
        if (_status["attrMax"].isNotNull("fire_def"))
        {
            _updates["fire"]["def"] = _updates["fire"]["def"].ToInt() + _status["attrMax"]["fire_def"].ToInt();
        }
        if (_status["attrMax"].isNotNull("water_att"))
        {
            _updates["water"]["att"] = _updates["water"]["att"].ToInt() + _status["attrMax"]["water_att"].ToInt();
        }
        if (_status["attrMax"].isNotNull("water_def"))
        {
            _updates["water"]["def"] = _updates["water"]["def"].ToInt() + _status["attrMax"]["water_def"].ToInt();
        }
        if (_status["attrMax"].isNotNull("earth_att"))
        {
            _updates["earth"]["att"] = _updates["earth"]["att"].ToInt() + _status["attrMax"]["earth_att"].ToInt();
        }
        if (_status["attrMax"].isNotNull("earth_def"))
        {
            _updates["earth"]["def"] = _updates["earth"]["def"].ToInt() + _status["attrMax"]["earth_def"].ToInt();
        }
        if (_status["attrMax"].isNotNull("mov"))
        {
            _status["mov"] = _status["attrMax"]["mov"].ToInt();
            _status["attrMax"]["mov"] = null;
        }
    }
    /// <summary>
    /// Adds background + 1 experience one point at a time, so no threshold is skipped. Each point
    /// that lands on a key of the table queues a cardGet event with that exp value.
    /// </summary>
    public static void countexp()
    {
        int expGain = _status["background"].ToInt() + 1;

        JsonData eventExpArea = JsonMapper.ToObject("{\"2\":\"cardGet\",\"5\":\"cardGet\",\"9\":\"cardGet\",\"11\":\"cardGet\",\"15\":\"cardGet\",\"20\":\"cardGet\",\"26\":\"cardGet\",\"31\":\"cardGet\",\"40\":\"cardGet\",\"49\":\"cardGet\",\"56\":\"cardGet\",\"68\":\"cardGet\",\"75\":\"cardGet\",\"80\":\"cardGet\",\"90\":\"cardGet\",\"100\":\"cardGet\",\"120\":\"cardGet\",\"150\":\"cardGet\"}");
        for (int i = 0; i < expGain; i++)
        {
            _status["exp"] = _status["exp"].ToInt() + 1;
            // Example: background 1 and exp 4 step through 5 and 6; 5 is a key, so one event with
            // exp 5 is queued.
            if (eventExpArea.isNotNull(_status["exp"].ToString()))
            {
                JsonData currentExp = _status["exp"];
                _status["eventquene"].Add(JsonMapper.ToObject("{\"event\":" + eventExpArea[_status["exp"].ToString()].ToJsonString() + ",\"exp\":" + currentExp.ToString() + "}"));
            }
        }

    }
    public static int getGamePoint()
    {
        // Weighted career sum times (0.4 + 0.2 per boss kill), floored. Example: 3 stages, 10
        // normal, 2 elite and 1 boss give 15 + 20 + 16 + 20 = 71, times 0.6 = 42.6, so 42.
        return Mathf.FloorToInt((_career["stageclear"].ToInt() * 5 + _career["normalmonsterkill"].ToInt() * 2 + _career["elitemonsterkill"].ToInt() * 8 + _career["bosskill"].ToInt() * 20 + _career["taskcomplete"].ToInt() * 4) * (0.4f + (0.2f * _career["bosskill"].ToInt())));
    }
    public static int getLostGem()
    {
        // Same product scaled by 0.45 and rounded up. Example: 42.6 × 0.45 = 19.17 gives 20.
        return Mathf.CeilToInt((_career["stageclear"].ToInt() * 5 + _career["normalmonsterkill"].ToInt() * 2 + _career["elitemonsterkill"].ToInt() * 8 + _career["bosskill"].ToInt() * 20 + _career["taskcomplete"].ToInt() * 4) * (0.4f + (0.2f * _career["bosskill"].ToInt())) * 0.45f);
    }
    public static void passFloorCareer()
    {
        // Each cleared floor adds 1 to stageclear and 5 mission points.
        _career["stageclear"] = _career["stageclear"].ToInt() + 1;
        _missionPoint += 5;
    }
    /// <summary>
    /// Draws num distinct types from remove, upgrade and copy without replacement, so num must be 3
    /// or less.
    /// </summary>
    public static List<string> randomCardGetTypes(int num)
    {
        List<string> cardTypes = new List<string> {
      "remove",
      "upgrade",
      "copy"
    };
        List<string> types = new List<string>();
        for (int i = 0; i < num; i++)
        {
            int value = UnityEngine.Random.Range(0, cardTypes.Count);
            types.Add(cardTypes[value]);
            cardTypes.RemoveAt(value);
        }
        return types;

    }
    /// <summary>
    /// Builds the attribute map as 14 columns of 3 to 5 tiles each, with a final skill tile, and
    /// links every tile to tiles in the next column. The result goes into _status["attrbutemap"].
    /// </summary>
    public static void randomAttrMap()
    {
        JsonData attGroup = JsonMapper.ToObject("[]");
        JsonData baseMap = JsonMapper.ToObject("[]");
        // For each class, four rounds of 12 entries form the draw pool: three visible rounds and
        // one hidden round that includes negative values. baseMap holds 12 visible entries and
        // refills the pool when it runs out.
        if (_status["class"].ToString() == "monk")
        {
            for (int a = 0; a < 4; a++)
            {
                if (a < 3)
                {
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 2 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 2 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 2 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 2 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 2 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 2 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 2 + ",\"show\":true}"));
                }
                else
                {
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 6 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 6 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 7 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + -2 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + -3 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 3 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + -2 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 3 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 4 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 3 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + -3 + ",\"show\":false}"));
                }
            }
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 2 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 2 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 2 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 2 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 2 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 2 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 2 + ",\"show\":true}"));
        }
        else if (_status["class"].ToString() == "mage")
        {
            for (int a = 0; a < 4; a++)
            {
                if (a < 3)
                {
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 3 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 3 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 3 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 3 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
                }
                else
                {
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 6 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 5 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + -4 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 6 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 6 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 7 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + -2 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + -3 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 2 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 3 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + -2 + ",\"show\":false}"));
                }
            }
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 3 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 3 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 3 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 3 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
        }
        else if (_status["class"].ToString() == "archer")
        {
            for (int a = 0; a < 4; a++)
            {
                if (a < 3)
                {
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 3 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 3 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 3 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 3 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
                }
                else
                {
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 7 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 6 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 5 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + -4 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 5 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 5 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 4 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + -3 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 3 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 3 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + -1 + ",\"show\":false}"));
                    attGroup.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + -2 + ",\"show\":false}"));
                }
            }
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"hp\",\"value\":" + 4 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 3 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 3 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 3 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"mp\",\"value\":" + 3 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
            baseMap.Add(JsonMapper.ToObject("{\"type\":\"armor\",\"value\":" + 1 + ",\"show\":true}"));
        }
        JsonData allAttrData = JsonMapper.ToObject("[]");
        for (int i = 0; i < 14; i++)
        {
            JsonData arr = JsonMapper.ToObject("[]");
            // Integer Range excludes the upper bound, so a column has 3, 4 or 5 tiles.
            int tileCount = UnityEngine.Random.Range(3, 6);
            List<int> rows = new List<int> {
        0,
        1,
        2,
        3
      };
            List<int> highRows = new List<int> {
        4,
        5,
        6
      };
            // Removes 7 - tileCount of the seven row slots, alternating between rows 0-3 and rows
            // 4-6 and starting with rows 0-3, so each column keeps tileCount tiles. Example:
            // tileCount = 3 removes four slots, two from each group, leaving two low rows and one
            // high row.
            for (int j = 0; j < 7 - tileCount; j++)
            {
                // Odd passes remove from rows 4 to 6 and even passes remove from rows 0 to 3.
                if ((j % 2) == 1)
                {
                    int randomIndex = UnityEngine.Random.Range(0, highRows.Count);
                    highRows.RemoveAt(randomIndex);
                }
                else
                {
                    int randomIndex = UnityEngine.Random.Range(0, rows.Count);
                    rows.RemoveAt(randomIndex);
                }
            }
            // Low rows come first and high rows after, each group keeping ascending order, so a
            // column's tiles are sorted by y.
            rows.AddRange(highRows);
            for (int j = 0; j < rows.Count; j++)
            {
                JsonData tile = new JsonData();
                tile["x"] = i;
                tile["y"] = rows[j];
                // Columns 2 and 10 hold fixed tiles of +1 step; every other column draws from the
                // pool.
                if (i != 2 && i != 10)
                {
                    if (attGroup.Count == 0)
                    {
                        attGroup = Tool.copyJson(baseMap);
                    }
                    int random = UnityEngine.Random.Range(0, attGroup.Count);
                    // Column 0 draws only from the first 24 pool entries. These come from the
                    // first visible rounds, so the starting column shows all its values.
                    if (i == 0)
                    {
                        random = UnityEngine.Random.Range(0, 24);
                    }
                    tile["type"] = attGroup[random]["type"].ToString();
                    tile["value"] = attGroup[random]["value"].ToInt();
                    tile["show"] = attGroup[random].isTrue("show");
                    attGroup.RemoveAt(random);
                }
                else
                {
                    if (i == 2 || i == 10)
                    {
                        tile["type"] = "mov";
                        tile["value"] = 1;
                        tile["show"] = true;
                    }
                    else
                    {
                        tile["type"] = "skill";
                        tile["value"] = "";
                        tile["show"] = false;
                    }
                }
                tile["next"] = JsonMapper.ToObject("[]");
                // Only column 0 can be selected at the start; later columns are not selectable.
                if (i == 0)
                {
                    tile["canselect"] = true;
                }
                else
                {
                    tile["canselect"] = false;
                }
                tile["isselected"] = false;
                arr.Add(tile);
            }
            allAttrData.Add(arr);
        }
        // A 15th column holds a single skill tile at y 3 with copy, remove, upgrade or change.
        JsonData arr2 = JsonMapper.ToObject("[]");
        JsonData tile2 = new JsonData();
        tile2["x"] = 14;
        tile2["y"] = 3;
        tile2["type"] = "skill";
        string[] skills = { "copy", "remove", "upgrade", "change" };
        tile2["value"] = skills[UnityEngine.Random.Range(0, 4)];
        tile2["show"] = false;
        tile2["next"] = JsonMapper.ToObject("[]");
        tile2["canselect"] = false;
        tile2["isselected"] = false;
        tile2["next"] = JsonMapper.ToObject("[]");
        arr2.Add(tile2);
        allAttrData.Add(arr2);
        // Links run from each column to the next and move forward as y grows. Each tile's first
        // link is the previous tile's last link or one past it, and the last tile links through
        // the end, so every tile in the next column has at least one tile leading to it.
        for (int x = 0; x < allAttrData.Count - 1; x++)
        {
            int current = 0;
            for (int y = 0; y < allAttrData[x].Count; y++)
            {

                // Column 13 links every tile to index 0, the single skill tile.
                if (x == 13)
                {
                    allAttrData[x][y]["next"].Add(0);
                }
                else
                {
                    if (y != 0 && current < allAttrData[x + 1].Count - 1)
                    {
                        // The pointer must advance once the row index is 3 or more ahead of it;
                        // otherwise it advances at random through iRandom.
                        if (y - 3 >= current)
                        {
                            current++;
                        }
                        else if (iRandom(allAttrData[x + 1].Count + allAttrData[x].Count, allAttrData[x + 1].Count, current - y))
                        {
                            current++;
                        }
                    }
                    bool over = true;
                    int j = 0;
                    int nextIndex = current;
                    // Adds the pointer and, while iRandom keeps succeeding, the indices after it,
                    // with at most 3 links per tile and none reaching the next column's last index
                    // here.
                    do
                    {
                        current = nextIndex;
                        allAttrData[x][y]["next"].Add(current);
                        nextIndex = current + 1;
                        if (nextIndex >= allAttrData[x + 1].Count - 1)
                        {
                            over = false;
                        }
                        j++;

                    } while (iRandom(allAttrData[x + 1].Count + allAttrData[x].Count, allAttrData[x + 1].Count, current - y) && over && j < 3);
                    // The last tile of a column links to every index after its run, including the
                    // next column's last tile.
                    if (y == allAttrData[x].Count - 1 && nextIndex < allAttrData[x + 1].Count)
                    {
                        for (int ii = nextIndex; ii < allAttrData[x + 1].Count; ii++)
                        {
                            allAttrData[x][y]["next"].Add(ii);
                        }
                    }
                }
            }
        }
        _status["attrbutemap"] = allAttrData;
    }
    /// <summary>
    /// True with probability com / (total + 4·|abs|). Example: 4 tiles in the next column and 5 in
    /// this one give 4/9 at abs 0 and 4/17 at abs 2.
    /// </summary>
    static bool iRandom(float total, float com, float abs)
    {
        return (UnityEngine.Random.Range(0f, total + Mathf.Abs(abs) * (4)).CompareTo(com) < 0);
    }
    /// <summary>
    /// True only when the monster has a mutantskill equal to the given name.
    /// </summary>
    public static bool isMutant(JsonData monster, string mutantName)
    {
        return monster.isNotNull("mutantskill") && monster["mutantskill"].ToString() == mutantName;
    }
    /// <summary>
    /// Adds the finished task count to the career total, which the game point formula weights by 4.
    /// </summary>
    public static void addTaskcomplete(int finish)
    {
        _career["taskcomplete"] = _career["taskcomplete"].ToInt() + finish;
    }
}
