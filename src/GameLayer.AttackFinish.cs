/*
 * Resolves one batch of attack results and applies it to the game state. Each entry in
 * param["attacks"] goes to one of four branches by its target: -1 is the hero, -2 is the bomb, -3
 * is a trap tile, and any other value is an index into the monster list. Per-target results are
 * gathered into one list, bombResult2, together with state changes such as deaths, splits,
 * passives and elite penalties. That list is then shown through _lObject.showHurt and
 * _lEffect.showDamages. The method ends by scheduling the floor-pass check once every monster is
 * dead, or otherwise, if the hero is still alive, by starting the next attack round with
 * param["nextParam"].
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public partial class GameLayer : MonoBehaviour
{
    /// <summary>
    /// UI layer that receives the hero's HP and armor totals after the hero has taken damage in
    /// this batch.
    /// </summary>
    public GameUILayer _lUI;

    #region 攻击完成之后

    /// <summary>
    /// Expects param to hold an "attacks" array and a "nextParam" object with "currentStepNum". It
    /// reads and writes the shared SM status, monster and tile data in place, so every later step
    /// sees the changes made by earlier steps in the same call.
    /// </summary>
    private void attackFinish(JsonData param)
    {
        JsonData attacks = param["attacks"];
        JsonData heroStatus = SM.getStatus();
        bool hasHurts = false;
        bool hasMonsterHurts = false;
        // Holds the single combined result for every hit on the hero. Damage adds up in "d", while
        // position and direction come from the last hero hit. "isblock" starts true and stays true
        // only if no unblocked hit brought the running total above zero.
        JsonData hurtResult = JsonMapper.ToObject("{ \"t\":\"h\",\"d\":0,\"ad\":0 ,\"x\":-1,\"y\":-1,\"hp\":0,\"c\":\"purple\",\"isblock\":true,\"isinvalid\":false}");
        List<PathPoint> path = SM.getPath().getPath();
        // The current step index selects the hero's path point. floorX and floorY come from that
        // point, and the later passive checks and kill colour use them.
        int s = param["nextParam"]["currentStepNum"].ToInt();
        int floorX = (int) path[s].point.x;
        int floorY = (int) path[s].point.y;
        JsonData bombResult2 = JsonMapper.ToObject("[]");
        JsonData newMonsters = JsonMapper.ToObject("[]");
        JsonData monsters = SM.getMonsters();
        // Sized to the monster count at entry and indexed by monster index. Each slot stays null
        // until that monster is hit, then holds a running snapshot of hp, total damage, colour,
        // direction and position across all of its hits in this batch.
        JsonData[] attackMonsters = new JsonData[monsters.Count];
        bool hasBossDead = false;
        // Despite its name, this counter goes up for every monster killed in this batch, whatever
        // its type. It drives the weihe passive, the mutant orcfighter attack gain and the
        // two-kill voice line.
        int deadOrcfighterNum = 0;
        int killMutantOrcMageNum = 0;
        // Keyed by "x-y" tile coordinates so that several hits on the same trap merge into one
        // displayed result.
        JsonData tileTrapsResult = new JsonData();
        bool isShieldReduceHurt = false;
        // Attacks are handled in array order. Merged results such as hero damage and per-monster
        // snapshots therefore take their last-hit fields from the latest matching entry.
        for (int i = 0; i < attacks.Count; i++)
        {
            int damage = attacks[i]["d"].ToInt();
            if (attacks[i]["target"].ToInt() == -1) //对英雄的伤害

            {
                // With the monk skin and armor above zero, each hero hit above 2 is capped at 2.
                // For example, a hit of 5 becomes 2. The attack entry itself is rewritten, so
                // TASK.hurt below receives the capped value.
                if (SM.isSkin("monk") && heroStatus["armor"].ToInt() > 0 && damage > 2)
                {
                    damage = 2;
                    attacks[i]["d"] = 2;
                    isShieldReduceHurt = true;
                }

                // Damage is summed across every hero hit in this batch and applied to the hero
                // once, later, through heroHurt.
                hurtResult["d"] = hurtResult["d"].ToInt() + damage;
                hasHurts = true;
                // "ad" is the end x minus the start x of the attack, recorded for the display.
                hurtResult["ad"] = attacks[i]["e"]["x"].ToInt() - attacks[i]["s"]["x"].ToInt();
                hurtResult["x"] = attacks[i]["e"]["x"];
                hurtResult["y"] = attacks[i]["e"]["y"];
                // isinvalid is copied only while the total so far is still zero, so a hit that
                // deals real damage keeps the earlier invalid flag out of the result.
                if (hurtResult["d"].ToInt() > 0 && !attacks[i].isTrue("isblock"))
                    hurtResult["isblock"] = false;
                else if (hurtResult["d"].ToInt() == 0)
                    hurtResult["isinvalid"] = attacks[i]["isinvalid"];
                attacks[i].isTrue("isblock");
                JsonData damageMons = null;
                // attacker is an optional monster index. When it is present, the attacking monster
                // is passed to TASK.hurt along with the hit.
                if (attacks[i].isNotNull("attacker"))
                {
                    damageMons = monsters[attacks[i]["attacker"].ToInt()];
                }

                TASK.hurt(attacks[i], damageMons);
            }
            else if (attacks[i]["target"].ToInt() == -2) //炸弹的伤害

            {
                // Adds each bomb hit to the running total in skinParam.bombdmg. updateBomb
                // receives that cumulative value, while each hit still gets its own result entry
                // with hp 1.
                SM.getStatus()["skinParam"]["bombdmg"] =
                    SM.getStatus()["skinParam"]["bombdmg"].ToInt() + damage;
                JsonData bombAttack =
                    JsonMapper.ToObject(
                        "{ \"t\":\"bomb\",\"d\":0,\"ad\":0,\"x\":-1,\"y\":-1,\"hp\":1,\"c\":\"purple\",\"isblock\":false,\"isinvalid\":false}");
                bombAttack["d"] = damage;
                bombAttack["ad"] = attacks[i]["e"]["x"].ToInt() - attacks[i]["s"]["x"].ToInt();
                bombAttack["x"] = attacks[i]["e"]["x"].ToInt();
                bombAttack["y"] = attacks[i]["e"]["y"].ToInt();
                _lObject.updateBomb(SM.getStatus()["skinParam"]["bombdmg"].ToInt());
                bombResult2.Add(bombAttack);
            }
            else if (attacks[i]["target"].ToInt() == -3) //陷阱的伤害

            {
                // The key joins the end tile's coordinates with a dash, for example "3-4", and so
                // matches the tileTrapsResult lookup.
                string tileAttackKey = attacks[i]["e"]["x"] + "-" + attacks[i]["e"]["y"];
                JsonData bombAttack = JsonMapper.ToObject("{ \"t\":\"t\",\"d\":0,\"ad\":0,\"x\":-1,\"y\":-1,\"hp\":0,\"c\":\"purple\",\"isblock\":false,\"isinvalid\":false}");
                // On a repeat hit on the same tile, the stored result object is reused. Damage
                // then accumulates, for example 2 + 3 = 5, while position and direction are
                // overwritten.
                if (tileTrapsResult.isNotNull(tileAttackKey))
                {
                    bombAttack = tileTrapsResult[tileAttackKey];
                }
                else
                {
                    tileTrapsResult[tileAttackKey] = bombAttack;
                }
                bombAttack["d"] = bombAttack["d"].ToInt() + damage;
                bombAttack["ad"] = attacks[i]["e"]["x"].ToInt() - attacks[i]["s"]["x"].ToInt();
                bombAttack["x"] = attacks[i]["e"]["x"].ToInt();
                bombAttack["y"] = attacks[i]["e"]["y"].ToInt();
                // Trap hp changes only when the end tile still holds a trap. A tile whose trap was
                // removed earlier in this batch still gets a display entry, with hp 0.
                if (SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()].isNotNull("trap"))
                {
                    //计算陷阱血量
                    SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["trap"]["hp"] =
                        SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["trap"]["hp"]
                            .ToInt() -
                        damage;

                    // Trap hp is clamped at 0, so a trap with hp 2 hit for 5 shows 0 rather than
                    // -3.
                    if (SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["trap"]["hp"]
                            .ToInt() <= 0)
                    {
                        SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["trap"]["hp"] = 0;
                    }

                    bombAttack["hp"] = SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["trap"]["hp"];


                    _lObject.updateTrap(SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["trap"]);
                    if (bombAttack["hp"].ToInt() == 0)
                    {
                        // TASK.destroy and the drop checks read the trap object, so they must run
                        // before the trap is set to null below.
                        TASK.destroy(SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]

                            ["trap"]);
                        // A destroyed trap with a "hppotion" or "mppotion" drop leaves that potion
                        // flag on the tile.
                        if (SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["trap"]["drop"]
                                .ToString() ==
                            "hppotion")
                        {
                            SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["hppotion"] =
                                true;
                        }
                        else if (SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["trap"]
                                ["drop"].ToString() == "mppotion")
                        {
                            SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["mppotion"] =
                                true;
                        }


                        // The cleared tile goes back to the normal type and loses its trap, so the
                        // same trap cannot be destroyed twice.
                        SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["type"] = (int)TILETYPE.NORMAL;
                        SM.getTiles()[attacks[i]["e"]["x"].ToInt()][attacks[i]["e"]["y"].ToInt()]["trap"] = null;

                        // Only the level-2 chengshengzhuiji passive rewards destroying a trap,
                        // adding 2 to stepup.
                        if (SM.isNewPassive("chengshengzhuiji2", floorX, floorY))
                        {
                            SM.getStatus()["passiveParam"]["stepup"] =
                                SM.getStatus()["passiveParam"]["stepup"].ToInt() + 2;
                        }
                    }
                }
            }
            else
            {
                // On the first hit on a monster in this batch, a snapshot is built from its
                // current hp, att and def. The colour comes from the source tile's colour through
                // GC.attackColor.
                if (attackMonsters[attacks[i]["target"].ToInt()] == null)

                {
                    attackMonsters[attacks[i]["target"].ToInt()] = JsonMapper.ToObject("{\"hp\":" +
                        monsters[attacks[i]["target"].ToInt()]["hp"].ToString() +
                        ",\"damage\":0,\"ad\":0,\"x\":0,\"y\":0,\"c\":" +
                        GC.attackColor[SM.getTiles()[attacks[i]["s"]["x"].ToInt()][attacks[i]["s"]["y"].ToInt()]["color"]
                            .ToInt()]
                            .ToJsonString() +
                        ",\"att\":" +
                        monsters[attacks[i]["target"].ToInt()]["att"].ToString() + ",\"def\":" +
                        monsters[attacks[i]["target"].ToInt()]["def"].ToString() + ",\"isblock\":false}");
                }


                // hp and damage are updated by the same amount, so a negative damage raises hp and
                // lowers the total damage.
                attackMonsters[attacks[i]["target"].ToInt()]["hp"] =
                    attackMonsters[attacks[i]["target"].ToInt()]["hp"].ToInt() - damage;
                attackMonsters[attacks[i]["target"].ToInt()]["damage"] =
                    attackMonsters[attacks[i]["target"].ToInt()]["damage"].ToInt() + damage;
                // Only hits with zero or positive damage update the direction, colour and block
                // flag. A healing hit changes hp and position but keeps the look of earlier hits.
                if (damage >= 0)
                {
                    attackMonsters[attacks[i]["target"].ToInt()]["ad"] =
                        attacks[i]["e"]["x"].ToInt() - attacks[i]["s"]["x"].ToInt();
                    // Berserker-charge hits are shown in purple instead of the source tile's
                    // colour.
                    if (attacks[i].isTrue("isBarserkarCharge"))
                    {
                        attackMonsters[attacks[i]["target"].ToInt()]["c"] = "purple";
                    }
                    else
                    {
                        attackMonsters[attacks[i]["target"].ToInt()]["c"] =
                            GC.attackColor[
                                SM.getTiles()[attacks[i]["s"]["x"].ToInt()][attacks[i]["s"]["y"].ToInt()]["color"]
                                    .ToInt()];
                    }

                    attackMonsters[attacks[i]["target"].ToInt()]["isblock"] = attacks[i]["isblock"];
                }

                attackMonsters[attacks[i]["target"].ToInt()]["x"] = attacks[i]["e"]["x"];
                attackMonsters[attacks[i]["target"].ToInt()]["y"] = attacks[i]["e"]["y"];
                hasMonsterHurts = true;
                // TASK.hitMons is called once per hit, before hp is written back to the monster.
                TASK.hitMons(attacks[i], monsters[attacks[i]["target"].ToInt()]);
            }
        }

        // Trap results join the list after every bomb result, one entry per hit tile.
        foreach (string k in tileTrapsResult.Keys)
        {
            bombResult2.Add(tileTrapsResult[k]);
        }

        // Snapshot hp is written back to each hit monster here, after all hits are summed, so
        // every death check uses the monster's total damage for the batch.
        if (hasMonsterHurts) //计算怪物血量战斗

        {
            for (int i = 0; i < attackMonsters.Length; i++)
            {
                if (attackMonsters[i] != null)
                {
                    // Healing past maxhp is clamped, and "damage" is recomputed as the real
                    // change. For example, hp 8 with maxhp 10 and a damage of -5 gives 13. The
                    // damage becomes 8 - 10 = -2 and hp becomes 10.
                    if (attackMonsters[i]["hp"].ToInt() > monsters[i]["maxhp"].ToInt())
                    {
                        attackMonsters[i]["damage"] =
                            monsters[i]["hp"].ToInt() - monsters[i]["maxhp"].ToInt();
                        monsters[i]["hp"] = monsters[i]["maxhp"].ToInt();
                    }
                    else
                    {
                        monsters[i]["hp"] = attackMonsters[i]["hp"].ToInt();

                        // For tartarus below form 4, hp cannot drop under the threshold of its
                        // current form. With form 1 and formhp[1] = 30, an hp of 20 is raised back
                        // to 30.
                        if (monsters[i]["name"].ToString() == "tartarus" && monsters[i]["form"].ToInt() < 4 &&
                            monsters[i]["hp"].ToInt() <
                            monsters[i]["formhp"][monsters[i]["form"].ToInt()].ToInt())
                        {
                            monsters[i]["hp"] = monsters[i]["formhp"][monsters[i]["form"].ToInt()];
                        }
                    }

                    bool hasMonDead = true;
                    // A monster at hp 0 or below is clamped to 0 and marked dead. The marking
                    // happens before the Target retargeting below, so that loop never adds the
                    // monster that just died back to the list.
                    if (monsters[i]["hp"].ToInt() <= 0)
                    {
                        monsters[i]["hp"] = 0;
                        monsters[i]["isdead"] = true;
                        SM.killMonster(monsters[i]);
                        checkBoss(monsters[i]);

                        // For a Target buff with the siwangmanyan plus, a dead monster found in
                        // the buff's index list is removed from it. Every living monster not yet
                        // listed is then added and shown a target marker. The search stops after
                        // the first matching entry.
                        if (SM.hasBuff("Target") == 1)
                        {
                            JsonData b = SM.getBuff("Target");
                            if (b.getString("plus") == "siwangmanyan")
                            {
                                for (int j = 0; j < b["index"].Count; j++)
                                {
                                    if (b["index"][j].ToInt() == i)
                                    {
                                        b["index"].RemoveAt(j);
                                        for (int k = 0; k < monsters.Count; k++)
                                        {
                                            if (!monsters[k].isTrue("isdead") &&
                                                Tool.indexOf(b["index"], k) == -1)
                                            {
                                                b["index"].Add(k);
                                                _lObject.showTarget(monsters[k]["x"].ToInt(),
                                                    monsters[k]["y"].ToInt(), monsters[k].isTrue("isBigBoss"));
                                            }
                                        }

                                        break;
                                    }
                                }
                            }
                        }

                        hasMonDead = true;
                        deadOrcfighterNum++;

                        // Mutant orc mage kills are counted for the delayed group heal scheduled
                        // after this loop.
                        if (SM.isMutant(monsters[i], "orcmage"))
                        {
                            killMutantOrcMageNum++;
                        }

                        if (monsters[i].isTrue("isBigBoss"))
                        {
                            hasBossDead = true;
                        }

                        // The kill colour comes from the colour of the hero's current floor tile,
                        // not from the attacking tile.
                        string colorTone =
                            GC.attackColor[SM.getTiles()[floorX][floorY]["color"].ToInt()];
                        TASK.killMons(monsters[i], colorTone);
                        // The chengshengzhuiji passives are exclusive. Level 1 adds 1 to stepup
                        // and level 2 adds 2, once per killed monster.
                        if (SM.isNewPassive("chengshengzhuiji", floorX, floorY))
                        {
                            heroStatus["passiveParam"]["stepup"] = heroStatus["passiveParam"]["stepup"].ToInt() + 1;
                        }
                        else if (SM.isNewPassive("chengshengzhuiji2", floorX, floorY))
                        {
                            heroStatus["passiveParam"]["stepup"] = heroStatus["passiveParam"]["stepup"].ToInt() + 2;
                        }

                        // The mingjingzhishui passives restore 1 or 2 MP per kill, capped at
                        // maxmp.
                        if (SM.isNewPassive("mingjingzhishui", floorX, floorY))
                        {
                            heroStatus["mp"] = heroStatus["mp"].ToInt() + 1;
                            if (heroStatus["mp"].ToInt() > heroStatus["maxmp"].ToInt())
                            {
                                heroStatus["mp"] = heroStatus["maxmp"].ToInt();
                            }

                            _lObject.showPassiveAction("mingjingzhishui");
                        }
                        else if (SM.isNewPassive("mingjingzhishui2", floorX, floorY))
                        {
                            heroStatus["mp"] = heroStatus["mp"].ToInt() + 2;
                            if (heroStatus["mp"].ToInt() > heroStatus["maxmp"].ToInt())
                            {
                                heroStatus["mp"] = heroStatus["maxmp"].ToInt();
                            }

                            _lObject.showPassiveAction("mingjingzhishui");
                        }

                        // The shengshengbuxi passives restore 1 or 2 HP per kill, capped at maxhp.
                        if (SM.isNewPassive("shengshengbuxi", floorX, floorY))
                        {
                            heroStatus["hp"] = heroStatus["hp"].ToInt() + 1;
                            if (heroStatus["hp"].ToInt() > heroStatus["maxhp"].ToInt())
                            {
                                heroStatus["hp"] = heroStatus["maxhp"].ToInt();
                            }

                            _lObject.showPassiveAction("shengshengbuxi");
                        }
                        else if (SM.isNewPassive("shengshengbuxi2", floorX, floorY))
                        {
                            heroStatus["hp"] = heroStatus["hp"].ToInt() + 2;
                            if (heroStatus["hp"].ToInt() > heroStatus["maxhp"].ToInt())
                            {
                                heroStatus["hp"] = heroStatus["maxhp"].ToInt();
                            }

                            _lObject.showPassiveAction("shengshengbuxi");
                        }

                        // Killing a monster that carries a Frost debuff with the cigubinghan plus
                        // gives the hero 1 MP, capped at maxmp. Only the first matching debuff
                        // counts.
                        if (monsters[i].isNotNull("debuff") && monsters[i]["debuff"].Count > 0)
                        {
                            for (int j = 0; j < monsters[i]["debuff"].Count; j++)
                            {
                                if (monsters[i]["debuff"][j]["name"].ToString() == "Frost" &&
                                    monsters[i]["debuff"][j].getString("plus") == "cigubinghan")
                                {
                                    SM.getStatus()["mp"] =
                                        SM.getStatus()["mp"].ToInt() + 1;
                                    if (SM.getStatus()["mp"].ToInt() <= SM.getStatus()["maxmp"].ToInt())
                                    {
                                        break;
                                    }

                                    SM.getStatus()["mp"] = SM.getStatus()["maxmp"].ToInt();
                                    break;
                                }
                            }
                        }

                        //怪物是否是精英

                        if (monsters[i]["elitetype"].ToInt() != ELITETYPE.normal)
                        {
                            // When an elite dies, each other living monster loses 1 att unless the
                            // elite is the defence type, and loses 1 def unless it is the attack
                            // type. Both values stop at 0, and origindef drops by 1 along with
                            // def.
                            for (int j = 0; j < monsters.Count; j++)
                            {
                                if (i != j && !monsters[j].isTrue("isdead"))
                                {
                                    if (monsters[i]["elitetype"].ToInt() != ELITETYPE.defence)
                                    {
                                        monsters[j]["att"] = monsters[j]["att"].ToInt() - 1;
                                        if (monsters[j]["att"].ToInt() < 0)
                                        {
                                            monsters[j]["att"] = 0;
                                        }
                                    }

                                    if (monsters[i]["elitetype"].ToInt() != ELITETYPE.attack)
                                    {
                                        monsters[j]["def"] = monsters[j]["def"].ToInt() - 1;
                                        if (monsters[j]["def"].ToInt() < 0)
                                        {
                                            monsters[j]["def"] = 0;
                                        }

                                        monsters[j]["origindef"] = monsters[j]["origindef"].ToInt() - 1;
                                    }
                                }
                            }
                        }

                        //计算怪物特殊能力减血
                        if (monsters[i]["name"].ToString() == "slimeking")
                        {
                            //史莱姆在死亡时的分裂
                            hasMonDead = false;
                            //重新添加角色
                            JsonData smnew1 = SM.getNewMonster("slimeblue");
                            // The slime king splits into four slimes, blue, green, blue and green,
                            // laid out in a 2x2 block starting at the boss's tile. Each is made a
                            // mutant when the difficulty is above 0.
                            JsonData smnew2 = SM.getNewMonster("slimegreen");
                            JsonData smnew3 = SM.getNewMonster("slimeblue");
                            JsonData smnew4 = SM.getNewMonster("slimegreen");
                            if (SM.getStatus()["difficult"].ToInt() > 0)
                            {
                                I.MONSTERS["slimeblue"].setMutant(smnew1);
                                I.MONSTERS["slimegreen"].setMutant(smnew2);
                                I.MONSTERS["slimeblue"].setMutant(smnew3);
                                I.MONSTERS["slimegreen"].setMutant(smnew4);
                            }

                            smnew1["x"] = monsters[i]["x"].ToInt();
                            smnew1["y"] = monsters[i]["y"].ToInt();
                            smnew2["x"] = monsters[i]["x"].ToInt() + 1;
                            smnew2["y"] = monsters[i]["y"].ToInt();
                            smnew3["x"] = monsters[i]["x"].ToInt() + 1;
                            smnew3["y"] = monsters[i]["y"].ToInt() + 1;
                            smnew4["x"] = monsters[i]["x"].ToInt();
                            smnew4["y"] = monsters[i]["y"].ToInt() + 1;
                            // isFromBoss marks these slimes as spawned by the boss.
                            smnew1["isFromBoss"] = true;
                            smnew2["isFromBoss"] = true;
                            smnew3["isFromBoss"] = true;
                            smnew4["isFromBoss"] = true;
                            // The new slimes are collected here and appended to monsters only
                            // after the kill loop. attackMonsters indices therefore keep pointing
                            // at the original monsters.
                            newMonsters.Add(smnew1);
                            newMonsters.Add(smnew2);
                            newMonsters.Add(smnew3);
                            newMonsters.Add(smnew4);
                            // Each of the four tiles is set to the monster type and linked to its
                            // slime, so the board shows them at once.
                            JsonData tiles = SM.getTiles();
                            tiles[smnew1["x"].ToInt()][smnew1["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
                            tiles[smnew1["x"].ToInt()][smnew1["y"].ToInt()]["monster"] = smnew1;
                            tiles[smnew2["x"].ToInt()][smnew2["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
                            tiles[smnew2["x"].ToInt()][smnew2["y"].ToInt()]["monster"] = smnew2;
                            tiles[smnew3["x"].ToInt()][smnew3["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
                            tiles[smnew3["x"].ToInt()][smnew3["y"].ToInt()]["monster"] = smnew3;
                            tiles[smnew4["x"].ToInt()][smnew4["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
                            tiles[smnew4["x"].ToInt()][smnew4["y"].ToInt()]["monster"] = smnew4;
                            //计算血量
                            JsonData bossAttack =
                                JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" +
                                                    attackMonsters[i]["damage"] +
                                                    ",\"ad\":" +
                                                    attackMonsters[i]["ad"] +
                                                    ",\"x\":" +
                                                    attackMonsters[i]["x"] +
                                                    ",\"y\":" +
                                                    attackMonsters[i]["y"] +
                                                    ",\"hp\":" +
                                                    monsters[i]["hp"] +
                                                    ",\"c\":" +
                                                    attackMonsters[i]["c"].ToJsonString() +
                                                    ",\"att\":" +
                                                    attackMonsters[i]["att"] +
                                                    ",\"def\":" +
                                                    attackMonsters[i]["def"] +
                                                    ",\"isblock\":" +
                                                    attackMonsters[i].isTrue("isblock").ToLowerString() + "}");
                            // The boss's own damage entry is displayed here directly. hasMonDead
                            // is false, so the entry is not added to bombResult2 and no tile drop
                            // or colour change runs for it.
                            _lObject.killSlimeKing(bossAttack, new[] {smnew1, smnew2, smnew3, smnew4});
                            _lEffect.showDamages(JsonMapper.ToObject("[" + bossAttack.ToJson() + "]"));
                            // The skill label is centred on the boss's tile by adding 0.5 to each
                            // coordinate.
                            _lEffect.showBossSkill(monsters[i]["x"].ToInt() + 0.5f, monsters[i]["y"].ToInt() + 0.5f,
                                L.getText("slimeking_skill_label"), true);
                        }

                        if (monsters[i]["name"].ToString() == "tartarus")

                        {
                            //阿尔塔弗在死亡时的怨恨
                            hasMonDead = false;
                            // Tartarus shows its death damage directly, like the slime king, and
                            // is likewise left out of bombResult2 and the tile drop.
                            JsonData bossAttack =
                                JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" +
                                                    attackMonsters[i]["damage"] +
                                                    ",\"ad\":" +
                                                    attackMonsters[i]["ad"] +
                                                    " ,\"x\":" +
                                                    attackMonsters[i]["x"] +
                                                    ",\"y\":" +
                                                    attackMonsters[i]["y"] +
                                                    ",\"hp\":" +
                                                    monsters[i]["hp"] +
                                                    ",\"c\":" +
                                                    attackMonsters[i]["c"].ToJsonString() +
                                                    ",\"att\":" +
                                                    attackMonsters[i]["att"] +
                                                    ",\"def\":" +
                                                    attackMonsters[i]["def"] +
                                                    ",\"isblock\":" +
                                                    attackMonsters[i].isTrue("isblock").ToLowerString() + "}");
                            _lObject.killTartarus(bossAttack);
                            _lEffect.showDamages(JsonMapper.ToObject("[" + bossAttack.ToJson() + "]"));

                            // Each loop shakes the layer by three moves whose offsets sum to zero:
                            // 0.0444 - 0.0889 + 0.0444 on x, and -0.0889 + 0.1778 - 0.0889 on y.
                            // One loop lasts 0.12 s, so 45 loops take about 5.4 s. The 5-second
                            // floor-pass delay further down overlaps this shake.
                            Sequence s1 = DOTween.Sequence();
                            s1.Append(transform.DOBlendableMoveBy(cc.point(0.044444446f, -0.08888889f), 0.03f));
                            s1.Append(transform.DOBlendableMoveBy(cc.point(-0.08888889f, 0.17777778f), 0.06f));
                            s1.Append(transform.DOBlendableMoveBy(cc.point(0.044444446f, -0.08888889f), 0.03f));
                            s1.SetLoops(45);
                            _lEffect.showBossWords(L.getText("tartarus_word5"));
                        }

                        // Kills are counted into killQty only on stages of type 1.
                        if (heroStatus["stageType"].ToInt() == 1)
                        {
                            heroStatus["killQty"] = heroStatus["killQty"].ToInt() + 1;
                        }

                        // The hero's tile passives decide what the dead monster's tile becomes.
                        // The fire, water and earth variants recolour it with codes 1, 2 and 3,
                        // and with none of them it becomes a tile drop. Only the first matching
                        // passive applies.
                        if (hasMonDead)
                        {
                            //切换显示地块

                            if (SM.isNewPassive("huozhige", floorX, floorY) || SM.isNewPassive("huozhige2", floorX, floorY))
                            {
                                _lTiles.changeColorByMonster(monsters[i], SM.getTiles(), 1);
                                _lObject.showPassiveAction("huozhige");
                            }
                            else if (SM.isNewPassive("shuizhige", floorX, floorY) || SM.isNewPassive("shuizhige2", floorX, floorY))
                            {
                                _lTiles.changeColorByMonster(monsters[i], SM.getTiles(), 2);
                                _lObject.showPassiveAction("shuizhige");
                            }
                            else if (SM.isNewPassive("tuzhige", floorX, floorY) || SM.isNewPassive("tuzhige2", floorX, floorY))
                            {
                                _lTiles.changeColorByMonster(monsters[i], SM.getTiles(), 3);
                                _lObject.showPassiveAction("tuzhige");
                            }
                            else
                            {
                                _lTiles.tileDropByMonster(monsters[i], SM.getTiles());
                            }
                        }
                    }

                    // Regular deaths and surviving monsters get their damage entry in the shared
                    // display list. The hp field carries the final hp written back above.
                    if (hasMonDead)
                    {
                        bombResult2.Add(JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" +
                                                         attackMonsters[i]["damage"] +
                                                         ",\"ad\":" +
                                                         attackMonsters[i]["ad"] +
                                                         " ,\"x\":" +
                                                         attackMonsters[i]["x"] +
                                                         ",\"y\":" +
                                                         attackMonsters[i]["y"] +
                                                         ",\"hp\":" +
                                                         monsters[i]["hp"] +
                                                         ",\"c\":" +
                                                         attackMonsters[i]["c"].ToJsonString() +
                                                         ",\"att\":" +
                                                         attackMonsters[i]["att"] +
                                                         ",\"def\":" +
                                                         attackMonsters[i]["def"] +
                                                         ",\"isblock\":" +
                                                         attackMonsters[i].isTrue("isblock")
                                                             .ToLowerString() + "}"));
                    }
                }
            }
        }

        if (deadOrcfighterNum > 0)
        {
            // With the weihe passive, every living monster's wait grows by 1 after any kill. The
            // passive effect and monster refresh are shown for each living monster inside the
            // loop.
            if (SM.isNewPassive("weihe", floorX, floorY))
            {
                for (int i = 0; i < monsters.Count; i++)
                {
                    if (!monsters[i].isTrue("isdead"))
                    {
                        monsters[i]["wait"] = monsters[i]["wait"].ToInt() + 1;
                        _lObject.showPassiveAction("weihe");
                        _lObject.updateMonsters(monsters);
                    }
                }
            }
        }

        // Each living mutant orcfighter gains attack equal to the number of monsters killed this
        // batch. For example, two kills add 2.
        if (deadOrcfighterNum > 0)
        {
            for (int i = 0; i < monsters.Count; i++)
            {
                if (!monsters[i].isTrue("isdead") && SM.isMutant(monsters[i], "orcfighter"))
                {
                    monsters[i]["att"] = monsters[i]["att"].ToInt() + deadOrcfighterNum;
                }
            }
        }


        if (killMutantOrcMageNum > 0)
        {
            // After 0.4 s, each living monster heals 10 per mutant orc mage killed, capped at
            // maxhp. effectNum is negative, so with two kills it is -20, and hp 15 becomes 35 or
            // maxhp, whichever is lower. The entry's "d" shows -20 in the heal colour. Monster
            // data is read when the timer fires, so changes made in between are included.
            this.scheduleOnce(() =>
            {
                JsonData deadMonsAttack2 = JsonMapper.ToObject("[]");
                for (int i = 0; i < monsters.Count; i++)
                {
                    if (!monsters[i].isTrue("isdead"))
                    {
                        int effectNum = -killMutantOrcMageNum * 10;
                        monsters[i]["hp"] = monsters[i]["hp"].ToInt() - effectNum;
                        if (monsters[i]["hp"].ToInt() > monsters[i]["maxhp"].ToInt())
                        {
                            monsters[i]["hp"] = monsters[i]["maxhp"].ToInt();
                        }

                        deadMonsAttack2.Add(
                            JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" +
                                                effectNum +
                                                ",\"ad\":0,\"x\":" +
                                                monsters[i]["x"] +
                                                ",\"y\":" +
                                                monsters[i]["y"] +
                                                ",\"hp\":" +
                                                monsters[i]["hp"] +
                                                ",\"c\":\"heal\",\"att\":0,\"def\":0,\"isblock\":false}"));
                    }
                }

                _lObject.showHurt(deadMonsAttack2);
                _lEffect.showDamages(deadMonsAttack2);
                _lObject.updateMonstersAttAndDef(monsters);
            }, 0.4f);
        }

        // The summed hero damage is applied once through heroHurt, which also reports whether the
        // armor broke.
        if (hasHurts)
        {
            //英雄被攻击 计算英雄血量战斗
            int hurtOfHero = hurtResult["d"].ToInt();
            if (isShieldReduceHurt)
            {
                _lEffect.showHeroSkill(floorX, floorY, L.getText("monk_skill_label"));
            }

            bool isArmorBroken = heroHurt(heroStatus, hurtOfHero);
            if (heroStatus["hp"].ToInt() > 0)
            {
                // A low-health line is spoken when the hero took damage and hp plus armor is 5 or
                // less. Otherwise an armor-broken line is spoken when the armor broke. Neither is
                // spoken if the hero died.
                if (hurtOfHero > 0 && heroStatus["hp"].ToInt() + heroStatus["armor"].ToInt() <= 5)
                {
                    getWords(floorX, floorY, "behurt");
                }
                else if (isArmorBroken)
                {
                    getWords(floorX, floorY, "armorbroken");
                }
            }

            // A dead hero triggers gamelost after 1 s. The damage display still runs first.
            if (heroStatus["hp"].ToInt() <= 0)
            {
                this.scheduleOnce(() => { gamelost(); }, 1f);
            }

            // The hero's result entry is added last, after the monster and trap entries, and
            // carries the hero's hp after damage.
            hurtResult["hp"] = heroStatus["hp"].ToInt();
            _lUI.updateHP(heroStatus["hp"].ToInt(), heroStatus["maxhp"].ToInt());
            _lUI.updateArmor(heroStatus["armor"].ToInt(), heroStatus["maxarmor"].ToInt());
            bombResult2.Add(hurtResult);
        }

        // A boss kill takes priority over the two-or-more-kills line, so at most one of these
        // lines is spoken.
        if (hasBossDead)
        {
            //BOSS死亡
            getWords(floorX, floorY, "killboss");
        }
        else if (deadOrcfighterNum >= 2)
        {
            getWords(floorX, floorY, "skill2monsters");
        }

        // The attack and defence shown are refreshed after the elite penalties and orcfighter
        // gains, and before the slimes are added.
        _lObject.updateMonstersAttAndDef(monsters);
        if (newMonsters.Count > 0)
        {
            for (int i = 0; i < newMonsters.Count; i++)
            {
                // Each living elite gives each new slime +1 att unless the elite is the defence
                // type, and +1 def unless it is the attack type. Only then is the slime appended
                // to monsters.
                for (int j = 0; j < monsters.Count; j++)
                {
                    if (monsters[j].isTrue("isdead")) continue;
                    if (monsters[j]["elitetype"].ToInt() != ELITETYPE.normal)
                    {
                        if (monsters[j]["elitetype"].ToInt() != ELITETYPE.defence)
                        {
                            newMonsters[i]["att"] = newMonsters[i]["att"].ToInt() + 1;
                        }

                        if (monsters[j]["elitetype"].ToInt() != ELITETYPE.attack)
                        {
                            newMonsters[i]["def"] = newMonsters[i]["def"].ToInt() + 1;
                        }
                    }
                }

                monsters.Add(newMonsters[i]);
            }
        }

        // Every collected result, whether bomb, trap, monster or hero, is shown together in the
        // same order it was built.
        _lObject.showHurt(bombResult2);
        _lEffect.showDamages(bombResult2);
        // With every monster dead, the floor-pass check runs after 0.5 s, or after 5 s while
        // tartarus is present so the death shake can play. Otherwise the next attack round starts
        // only if the hero survived. A dead hero with monsters left ends the chain here, and the
        // scheduled gamelost takes over.
        if (SM.isKillAllMonster()) //杀光怪物 走人
        {
            float delay = 0.5f;
            if (SM.hasBoss("tartarus", true))
            {
                delay = 5f;
            }

            this.scheduleOnce(() => { checkPassFloor(); }, delay);
        }
        else if (heroStatus["hp"].ToInt() > 0)
        {
            //进行下一次攻击
            showAttacks(param["nextParam"]);
        }
    }

    #endregion
}
