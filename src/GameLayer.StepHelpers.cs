/*
 * Helpers for GameLayer that run as the hero walks a drawn path on the tile grid. getStatusOnPath
 * and getMonsterStatusOnPath build a preview of hero stats and boss-hit flags at a chosen step
 * from Tool.copyJson/Tool.copyArray results. updateStatusAfterChange feeds checkPathDanger results
 * into the UI, tile and object layers after each path edit. Potion pickups, berserker charges and
 * the floor-clear sequence write straight into SM status and tiles. Timed steps are chained with
 * scheduleOnce delays, so the order of animations, UI refreshes and the next screen depends on
 * those delay values.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public partial class GameLayer : MonoBehaviour
{
	/// <summary>
	/// Only big bosses change the music: the BGM stops, and fight music restarts 2 seconds later,
	/// or 7 seconds later when SM.hasBoss("tartarus", true) holds.
	/// </summary>
	private void checkBoss (JsonData monster) {
		if (monster.isTrue ("isBigBoss")) {
			Tool.stopBGM ();
			float time = 2;
			if (SM.hasBoss ("tartarus", true)) {
				time = 7f;
			}
			this.scheduleOnce (delegate () {
				Tool.playBGM ("Bgm/bgm_fight");
			}, time);
		}
	}

	//获得药剂
	private void getItems (JsonData param) {
		// Only redraws the HP/MP bars from the current SM status and adds nothing, so callers must
		// already have raised hp or mp. Item codes other than 1 and 2 are ignored.
		for (int i = 0; i < param.Count; i++) {
			switch (param [i] ["item"].ToInt()) {
			case 1://HP
				_lUI.updateHP (SM.getStatus () ["hp"].ToInt (), SM.getStatus () ["maxhp"].ToInt ());
				break;
			case 2://MP
				_lUI.updateMP (SM.getStatus () ["mp"].ToInt (), SM.getStatus () ["maxmp"].ToInt ());
				break;
			}
		}
	}

	/// <summary>
	/// Changes status in place, and armor absorbs damage first. With armor 3 and damage 5, hp drops
	/// by 2, armor becomes 0 and the method returns true. With armor 5 and damage 5, armor becomes
	/// 0 and it returns false. Negative damage takes the else branch and raises armor up to
	/// maxarmor. hp always ends clamped to the range 0..maxhp.
	/// </summary>
	private bool heroHurt(JsonData status,int damage){
		bool isEffect = false;
		if (status ["armor"].ToInt () < damage) {
			if (status ["armor"].ToInt () > 0) {
				isEffect = true;
			}
			status ["hp"] = status ["hp"].ToInt () - damage + status ["armor"].ToInt ();
			status ["armor"] = 0;
		} else {
			status ["armor"] = status ["armor"].ToInt () - damage;
			if (status ["armor"].ToInt () > status ["maxarmor"].ToInt ()) {
				status ["armor"] = status ["maxarmor"].ToInt ();
			}
		}
		if (status ["hp"].ToInt () > status ["maxhp"].ToInt ()) {
			status ["hp"] = status ["maxhp"].ToInt ();
		}
		if (status ["hp"].ToInt () < 0) {
			status ["hp"] = 0;
		}
		return isEffect;
	}

	//取得怪物停留在currentSte点的状态
	private JsonData getMonsterStatusOnPath (List<PathPoint> p, JsonData m, int currentStep) {
		JsonData resultMonster = Tool.copyArray (m);
		// An empty path returns the copy unchanged. Otherwise currentStep must be a valid index
		// into p.
		if (p.Count > 0) {
			for (int i = 0; i < resultMonster.Count; i++) {
				// Dead monsters keep their flags. Every live monster gets isonhit reset to false.
				if (!resultMonster [i].isTrue ("isdead")) {
					resultMonster [i] ["isonhit"] = false;
					//检查boss是否在攻击范围内
					if (resultMonster [i] ["name"].ToString () == "cyclops" || resultMonster [i] ["name"].ToString () == "darkknight") {
						// Only cyclops and darkknight get a bosshit flag. It is true when any
						// attack offset added to the monster's cell equals the path point at
						// currentStep. For example, a monster at (2,3) with offset (1,0) hits the
						// point (3,3).
						resultMonster [i] ["bosshit"] = false;
						List<JsonData> attrAttackInfo = I.MONSTERS [resultMonster [i] ["name"].ToString ()].getAttackArray (resultMonster [i]);
						for (int j1 = 0; j1 < attrAttackInfo.Count; j1++) {
							if (resultMonster [i] ["x"].ToInt () + attrAttackInfo [j1] ["x"].ToInt () == (int)p [currentStep].point.x &&
							    resultMonster [i] ["y"].ToInt () + attrAttackInfo [j1] ["y"].ToInt () == (int)p [currentStep].point.y) {
								resultMonster [i] ["bosshit"] = true;
							}
						}
					}
				}
			}
		}
		return resultMonster;
	}

	//取得状态状态停留在currentSte点的状态
	private JsonData getStatusOnPath (JsonData s, List<PathPoint> p, JsonData t, int stepNum) {
		JsonData result = Tool.copyJson (s);
		// A stepNum of -1 means the whole path up to its last point.
		if (stepNum == -1) {
			stepNum = p.Count - 1;
		}

		// The loop starts at 1 because index 0 is the starting point, which gives no bonus.
		for (int i = 1; i <= stepNum; i++) {
			JsonData tile = t [(int)p [i].point.x] [(int)p [i].point.y];
			// Tiles with color 0 and ice steps add nothing and never set isshow.
			if (tile ["color"].ToInt () != 0 && !p [i].isIce) {
				// Berserker charge steps skip the stat bonuses but can still mark isshow on the
				// final step.
				if (!p [i].isBarserkarCharge) {
					// A qixi passive point is skipped only while passiveParam.isFirstFire is true.
					if ((!SM.isNewPassive ("qixi", (int)p [i].point.x, (int)p [i].point.y)) || !result ["passiveParam"].isTrue ("isFirstFire")) {
						//恶魔猎人
						if (SM.isSkin("darkelf", "darkelf2")) {
							// The darkelf skins add attup/defup to the stepped color's element and
							// also give +1 att to the two other elements. For example, color 2
							// raises fire and earth att by 1.
							result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["att"] = result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["att"].ToInt () + result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["attup"].ToInt ();
							result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["def"] = result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["def"].ToInt () + result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["defup"].ToInt ();
							switch (tile ["color"].ToInt ()) {
							case 1:
								result ["charsAttr"] ["water"] ["att"] = result ["charsAttr"] ["water"] ["att"].ToInt () + 1;
								result ["charsAttr"] ["earth"] ["att"] = result ["charsAttr"] ["earth"] ["att"].ToInt () + 1;
								break;
							case 2:
								result ["charsAttr"] ["fire"] ["att"] = result ["charsAttr"] ["fire"] ["att"].ToInt () + 1;
								result ["charsAttr"] ["earth"] ["att"] = result ["charsAttr"] ["earth"] ["att"].ToInt () + 1;
								break;
							case 3:
								result ["charsAttr"] ["fire"] ["att"] = result ["charsAttr"] ["fire"] ["att"].ToInt () + 1;
								result ["charsAttr"] ["water"] ["att"] = result ["charsAttr"] ["water"] ["att"].ToInt () + 1;
								break;	
							}
							// darkelf2 also adds +2 def to the same two other elements, so color 3
							// gives fire and water +1 att and +2 def.
							if (SM.isSkin ("darkelf2")) {
								switch (tile ["color"].ToInt ()) {
								case 1:
									result ["charsAttr"] ["water"] ["def"] = result ["charsAttr"] ["water"] ["def"].ToInt () + 2;
									result ["charsAttr"] ["earth"] ["def"] = result ["charsAttr"] ["earth"] ["def"].ToInt () + 2;
									break;
								case 2:
									result ["charsAttr"] ["fire"] ["def"] = result ["charsAttr"] ["fire"] ["def"].ToInt () + 2;
									result ["charsAttr"] ["earth"] ["def"] = result ["charsAttr"] ["earth"] ["def"].ToInt () + 2;
									break;
								case 3:
									result ["charsAttr"] ["fire"] ["def"] = result ["charsAttr"] ["fire"] ["def"].ToInt () + 2;
									result ["charsAttr"] ["water"] ["def"] = result ["charsAttr"] ["water"] ["def"].ToInt () + 2;
									break;	
								}
							}
						} else {
							result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["att"] = result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["att"].ToInt () + result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["attup"].ToInt ();
							result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["def"] = result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["def"].ToInt () + result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["defup"].ToInt ();
							//韧性
							if (SM.isNewPassive ("jinjijiebei", (int)p [i].point.x, (int)p [i].point.y)) {
								// The passive arrays are read at index i - 1, so the first move
								// after the start point reads entry 0.
								result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["def"] = result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["def"].ToInt () + result ["passiveParam"] ["jinjijiebei"] [i - 1].ToInt ();
							}
							//百步穿杨
							if (SM.isNewPassive ("baibuchuanyang", (int)p [i].point.x, (int)p [i].point.y) || 
								SM.isNewPassive ("baibuchuanyang2", (int)p [i].point.x, (int)p [i].point.y)) {
								// Both baibuchuanyang and baibuchuanyang2 read the same
								// baibuchuanyang array.
								result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["att"] = result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["att"].ToInt () + result ["passiveParam"] ["baibuchuanyang"] [i - 1].ToInt ();
							
							}
						}
					}

				}
				// Only the element of the last counted step is flagged for display.
				if (i == stepNum) {
					result ["charsAttr"] [GC.elementName [tile ["color"].ToInt ()]] ["isshow"] = true;
				}
			}
		}

		return result;

	}

	private void checkPassFloor () {
		JsonData itemParam = JsonMapper.ToObject ("[]");
		// Every unpicked potion left on the board is collected, and each one restores 2, capped at
		// the maximum. Setting isPick keeps a tile from paying out twice. A tile flagged with both
		// potions gives only hp, because hppotion is checked first.
		for (int i = 0; i < SM.getTiles ().Count; i++) {
			for (int j = 0; j < SM.getTiles () [i].Count; j++) {
				if (SM.getTiles () [i] [j].isTrue ("hppotion") && !SM.getTiles () [i] [j].isTrue ("isPick")) {
					int qty = 2;
					JsonData itemInfo = JsonMapper.ToObject ("{ \"x\":" + i.ToString () + ",\"y\":" + j.ToString () + ",\"item\":" + ITEMS.hppotion.ToString () + ",\"qty\":" + qty.ToString () + "}");
					_lObject.getItem (itemInfo);
					SM.getStatus () ["hp"] = SM.getStatus () ["hp"].ToInt () + qty;
					if (SM.getStatus () ["hp"].ToInt () > SM.getStatus () ["maxhp"].ToInt ()) {
						SM.getStatus () ["hp"] = SM.getStatus () ["maxhp"].ToInt ();
					}
					itemParam.Add (itemInfo);
					SM.getTiles () [i] [j] ["isPick"] = true;
				} else if (SM.getTiles () [i] [j].isTrue ("mppotion") && !SM.getTiles () [i] [j].isTrue ("isPick")) {
					int qty = 2;
					JsonData itemInfo = JsonMapper.ToObject ("{ \"x\":" + i.ToString () + ",\"y\":" + j.ToString () + ",\"item\":" + ITEMS.mppotion.ToString () + ",\"qty\":" + qty.ToString () + "}");
					_lObject.getItem (itemInfo);
					SM.getStatus () ["mp"] = SM.getStatus () ["mp"].ToInt () + qty;
					if (SM.getStatus () ["mp"].ToInt () > SM.getStatus () ["maxmp"].ToInt ()) {
						SM.getStatus () ["mp"] = SM.getStatus () ["maxmp"].ToInt ();
					}
					itemParam.Add (itemInfo);
					SM.getTiles () [i] [j] ["isPick"] = true;
				}
			}
		}
		// When potions were picked, the floor change waits 0.5 seconds, the same delay as the
		// getItems bar refresh.
		float runTime = 0;
		if (itemParam.Count > 0) {
			this.scheduleOnce (delegate () {
				getItems(itemParam);
			}, 0.5f);
			runTime = 0.5f;
		}
		this.scheduleOnce (delegate () {
			//进入下一层
			_lObject.toNextFloor();
		}, runTime);

		// Runs 1 second after the floor change. With pending tasks the task win layer opens.
		// Otherwise updates are restored, DB.getCurrent and SM.countexp run, and the reward layer
		// follows.
		this.scheduleOnce (delegate () {
			Tool.stopBGM ();
			if (TASK.getTasks ().Count>0) {
				_lTaskWin.initWinLayer ();
			} else {
				SM.restoreUpdates ();
				DB.getCurrent ();
				SM.countexp ();
				toReward ();
			}
		}, 1f+runTime);
	}

	public void toReward () {
		// Hides the task window before the reward layer is built.
		_lTaskWin.gameObject.SetActive(false);
		_lReward.initLayer ();
	}

	private void move2NextPoint (bool isIce) {
		List<PathPoint> path = SM.getPath ().getPath ();
		// The tile layer moves first, then the object layer, and both use the same SM path and
		// tiles.
		_lTiles.heroMove2NextPoint (path, SM.getTiles ());
		_lObject.heroMove2NextPoint (path, SM.getTiles (), isIce);
	}

	private void setRangerPath () {
		List<PathPoint> path = SM.getPath ().getPath ();


		// Starts from the hero's step allowance. Each non-ice path point outside a Smoke buff uses
		// one step.
		int countstep = SM.getStatus () ["charsAttr"] ["step"].ToInt ();
		bool isSkinWork = false;
		// With qixi on fire, the first qixi point on the path is free. Only one point is free,
		// because isSkinWork is cleared there.
		if (SM.hasNewPassive ("qixi", "fire")) {
			isSkinWork = true;
		}
		for (int i = 1; i < path.Count; i++) {
			if (SM.isNewPassive ("qixi", (int)path [i].point.x, (int)path [i].point.y) && isSkinWork) {
				isSkinWork = false;
			} else if (!path [i].isIce && SM.hasBuff ("Smoke", cc.p (path [i].point.x, path [i].point.y)) == 0) {
				countstep--;
			}
		}
		// Leftover steps go to the last point as repeatTimes with showSkill set. For example, 5
		// steps on a path with 3 moves, one of them on ice, leaves 3.
		if (countstep > 0) {
			path [path.Count - 1].repeatTimes = countstep;
			path [path.Count - 1].showSkill = true;
		}
	}


	//每次走到下一个点,需要判断状态变化
	public void updateStatusAfterChange () {
		GamePath gamePath = SM.getPath ();
		JsonData tiles = SM.getTiles ();
		// The result holds status, monsters and tiles predicted for the whole path.
		JsonData result = checkPathDanger (SM.getPath ().getPath (), SM.getMonsters (), SM.getStatus (), SM.getTiles ());

		// A path holding only the start point has no fade preview.
		if (gamePath.getPath ().Count > 1) {
			_lObject.showHeroFade (gamePath.getPath (), SM.getTiles (), gamePath.getLastPassive (), result ["status"] ["skinParam"].getString ("label"));
		} else {
			_lObject.hideHeroFade ();
		}

		List<PathPoint> showingPath = gamePath.getShowingPath ();
		Vector3 lastPoint;

		//限制英雄移动步数,显示灰阶效果部分
		if (showingPath != null) {
			// A non-null showing path means the moves are limited. The result is recomputed on
			// that shorter path, so the monsters, status and traps shown below match it.
			result = checkPathDanger (showingPath, SM.getMonsters (), SM.getStatus (), SM.getTiles ());
			lastPoint = showingPath [showingPath.Count - 1].point;
			_lObject.showHeroFadeMid (showingPath, tiles, gamePath.getLastPassive (), result ["status"] ["skinParam"].getString ("label"));
		} else {
			lastPoint = gamePath.getLastPoint ();
		}
			
		JsonData monster = result ["monsters"];
		_lObject.updateMonsters (monster);
		_lTiles.showPath (gamePath.getPath ());
		_lObject.showPath (gamePath.getPath ());


		// The vector (-1,-1,-1) marks no point. No attack area is drawn for that value or for the
		// start point.
		if (!lastPoint.Equals (new Vector3 (-1, -1, -1)) && !lastPoint.Equals (SM.getStartpoint ())) {
			JsonData attackArea = null;
			//检查被动

			JsonData passive = gamePath.getLastPassive ();
			// lk stays 0 unless a monk has the Release buff or an archer has the Dagger buff for
			// the last tile's color.
			int lk = 0;
			if (SM.getStatus () ["class"].ToString () == "monk") {
				lk = SM.hasBuff ("Release", tiles [(int)lastPoint.x] [(int)lastPoint.y] ["color"]);
			} else if (SM.getStatus () ["class"].ToString () == "archer") {
				lk = SM.hasBuff ("Dagger", tiles [(int)lastPoint.x] [(int)lastPoint.y] ["color"]);
			}

			//显示英雄的攻击范围
			attackArea = SM.getHero ().getAttackArea ((int)lastPoint.x, (int)lastPoint.y, tiles [(int)lastPoint.x] [(int)lastPoint.y] ["color"].ToInt (), lk);
		
			// The Target buff and monkey skins further reshape the base attack area, in that
			// order.
			if (SM.hasBuff ("Target") == 1) {
				attackArea = getTargetAttackArea (attackArea, tiles [(int)lastPoint.x] [(int)lastPoint.y] ["color"].ToInt ());
			}
			if(SM.isSkin("monkey","monkey2")){
				attackArea = getMonkeyAttackArea (showingPath, attackArea);
			}
			_lTiles.showAttackArea (attackArea, (int)lastPoint.x, (int)lastPoint.y, false, false, true);
		}

		JsonData status = result ["status"];

		// Once every monster is dead, step is set to 999 on both the preview and the live status.
		// Skills 0..2 are flagged, so the skill array needs at least three entries. checkPassFloor
		// then runs after 0.5 seconds, or 5 seconds with the tartarus boss.
		if (SM.isKillAllMonster ()) {
			status ["charsAttr"] ["step"] = 999;
			SM.getStatus () ["charsAttr"] ["step"] = 999;
			SM.getStatus () ["charsAttr"] ["skill"] [0] ["isAllMonsterDead"] = true;
			SM.getStatus () ["charsAttr"] ["skill"] [1] ["isAllMonsterDead"] = true;
			SM.getStatus () ["charsAttr"] ["skill"] [2] ["isAllMonsterDead"] = true;
			status ["charsAttr"] ["skill"] [0] ["isAllMonsterDead"] = true;
			status ["charsAttr"] ["skill"] [1] ["isAllMonsterDead"] = true;
			status ["charsAttr"] ["skill"] [2] ["isAllMonsterDead"] = true;
			float time = 0.5f;
			if (SM.hasBoss ("tartarus", true)) {
				time = 5f;
			}
			this.scheduleOnce (delegate () {
				//连续作战快速通过
				checkPassFloor ();
			}, time);
		}
		//updateTraps
		_lObject.updateAllTraps (result ["tiles"]);
		_lUI.updateStatus (status);
		_lObject.showHideMonsterDetail (monster);
		//显示怪物攻击范围
		showDangerAttackArea (monster, result ["tiles"]);
		// Skin-specific markers follow: gunner bomb damage, fairy fly positions and berserker
		// charge positions.
		if (SM.isSkin ("gunner", "gunner2")) {
			_lObject.updateBomb (status ["skinParam"] ["bombdmg"].ToInt ());
		}
		if (SM.isSkin ("fairy", "fairy2")) {
			showFlyPos (gamePath.getPath ());
		}
		if (SM.isSkin ("barserkar", "barserkar2")) {
			showChargePos (SM.getPath ().getPath ());
		}
	}


	/**游戏失败**/
	private void gamelost () {
		// Clearing GC.backAction before the lost layer opens stops the back action from firing
		// during game over.
		_state = GAMESTATE.GameOver;
		GC.backAction = null;
		_lostLayer.initLayer (false);
	}

	/**tile下落**/
	public void tileDropByMonkey (string json) {
		// The JSON needs integer x and y fields. nextdrop is cleared before the drop animation
		// reads the tiles.
		JsonData para = JsonMapper.ToObject (json);
		SM.getTiles () [para ["x"].ToInt ()] [para ["y"].ToInt ()] ["nextdrop"] = false;
		_lTiles.tileDropByPosition (para ["x"].ToInt (), para ["y"].ToInt (), SM.getTiles ());
	}

	/**移动结束**/
	public void moveFinish () {
		// Monster attacks start at index 0 once the hero's move ends.
		monsterAttack (0);
	}

	private void barserkarCharge (int currentStepNum) {
		List<PathPoint> path = SM.getPath ().getPath ();
		PathPoint currentPoint = path [currentStepNum];
		JsonData chargeRoute = currentPoint.chargeRoute;
		JsonData tiles = SM.getTiles ();
		// Potions on the charge route are collected at once with delay 0, using the same +2 capped
		// rule as checkPassFloor.
		for (int i = 0; i < chargeRoute.Count; i++) {
			int x = chargeRoute [i] ["x"].ToInt ();
			int y = chargeRoute [i] ["y"].ToInt ();

			//道具清空

			if (SM.getTiles () [x] [y].isTrue ("hppotion") && !SM.getTiles () [x] [y].isTrue ("isPick")) {
				int qty = 2;
				JsonData itemInfo = JsonMapper.ToObject ("{ \"x\":" + x.ToString () + ",\"y\":" + y.ToString () + ",\"item\":" + ITEMS.hppotion.ToString () + ",\"qty\":" + qty.ToString () + "}");
				getItemByDelay (itemInfo, 0);
				SM.getStatus () ["hp"] = SM.getStatus () ["hp"].ToInt () + qty;
				if (SM.getStatus () ["hp"].ToInt () > SM.getStatus () ["maxhp"].ToInt ()) {
					SM.getStatus () ["hp"] = SM.getStatus () ["maxhp"].ToInt ();
				}
				SM.getTiles () [x] [y] ["isPick"] = true;
			} else if (SM.getTiles () [x] [y].isTrue ("mppotion") && !SM.getTiles () [x] [y].isTrue ("isPick")) {
				int qty = 2;
				JsonData itemInfo = JsonMapper.ToObject ("{ \"x\":" + x.ToString () + ",\"y\":" + y.ToString () + ",\"item\":" + ITEMS.mppotion.ToString () + ",\"qty\":" + qty.ToString () + "}");
				getItemByDelay (itemInfo, 0);
				SM.getStatus () ["mp"] = SM.getStatus () ["mp"].ToInt () + qty;
				if (SM.getStatus () ["mp"].ToInt () > SM.getStatus () ["maxmp"].ToInt ()) {
					SM.getStatus () ["mp"] = SM.getStatus () ["maxmp"].ToInt ();
				}
				SM.getTiles () [x] [y] ["isPick"] = true;
			}
		}


		//修改人物状态
		JsonData currentStatus = getStatusOnPath (SM.getStatus (), path, SM.getTiles (), currentStepNum);
		//修改怪物状态
		JsonData currentMonsters = getMonsterStatusOnPath (path, SM.getMonsters (), currentStepNum);

		// The UI and monsters show the preview state at this step of the path.
		_lUI.updateStatus (currentStatus, true, false);
		_lObject.updateMonsters (currentMonsters);


		//攻击冲锋目标
		JsonData chaos = null;
		Vector3 chargeTarget = currentPoint.chargeTarget;
		// Only a live monster on the charge target cell is attacked. Otherwise the hero just moves
		// on.
		if (tiles [(int)chargeTarget.x] [(int)chargeTarget.y].isNotNull ("monster") && !tiles [(int)chargeTarget.x] [(int)chargeTarget.y] ["monster"].isTrue ("isdead")) {
			chaos =	tiles [(int)chargeTarget.x] [(int)chargeTarget.y] ["monster"];
		}
		if(chaos !=null && !chaos.isTrue ("isdead")){
			//attack
			JsonData monsters = SM.getMonsters();
			// The index stays 0 if no monster matches the target's coordinates.
			int index = 0;
			for (int i = 0; i < monsters.Count; i++) {
				if (monsters [i] ["x"].ToInt () == chaos ["x"].ToInt () && monsters [i] ["y"].ToInt () == chaos ["y"].ToInt ()) {
					index = i;
					break;
				}
			}
			float to_x = chaos ["x"].ToFloat ();
			float to_y = chaos ["y"].ToFloat ();
			// Big bosses are aimed at their centre, offset by half a cell.
			if(chaos.isTrue("isBigBoss")){
				to_x = chaos ["x"].ToFloat () + 0.5f;
				to_y = chaos ["y"].ToFloat () + 0.5f;
			}
			// Base damage is 4, and barserkar2 adds 2 per route cell. A 3-cell route deals 10.
			int damage = 4;
			if (SM.isSkin ("barserkar2")) {
				damage += chargeRoute.Count *2;
			}
			JsonData attacks = JsonMapper.ToObject ("[]");
			// The attack starts from the last route cell. It has no heroAttacks or passiveAction,
			// and it goes through attackFinish like a normal attack.
			attacks.Add (JsonMapper.ToObject ("{\"target\":" + index.ToString () + ",\"s\":" + chargeRoute [chargeRoute.Count - 1].ToJson () + ",\"e\":" + cc.p (to_x, to_y).ToJson () + ",\"c\":\"purple\",\"d\":" + damage + ",\"v\":false,\"isblock\":false,\"isBarserkarCharge\":true}"));

			JsonData chargeAttack = new JsonData ();
			chargeAttack ["attacks"] = attacks;
			JsonData nextParam = new JsonData ();
			nextParam ["heroAttacks"] = JsonMapper.ToObject ("[]");
			nextParam ["currentStepNum"] = currentStepNum;
			nextParam ["passiveAction"] = null;
			chargeAttack ["nextParam"] = nextParam;
			attackFinish (chargeAttack);
		} else {
			move2NextPoint (false);
		}

	}

	private void destoryTrapByDelay (JsonData tiles, int x, int y, int j) {
		// j staggers trap removals by 0.1 seconds each. The tile becomes NORMAL right after the
		// destroy animation call.
		this.scheduleOnce (delegate () {
			//陷阱摧毁动画
			_lObject.destoryTrap (tiles [x] [y] ["trap"]);
			tiles [x] [y] ["trap"] = null;
			tiles [x] [y] ["type"] = (int)TILETYPE.NORMAL;
		}, j * 0.1f);
	}

	private void getItemByDelay (JsonData itemInfo, int j) {
		// The pickup animation plays at j * 0.1 seconds, and the bars refresh 0.5 seconds later.
		// For example, j = 3 gives 0.3 and 0.8 seconds.
		this.scheduleOnce (delegate () {
			_lObject.getItem (itemInfo);
		}, j * 0.1f);
		this.scheduleOnce (delegate () {
			JsonData getItemArray = JsonMapper.ToObject ("[]");
			getItemArray.Add (itemInfo);
			getItems (getItemArray);
		}, j * 0.1f + 0.5f);
	}


}
