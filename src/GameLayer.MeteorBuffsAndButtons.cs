/*
 * Resolves the hero's three skills and handles the layer's pause, tutorial and scene buttons.
 * castMeteorAfter takes the slot-0 damage skill to one monster in the shared monster list from SM
 * and works through the effects of a kill: elite aura loss, boss splits and animations, tile
 * drops, kill counts and delayed heals. It then hands damage entries to _lObject and _lEffect and
 * schedules a status refresh. castRegeneation, castRelease and castPower change the shared status
 * data, each record a buff through castBuffSkill, then call updateStatusAfterChange.
 * checkMonsterOnPath checks the planned path against freshly dropped monsters and sets the Go and
 * Cancel buttons, while the public handlers switch _state and load scenes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using LitJson;

public partial class GameLayer : MonoBehaviour {
	/// <summary>
	/// Tile-position markers start at (-1, -1), which no tile can hold because tiles are indexed
	/// from 0 elsewhere in this file.
	/// </summary>
	private Vector3 _selectingMonster = cc.point(-1, -1);
	private Vector3 _lastMouseTile = cc.point(-1, -1);

	/// <summary>
	/// Applies the meteor hit to monsters[mIndex] and edits the live status and monster data from
	/// SM in place, so every later step sees the reduced hp.
	/// </summary>
	private void castMeteorAfter(int mIndex) {
		JsonData status = SM.getStatus();
		JsonData monsters = SM.getMonsters();

		JsonData skillData = status["charsAttr"]["skill"][0];
		// The meteor's desc is an array and only its first entry is used; for example desc 10 with
		// "suits shikonglingzhu 2" deals 19.
		int desc = skillData["desc"][0].ToInt();
		if(skillData["plus"].ToString() == "suits shikonglingzhu 1") {
			desc = desc + 5;
		} else if(skillData["plus"].ToString() == "suits shikonglingzhu 2") {
			desc = desc + 9;
		}
		bool killBoss = false;	//击杀boss
		int beKilled = 0;	//判断有多少怪物被灭掉
		int killMutantOrcMageNum = 0;
		JsonData motifyMonsters = LitJson.JsonMapper.ToObject("[]");
		Tool.copyArray(monsters);
		JsonData newMonsters = LitJson.JsonMapper.ToObject("[]");	//准备会增加的怪物
		monsters[mIndex]["hp"] = monsters[mIndex]["hp"].ToInt() - desc;
		// A tartarus below form 4 cannot drop below formhp[form]. For example, with threshold 50,
		// hp 55 and a hit of 10, hp falls to 45 and is raised back to 50, so it only dies in form
		// 4 or above.
		if(monsters[mIndex]["name"].ToString() == "tartarus" && monsters[mIndex]["form"].ToInt() < 4) {
			if(monsters[mIndex]["hp"].ToInt() < monsters[mIndex]["formhp"][monsters[mIndex]["form"].ToInt()].ToInt()) {
				monsters[mIndex]["hp"] = monsters[mIndex]["formhp"][monsters[mIndex]["form"].ToInt()].ToInt();
			}
		}
		
		float px = monsters[mIndex]["x"].ToFloat();
		float py = monsters[mIndex]["y"].ToFloat();
		// A big boss covers a 2x2 block, so its damage number is moved half a tile in each
		// direction to its centre.
		if(monsters[mIndex].isTrue("isBigBoss")) {
			px = px + 0.5f;
			py = py + 0.5f;
		}

		bool isNormalMonster = true;

		// Hitting a monster whose wait is 0 with these plus types adds 2 or 3 move steps, capped
		// at 9. For example, 8 + 2 = 10 becomes 9, but a step count of 999 or more is left alone.
		if(skillData["plus"].ToString() == "lieyanbenteng" && monsters[mIndex]["wait"].ToInt() == 0) {
			status["charsAttr"]["step"] = status["charsAttr"]["step"].ToInt() + 2;
			if(status["charsAttr"]["step"].ToInt() > 9 && status["charsAttr"]["step"].ToInt() < 999) {	//防止无限移动
				status["charsAttr"]["step"] = 9;
			}
		} else if(skillData["plus"].ToString() == "lieyanbenteng2" && monsters[mIndex]["wait"].ToInt() == 0) {
			status["charsAttr"]["step"] = status["charsAttr"]["step"].ToInt() + 3;
			if(status["charsAttr"]["step"].ToInt() > 9 && status["charsAttr"]["step"].ToInt() < 999) {
				status["charsAttr"]["step"] = 9;
			}
		}

		// On a kill, hp is clamped to 0 and the monster is marked dead before any other
		// bookkeeping, so the loops below skip it.
		if(monsters[mIndex]["hp"].ToInt() <= 0) {	//杀死了怪物
			monsters[mIndex]["hp"] = 0;
			monsters[mIndex]["isdead"] = true;
			SM.killMonster(monsters[mIndex]);
			checkBoss(monsters[mIndex]);
			bool isDropOne = true;
			beKilled = beKilled + 1;
			if(SM.isMutant(monsters[mIndex], "orcmage")) {
				killMutantOrcMageNum++;
			}
			if(monsters[mIndex].isTrue("isBigBoss")) {
				killBoss = true;
			}
			TASK.killMons(monsters[mIndex], ColorName.red);
			
			// A dead elite takes away its aura from every other living monster. A defence elite
			// keeps attack unchanged, an attack elite keeps defence unchanged, and any other
			// non-normal type lowers both by 1, with att and def held at 0 or above.
			if(monsters[mIndex]["elitetype"].ToInt() != ELITETYPE.normal) {
				for(int n = 0; n < monsters.Count; n++) {
					if(mIndex != n && !monsters[n].isTrue("isdead")) {
						if(monsters[mIndex]["elitetype"].ToInt() != ELITETYPE.defence) {
							monsters[n]["att"] = monsters[n]["att"].ToInt() - 1;
							if(monsters[n]["att"].ToInt() < 0) {
								monsters[n]["att"] = 0;
							}
						}
						if(monsters[mIndex]["elitetype"].ToInt() != ELITETYPE.attack) {
							monsters[n]["def"] = monsters[n]["def"].ToInt() - 1;
							if(monsters[n]["def"].ToInt() < 0) {
								monsters[n]["def"] = 0;
							}
							monsters[n]["origindef"] = monsters[n]["origindef"].ToInt() - 1;
						}
					}
				}
			}
			// The slime king splits into two blue and two green slimes that fill the 2x2 block
			// from the boss's x,y. They become mutants when difficult is above 0 and are written
			// straight into the tile grid as monster tiles. Its own death is played through
			// killSlimeKing, so it gets no normal damage entry and no tile drop.
			if(monsters[mIndex]["name"].ToString() == "slimeking") {	//灭掉史莱姆王有特殊效果
				isDropOne = false;
				JsonData blue1 = SM.getNewMonster("slimeblue");
				JsonData green1 = SM.getNewMonster("slimegreen");
				JsonData blue2 = SM.getNewMonster("slimeblue");
				JsonData green2 = SM.getNewMonster("slimegreen");

				if(SM.getStatus()["difficult"].ToInt() > 0) {
					I.MONSTERS["slimeblue"].setMutant(blue1);
					I.MONSTERS["slimegreen"].setMutant(green1);
					I.MONSTERS["slimeblue"].setMutant(blue2);
					I.MONSTERS["slimegreen"].setMutant(green2);
				}
				blue1["x"] = monsters[mIndex]["x"].ToInt();
				blue1["y"] = monsters[mIndex]["y"].ToInt();
				green1["x"] = monsters[mIndex]["x"].ToInt() + 1;
				green1["y"] = monsters[mIndex]["y"].ToInt();
				blue2["x"] = monsters[mIndex]["x"].ToInt() + 1;
				blue2["y"] = monsters[mIndex]["y"].ToInt() + 1;
				green2["x"] = monsters[mIndex]["x"].ToInt();
				green2["y"] = monsters[mIndex]["y"].ToInt() + 1;
				blue1["isFromBoss"] = true;
				green1["isFromBoss"] = true;
				blue2["isFromBoss"] = true;
				green2["isFromBoss"] = true;

				newMonsters.Add(blue1);
				newMonsters.Add(green1);
				newMonsters.Add(blue2);
				newMonsters.Add(green2);
				JsonData tilesNow = SM.getTiles();
				tilesNow[blue1["x"].ToInt()][blue1["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
				tilesNow[blue1["x"].ToInt()][blue1["y"].ToInt()]["monster"] = blue1;
				tilesNow[green1["x"].ToInt()][green1["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
				tilesNow[green1["x"].ToInt()][green1["y"].ToInt()]["monster"] = green1;
				tilesNow[blue2["x"].ToInt()][blue2["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
				tilesNow[blue2["x"].ToInt()][blue2["y"].ToInt()]["monster"] = blue2;
				tilesNow[green2["x"].ToInt()][green2["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
				tilesNow[green2["x"].ToInt()][green2["y"].ToInt()]["monster"] = green2;

				isNormalMonster = false;
				// Damage entry fields: t marks a monster, d is the damage shown, x and y are where
				// it is shown, then the remaining hp, the colour, att and def.
				JsonData hurtItem = LitJson.JsonMapper.ToObject("{ \"t\":\"m\", \"d\":" + desc.ToString() + ", \"ad\":0, \"x\":" + px.ToString() + ", \"y\":" + py.ToString() + ", \"hp\":" + monsters[mIndex]["hp"].ToString() + ", \"c\":\"" + ColorName.red + "\", \"att\":" + monsters[mIndex]["att"].ToString() + ", \"def\":" + monsters[mIndex]["def"].ToString() + ", \"isblock\":false }");
				_lObject.killSlimeKing(hurtItem, new JsonData[] {blue1, green1, blue2, green2});
				_lEffect.showDamages(LitJson.JsonMapper.ToObject("[" + hurtItem.ToJson() + "]"));
				_lEffect.showBossSkill(monsters[mIndex]["x"].ToInt() + 0.5f, monsters[mIndex]["y"].ToInt() + 0.5f, L.getText("slimeking_skill_label"), true);
			}
			// A tartarus kill plays its own kill animation and damage popup. It also shakes the
			// layer: each loop's three moves cancel out, so 45 loops of 0.12 s end where they
			// started.
			if(monsters[mIndex]["name"].ToString() == "tartarus") {
				isNormalMonster = false;
				isDropOne = false;
				JsonData hurtItem = LitJson.JsonMapper.ToObject("{ \"t\":\"m\", \"d\":" + desc.ToString() + ", \"ad\":0, \"x\":" + px.ToString() + ", \"y\":" + py.ToString() + ", \"hp\":" + monsters[mIndex]["hp"].ToString() + ", \"c\":\"" + ColorName.red + "\", \"att\":" + monsters[mIndex]["att"].ToString() + ", \"def\":" + monsters[mIndex]["def"].ToString() + ", \"isblock\":false }");
				_lObject.killTartarus(hurtItem);
				_lEffect.showDamages(LitJson.JsonMapper.ToObject("[" + hurtItem.ToJson() + "]"));
				Sequence s = DOTween.Sequence();
				s.Append(transform.DOBlendableMoveBy(cc.point(4 * 0.0111111112f, -8 * 0.0111111112f), 0.03f));
				s.Append(transform.DOBlendableMoveBy(cc.point(-4 * 0.0222222224f, 8 * 0.0222222224f), 0.06f));
				s.Append(transform.DOBlendableMoveBy(cc.point(4 * 0.0111111112f, -8 * 0.0111111112f), 0.03f));
				s.SetLoops(45);
				_lEffect.showBossWords(L.getText("tartarus_word5"));
			}
			// killQty is only counted when stageType is 1.
			if(status["stageType"].ToInt() == 1) {
				status["killQty"] = status["killQty"].ToInt() + 1;
			}
			if(isDropOne == true) {	//将击杀怪物获得的元素颜料摆到屏幕中
				_lTiles.tileDropByMonster(monsters[mIndex], SM.getTiles());
			}
		}
		if(isNormalMonster) {
			motifyMonsters.Add(LitJson.JsonMapper.ToObject("{ \"t\":\"m\", \"d\":" + desc.ToString() + ", \"ad\":0, \"x\":" + px.ToString() + ", \"y\":" + py.ToString() + ", \"hp\":" + monsters[mIndex]["hp"].ToString() + ", \"c\":\"" + ColorName.red + "\", \"att\":" + monsters[mIndex]["att"].ToString() + ", \"def\":" + monsters[mIndex]["def"].ToString() + ", \"isblock\":false }"));
		}
		// The split slimes receive the auras of the elites still alive: +1 att for each elite that
		// is not defence type and +1 def for each that is not attack type. They are then appended
		// to the shared monster list.
		if(newMonsters.Count > 0) {	//新增怪物受精英怪加成
			for(int n = 0; n < newMonsters.Count; n++) {
				for(int xx = 0; xx < monsters.Count; xx++) {
					if(!monsters[xx].isTrue("isdead") && monsters[xx]["elitetype"].ToInt() != ELITETYPE.normal) {
						if(monsters[xx]["elitetype"].ToInt() != ELITETYPE.defence) {
							newMonsters[n]["att"] = newMonsters[n]["att"].ToInt() + 1;
						}
						if(monsters[xx]["elitetype"].ToInt() != ELITETYPE.attack) {
							newMonsters[n]["def"] = newMonsters[n]["def"].ToInt() + 1;
						}
					}
				}
				monsters.Add(newMonsters[n]);
			}
		}

		// Each living orcfighter mutant gains attack equal to the number of monsters killed by
		// this cast.
		if(beKilled > 0) {	//战斗机怪物增加攻击力
			for(int n = 0; n < monsters.Count; n++) {
				if(!monsters[n].isTrue("isdead") && SM.isMutant(monsters[n], "orcfighter")) {
					monsters[n]["att"] = monsters[n]["att"].ToInt() + beKilled;
				}
			}
		}

		// Each killed orcmage mutant heals every living monster by 10 after 0.4 s, capped at
		// maxhp. oldHp is the negative amount, so subtracting it adds hp: one mage killed, hp 20
		// and maxhp 25 gives 30, then 25. The entries use colour "heal".
		if(killMutantOrcMageNum > 0) {
			this.scheduleOnce(() => {
				JsonData healMonsters = LitJson.JsonMapper.ToObject("[]");
				for(int i = 0; i < monsters.Count; i++) {
					if(!monsters[i].isTrue("isdead")) {
						int oldHp = -killMutantOrcMageNum * 10;
						monsters[i]["hp"] = monsters[i]["hp"].ToInt() - oldHp;
						if(monsters[i]["hp"].ToInt() > monsters[i]["maxhp"].ToInt()) {
							monsters[i]["hp"] = monsters[i]["maxhp"].ToInt();
						}
						healMonsters.Add(LitJson.JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" + oldHp.ToString() +",\"ad\":0,\"x\":" + monsters[i]["x"].ToString() + ",\"y\":" + monsters[i]["y"].ToString() + ",\"hp\":" + monsters[i]["hp"].ToString() + ",\"c\":\"heal\",\"att\":0,\"def\":0,\"isblock\":false}"));
					}
				}
				_lObject.showHurt(healMonsters);
				_lEffect.showDamages(healMonsters);
				_lObject.updateMonstersAttAndDef(monsters);
			}, 0.4f);
		}
		// A boss kill takes priority over the two-kill message, and both messages are shown at the
		// hero's start point.
		if(killBoss) {
			getWords(SM.getStartpoint().x, SM.getStartpoint().y, "killboss");
		} else if(beKilled >= 2) {
			getWords(SM.getStartpoint().x, SM.getStartpoint().y, "skill2monsters");
		}

		// With liehuofenshen, a kill refunds the skill's mp cost, capped at maxmp.
		if(skillData["plus"].ToString() == "liehuofenshen" && beKilled > 0) {
			status["mp"] = status["mp"].ToInt() + skillData["cost"].ToInt();
			if(status["mp"].ToInt() > status["maxmp"].ToInt()) {
				status["mp"] = status["maxmp"].ToInt();
			}
		}

		_lObject.showHurt(motifyMonsters);
		_lEffect.showDamages(motifyMonsters);

		// New monsters are dropped only after the damage is shown. Because they can land on the
		// planned path, the path is checked again afterwards.
		JsonData newMonster = SM.createNewMonsters();
		if(newMonster.Count > 0) {
			_lObject.DropNewMonsters(newMonster);
			_lTiles.changeColors(SM.getTiles());
			checkMonsterOnPath(newMonster);//所有怪物掉落后检测是否阻挡行走路线
		}
		// The status bars are refreshed 0.5 s later, after the damage and heal animations have
		// started.
		this.scheduleOnce(() => {
			updateStatusAfterChange();	//延时更新血条
		}, 0.5f);
	}

	/// <summary>
	/// Walks the planned path from its start and stops at the first point where a newly dropped
	/// monster landed. From index 3 on, tileOnTouch is called on the point just before it; at index
	/// 0 to 2 the whole path is cleared. For example, a monster at index 4 leads to tileOnTouch on
	/// index 3.
	/// </summary>
	private void checkMonsterOnPath(JsonData newMonsters) {
		GamePath path = SM.getPath();
		List<PathPoint> pathList = path.getPath();
		for(int xx = 0; xx < pathList.Count; xx++) {	//检测刚刚掉落的怪物是否阻挡了行走路线，若阻挡做相应处理
			bool isOut = false;
			for(int i = 0; i < newMonsters.Count; i++) {
				if((int)pathList[xx].point.x == newMonsters[i]["x"].ToInt() && (int)pathList[xx].point.y == newMonsters[i]["y"].ToInt()) {
					if(xx > 2) {
						path.tileOnTouch((int)pathList[xx - 1].point.x, (int)pathList[xx - 1].point.y);
					} else {
						path.clearPath();
					}
					isOut = true;
					break;
				}
			}
			if(isOut) {
				break;
			}
		}
		// A path of one point or fewer has nowhere to go, so Go and Cancel are disabled and the
		// move arrow is reloaded at the start point.
		if(path.getPath().Count > 1) {
			_lUI.setGoEnabled(true);
			_lUI.setCancelEnabled(true);
		} else {
			_lObject.loadMoveArrow(SM.getStartpoint().x, SM.getStartpoint().y);
			_lUI.setGoEnabled(false);
			_lUI.setCancelEnabled(false);
		}
	}

	/// <summary>
	/// Slot-2 skill: adds desc to armor, capped at maxarmor. houjibofa raises maxarmor by 1 before
	/// the cap is applied, so at full armor it still grows by 1.
	/// </summary>
	private void castRegeneation() {
		JsonData status = SM.getStatus();
		JsonData skillData = status["charsAttr"]["skill"][2];
		int desc = skillData["desc"].ToInt();
		if(skillData["plus"].ToString() == "houjibofa") {
			status["maxarmor"] = status["maxarmor"].ToInt() + 1;
		}
		status["armor"] = status["armor"].ToInt() + desc;
		if(status["armor"].ToInt() > status["maxarmor"].ToInt()) {
			status["armor"] = status["maxarmor"].ToInt();
		}
		castBuffSkill(2, 1, skillData["plus"].ToString());
		_lUI.updateArmor(status["armor"].ToInt(), status["maxarmor"].ToInt());
		updateStatusAfterChange();
	}
	/// <summary>
	/// Slot-1 skill only records a buff, which lasts 2 with hengsaoqianjun and 1 otherwise.
	/// </summary>
	private void castRelease() {
		JsonData skillData = SM.getStatus()["charsAttr"]["skill"][1];
		int last = 1;
		if(skillData["plus"].ToString() == "hengsaoqianjun") {
			last = 2;
		}
		castBuffSkill(1, last, skillData["plus"].ToString());
		updateStatusAfterChange();
	}
	/// <summary>
	/// Slot-0 buff raises all three elements by skill level: level 1 gives +1 att and +1 def, level
	/// 2 gives +2 att and +1 def, level 3 gives +3 att and +2 def. Any other level adds nothing.
	/// </summary>
	private void castPower() {
		JsonData status = SM.getStatus();
		JsonData skillData = status["charsAttr"]["skill"][0];
		switch(skillData["skilllv"].ToInt()) {
		case 1:
			status["charsAttr"]["fire"]["att"] = status["charsAttr"]["fire"]["att"].ToInt() + 1;
			status["charsAttr"]["water"]["att"] = status["charsAttr"]["water"]["att"].ToInt() + 1;
			status["charsAttr"]["earth"]["att"] = status["charsAttr"]["earth"]["att"].ToInt() + 1;
			status["charsAttr"]["fire"]["def"] = status["charsAttr"]["fire"]["def"].ToInt() + 1;
			status["charsAttr"]["water"]["def"] = status["charsAttr"]["water"]["def"].ToInt() + 1;
			status["charsAttr"]["earth"]["def"] = status["charsAttr"]["earth"]["def"].ToInt() + 1;
			break;
		case 2:
			status["charsAttr"]["fire"]["att"] = status["charsAttr"]["fire"]["att"].ToInt() + 2;
			status["charsAttr"]["water"]["att"] = status["charsAttr"]["water"]["att"].ToInt() + 2;
			status["charsAttr"]["earth"]["att"] = status["charsAttr"]["earth"]["att"].ToInt() + 2;
			status["charsAttr"]["fire"]["def"] = status["charsAttr"]["fire"]["def"].ToInt() + 1;
			status["charsAttr"]["water"]["def"] = status["charsAttr"]["water"]["def"].ToInt() + 1;
			status["charsAttr"]["earth"]["def"] = status["charsAttr"]["earth"]["def"].ToInt() + 1;
			break;
		case 3:
			status["charsAttr"]["fire"]["att"] = status["charsAttr"]["fire"]["att"].ToInt() + 3;
			status["charsAttr"]["water"]["att"] = status["charsAttr"]["water"]["att"].ToInt() + 3;
			status["charsAttr"]["earth"]["att"] = status["charsAttr"]["earth"]["att"].ToInt() + 3;
			status["charsAttr"]["fire"]["def"] = status["charsAttr"]["fire"]["def"].ToInt() + 2;
			status["charsAttr"]["water"]["def"] = status["charsAttr"]["water"]["def"].ToInt() + 2;
			status["charsAttr"]["earth"]["def"] = status["charsAttr"]["earth"]["def"].ToInt() + 2;
			break;
		}
		int last = 1;
		if(skillData["plus"].ToString() == "shibukedang") {
			last = 2;
		} else if(skillData["plus"].ToString() == "shiqigaoang") {
			// shiqigaoang adds the same level bonus a second time, but only to the element given
			// by the colour of the tile under the start point. A colour of 0 gives no extra bonus.
			Vector3 startPoint = SM.getStartpoint();
			if(SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt() != 0) {
				switch(skillData["skilllv"].ToInt()) {
				case 1:
					status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["att"] = status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["att"].ToInt() + 1;
					status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["def"] = status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["def"].ToInt() + 1;
					break;
				case 2:
					status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["att"] = status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["att"].ToInt() + 2;
					status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["def"] = status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["def"].ToInt() + 1;
					break;
				case 3:
					status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["att"] = status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["att"].ToInt() + 3;
					status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["def"] = status["charsAttr"][GC.elementName[SM.getTiles()[(int) startPoint.x][(int) startPoint.y]["color"].ToInt()]]["def"].ToInt() + 2;
					break;
				}
			}
		} else if(skillData["plus"].ToString() == "shenshangxiansu" || skillData["plus"].ToString() == "shenshangxiansu2") {
			int needHp = 5;
			if(skillData["plus"].ToString() == "shenshangxiansu2") {
				needHp = 3;
			}
			if(status["hp"].ToInt() > needHp) {
				status["charsAttr"]["fire"]["att"] = status["charsAttr"]["fire"]["att"].ToInt() * 2;
				status["charsAttr"]["water"]["att"] = status["charsAttr"]["water"]["att"].ToInt() * 2;
				status["charsAttr"]["earth"]["att"] = status["charsAttr"]["earth"]["att"].ToInt() * 2;
				status["hp"] = status["hp"].ToInt() - needHp;
				JsonData hurtItem = LitJson.JsonMapper.ToObject("[]");
				hurtItem.Add(LitJson.JsonMapper.ToObject("{ \"t\":\"m\", \"d\":" + needHp.ToString() + ", \"ad\":0, \"x\":" + SM.getStartpoint().x.ToString() + ", \"y\":" + SM.getStartpoint().y.ToString() + ", \"c\":\"" + ColorName.red + "\", \"isblock\":false }"));
				_lEffect.showDamages(hurtItem);
			}
		}
		// The power buff is recorded with an empty plus, whichever plus type applied.
		castBuffSkill(0, last);
		updateStatusAfterChange();
	}

	/// <summary>
	/// Opening the task window pauses the game and disables the UI buttons until setPrepare is
	/// called.
	/// </summary>
	public void showTask() {
		_lTaskWin.initTaskLayer();
		_state = GAMESTATE.Pause;
		_lUI.setButtonsEnabled(false);
	}
	/// <summary>
	/// Returns to the prepare state and turns the buttons back on, but keeps Go and Cancel off
	/// while the path has one point or fewer.
	/// </summary>
	public void setPrepare() {
		_state = GAMESTATE.Prepare;
		_lUI.setButtonsEnabled(true);
		GamePath graphPath = SM.getPath();
		if(graphPath.getPath().Count <= 1) {
			_lUI.setGoEnabled(false);
			_lUI.setCancelEnabled(false);
		}
	}
	private void castBuffSkill(int skillNum, int last) {
		castBuffSkill(skillNum, last, "");
	}
	/// <summary>
	/// Appends a buff entry to status["buff"] with the skill's png, level, name, desc as qty, the
	/// slot index i, the duration last and the plus string.
	/// </summary>
	private void castBuffSkill(int skillNum, int last, string plus) {
		JsonData status = SM.getStatus();
		JsonData skillData = status["charsAttr"]["skill"][skillNum];
		status["buff"].Add(JsonMapper.ToObject("{ \"png\":" + skillData["png"].ToJsonString() + ",\"lv\":" + skillData["skilllv"] + ",\"name\":" + skillData["name"].ToJsonString() + ",\"qty\":" + skillData["desc"].ToJson() + ",\"i\":" + skillNum + ",\"last\":" + last + ",\"plus\":" + plus.ToJsonString() + "}"));
	}
	/// <summary>
	/// The GameOver state and the backToMap scene flag are set before MapScene is loaded with the
	/// stage's background.
	/// </summary>
	public void backToMap() {
		_state = GAMESTATE.GameOver;
		Tool.SceneParam["backToMap"] = true;
		Scenes.load("MapScene", "", SM.getStatus()["background"].ToInt());
	}
	public void option() {
		Scenes.load("HomeScene");
	}
	public void lostToHome() {
		_achieveLayer.initLayer();
	}
	public void achieveFinish() {
		Scenes.load("HomeScene");
	}
	public void giveUpGame() {
		gamelost();
	}
	public void pause() {
		_state = GAMESTATE.Pause;
		_lUI.setButtonsEnabled(false);
	}
	public void showTutor() {
		pause();
		_tutorLayer.showLayer();
	}
	/// <summary>
	/// Shows the partial tutorials in order while passtutorial is 0, 1 or 2, then increments it and
	/// saves it. After three showings the game is no longer paused for them.
	/// </summary>
	public void showPartTutor() {
		JsonData option = DB.getOption();
		if(option["passtutorial"].ToInt() < 3) {
			pause();
			_tutorLayer.showPartTutorial(option["passtutorial"].ToInt());
			option["passtutorial"] = option["passtutorial"].ToInt() + 1;
			DB.saveOption(option);
		}
	}
}
