/*
 * Tarot draws, skill casting and board-changing spells for the game layer all read and write the
 * shared JsonData from SM.getStatus(), SM.getTiles() and SM.getMonsters() in place, then hand the
 * results to the UI, tile, object and effect layers. caseMagic is the entry point for a skill: it
 * pays the cost, updates shared flags and bonuses, and after a 0.3 second delay dispatches to a
 * per-class cast method chosen by skill slot. showTarot draws one weighted random card and applies
 * its effect at once, but only refreshes the status display later. reRandomTile and castStone work
 * on board grid coordinates, while their effects are drawn from screen positions.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vector3 = UnityEngine.Vector3;
using Vector2 = UnityEngine.Vector2;
using Vector2Int = UnityEngine.Vector2Int;
using LitJson;

public partial class GameLayer : MonoBehaviour
{
    private void showTarot()
    {
        // The deck is an array of card descriptors; each card's weight is how many times it is
        // added, so picking a uniform index gives a weighted draw.
        JsonData arr = JsonMapper.ToObject("[]");
        // Card 0 is added once and cards 2, 3, 4, 7, 8 and 9 twice each, so the base deck has 13
        // entries and card 0 is drawn with chance 1 in 13.
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_0\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_0_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_0_detail").ToJsonString() + ",\"id\":0}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_2\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_2_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_2_detail").ToJsonString() + ",\"id\":2}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_3\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_3_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_3_detail").ToJsonString() + ",\"id\":3}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_4\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_4_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_4_detail").ToJsonString() + ",\"id\":4}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_7\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_7_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_7_detail").ToJsonString() + ",\"id\":7}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_8\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_8_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_8_detail").ToJsonString() + ",\"id\":8}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_9\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_9_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_9_detail").ToJsonString() + ",\"id\":9}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_2\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_2_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_2_detail").ToJsonString() + ",\"id\":2}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_3\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_3_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_3_detail").ToJsonString() + ",\"id\":3}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_4\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_4_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_4_detail").ToJsonString() + ",\"id\":4}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_7\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_7_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_7_detail").ToJsonString() + ",\"id\":7}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_8\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_8_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_8_detail").ToJsonString() + ",\"id\":8}"));
        arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_9\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_9_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_9_detail").ToJsonString() + ",\"id\":9}"));

        // With the astrologian2 skin, cards 10, 17, 18 and 19 are each added twice, making 21
        // entries, so card 0 drops to 1 in 21 and each other card is 2 in 21.
        if (SM.isSkin("astrologian2"))
        {
            arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_10\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_10_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_10_detail").ToJsonString() + ",\"id\":10}"));
            arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_17\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_17_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_17_detail").ToJsonString() + ",\"id\":17}"));
            arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_18\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_18_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_18_detail").ToJsonString() + ",\"id\":18}"));
            arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_19\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_19_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_19_detail").ToJsonString() + ",\"id\":19}"));

            arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_10\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_10_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_10_detail").ToJsonString() + ",\"id\":10}"));
            arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_17\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_17_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_17_detail").ToJsonString() + ",\"id\":17}"));
            arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_18\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_18_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_18_detail").ToJsonString() + ",\"id\":18}"));
            arr.Add(JsonMapper.ToObject("{ \"png\":\"card/tarot_19\",\"pngpos\":null,\"qty\":0,\"desc\":" + L.getText("tarot_19_desc").ToJsonString() + ",\"detail\":" + L.getText("tarot_19_detail").ToJsonString() + ",\"id\":19}"));
        }
        // Random.Range with int bounds excludes the upper bound, so every index from 0 to Count-1
        // can be picked.
        JsonData tarot = arr[UnityEngine.Random.Range(0, arr.Count)];

        // The card is shown 50 units above the hero's screen position, found by converting the
        // start point's grid coordinates.
        _lUI.showTarot(tarot, _lEffect.getScreenPosition(SM.getStartpoint().x, SM.getStartpoint().y) + new Vector3(0, 50, 0));

        // The effect is written straight into the shared status object; nothing here copies it.
        JsonData status = SM.getStatus();
        switch (tarot["id"].ToInt()) {
            // Card 0 resets attack and defence of all three elements to zero, not just one.
            case 0:
                status["charsAttr"]["fire"]["att"] = 0;
                status["charsAttr"]["fire"]["def"] = 0;
                status["charsAttr"]["water"]["att"] = 0;
                status["charsAttr"]["water"]["def"] = 0;
                status["charsAttr"]["earth"]["att"] = 0;
                status["charsAttr"]["earth"]["def"] = 0;
                break;
            case 2:
                status["charsAttr"]["water"]["def"] = status["charsAttr"]["water"]["def"].ToInt() + 5;
                break;
            case 3:
                status["charsAttr"]["earth"]["def"] = status["charsAttr"]["earth"]["def"].ToInt() + 5;
                break;
            case 4:
                status["charsAttr"]["fire"]["def"] = status["charsAttr"]["fire"]["def"].ToInt() + 5;
                break;
            case 7:
                status["charsAttr"]["water"]["att"] = status["charsAttr"]["water"]["att"].ToInt() + 4;
                break;
            case 8:
                status["charsAttr"]["fire"]["att"] = status["charsAttr"]["fire"]["att"].ToInt() + 4;
                break;
            case 9:
                status["charsAttr"]["earth"]["att"] = status["charsAttr"]["earth"]["att"].ToInt() + 4;
                break;
            case 10:
                // Step gains are capped at 9 only for results from 10 to 998; for example 8 + 2 =
                // 10 becomes 9, while a value of 999 or more is left as it is.
                status["charsAttr"]["step"] = (status["charsAttr"]["step"].ToInt() + 2);
                if (status["charsAttr"]["step"].ToInt() > 9 && status["charsAttr"]["step"].ToInt() < 999) {
                    status["charsAttr"]["step"] = 9;
                }
                break;
            case 17:
                // Armor is refilled by assigning the maxarmor node itself rather than its integer
                // value.
                status["armor"] = status["maxarmor"];
                break;
            case 18:
                // MP and HP gains are clamped to their maximums; for example mp 8 with maxmp 10
                // becomes 11 and then 10.
                status["mp"] = (status["mp"].ToInt() + 3);
                if (status["mp"].ToInt() > status["maxmp"].ToInt())
                {
                    status["mp"] = status["maxmp"].ToInt();
                }
                break;
            case 19:
                status["hp"] = (status["hp"].ToInt() + 2);
                if (status["hp"].ToInt() > status["maxhp"].ToInt())
                {
                    status["hp"] = status["maxhp"].ToInt();
                }
                break;
        }
        // The display refresh waits 3.4 seconds, so the new values appear only after the card
        // presentation, even though status already holds them.
        this.scheduleOnce(() => {
            _lUI.updateStatus(status, false);
        }, 3.4f);
    }

    /// <summary>
    /// Recolours up to num randomly chosen normal tiles that are not already the target color, each
    /// at most once, and marks them so the tile layer can animate the change.
    /// </summary>
    private void reRandomTile(int num, int color)
    {
        JsonData tiles = SM.getTiles();
        JsonData array = JsonMapper.ToObject("[]");
        for (int i = 0; i < tiles.Count; i++)
        {
            for (int j = 0; j < tiles[i].Count; j++)
            {
                JsonData tile = tiles[i][j];
                // Only NORMAL tiles of a different color are candidates, so a tile already of the
                // target color is never counted toward num.
                if (tile["type"].ToInt() == (int)TILETYPE.NORMAL && tile["color"].ToInt() != color)
                {
                    array.Add(cc.p(i, j));
                }
            }
        }

        // num is capped by the candidate count; for example num 3 with only 2 candidates recolours
        // 2 tiles and never indexes an empty array.
        num = Mathf.Min(num, (int)array.Count);
        for (int i = 0; i < num; i++)
        {
            int rand = UnityEngine.Random.Range(0, array.Count);
            JsonData p = array[rand];
            int x = p["x"].ToInt();
            int y = p["y"].ToInt();
            tiles[x][y]["changeColor"] = true;
            tiles[x][y]["color"] = color;
            // Removing the chosen position keeps the picks distinct.
            array.RemoveAt(rand);
        }
        // The whole grid is passed on, and changeColor is set only on the tiles recoloured here.
        _lTiles.changeColorsBySkill(tiles);
    }

    public void caseMagic(int magicNum)
    {
        // The skill layer is hidden and the element card shown before the state check, so this
        // happens even when the cast is then refused.
        _lUI.hideSkillLayer();
        _lUI.showElementCard();
        // Casting only goes ahead in the WAIT state; otherwise nothing is paid or applied.
        if (this._state != GAMESTATE.WAIT)
        {
            return;
        }
        JsonData status = SM.getStatus();
        // The skill's image name is read before any status change and used later by castSkill.
        string magicPng = status["charsAttr"]["skill"][magicNum]["png"].ToString();
        TASK.useKill(magicNum);

        // MP is reduced by the skill's cost without a lower bound here.
        status["mp"] = (status["mp"].ToInt() - status["charsAttr"]["skill"][magicNum]["cost"].ToInt());
        _lUI.updateMP(status["mp"].ToInt(), status["maxmp"].ToInt());
        // A skill whose plus is "jiejian" does not use up a scroll; all others take one from the
        // matching slot.
        if (status["charsAttr"]["skill"][magicNum]["plus"].ToString() != "jiejian")
        {
            status["scrolls"][magicNum] = status["scrolls"][magicNum].ToInt() - 1;
        }
        // 卷轴数量替换
        status["charsAttr"]["skill"][magicNum]["qty"] = status["scrolls"][magicNum].ToInt();

        // 流派技能标记
        bool noSkilled = true;
        // The check runs before this skill is marked, so the "useskill" words appear only when
        // none of the three slots had been used yet, that is, on the first cast.
        for (int i = 0; i < 3; i++)
        {
            if (status["charsAttr"]["skill"][i].isTrue("isused"))
            {
                noSkilled = false;
                break;
            }
        }
        if (noSkilled)
            this.getWords(SM.getStartpoint().x, SM.getStartpoint().y, "useskill");

        // For the mage skin isused passes through two stages: a skill not yet used is set to the
        // string "mage" and the hero skill label shows; if it already holds "mage" it becomes
        // true.
        if (SM.isSkin("mage"))
        {
            if (status["charsAttr"]["skill"][magicNum]["isused"].ToString() == "mage")
            {
                status["charsAttr"]["skill"][magicNum]["isused"] = true;
            }
            else if (!status["charsAttr"]["skill"][magicNum].isTrue("isused"))
            {
                status["charsAttr"]["skill"][magicNum]["isused"] = "mage";
                _lEffect.showHeroSkill(SM.getStartpoint().x, SM.getStartpoint().y, L.getText("mage_skill_label"));
            }
        }
        else 
        {
            // Any other skin marks the skill as used at once.
            status["charsAttr"]["skill"][magicNum]["isused"] = true;
        }

        // cleric, cleric2 治疗
        if (SM.isSkin("cleric", "cleric2"))
        {
            // cleric heals 1 and cleric2 heals 2; cleric2 matches both checks, so the second check
            // overrides the first value.
            int hp = 1;
            if (SM.isSkin("cleric2")) hp = 2;
            status["hp"] = status["hp"].ToInt() + hp;
            // Healing is clamped so hp never goes above maxhp.
            if (status["hp"].ToInt() > status["maxhp"].ToInt())
            {
                status["hp"] = status["maxhp"].ToInt();
            }
            _lEffect.showHeroSkill(SM.getStartpoint().x, SM.getStartpoint().y, L.getText("cleric_skill_label"));
        }

        // 本轮前进
        if (status["charsAttr"]["skill"][magicNum]["plus"].ToString() == "suits step 1")
        {
            status["charsAttr"]["step"] = (status["charsAttr"]["step"].ToInt() + 1);
            // The step cap matches showTarot: results from 10 to 998 become 9, for example 9 + 1 =
            // 10 becomes 9.
            if (status["charsAttr"]["step"].ToInt() > 9 && status["charsAttr"]["step"].ToInt() < 999)
            {
                status["charsAttr"]["step"] = 9;
            }
            _lUI.updateStep(status);
        }
        else if (status["charsAttr"]["skill"][magicNum]["plus"].ToString() == "suits step 2")
        {
            status["charsAttr"]["step"] = (status["charsAttr"]["step"].ToInt() + 2);
            if (status["charsAttr"]["step"].ToInt() > 9 && status["charsAttr"]["step"].ToInt() < 999)
            {
                status["charsAttr"]["step"] = 9;
            }
            _lUI.updateStep(status);
        }

        // 心眼
        if (status["charsAttr"]["skill"][magicNum]["plus"].ToString() == "suits xushidaifa 1")
        {
            // The element is picked by slot offset, GC.elementName[magicNum + 1], so slot 0 uses
            // entry 1; the attack bonus of 3 is also written as the buff's qty, so the buff
            // records exactly how much was added.
            status["charsAttr"][GC.elementName[(magicNum+1)]]["att"] = status["charsAttr"][GC.elementName[(magicNum+1)]]["att"].ToInt() + 3;
            status["buff"].Add(JsonMapper.ToObject("{ \"name\":\"xushidaifa " + GC.elementName[(magicNum+1)] + "\",\"qty\":3,\"ele\":" + GC.elementName[(magicNum+1)].ToJsonString() + ",\"hasAttack\":false,\"last\":1}"));
        }
        else if (status["charsAttr"]["skill"][magicNum]["plus"].ToString() == "suits xushidaifa 2")
        {
            // Same as above with a bonus of 7, and the buff qty is likewise 7.
            status["charsAttr"][GC.elementName[(magicNum+1)]]["att"] = status["charsAttr"][GC.elementName[(magicNum+1)]]["att"].ToInt() + 7;
            status["buff"].Add(JsonMapper.ToObject("{ \"name\":\"xushidaifa " + GC.elementName[(magicNum+1)] + "\",\"qty\":7,\"ele\":" + GC.elementName[(magicNum+1)].ToJsonString() + ",\"hasAttack\":false,\"last\":1}"));
        }

        // The dance skills recolour 2 tiles at the base level and 3 for the "2" variant, each
        // toward its own element.
        if (status["charsAttr"]["skill"][magicNum]["plus"].ToString() == "huozhiwu")
        {
            reRandomTile(2, (int)ElementEnum.fire);
        }
        else if (status["charsAttr"]["skill"][magicNum]["plus"].ToString() == "huozhiwu2")
        {
            reRandomTile(3, (int)ElementEnum.fire);
        }

        if (status["charsAttr"]["skill"][magicNum]["plus"].ToString() == "shuizhiwu")
        {
            reRandomTile(2, (int)ElementEnum.water);
        }
        else if (status["charsAttr"]["skill"][magicNum]["plus"].ToString() == "shuizhiwu2")
        {
            reRandomTile(3, (int)ElementEnum.water);
        }

        if (status["charsAttr"]["skill"][magicNum]["plus"].ToString() == "tuzhiwu")
        {
            reRandomTile(2, (int)ElementEnum.earth);
        }
        else if (status["charsAttr"]["skill"][magicNum]["plus"].ToString() == "tuzhiwu2")
        {
            reRandomTile(3, (int)ElementEnum.earth);
        }

        // Status, tile and monster displays are refreshed and the cast animation started before
        // the delayed effect runs.
        _lUI.updateSkill(status);
        _lTiles.clearAttackArea();
        _lObject.showHideMonsterDetail(SM.getMonsters());
        _lObject.castSkill(magicPng);

        // After 0.3 seconds the effect is chosen by both slot and class; status is read again at
        // that point, and a class other than monk, mage or archer gets no effect.
        this.scheduleOnce(() => {
            switch (magicNum)
            {
                case 0:
                    if (SM.getStatus()["class"].ToString() == "monk") {
                        this.castPower();
                    }
                    else if (SM.getStatus()["class"].ToString() == "mage") {
                        this.castMeteor();
                    }
                    else if (SM.getStatus()["class"].ToString() == "archer") {
                        this.castTarget();
                    }
                    break;
                case 1:
                    if (SM.getStatus()["class"].ToString() == "monk") {
                        this.castRelease();
                    }
                    else if (SM.getStatus()["class"].ToString() == "mage") {
                        this.castFrost();
                    }
                    else if (SM.getStatus()["class"].ToString() == "archer") {
                        this.castSmoke();
                    }
                    break;
                case 2:
                    if (SM.getStatus()["class"].ToString() == "monk") {
                        this.castRegeneation();
                    }
                    else if (SM.getStatus()["class"].ToString() == "mage") {
                        this.castStone();
                    }
                    else if (SM.getStatus()["class"].ToString() == "archer") {
                        this.castDagger();
                    }
                    break;
            }
        }, 0.3f);
    }

    private void castDagger()
    {
        // The dagger skill always sits in slot 2; its effect goes through castBuffSkill with a
        // fixed plus of 1 and the skill's plus tag.
        JsonData status = SM.getStatus();
        JsonData skill = status["charsAttr"]["skill"][2];
        int plus = 1;
        castBuffSkill(2, plus, skill["plus"].ToString());
        updateStatusAfterChange();
    }

    private void castSmoke()
    {
        JsonData status = SM.getStatus();
        JsonData skill = status["charsAttr"]["skill"][1];
        // The number of smoke tiles comes from the skill's desc value read as an integer.
        int continued = skill["desc"].ToInt();
        // The buff starts with an empty arr that is filled with the chosen positions below; lv,
        // name and plus are copied from the skill.
        JsonData buff = JsonMapper.ToObject("{ \"lv\":" + skill["skilllv"].ToString() + ",\"name\":" + skill["name"].ToJsonString() + ",\"arr\":[],\"i\":1,\"last\":1,\"plus\":" + skill["plus"].ToJsonString() + "}");
        JsonData array = JsonMapper.ToObject("[]");

        JsonData test = SM.getTiles();
        for (int i = 0; i < test.Count; i++)
        {
            for (int j = 0; j < test[i].Count; j++)
            {
                if (test[i][j]["type"].ToInt() != (int)TILETYPE.NORMAL)
                {
                    continue;
                }
                bool canAdd = true;
                // With plus "zhiwu", only tiles within 2 rows and 2 columns of the hero qualify, a
                // 5 by 5 square holding at most 25 tiles.
                if (skill["plus"].ToString() == "zhiwu")
                {
                    // CompareTo(2f) > 0 means a distance greater than 2, so tiles exactly 2 away
                    // are still accepted.
                    if (Mathf.Abs(SM.getStartpoint().x - i).CompareTo(2f) > 0 || Mathf.Abs(SM.getStartpoint().y - j).CompareTo(2f) > 0)
                    {
                        canAdd = false;
                    }
                }

                if (canAdd)
                {
                    array.Add(cc.p(i, j));
                }
            }
        }

        // Up to continued distinct tiles are picked; once candidates run out the remaining turns
        // do nothing, so fewer tiles may be covered.
        for (int i = 0; i < continued; i++)
        {
            if (array.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, array.Count);
                JsonData p = array[index];
                buff["arr"].Add(p);
                array.RemoveAt(index);
            }
        }

        // The smoke is drawn over the chosen tiles and the same buff is added to status, so the
        // drawing and the effect cover the same positions.
        _lObject.showSmoke(buff["arr"]);
        status["buff"].Add(buff);
        updateStatusAfterChange();
    }

    private void castTarget()
    {
        JsonData monsters = SM.getMonsters();
        JsonData status = SM.getStatus();

        JsonData array = JsonMapper.ToObject("[]");
        // Candidates are indexes of monsters not flagged isdead; the chosen index is stored in the
        // buff rather than the monster object.
        for (int i = 0; i < monsters.Count; i++)
        {
            if (!monsters[i].isTrue("isdead"))
            {
                array.Add(i);
            }
        }

        int index = array[UnityEngine.Random.Range(0, array.Count)].ToInt();
        JsonData monster = monsters[index];
        JsonData skill = status["charsAttr"]["skill"][0];
        
        // The target buff keeps the monster index in a one-element array, with i set to 0 and last
        // set to 1.
        status["buff"].Add(JsonMapper.ToObject("{ \"lv\":" + skill["skilllv"].ToString() + ",\"name\":" + skill["name"].ToJsonString() + ",\"index\":[" + index + "],\"i\":0,\"last\":1,\"plus\":" + skill["plus"].ToJsonString() + "}"));

        // The marker is placed on the monster's grid cell, and isBigBoss is passed on for the
        // drawing.
        _lObject.showTarget(monster["x"].ToInt(), monster["y"].ToInt(), monster.isTrue("isBigBoss"));
        updateStatusAfterChange();
    }

    private void castStone()
    {
        // Each entry is one projectile path, from the hero's screen position (s) to a grid cell
        // (e), with color c.
        JsonData story = JsonMapper.ToObject("[]");

        JsonData monsters = SM.getMonsters();
        Vector3 startpoint = SM.getStartpoint();
        Vector3 startPosition = _lEffect.getScreenPosition(startpoint.x, startpoint.y);

        Vector2Int[] dirs;
        // Skill level 2 or higher fires in all 8 directions including diagonals; lower levels use
        // the 4 straight ones.
        if (SM.getStatus()["charsAttr"]["skill"][2]["skilllv"].ToInt() >= 2)
        {
            dirs = new Vector2Int[]{
                new Vector2Int(-1, -1),
                new Vector2Int(-1, 0),
                new Vector2Int(-1, 1),
                new Vector2Int(0, 1),
                new Vector2Int(1, 1),
                new Vector2Int(1, 0),
                new Vector2Int(1, -1),
                new Vector2Int(0, -1),
            };
        }
        else
        {
            dirs = new Vector2Int[]{
                new Vector2Int(-1, 0),
                new Vector2Int(0, 1),
                new Vector2Int(1, 0),
                new Vector2Int(0, -1),
            };
        }

        for (int i = 0; i < dirs.Length; i++)
        {
            int x = -1;
            int y = -1;
            bool canCast = false;
            // Each ray walks up to 8 cells out, which covers the whole 9 by 9 board from any start
            // cell.
            for (int j = 1; j < 9; j++)
            {
                x = (int)startpoint.x + dirs[i].x * j;
                y = (int)startpoint.y + dirs[i].y * j;
                if (x < 9 && x >= 0 && y < 9 && y >= 0) {
                    // Empty cells and dead monsters are passed over; the first live monster on the
                    // ray stops it and becomes its end point.
                    if (!SM.getTiles()[x][y].isNotNull("monster") || SM.getTiles()[x][y]["monster"].isTrue("isdead"))
                    {
                        continue;
                    }

                    story.Add(JsonMapper.ToObject("{ \"s\":" + cc.p(startPosition.x, startPosition.y).ToJson() + ",\"e\":" + cc.p(x, y).ToJson() + ",\"c\":\"green\"}"));

                    canCast = true;
                    break;
                }
                // 未找到
                x = (int)startpoint.x + dirs[i].x * (j - 1);
                y = (int)startpoint.y + dirs[i].y * (j - 1);
                break;
            }
            // A ray that hits no monster still gets a path, ending at its last cell on the board,
            // so each direction always draws one projectile.
            if (!canCast)
            {
                story.Add(JsonMapper.ToObject("{\"s\":" + cc.p(startPosition.x, startPosition.y).ToJson() + ",\"e\":" + cc.p(x, y).ToJson() + ",\"c\":\"green\"}"));
            }
        }
        _lEffect.showCaseMagic(story);
        // The follow-up effect runs 0.4 seconds after the projectiles are shown.
        this.scheduleOnce(() => {
            castStoneAfter();
        }, 0.4f);
    }
}
