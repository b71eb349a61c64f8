/*
 * Carries the game from the end of a hero move to the next preparation phase. toNextMove clears
 * target and smoke markers and removes the trap under the path's last point. It then ends the
 * round, resolves passive and skin counters, refreshes traps and tiles, and drops new monsters.
 * After that it either hands off to tartarusAction, which returns early and schedules nextMove
 * itself, or runs skeletonkingAction and falls through to the shared delayed nextMove. Every
 * method reads and mutates the same JsonData tile grid, status and monster list from SM, and
 * drives the view objects from that data, often through delayed callbacks so animations play in
 * order.
 */
using UnityEngine;
using System;
using LitJson;

public partial class GameLayer : MonoBehaviour
{
    private void toNextMove()
    {
        // hasBuff is compared to 1 here, while Smoke below is tested through getBuff against null.
        // Target markers are removed only for monsters that are still alive, located by their grid
        // coordinates.
        if (SM.hasBuff("Target") == 1)
        {
            JsonData target = SM.getBuff("Target");
            for (int i = 0; i < target["index"].Count; i++)
            {
                // target["index"] holds positions in the monster list, not tile coordinates.
                JsonData monster = SM.getMonsters()[target["index"][i].ToInt()];
                if (!monster.isTrue("isdead"))
                {
                    _lObject.removeTarget(monster["x"].ToInt(), monster["y"].ToInt());
                }
            }
        }
        if (SM.getBuff("Smoke") != null)
        {
            _lObject.hideAllSmoke();
        }

        //获取当前点
        Vector3 p = SM.getPath().getLastPoint();
        // The last path point is where the hero ended. Its components are cast to int to index the
        // grid as tiles[x][y].
        JsonData tiles = SM.getTiles();
        //判断脚下是否有陷阱
        if (tiles[(int)p.x][(int)p.y].isNotNull("trap"))
        {
            //清除陷阱
            _lObject.destoryTrap(tiles[(int)p.x][(int)p.y]["trap"]);
            // The data is reset as well as the view, so the tile counts as NORMAL again for
            // createTrapByColor and randomStone, which only convert NORMAL tiles.
            tiles[(int)p.x][(int)p.y]["trap"] = null;
            tiles[(int)p.x][(int)p.y]["type"] = (int)TILETYPE.NORMAL;
        }

        //回合结束
        SM.moveFinish();
        // The passive and skin counters below are read only after these two calls have run.
        TASK.roundEnd();

        //被动判断
        if (SM.hasNewPassive("jiqiao", "fire") || SM.hasNewPassive("jiqiao2", "fire"))
        {
            // Each counter is shown once and then reset to 0, so its popup appears only on rounds
            // where it has become positive again.
            if (SM.getStatus()["passiveParam"]["t4attup"].ToInt() > 0)
            {
                _lObject.showPassiveAction("jiqiao");
                SM.getStatus()["passiveParam"]["t4attup"] = 0;
            }
        }
        if (SM.hasNewPassive("chengshengzhuiji", "water") || SM.hasNewPassive("chengshengzhuiji2", "water"))
        {
            if (SM.getStatus()["passiveParam"]["stepup"].ToInt() > 0)
            {
                _lObject.showPassiveAction("chengshengzhuiji");
                SM.getStatus()["passiveParam"]["stepup"] = 0;
            }
        }
        //皮肤技能
        if (SM.isSkin("pirate", "pirate2") && SM.getStatus()["skinParam"]["attup"].ToInt() > 0)
        {
            // The skin label is drawn at the hero's final point p.
            _lEffect.showHeroSkill(p.x, p.y, L.getText("pirate_skill_label"));
            SM.getStatus()["skinParam"]["attup"] = 0;
        }

        // These refreshes take the grid after the trap under the hero was cleared above.
        _lObject.createTrap(SM.getTiles());
        _lObject.updateAllTraps(SM.getTiles());
        _lTiles.tilesUp(SM.getTiles());

        //生成怪物
        JsonData ms = SM.getNewMonsters();
        if (ms.Count > 0)
        {
            // Only the newly spawned monsters are checked for elites here, not the whole monster
            // list.
            if (hasElite(ms))
            {
                getWords(SM.getStartpoint().x, SM.getStartpoint().y, "meetelite");
            }
            _lObject.DropNewMonsters(ms);
            //骷髅王
            if (SM.hasBoss("skeletonking"))
            {
                JsonData boss = SM.getBoss();
                // Adding 0.5f centres the effect on the boss's tile rather than its corner.
                _lEffect.showBossSkill(boss["x"].ToInt() + 0.5f, boss["y"].ToInt() + 0.5f, L.getText("skeletonking_skill_label"), true);
            }
        }
        // The status is refreshed before the special-boss branches so both exits show current
        // values.
        _lUI.updateStatus(SM.getStatus(), false);

        //特殊关处理
        if (SM.hasBoss("tartarus"))
        {
            // tartarusAction schedules its own nextMove, so returning here prevents a second
            // scheduling.
            tartarusAction();
            return;
        }
        if (SM.hasBoss("skeletonking", true))
        {
            // Unlike the Tartarus branch, this one does not return, so the delayed nextMove below
            // still runs.
            skeletonkingAction();
        }

        //进入准备阶段
        this.scheduleOnce(() =>
        {
            nextMove();
        }, 0.8f);
    }

    //塔塔罗斯特殊效果
    private void tartarusAction()
    {
        // Each branch requires hp at or below threshold formhp[n] and form equal to n, and the
        // chain is else-if, so at most one form is advanced per call. For example, with formhp
        // [300,200,100,50], form 0 and hp falling to 150, only the first branch runs and form
        // becomes 1. The 200 threshold is handled on a later call.
        JsonData boss = SM.getBoss();
        JsonData tiles = SM.getTiles();
        if (boss["hp"].ToInt() <= boss["formhp"][0].ToInt() && boss["form"].ToInt() == 0)
        {
            Tool.playBGM("Bgm/bgm_tartarus1");
            //进入第二阶段
            boss["form"] = 1;
            // Old trap views are destroyed before the grid is re-randomized. New traps are built
            // from the new data in the 0.5 s callback.
            _lObject.destoryAllTraps(tiles);
            SM.reRandomTiles();
            // The attack area is recomputed only when wait is 0; otherwise the boss keeps its
            // current area.
            if (boss["wait"].ToInt() == 0)
            {
                //设置攻击范围
                SM.setTartarusArea(boss);
            }
            _lObject.bossSkill(boss);
            // The 0.3 s and 0.5 s callbacks both fire before the 0.8 s nextMove scheduled at the
            // end, so the board is rebuilt before the player can act.
            this.scheduleOnce(() =>
            {
                _lTiles.bossSkill(tiles, boss);
            }, 0.3f);
            this.scheduleOnce(() =>
            {
                _lTiles.changeColors(tiles);
                _lObject.createAllTrap(tiles);
                // Only the first transition adds random stones; the later ones fill a colour with
                // traps instead.
                randomStone();
            }, 0.5f);
            _lEffect.showBossWords(L.getText("tartarus_word1"));
        }
        else if (boss["hp"].ToInt() <= boss["formhp"][1].ToInt() && boss["form"].ToInt() == 1)
        {
            //进入第三阶段
            boss["form"] = 2;
            _lObject.destoryAllTraps(tiles);
            SM.reRandomTiles();
            if (boss["wait"].ToInt() == 0)
            {
                // In the first transition areaElement is left as stored. This transition sets it
                // to [1, 2] before the area is computed.
                boss["areaElement"] = JsonMapper.ToObject("[" + 1.ToString() + ", " + 2.ToString() + "]");
                SM.setTartarusArea(boss);
            }
            _lObject.bossSkill(boss);
            this.scheduleOnce(() =>
            {
                _lTiles.bossSkill(tiles, boss);
            }, 0.3f);
            this.scheduleOnce(() =>
            {
                _lTiles.changeColors(tiles);
                _lObject.createAllTrap(tiles);
                // Colour 2 maps to ice traps in createTrapByColor.
                createTrapByColor(2);
            }, 0.5f);
            _lEffect.showBossWords(L.getText("tartarus_word2"));
        }
        else if (boss["hp"].ToInt() <= boss["formhp"][2].ToInt() && boss["form"].ToInt() == 2)
        {
            boss["form"] = 3;
            // Both the current and the original attack counts are raised to 2.
            boss["originAttTimes"] = 2;
            boss["attTimes"] = 2;
            _lObject.destoryAllTraps(tiles);
            SM.reRandomTiles();
            if (boss["wait"].ToInt() == 0)
            {
                SM.setTartarusArea(boss);
            }
            _lObject.bossSkill(boss);
            this.scheduleOnce(() =>
            {
                _lTiles.bossSkill(tiles, boss);
            }, 0.3f);
            this.scheduleOnce(() =>
            {
                _lTiles.changeColors(tiles);
                _lObject.createAllTrap(tiles);
                // Colour 3 maps to nail traps with form 1.
                createTrapByColor(3);
            }, 0.5f);
            _lEffect.showBossWords(L.getText("tartarus_word3"));
        }
        else if (boss["hp"].ToInt() <= boss["formhp"][3].ToInt() && boss["form"].ToInt() == 3)
        {
            Tool.playBGM("Bgm/bgm_tartarus2");
            boss["form"] = 4;
            boss["originAttTimes"] = 3;
            boss["attTimes"] = 3;
            // wait is forced to 0 just before the check below, so in this transition the area is
            // always recomputed, with three elements.
            boss["waitlist"] = JsonMapper.ToObject("[0]");
            boss["wait"] = 0;
            boss["maxwait"] = 0;
            _lObject.destoryAllTraps(tiles);
            SM.reRandomTiles();
            if (boss["wait"].ToInt() == 0)
            {
                boss["areaElement"] = JsonMapper.ToObject("[" + 1.ToString() + ", " + 2.ToString() + ", " + 3.ToString() + "]");
                SM.setTartarusArea(boss);
            }
            _lObject.bossSkill(boss);
            this.scheduleOnce(() =>
            {
                _lTiles.bossSkill(tiles, boss);
            }, 0.3f);
            this.scheduleOnce(() =>
            {
                _lTiles.changeColors(tiles);
                _lObject.createAllTrap(tiles);
                // Colour 1 maps to lava traps.
                createTrapByColor(1);
            }, 0.5f);
            _lEffect.showBossWords(L.getText("tartarus_word4"));
        }
        //进入准备阶段
        this.scheduleOnce(() =>
        {
            // This runs whether or not any form changed on this call.
            nextMove();
        }, 0.8f);
    }
    //按颜色生成陷阱
    private void createTrapByColor(int color)
    {
        // Every NORMAL tile whose colour matches becomes a TRAP holding a status from I.TRAP. Both
        // loops use tiles.Count, so the grid is walked as a square.
        JsonData tiles = SM.getTiles();
        // trapsArr collects the converted coordinates for the view call at the end.
        JsonData trapsArr = JsonMapper.ToObject("[]");
        Vector3 startPoint = SM.getStartpoint();
        for (int i = 0; i < tiles.Count; i++)
        {
            for (int j = 0; j < tiles.Count; j++)
            {
                JsonData tile = tiles[i][j];
                if (tile["type"].ToInt() == (int)TILETYPE.NORMAL && tile["color"].ToInt() == color)
                {
                    tiles[i][j]["type"] = (int)TILETYPE.TRAP;
                    if (color == 1)
                    {
                        tiles[i][j]["trap"] = I.TRAP["lava"].getStatus();
                        // Random.Range with int bounds excludes the maximum, so lava form is 0 or
                        // 1.
                        tiles[i][j]["trap"]["form"] = UnityEngine.Random.Range(0, 2);
                    }
                    else if (color == 2)
                    {
                        tiles[i][j]["trap"] = I.TRAP["ice"].getStatus();
                    }
                    else if (color == 3)
                    {
                        tiles[i][j]["trap"] = I.TRAP["nail"].getStatus();
                        tiles[i][j]["trap"]["form"] = 1;
                    }
                    // Each trap stores its own coordinates alongside the tile.
                    tiles[i][j]["trap"]["x"] = i;
                    tiles[i][j]["trap"]["y"] = j;
                    trapsArr.Add(cc.p(i, j));
                }
            }
        }
        // The data changes at once, but the views are created 0.3 s later. Because this runs
        // inside the 0.5 s callback, that is about 0.8 s after the form change.
        this.scheduleOnce(() =>
        {
            _lObject.createTrapsByArrays(trapsArr, tiles, false);
        }, 0.3f);
    }

    //塔塔罗斯 第二阶段特殊效果 随机生成岩石
    private void randomStone()
    {
        // Candidates are NORMAL tiles farther than one step, in Chebyshev distance, from the start
        // point.
        JsonData tiles = SM.getTiles();
        JsonData ps = JsonMapper.ToObject("[]");
        Vector3 startPoint = SM.getStartpoint();
        for (int i = 0; i < tiles.Count; i++)
        {
            for (int j = 0; j < tiles.Count; j++)
            {
                if (tiles[i][j]["type"].ToInt() == (int)TILETYPE.NORMAL)
                {
                    // CompareTo(1f) > 0 means the larger axis distance exceeds 1. With the start
                    // at (4,4), (5,5) gives 1 and is excluded, while (6,5) gives 2 and is
                    // included.
                    if (Mathf.Max(Mathf.Abs(i - startPoint.x), Mathf.Abs(j - startPoint.y)).CompareTo(1f) > 0)
                    {
                        ps.Add(cc.p(i, j));
                    }
                }
            }
        }

        //随机5次
        JsonData changePs = JsonMapper.ToObject("[]");
        // Five tiles are picked without replacement. RemoveAt keeps the same tile from being
        // chosen twice.
        for (int i = 0; i < 5; i++)
        {
            int ran = UnityEngine.Random.Range(0, ps.Count);
            JsonData c = ps[ran];
            changePs.Add(c);
            ps.RemoveAt(ran);
            tiles[c["x"].ToInt()][c["y"].ToInt()]["type"] = (int)TILETYPE.TRAP;
            tiles[c["x"].ToInt()][c["y"].ToInt()]["trap"] = I.TRAP["stone"].getStatus();
            // The stone's drop field is set to an empty string.
            tiles[c["x"].ToInt()][c["y"].ToInt()]["trap"]["drop"] = "";
            tiles[c["x"].ToInt()][c["y"].ToInt()]["trap"]["x"] = c["x"].ToInt();
            tiles[c["x"].ToInt()][c["y"].ToInt()]["trap"]["y"] = c["y"].ToInt();

        }
        this.scheduleOnce(() =>
        {
            // The views for the five stones are created 0.3 s after the data changes.
            _lObject.createTrapsByArrays(changePs, tiles, true);
        }, 0.3f);
    }


    //骷髅王特殊技能
    private void skeletonkingAction()
    {
        //存活怪物数量
        int monstercount = 0;
        // Counts living monsters and advances tomb countdowns, hatching tombs that reach 0 into
        // undead monsters. It gathers eligible tiles for new tombs, buffs the hatched monsters for
        // each living elite, and tops the board back up to four living monsters plus tombs.
        JsonData monsters = SM.getMonsters();
        JsonData tiles = SM.getTiles();
        Vector3 startpoint = SM.getStartpoint();

        for (int i = 0; i < monsters.Count; i++)
        {
            if (!monsters[i].isTrue("isdead"))
            {
                monstercount++;
            }
        }
        JsonData tombs = JsonMapper.ToObject("[]");
        JsonData newMonsters = JsonMapper.ToObject("[]");

        // These are the eight neighbour offsets, used both around the start point and around each
        // candidate tile.
        Vector2Int[] poss = new Vector2Int[]
        {
            new Vector2Int(1, 0),new Vector2Int(1, -1),new Vector2Int(0, -1),
            new Vector2Int(-1, -1),new Vector2Int(-1, 0),new Vector2Int(-1, 1),
            new Vector2Int(0, 1),new Vector2Int(1, 1)
        };
        int num = 0;
        // num counts NORMAL neighbours of the start point. When it is 3 or less, dropEnabled is
        // false and tombs adjacent to the start point are excluded below. With 5 such neighbours,
        // tombs may land next to the hero.
        for (int i = 0; i < poss.Length; i++)
        {
            int x = (int)startpoint.x + poss[i].x;
            int y = (int)startpoint.y + poss[i].y;
            if (x > 0 && x < 9 && y > 0 && y < 9 && tiles[x][y]["type"].ToInt() == (int)TILETYPE.NORMAL)
            {
                num++;
            }
        }
        bool dropEnabled = true;
        if (num <= 3)
        {
            dropEnabled = false;
        }
        for (int i = 0; i < tiles.Count; i++)
        {
            for (int j = 0; j < tiles[i].Count; j++)
            {
                //墓碑倒计时
                if (tiles[i][j]["type"].ToInt() == (int)TILETYPE.TRAP && tiles[i][j]["trap"]["name"].ToString() == "tomb")
                {
                    JsonData trap = tiles[i][j]["trap"];
                    // The countdown is decremented once per call; at 0 the tomb is replaced by a
                    // monster.
                    trap["wait"] = trap["wait"].ToInt() - 1;
                    if (trap["wait"].ToInt() == 0)
                    {
                        JsonData trapinfo = tiles[i][j]["trap"];
                        //生成怪物
                        string[] mkeys = new string[] { "udfighter", "udarcher" };    //亡灵战士
                        // Random.Range(0, 2) yields 0 or 1, picking one of the two keys with equal
                        // odds.
                        string key = mkeys[UnityEngine.Random.Range(0, 2)];
                        JsonData newMonster = SM.getNewMonster(key);
                        //突变判断
                        if (SM.getStatus()["difficult"].ToInt() > 0)
                        {
                            // Mutation applies only when the status difficulty is above 0.
                            I.MONSTERS[key].setMutant(newMonster);
                        }
                        newMonster["x"] = i;
                        newMonster["y"] = j;
                        //加入到生成队列中
                        newMonsters.Add(newMonster);
                        // The tile becomes MONSTER and holds the monster data directly.
                        tiles[i][j]["type"] = (int)TILETYPE.MONSTER;
                        tiles[i][j]["monster"] = newMonster;

                        //显示转变动画
                        _lObject.tombToMonster(trapinfo, newMonster);

                        //颜色重置
                        tiles[i][j]["color"] = 0;
                        // The colour is reset to 0 with changeColor set. changeColors is called
                        // below once any monster has hatched.
                        tiles[i][j]["changeColor"] = true;
                        tiles[i][j]["trap"] = null;
                    }
                    else
                    {
                        // A tomb that is still counting down only has its view refreshed.
                        _lObject.updateTrap(tiles[i][j]["trap"]);
                    }
                    // Every tomb, whether or not it hatched on this call, counts toward the
                    // four-monster total used for respawning.
                    monstercount++;
                }
                // A candidate must be NORMAL, carry no flag or potion, and differ from the start
                // point in both x and y.
                if (tiles[i][j]["type"].ToInt() == (int)TILETYPE.NORMAL && i != startpoint.x && j != startpoint.y && !tiles[i][j].isTrue("isFlag") && !tiles[i][j].isTrue("hppotion") &&
                    !tiles[i][j].isTrue("mppotion"))
                {
                    //8相邻格子是否大于等于3(墓碑落下判定)
                    int count = 0;
                    bool isAround = false;
                    for (int n = 0; n < poss.Length; n++)
                    {
                        int x = i + poss[n].x;
                        int y = j + poss[n].y;
                        // Neighbours are bounds-checked against a 9 by 9 grid, indices 0 to 8.
                        if (x >= 0 && x < 9 && y >= 0 && y < 9)
                        {
                            // Because && binds tighter than ||, a neighbour counts if it is
                            // NORMAL, or if it is a TRAP whose trap has canMove.
                            if (tiles[x][y]["type"].ToInt() == (int)TILETYPE.NORMAL ||
                                tiles[x][y]["type"].ToInt() == (int)TILETYPE.TRAP && tiles[x][y]["trap"].isTrue("canMove"))
                            {
                                count++;
                            }
                        }
                        if (x == startpoint.x && y == startpoint.y)
                        {
                            isAround = true;
                        }
                    }
                    // At least four open neighbours are needed: a tile with 4 qualifies, one with
                    // 3 does not.
                    if (count > 3)
                    {
                        // Adjacency to the start point blocks a candidate only when dropEnabled is
                        // false.
                        if (dropEnabled || !isAround)
                        {
                            tombs.Add(cc.p(i, j));
                        }
                    }


                }
            }
        }
        //更新激活整个场景
        if (newMonsters.Count > 0)
        {
            //如果场上有精英，怪物就变成精英
            for (int i = 0; i < newMonsters.Count; i++)
            {
                // Each living non-normal elite other than index i adds +1 att unless it is a
                // defence elite, and +1 def unless it is an attack elite. An attack elite gives +1
                // att, a defence elite gives +1 def, and any other elite type gives both. The
                // bonuses stack per elite.
                for (int k = 0; k < monsters.Count; k++)
                {
                    if (i != k && !monsters[k].isTrue("isdead"))
                    {
                        if (monsters[k]["elitetype"].ToInt() != ELITETYPE.normal)
                        {
                            if (monsters[k]["elitetype"].ToInt() != ELITETYPE.defence)
                            {
                                newMonsters[i]["att"] = newMonsters[i]["att"].ToInt() + 1;
                            }
                            if (monsters[k]["elitetype"].ToInt() != ELITETYPE.attack)
                            {
                                newMonsters[i]["def"] = newMonsters[i]["def"].ToInt() + 1;
                            }
                        }
                    }
                }
                // Hatched monsters are appended to the same list fetched from SM.getMonsters().
                monsters.Add(newMonsters[i]);
            }
            _lTiles.changeColors(tiles);
        }


        //重生判断
        if (SM.hasBoss("skeletonking") && monstercount < 4)
        {
            JsonData ps = JsonMapper.ToObject("[]");
            for (int i = 0; i < 4 - monstercount; i++)
            {
                // Each chosen tomb position is removed from the candidates, so no tile gets two
                // tombs.
                int ran = UnityEngine.Random.Range(0, tombs.Count);
                ps.Add(tombs[ran]);
                int x = tombs[ran]["x"].ToInt();
                int y = tombs[ran]["y"].ToInt();
                tombs.RemoveAt(ran);
                tiles[x][y]["type"] = (int)TILETYPE.TRAP;
                tiles[x][y]["trap"] = I.TRAP["tomb"].getStatus();
                tiles[x][y]["trap"]["x"] = x;
                tiles[x][y]["trap"]["y"] = y;

            }
            // Unlike the Tartarus traps, these tomb views are created immediately rather than
            // after a delay.
            _lObject.createTrapsByArrays(ps, tiles, true);
            JsonData skeletonking = SM.getBoss();
            _lEffect.showBossSkill(skeletonking["x"].ToInt() + 0.5f, skeletonking["y"].ToInt() + 0.5f, L.getText("skeletonking_skill_label"), true);
        }
    }

    //判断存活怪物中是否有精英
    private bool hasElite(JsonData monsters)
    {
        // Returns true if any living monster has a non-normal elitetype. The loop keeps running
        // after a match without changing the result.
        bool b = false;
        for (int i = 0; i < monsters.Count; i++)
        {
            if (!monsters[i].isTrue("isdead") && monsters[i]["elitetype"].ToInt() != ELITETYPE.normal)
            {
                b = true;
            }
        }
        return b;
    }

    //进入准备阶段
    private void nextMove()
    {
        // This enters the Prepare state. General buttons are enabled, while go and cancel stay
        // disabled until a new path exists.
        _state = GAMESTATE.Prepare;
        _lUI.setButtonsEnabled(true);
        _lUI.setGoEnabled(false);
        _lUI.setCancelEnabled(false);
        _lObject.loadMoveArrow(SM.getStartpoint().x, SM.getStartpoint().y);
        if (SM.hasBoss("golem"))
        {
            JsonData g = SM.getBoss();
            // The golem label is shown only while the boss has islowdef set.
            if (g.isTrue("islowdef"))
            {
                _lEffect.showBossSkill(g["x"].ToInt() + 0.5f, g["y"].ToInt() + 0.5f, L.getText("golem_skill_label"), true);
            }
        }

        //显示怪物攻击范围
        _lTiles.clearAttackArea();
        // The old attack area is cleared first so markers from the previous round do not remain.
        showDangerAttackArea(SM.getMonsters(), SM.getTiles());

        if (SM.isSkin("astrologian", "astrologian2"))
        {
            showTarot();
        }

        //更新诱惑之眼和蝙蝠的减属性效果
        JsonData monsters = SM.getMonsters();
        // Each living evileye mutant with wait 0 lowers fire, water and earth att by 1, clamped at
        // 0. Each bat mutant does the same to def. The effects stack per monster and repeat on
        // every call. With two evileyes and fire att 1, it becomes 0 after the first and stays 0
        // after the second. Because of the else-if, a monster matching both types applies only the
        // evileye effect.
        JsonData status = SM.getStatus();
        for (int i = 0; i < monsters.Count; i++)
        {
            if (!monsters[i].isTrue("isdead"))
            {
                if (SM.isMutant(monsters[i], "evileye") && monsters[i]["wait"].ToInt() == 0)
                {
                    status["charsAttr"]["fire"]["att"] = status["charsAttr"]["fire"]["att"].ToInt() - 1;
                    if (status["charsAttr"]["fire"]["att"].ToInt() < 0)
                    {
                        status["charsAttr"]["fire"]["att"] = 0;
                    }
                    status["charsAttr"]["water"]["att"] = status["charsAttr"]["water"]["att"].ToInt() - 1;
                    if (status["charsAttr"]["water"]["att"].ToInt() < 0)
                    {
                        status["charsAttr"]["water"]["att"] = 0;
                    }
                    status["charsAttr"]["earth"]["att"] = status["charsAttr"]["earth"]["att"].ToInt() - 1;
                    if (status["charsAttr"]["earth"]["att"].ToInt() < 0)
                    {
                        status["charsAttr"]["earth"]["att"] = 0;
                    }
                }
                else if (SM.isMutant(monsters[i], "bat") && monsters[i]["wait"].ToInt() == 0)
                {
                    status["charsAttr"]["fire"]["def"] = status["charsAttr"]["fire"]["def"].ToInt() - 1;
                    if (status["charsAttr"]["fire"]["def"].ToInt() < 0)
                    {
                        status["charsAttr"]["fire"]["def"] = 0;
                    }
                    status["charsAttr"]["water"]["def"] = status["charsAttr"]["water"]["def"].ToInt() - 1;
                    if (status["charsAttr"]["water"]["def"].ToInt() < 0)
                    {
                        status["charsAttr"]["water"]["def"] = 0;
                    }
                    status["charsAttr"]["earth"]["def"] = status["charsAttr"]["earth"]["def"].ToInt() - 1;
                    if (status["charsAttr"]["earth"]["def"].ToInt() < 0)
                    {
                        status["charsAttr"]["earth"]["def"] = 0;
                    }
                }
            }
        }
        // Status and monster views are refreshed after the reductions so the shown values match
        // the data.
        _lUI.updateStatus(SM.getStatus(), false);
        _lObject.updateMonsters(SM.getMonsters());

        //显示说明
        showPartTutor();
    }
}
