/*
 * monsterAttack runs the monsters' turn one index at a time, starting from whatever index the
 * caller passes. Each living monster whose wait is zero builds a list of hit and heal entries
 * aimed at the last point of the path. Before that, defence and attack values in the status
 * returned by getStatusOnPath are raised by passives checked at that point. The list is handed to
 * _lEffect.showAttacks, and after 0.2 seconds to monsterAttackFinish along with the next index.
 * Once the index passes the end of the list, a closing pass handles the gunner bomb, chomper
 * self-heals and finally toNextMove.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public partial class GameLayer : MonoBehaviour
{
    void monsterAttack(int i)
    {
        // The same list m is indexed throughout, and the delayed callbacks below still hold it, so
        // its order must not change while the turn runs.
        JsonData m = SM.getMonsters();
        // Any index at or past the end of the list means every monster has had its chance to act
        // this turn.
        if (i >= m.Count)
        {
            // This check runs for every index past the end, including m.Count + 1, so while
            // bombdmg is positive bombBlast replaces both the chomper pass and toNextMove.
            if (SM.isSkin("gunner", "gunner2") && SM.getStatus()["skinParam"]["bombdmg"].ToInt() > 0)
            {
                bombBlast();
                return;
            }

            bool isOK = true;

            // The chomper pass runs only at exactly m.Count. It then calls monsterAttackFinish
            // with m.Count + 1, and that index reaches this block again with no chomper work, so
            // it ends in toNextMove.
            if (i == m.Count)
            {
                JsonData healArray = JsonMapper.ToObject("[]");
                for (int j = 0; j < m.Count; j++)
                {
                    if (!m[j].isTrue("isdead") && SM.isMutant(m[j], "chomper"))
                    {
                        float x = m[j]["x"].ToInt();
                        float y = m[j]["y"].ToInt();
                        // Every living chomper mutant gets an entry with d of -2 whose start and
                        // end are its own tile and whose target and attacker are its own index.
                        int dmg = -2;

                        healArray.Add(JsonMapper.ToObject("{ \"target\":" + j + ",\"attacker\":" + j + ",\"s\":" + cc.p(x, y).ToJson() + ",\"e\":" + cc.p(x, y).ToJson() + ",\"c\":\"heal\",\"d\":" + dmg + ",\"v\":true,\"isblock\":false}"));

                        // Clearing isOK keeps toNextMove from being scheduled here, because the
                        // chomper entries lead back through monsterAttackFinish instead.
                        isOK = false;
                    }
                }

                if (healArray.Count > 0) this.scheduleOnce(
                    () =>
                    {
                        monsterAttackFinish(healArray, m.Count + 1);
                    }, 0.2f);
            }

            if (isOK) this.scheduleOnce(
                () =>
                {
                    toNextMove();
                }, 0.5f);
        }
        else
        {
            // Dead monsters and those with a nonzero wait are skipped by recursing straight to the
            // next index, with no delay and no effects.
            if (m[i].isTrue("isdead") || m[i]["wait"].ToInt() != 0)
            {
                monsterAttack(i + 1);
                return;
            }

            bool canAtt = false;
            GamePath p = SM.getPath();
            // The last point of the path is the tile every monster attack below is checked and
            // aimed against.
            Vector3 e = p.getLastPoint();
            JsonData enemyAttackArray = JsonMapper.ToObject("[]");
            float sx = m[i]["x"].ToInt();
            float sy = m[i]["y"].ToInt();

            // Passing the last path index asks getStatusOnPath for the status at the end of the
            // path. The passive bonuses below are written into this object, and the later defence
            // lookups read from it.
            JsonData status = getStatusOnPath(SM.getStatus(), p.getPath(), SM.getTiles(), p.getPath().Count - 1);

            JsonData tiles = SM.getTiles();
            int x = (int)e.x;
            int y = (int)e.y;

            // For wanqiang or wanqiang2 at the end tile, the eight surrounding tiles inside the 9
            // by 9 board are checked for living monsters.
            if (SM.isNewPassive("wanqiang", (int)e.x, (int)e.y) || SM.isNewPassive("wanqiang2", (int)e.x, (int)e.y))
            {
                int count = 0;

                Vector2Int[] ds = new Vector2Int[] { new Vector2Int(1, 0), new Vector2Int(-1, 0), new Vector2Int(0, 1), new Vector2Int(0, -1), new Vector2Int(1, 1), new Vector2Int(-1, 1), new Vector2Int(-1, -1), new Vector2Int(1, -1) };
                for (int j = 0; j < ds.Length; j++)
                {
                    int dx = (int)e.x + ds[j].x;
                    int dy = (int)e.y + ds[j].y;

                    if (dx >= 0 && dx < 9 && dy >= 0 && dy < 9 && SM.getTiles()[dx][dy].isNotNull("monster") && !SM.getTiles()[dx][dy]["monster"].isTrue("isdead"))
                    {
                        // Each neighbour adds 1 under wanqiang and 2 under wanqiang2. For example,
                        // three living neighbours under wanqiang2 give count 6, which raises the
                        // def of the end tile's element by 6.
                        if (SM.isNewPassive("wanqiang", (int)e.x, (int)e.y)) count += 1;
                        else if (SM.isNewPassive("wanqiang2", (int)e.x, (int)e.y)) count += 2;
                    }
                }

                if (count > 0)
                {
                    // The element key comes from GC.elementName indexed by the end tile's color,
                    // the same lookup later used for attDef.
                    status["charsAttr"][GC.elementName[SM.getTiles()[(int)e.x][(int)e.y]["color"].ToInt()]]["def"] = status["charsAttr"][GC.elementName[SM.getTiles()[(int)e.x][(int)e.y]["color"].ToInt()]]["def"].ToInt() + count;
                    _lUI.updateStatus(status, true);
                    _lObject.showPassiveAction("wanqiang");
                }
            }

            if (SM.isNewPassive("zhagen", x, y))
            {
                status["charsAttr"]["earth"]["def"] = status["charsAttr"]["earth"]["def"].ToInt() + 4;
            }

            // These trap bonuses apply only when the end tile is a TRAP tile whose trap has
            // canMove set.
            if (tiles[x][y]["type"].ToInt() == (int)TILETYPE.TRAP && tiles[x][y]["trap"].isTrue("canMove"))
            {
                if (SM.isNewPassive("tahuoxingxue", x, y) || SM.isNewPassive("tahuoxingxue2", x, y) || SM.isNewPassive("tahuoxingxue3", x, y)
                || SM.isNewPassive("panbingzhe", x, y) || SM.isNewPassive("panbingzhe2", x, y) || SM.isNewPassive("panbingzhe3", x, y)
                || SM.isNewPassive("handizhanxue", x, y) || SM.isNewPassive("handizhanxue2", x, y) || SM.isNewPassive("handizhanxue3", x, y))
                {
                    if (SM.isNewPassive("tahuoxingxue", x, y) || SM.isNewPassive("tahuoxingxue2", x, y) || SM.isNewPassive("tahuoxingxue3", x, y))
                    {
                        // Only the 2 and 3 levels change values: level 2 adds 2 att, level 3 adds
                        // 2 att and 2 def, and the first level passes the check but adds nothing.
                        if (SM.isNewPassive("tahuoxingxue2", x, y)) status["charsAttr"]["fire"]["att"] = status["charsAttr"]["fire"]["att"].ToInt() + 2;
                        else if (SM.isNewPassive("tahuoxingxue3", x, y))
                        {
                            status["charsAttr"]["fire"]["att"] = status["charsAttr"]["fire"]["att"].ToInt() + 2;
                            status["charsAttr"]["fire"]["def"] = status["charsAttr"]["fire"]["def"].ToInt() + 2;
                        }
                    }
                    if (SM.isNewPassive("panbingzhe", x, y) || SM.isNewPassive("panbingzhe2", x, y) || SM.isNewPassive("panbingzhe3", x, y))
                    {
                        if (SM.isNewPassive("panbingzhe2", x, y)) status["charsAttr"]["water"]["att"] = status["charsAttr"]["water"]["att"].ToInt() + 2;
                        else if (SM.isNewPassive("panbingzhe3", x, y))
                        {
                            status["charsAttr"]["water"]["att"] = status["charsAttr"]["water"]["att"].ToInt() + 2;
                            status["charsAttr"]["water"]["def"] = status["charsAttr"]["water"]["def"].ToInt() + 2;
                        }
                    }
                    if (SM.isNewPassive("handizhanxue", x, y) || SM.isNewPassive("handizhanxue2", x, y) || SM.isNewPassive("handizhanxue3", x, y))
                    {
                        if (SM.isNewPassive("handizhanxue2", x, y)) status["charsAttr"]["earth"]["att"] = status["charsAttr"]["earth"]["att"].ToInt() + 2;
                        else if (SM.isNewPassive("handizhanxue3", x, y))
                        {
                            status["charsAttr"]["earth"]["att"] = status["charsAttr"]["earth"]["att"].ToInt() + 2;
                            status["charsAttr"]["earth"]["def"] = status["charsAttr"]["earth"]["def"].ToInt() + 2;
                        }
                    }
                }
            }

            if (SM.isNewPassive("beishuiyizhan", x, y))
            {
                bool ok4 = false;
                List<Vector2Int> ds4 = new List<Vector2Int> { new Vector2Int(-1, 0), new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(0, 1) };
                for (int di = 0; di < ds4.Count; di++)
                {
                    bool ok4a = true;
                    // A side counts when noRightTile returns true for it or its tile type is 4.
                    // The first side that counts sets ok4 and ends the search.
                    if (!noRightTile(x + ds4[di].x, y + ds4[di].y))
                    {
                        if (SM.getTiles()[x + ds4[di].x][y + ds4[di].y]["type"].ToInt() != 4) ok4a = false;
                    }

                    if (ok4a) { ok4 = true; break; }
                }

                if (ok4)
                {
                    // When a side counts, earth's current att and def are added onto water's. For
                    // example, earth 3/2 and water 5/4 give water 8/6.
                    status["charsAttr"]["water"]["att"] = status["charsAttr"]["water"]["att"].ToInt() + status["charsAttr"]["earth"]["att"].ToInt();
                    status["charsAttr"]["water"]["def"] = status["charsAttr"]["water"]["def"].ToInt() + status["charsAttr"]["earth"]["def"].ToInt();
                }
            }

            if (m[i].isTrue("isBigBoss"))
            {
                // Big bosses take their attack start point half a tile further in x and y. Targets
                // that are big bosses get the same shift at 181.
                sx = m[i]["x"].ToInt() + 0.5f;
                sy = m[i]["y"].ToInt() + 0.5f;
            }

            if (m[i].isTrue("isHealer"))
            {
                JsonData healArray = JsonMapper.ToObject("[]");
                for (int j = 0; j < m.Count; j++)
                {
                    // Every living monster below maxhp is a candidate, and the healer itself can
                    // be one. The heal amount d is the negated att of the healer.
                    if (!m[j].isTrue("isdead") && m[j]["hp"].ToInt() < m[j]["maxhp"].ToInt())
                    {
                        float ex = m[j]["x"].ToInt();
                        float ey = m[j]["y"].ToInt();
                        if (m[j].isTrue("isBigBoss"))
                        {
                            ex = m[j]["x"].ToInt() + 0.5f;
                            ey = m[j]["y"].ToInt() + 0.5f;
                        }

                        int dmg = -m[i]["att"].ToInt();

                        healArray.Add(JsonMapper.ToObject("{ \"target\":" + j + ",\"attacker\":" + i + ",\"s\":" + cc.p(sx, sy).ToJson() + ",\"e\":" + cc.p(ex, ey).ToJson() + ",\"c\":\"heal\",\"d\":" + dmg + ",\"v\":true,\"isblock\":false}"));
                    }
                }


                if (healArray.Count > 0)
                {
                    // One candidate is chosen at random and removed from the list. A dryad mutant
                    // then draws a second, different candidate when one is left.
                    int r = UnityEngine.Random.Range(0, healArray.Count);
                    JsonData firstAttack = healArray[r];


                    enemyAttackArray.Add(firstAttack);
                    healArray.RemoveAt(r);

                    if (SM.isMutant(m[i], "dryad") && healArray.Count > 0)
                    {
                        r = UnityEngine.Random.Range(0, healArray.Count);
                        firstAttack = healArray[r];

                        enemyAttackArray.Add(firstAttack);
                        healArray.RemoveAt(r);
                    }

                    // If no monster is hurt, canAtt stays false and the healer is passed over with
                    // no delay.
                    canAtt = true;

                    m[i]["action"] = 0;
                }
            }
            else
            {
                // Each offset returned by getAttackArray is added to the monster's tile, and a
                // match with the end point makes the hit an around hit.
                List<JsonData> attArray = I.MONSTERS[m[i]["name"].ToString()].getAttackArray(m[i]);

                if (SM.hasBuff("Target") == 1)
                {
                    JsonData b = SM.getBuff("Target");
                    // Under a Target buff whose plus is huoliyazhi, a monster whose tile matches
                    // one listed in the buff's index array gets an empty offset list, so it can
                    // never land an around hit.
                    if (b.isNotNull("plus") && b["plus"].ToString() == "huoliyazhi")
                    {
                        for (int j = 0; j < b["index"].Count; j++)
                        {
                            JsonData rm = SM.getMonsters()[b["index"][j].ToInt()];
                            if (rm["x"].ToInt() == m[i]["x"].ToInt() && rm["y"].ToInt() == m[i]["y"].ToInt())
                            {
                                attArray = new List<JsonData>();
                                break;
                            }
                        }
                    }
                }


                bool around = false;
                for (int j = 0; j < attArray.Count; j++)
                {
                    if (m[i]["x"].ToInt() + attArray[j]["x"].ToInt() == (int)e.x && m[i]["y"].ToInt() + attArray[j]["y"].ToInt() == (int)e.y)
                    {
                        around = true;

                        // With budongrushan the around hit is cancelled when def is greater than
                        // att + 3, and with budongrushan2 when def is greater than att + 1. For
                        // example, att 4 against def 8 under budongrushan: 8 > 7, so the hit is
                        // not doubled.
                        if (!SM.isNewPassive("budongrushan", (int)e.x, (int)e.y) && !SM.isNewPassive("budongrushan2", (int)e.x, (int)e.y)) break;
                        else
                        {
                            int defup = 3;
                            if (SM.isNewPassive("budongrushan2", (int)e.x, (int)e.y)) defup = 1;
                            if (status["charsAttr"][GC.elementName[SM.getTiles()[(int)e.x][(int)e.y]["color"].ToInt()]]["def"].ToInt() > m[i]["att"].ToInt() + defup) {                                
                                around = false;
                                _lObject.showPassiveAction("budongrushan");
                            }
                            break;
                        }
                    }
                }


                if (SM.isNewPassive("liumangxing", x, y))
                {
                    int firedefval = status["charsAttr"]["fire"]["def"].ToInt();
                    // A fire def that is a multiple of 6 or ends in 6 cancels the around hit. 12,
                    // 16 and 0 all qualify, while 14 does not.
                    if (firedefval % 6 == 0 || firedefval % 10 == 6)
                    {
                        around = false;
                        _lObject.showPassiveAction("liumangxing");
                    }
                }



                int attDef = status["charsAttr"][GC.elementName[SM.getTiles()[(int)e.x][(int)e.y]["color"].ToInt()]]["def"].ToInt();
                // Slimegreen on a color 3 end tile and slimeblue on a color 2 end tile ignore
                // defence entirely.
                if (SM.isMutant(m[i], "slimegreen") && SM.getTiles()[x][y]["color"].ToInt() == 3)
                {
                    attDef = 0;
                }
                else if (SM.isMutant(m[i], "slimeblue") && SM.getTiles()[x][y]["color"].ToInt() == 2)
                {
                    attDef = 0;
                }



                // A normal hit is att − def, and an around hit is twice att − def. For example,
                // att 4 against def 3 gives 1 normally and 5 around, and a udfighter gets 3 × 4 −
                // 3 = 9. Satan's around hit is always 666.
                int att = m[i]["att"].ToInt() - attDef;
                if (around)
                {
                    att = m[i]["att"].ToInt() * 2 - attDef;
                    if (SM.isMutant(m[i], "udfighter"))
                    {
                        att = m[i]["att"].ToInt() * 3 - attDef;
                    }
                    if (m[i]["name"].ToString() == "satan")
                    {
                        att = 666;
                    }
                }

                bool isblock = false;//检查防御力
                bool isToMin = false;

                if (att <= 0)
                {
                    att = 1; //防御抵消了所有的攻击
                    // jiqiao and jiqiao2 add 1 or 2 to passiveParam t4attup each time a hit is
                    // blocked.
                    isblock = true;

                    if (SM.isNewPassive("jiqiao", (int)e.x, (int)e.y))
                    {
                        SM.getStatus()["passiveParam"]["t4attup"] = SM.getStatus()["passiveParam"]["t4attup"].ToInt() + 1;
                    }
                    else if (SM.isNewPassive("jiqiao2", (int)e.x, (int)e.y))
                    {
                        SM.getStatus()["passiveParam"]["t4attup"] = SM.getStatus()["passiveParam"]["t4attup"].ToInt() + 2;
                    }
                    else if (SM.isNewPassive("dongxi", (int)e.x, (int)e.y))
                    {
                        if (SM.getStatus()["charsAttr"]["step"].ToInt() >= 3)
                        {
                            // dongxi with step at least 3, or dongxi2 with step at least 2, lowers
                            // the blocked hit from 1 to 0.
                            att = 0;
                            _lObject.showPassiveAction("dongxi");
                        }

                    }
                    else if (SM.isNewPassive("dongxi2", (int)e.x, (int)e.y))
                    {
                        if (SM.getStatus()["charsAttr"]["step"].ToInt() >= 2)
                        {
                            att = 0;
                            _lObject.showPassiveAction("dongxi");
                        }
                    }
                }
                else if (SM.isMutant(m[i], "imp"))
                {
                    // Imp drains 1 mp, with a floor of 0, but only on hits that were not blocked.
                    SM.getStatus()["mp"] = SM.getStatus()["mp"].ToInt() - 1;
                    if (SM.getStatus()["mp"].ToInt() < 0) SM.getStatus()["mp"] = 0;

                    this._lUI.updateMP(SM.getStatus()["mp"].ToInt(), SM.getStatus()["maxmp"].ToInt());
                }

                if (SM.isMutant(m[i], "zombie") && SM.getStatus()["armor"].ToInt() <= 0)
                {
                    // This doubling comes after the block handling. A blocked zombie hit with no
                    // armor deals 2, while a hit already lowered to 0 stays 0.
                    att *= 2;
                }

                if (SM.isMutant(m[i], "medusa"))
                {
                    // movdown is created at 0 when missing and then raised by one for each medusa
                    // hit.
                    if (!SM.getStatus().isNotNull("movdown")) SM.getStatus()["movdown"] = 0;
                    SM.getStatus()["movdown"] = SM.getStatus()["movdown"].ToInt() + 1;
                }

                if (SM.isSkin("pirate", "pirate2"))
                {
                    // The pirate skins add the final damage of every monster hit into skinParam
                    // attup.
                    SM.getStatus()["skinParam"]["attup"] = SM.getStatus()["skinParam"]["attup"].ToInt() + att;
                }

                // Target -1 marks the hit as aimed at the end point rather than at a monster
                // index. isinvalid is filled from isToMin.
                enemyAttackArray.Add(JsonMapper.ToObject("{ \"target\":-1,\"attacker\":" + i + ",\"s\":" + cc.p(sx, sy).ToJson() + ",\"e\":" + cc.p(e.x, e.y).ToJson() + ",\"c\":\"purple\",\"d\":" + att + ",\"v\":true,\"isblock\":" + isblock.ToLowerString() + ",\"isinvalid\":" + isToMin.ToLowerString() + ",\"isMonsterHit\":true}"));


                if (m[i]["name"].ToString() == "vampire" && att > 0)
                {
                    int dmg = -att;
                    // Vampire lifesteal d is the negated damage dealt. With the monk skin, armor
                    // above zero and damage above 2, it is held at -2.
                    if (SM.isSkin("monk") && SM.getStatus()["armor"].ToInt() > 0 && att > 2)
                    {
                        dmg = -2;
                    }

                    enemyAttackArray.Add(JsonMapper.ToObject("{ \"target\":" + i + ",\"s\":" + cc.p(m[i]["x"].ToInt(), m[i]["y"].ToInt()).ToJson() + ",\"e\":" + cc.p(sx, sy).ToJson() + ",\"c\":\"heal\",\"d\":" + dmg + ",\"v\":false,\"skill\":" + L.getText("vampire_skill_label").ToJsonString() + "}"));

                    JsonData b = SM.getBoss();
                    // The skill label is drawn half a tile into the tile given by SM.getBoss(),
                    // not at the attacking monster.
                    _lEffect.showBossSkill(b["x"].ToInt() + 0.5f, b["y"].ToInt() + 0.5f, L.getText("vampire_skill_label"), true);
                }



                if (SM.hasBuff("Regeneration") == 1)
                {
                    JsonData rg = SM.getBuff("Regeneration");
                    if (rg.isNotNull("plus"))
                    {
                        // The Regeneration buff with plus tiechunv adds a heal entry of 3 for the
                        // attacker, and tiechunv2 adds one of 5.
                        if (rg["plus"].ToString() == "tiechunv" || rg["plus"].ToString() == "tiechunv2")
                        {
                            int healVal = 3;
                            if (rg["plus"].ToString() == "tiechunv2") healVal = 5;
                            enemyAttackArray.Add(JsonMapper.ToObject("{ \"target\":" + i + ",\"s\":" + cc.p(m[i]["x"].ToInt(), m[i]["y"].ToInt()).ToJson() + ",\"e\":" + cc.p(sx, sy).ToJson() + ",\"c\":\"heal\",\"d\":" + healVal + ",\"v\":false}"));
                        }
                    }
                }


                canAtt = true;

                m[i]["action"] = 0;

                // attTimes counts the extra attacks left. Counting it down here is what the
                // delayed check at 420 reads.
                if (m[i].isNotNull("attTimes") && m[i]["attTimes"].ToInt() > 0)
                    m[i]["attTimes"] = m[i]["attTimes"].ToInt() - 1;

                if (m[i]["name"].ToString() == "cyclops")
                {
                    // Cyclops flips isrange after every attack, and isOtherPng is set to the
                    // opposite of the new isrange.
                    m[i]["isrange"] = !m[i].isTrue("isrange");
                    m[i]["isOtherPng"] = !m[i].isTrue("isrange");
                }
                else if (m[i]["name"].ToString() == "werewolf")
                {
                    // Werewolf raises att, attup and oringinatt by one on every attack. It
                    // switches isOtherPng on once attup reaches 5.
                    m[i]["att"] = m[i]["att"].ToInt() + 1;
                    m[i]["attup"] = m[i]["attup"].ToInt() + 1;
                    m[i]["oringinatt"] = m[i]["oringinatt"].ToInt() + 1;
                    m[i]["isOtherPng"] = m[i]["attup"].ToInt() >= 5;

                    JsonData b = SM.getBoss();
                    _lEffect.showBossSkill(b["x"].ToInt() + 0.5f, b["y"].ToInt() + 0.5f, L.getText("werewolf_skill_label"), true);
                }
            }

            if (canAtt)
            {
                // All entries built this step are shown together, and the same array is handed to
                // monsterAttackFinish after the delay.
                _lEffect.showAttacks(enemyAttackArray);

                this.scheduleOnce(
                    () =>
                    {
                        // While attTimes is still above zero, the same index i is passed on
                        // instead of i + 1.
                        if (m[i].isNotNull("attTimes") && m[i]["attTimes"].ToInt() > 0)
                        {
                            monsterAttackFinish(enemyAttackArray, i);
                        }
                        else
                        {
                            monsterAttackFinish(enemyAttackArray, i + 1);
                        }
                    }, 0.2f);
            }
            else monsterAttack(i + 1);
        }
    }
}
