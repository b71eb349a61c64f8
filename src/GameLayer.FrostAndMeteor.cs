/*
 * Resolves two hero skills against the monster and tile JSON state held by SM, mutating it in
 * place. castFrostAfter takes the skill in slot 1 and builds its area mask from the start point.
 * It can first clear movable traps, then damages and debuffs each live monster inside the mask,
 * handling deaths, boss splits, elite penalties and mutant reactions. It then passes display data
 * to _lObject and _lEffect and defers updateStatusAfterChange by 0.5 seconds. castMeteor takes the
 * skill in slot 0, picks one or two random live monsters, shows the projectiles and calls
 * castMeteorAfter on each chosen index after 0.4 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using DG.Tweening;

public partial class GameLayer : MonoBehaviour {
	/// <summary>
	/// Tile view: receives drops from killed monsters and colour refreshes after new monsters
	/// appear.
	/// </summary>
	public GameTilesLayer _lTiles;
	/// <summary>
	/// Object view: removes traps, plays hurt and boss-death animations, drops new monsters and
	/// refreshes monster stats.
	/// </summary>
	public GameObjectLayer _lObject;
	/// <summary>
	/// Effect view: floating damage numbers, boss captions, projectile casts and board-to-screen
	/// conversion.
	/// </summary>
	public GameEffectLayer _lEffect;

	/// <summary>
	/// Applies the frost skill, reading desc[0] as base damage and desc[1] as the attack reduction.
	/// It gathers kill counters, elite kills and split monsters during the main loop, and the steps
	/// after that loop consume them.
	/// </summary>
	private void castFrostAfter(){
		JsonData status = SM.getStatus ();
		JsonData monsters = SM.getMonsters ();
		JsonData skillAttr = JsonMapper.ToObject("[]");
		// Slot 1 of the character's skill list is read as the frost skill here; castMeteor reads
		// slot 0.
		JsonData skill = status ["charsAttr"] ["skill"] [1];
		JsonData sa = skill["desc"];
		JsonData specialDrop = JsonMapper.ToObject("[]");
		JsonData newMonsters = JsonMapper.ToObject("[]");
		bool isKillBoss = false;
		int killMonsterNum = 0;
		int killMutantOrcMageNum = 0;
		Vector3 startpoint = SM.getStartpoint ();
		// Mask indexed [x][y]; a cell equal to true lies inside the skill area.
		JsonData cancheckArr = SM.getHero ().getSkillArea ((int)startpoint.x, (int)startpoint.y, skill);

		// With this plus, movable traps inside the area are removed from the view and their tile
		// becomes NORMAL before any damage is applied.
		if (skill ["plus"].ToString () == "jinghua") {
			JsonData tiles = SM.getTiles ();
			for (int jl = 0; jl < cancheckArr.Count; jl++) {
				for (int jw = 0; jw < cancheckArr [jl].Count; jw++) {
					if (cancheckArr [jl] [jw].Equals (true)) {
						if (tiles [jl] [jw] ["type"].ToInt () == (int)TILETYPE.TRAP && tiles [jl] [jw] ["trap"].isTrue ("canMove")) {
							_lObject.destoryTrap (tiles [jl] [jw] ["trap"]);
							tiles [jl] [jw] ["trap"] = null;
							tiles [jl] [jw] ["type"] = (int)TILETYPE.NORMAL;
						}
					}
				}
			}
		}


		for (int i = 0; i < monsters.Count; i++) {
			if(!monsters[i].isTrue("isdead")){
				bool checkNew = true;
				bool isCan = false;
				// A big boss covers a 2x2 block anchored at x,y, so it is hit if any of (x,y),
				// (x+1,y), (x,y+1) or (x+1,y+1) is in the area.
				if(cancheckArr[monsters [i] ["x"].ToInt()] [monsters [i] ["y"].ToInt()].Equals(true)){
					isCan = true;
				}else if(monsters [i].isTrue("isBigBoss")){
					if (cancheckArr [monsters [i] ["x"].ToInt() + 1] [monsters [i] ["y"].ToInt()].Equals (true) ||
						cancheckArr [monsters [i] ["x"].ToInt()] [monsters [i] ["y"].ToInt() + 1].Equals (true) ||
						cancheckArr [monsters [i] ["x"].ToInt() + 1] [monsters [i] ["y"].ToInt() + 1].Equals (true)) {
						isCan = true;
					}
				}
				if(isCan){
					// Display position; a big boss is centred in its block, so anchor (3,4) shows
					// at (3.5,4.5).
					float x = monsters [i] ["x"].ToFloat ();
					float y = monsters [i] ["y"].ToFloat ();
					if (monsters [i].isTrue ("isBigBoss")) {
						x += 0.5f;
						y += 0.5f;
					}
					// Base damage plus a flat bonus for the two suit plus values, so desc[0]=12
					// with the second suit deals 21. Defence is not subtracted here.
					int damage = sa[0].ToInt();
					if(skill ["plus"].ToString () == "suits shikonglingzhu 1"){
						damage += 5;
					}else if(skill ["plus"].ToString () == "suits shikonglingzhu 2"){
						damage += 9;
					}
					monsters [i] ["hp"] = monsters [i] ["hp"].ToInt () - damage;
					// Tartarus below form 4 is held at the hp threshold of its current form. With
					// form 1 and formhp[1]=200, hp falling to 150 is raised back to 200.
					if (monsters [i] ["name"].ToString () == "tartarus" && monsters [i] ["form"].ToInt () < 4 && monsters [i] ["hp"].ToInt () < monsters [i] ["formhp"] [monsters [i] ["form"].ToInt ()].ToInt ()) {
						monsters [i] ["hp"] = monsters [i] ["formhp"] [monsters [i] ["form"].ToInt ()].ToInt ();
					}
					if (!monsters [i].isNotNull ("debuff")) {
						monsters [i] ["debuff"] = JsonMapper.ToObject ("[]");
					}
					// Appends to the debuff list rather than replacing it, so each cast that hits
					// adds one more entry.
					monsters [i] ["debuff"].Add (JsonMapper.ToObject ("{\"lv\":" + skill ["skilllv"] + ",\"name\":" + skill ["name"].ToJsonString () + ",\"qty\":" + skill ["desc"].ToJson () + ",\"plus\":" + skill ["plus"].ToJsonString () + "}"));
					// Attack drops by desc[1] but stays at least 1; oringinatt drops by the same
					// amount with no floor.
					monsters [i] ["att"] = monsters [i] ["att"].ToInt () - sa [1].ToInt ();
					if (monsters [i] ["att"].ToInt () < 1) {
						monsters [i] ["att"] = 1;
					}
					monsters [i] ["oringinatt"] = monsters [i] ["oringinatt"].ToInt () - sa [1].ToInt ();
					// These two plus values also strip 2 or 4 defence; def is floored at 0,
					// origindef is not.
					if (skill ["plus"].ToString () == "jidushenhan") {
						monsters [i] ["def"] = monsters [i] ["def"].ToInt () - 2;
						if (monsters [i] ["def"].ToInt () < 0) {
							monsters [i] ["def"] = 0;
						}
						monsters [i] ["origindef"] = monsters [i] ["origindef"].ToInt () - 2;
					} else if (skill ["plus"].ToString () == "jidushenhan2") {
						monsters [i] ["def"] = monsters [i] ["def"].ToInt () - 4;
						if (monsters [i] ["def"].ToInt () < 0) {
							monsters [i] ["def"] = 0;
						}
						monsters [i] ["origindef"] = monsters [i] ["origindef"].ToInt () - 4;
					}
					// On death the monster is marked dead and reported to SM, checkBoss and TASK,
					// and the kill is counted for the aftermath steps.
					if (monsters [i] ["hp"].ToInt () <= 0) {
						monsters [i] ["hp"] = 0;
						monsters [i] ["isdead"] = true;
						SM.killMonster (monsters [i]);
						checkBoss (monsters [i]);
						bool isCanDrop = true;
						killMonsterNum++;
						if (SM.isMutant (monsters [i], "orcmage")) {
							killMutantOrcMageNum++;
						}
						if (monsters [i].isTrue ("isBigBoss")) {
							isKillBoss = true;
						}
						TASK.killMons (monsters [i], "blue");
						// A slime king splits into two blue and two green slimes across its 2x2
						// block, made mutant when difficulty is above 0. They are written into
						// tiles at once but only appended to monsters after the loop, so this loop
						// never visits them.
						if (monsters [i] ["name"].ToString () == "slimeking") {
							isCanDrop = false;
							JsonData slimeblue = SM.getNewMonster ("slimeblue");
							JsonData slimegreen = SM.getNewMonster ("slimegreen");
							JsonData slimeblue2 = SM.getNewMonster ("slimeblue");
							JsonData slimegreen2 = SM.getNewMonster ("slimegreen");
							if (SM.getStatus () ["difficult"].ToInt() > 0) {
								I.MONSTERS ["slimeblue"].setMutant (slimeblue);
								I.MONSTERS ["slimegreen"].setMutant (slimegreen);
								I.MONSTERS ["slimeblue"].setMutant (slimeblue2);
								I.MONSTERS ["slimegreen"].setMutant (slimegreen2);
							}
							slimeblue ["x"] = monsters [i] ["x"].ToInt();
							slimeblue ["y"] = monsters [i] ["y"].ToInt();
							slimegreen ["x"] = monsters [i] ["x"].ToInt() + 1;
							slimegreen ["y"] = monsters [i] ["y"].ToInt();
							slimeblue2 ["x"] = monsters [i] ["x"].ToInt() + 1;
							slimeblue2 ["y"] = monsters [i] ["y"].ToInt() + 1;
							slimegreen2 ["x"] = monsters [i] ["x"].ToInt();
							slimegreen2 ["y"] = monsters [i] ["y"].ToInt() + 1;
							slimeblue["isFromBoss"] = true;
							slimegreen["isFromBoss"] = true;
							slimeblue2["isFromBoss"] = true;
							slimegreen2["isFromBoss"] = true;
							newMonsters.Add (slimeblue);
							newMonsters.Add (slimegreen);
							newMonsters.Add (slimeblue2);
							newMonsters.Add (slimegreen2);

							JsonData tiles = SM.getTiles();
							tiles[slimeblue["x"].ToInt()][slimeblue["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
							tiles[slimeblue["x"].ToInt()][slimeblue["y"].ToInt()]["monster"] = slimeblue;
							tiles[slimegreen["x"].ToInt()][slimegreen["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
							tiles[slimegreen["x"].ToInt()][slimegreen["y"].ToInt()]["monster"] = slimegreen;
							tiles[slimeblue2["x"].ToInt()][slimeblue2["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
							tiles[slimeblue2["x"].ToInt()][slimeblue2["y"].ToInt()]["monster"] = slimeblue2;
							tiles[slimegreen2["x"].ToInt()][slimegreen2["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
							tiles[slimegreen2["x"].ToInt()][slimegreen2["y"].ToInt()]["monster"] = slimegreen2;
							// killSlimeKing plays the death here, so the standard damage entry and
							// the normal drop are both skipped.
							checkNew = false;
							JsonData m = JsonMapper.ToObject ("{ \"t\":\"m\",\"d\":" + damage.ToString () + ",\"ad\":" + 0 + ",\"x\":" + x.ToString () + ",\"y\":" + y.ToString () + ",\"hp\":" + monsters [i] ["hp"].ToString () + ",\"c\":\"blue\",\"att\":" + monsters [i] ["att"].ToString () + ",\"def\":" + monsters [i] ["def"].ToString () + ",\"isblock\":false}");
							_lObject.killSlimeKing (m, slimeblue, slimegreen, slimeblue2, slimegreen2);
							_lEffect.showDamages (JsonMapper.ToObject ("[" + m.ToJson () + "]"));
							_lEffect.showBossSkill (monsters [i] ["x"].ToInt () + 0.5f, monsters [i] ["y"].ToInt () + 0.5f, L.getText ("slimeking_skill_label"), true);

						}
						// Tartarus death has its own animation, caption and a looping shake of
						// this layer. The three moves sum to zero, so each 0.12-second loop ends
						// where it started, and it repeats 45 times.
						if (monsters [i] ["name"].ToString () == "tartarus") {
							checkNew = false;
							isCanDrop = false;
							JsonData m = JsonMapper.ToObject ("{ \"t\":\"m\",\"d\":" + damage.ToString () + ",\"ad\":" + 0 + ",\"x\":" + x.ToString () + ",\"y\":" + y.ToString () + ",\"hp\":" + monsters [i] ["hp"].ToString () + ",\"c\":\"blue\",\"att\":" + monsters [i] ["att"].ToString () + ",\"def\":" + monsters [i] ["def"].ToString () + ",\"isblock\":false}");
							_lObject.killTartarus (m);
							_lEffect.showDamages (JsonMapper.ToObject ("[" + m.ToJson () + "]"));
							Sequence mySequence = DOTween.Sequence ();
							mySequence.Append (this.transform.DOBlendableMoveBy (cc.point (0.044444446f, -0.08888889f), 0.03f));
							mySequence.Append (this.transform.DOBlendableMoveBy (cc.point (-0.08888889f, 0.17777778f), 0.06f));
							mySequence.Append (this.transform.DOBlendableMoveBy (cc.point (0.044444446f, -0.08888889f), 0.03f));
							mySequence.SetLoops (3 * 15);
							_lEffect.showBossWords(L.getText ("tartarus_word5"));
						}
						// Stage type 1 keeps a running kill count in status.
						if (status ["stageType"].ToInt () == 1) {
							status ["killQty"] = status ["killQty"].ToInt () + 1;
						}
						if (isCanDrop) {
							_lTiles.tileDropByMonster (monsters [i], SM.getTiles ());
						}
						// Elite kills are queued and applied to every survivor after the loop.
						if (monsters [i] ["elitetype"].ToInt () != ELITETYPE.normal) {
							specialDrop.Add (monsters [i] ["elitetype"].ToInt ());
						}
					}
					// Only monsters without a custom death animation get a standard hurt and
					// damage entry.
					if(checkNew){
						skillAttr.Add (JsonMapper.ToObject ("{ \"t\":\"m\",\"d\":" + damage.ToString () + ",\"ad\":" + 0 + ",\"x\":" + x.ToString () + ",\"y\":" + y.ToString () + ",\"hp\":" + monsters [i] ["hp"].ToString () + ",\"c\":\"blue\",\"att\":" + monsters [i] ["att"].ToString () + ",\"def\":" + monsters [i] ["def"].ToString () + ",\"isblock\":false}"));
					}
				}
			}
		}
		// Each killed elite lowers every living monster's att and/or def by 1, floored at 0.
		// Defence elites skip the att cut, attack elites skip the def cut, and other elite types
		// do both, so two elite kills give -2.
		if (specialDrop.Count > 0) {
			for (int j = 0; j < specialDrop.Count; j++) {
				for (int k = 0; k < monsters.Count; k++) {
					if (!monsters [k].isTrue ("isdead")) {
						if (specialDrop [j].ToInt () != ELITETYPE.defence) {
							monsters [k] ["att"] = monsters [k] ["att"].ToInt () - 1;
							if (monsters [k] ["att"].ToInt () < 0) {
								monsters [k] ["att"] = 0;
							}
						}
						if (specialDrop [j].ToInt () != ELITETYPE.attack) {
							monsters [k] ["def"] = monsters [k] ["def"].ToInt () - 1;
							if (monsters [k] ["def"].ToInt () < 0) {
								monsters [k] ["def"] = 0;
							}
							monsters [k] ["origindef"] = monsters [k] ["origindef"].ToInt () - 1;
						}
					}
				}
			}
		}
		// Mutant orc fighters gain 1 attack per monster killed by this cast, so 3 kills add 3.
		if (killMonsterNum > 0) {
			for (int i = 0; i < monsters.Count; i++) {
				if (!monsters [i].isTrue ("isdead") && SM.isMutant (monsters [i], "orcfighter")) {
					monsters [i] ["att"] = monsters [i] ["att"].ToInt () + killMonsterNum;
				}
			}
		}
		// After 0.4 seconds, every survivor is healed by 10 per mutant orc mage killed. With two
		// mages d is -20, so subtracting it adds 20 hp, capped at maxhp, and the entry is shown in
		// the heal colour.
		if (killMutantOrcMageNum > 0) {
			this.scheduleOnce (delegate() {
				JsonData m = JsonMapper.ToObject ("[]");
				for (int i = 0; i < monsters.Count; i++) {
					if (!monsters [i].isTrue ("isdead")) {
						int d = -killMutantOrcMageNum * 10;
						monsters[i]["hp"] = monsters[i]["hp"].ToInt () - d;
						if (monsters [i] ["hp"].ToInt () > monsters [i] ["maxhp"].ToInt ()) {
							monsters [i] ["hp"] = monsters [i] ["maxhp"].ToInt ();
						}

						m.Add (JsonMapper.ToObject ("{ \"t\":\"m\",\"d\":" + d.ToString () + ",\"ad\":0,\"x\":" + monsters [i] ["x"].ToString () + ",\"y\":" + monsters [i] ["y"].ToString () + ",\"hp\":" + monsters [i] ["hp"].ToString () + ",\"c\":\"heal\",\"att\":0,\"def\":0,\"isblock\":false}"));
					}
				}
				_lObject.showHurt (m);
				_lEffect.showDamages (m);
				_lObject.updateMonstersAttAndDef (monsters);
			}, 0.4f
			);
		}
		// Split slimes gain +1 att and/or def for each live elite, by the same type rules as the
		// elite step, and are then added to monsters.
		if (newMonsters.Count > 0) {
			for(int j = 0; j < newMonsters.Count; j++){
				for(int i = 0; i < monsters.Count; i++){
					if (j != i && !monsters[i].isTrue("isdead") && monsters[i]["elitetype"].ToInt() != ELITETYPE.normal) {
						if (monsters [i] ["elitetype"].ToInt () != ELITETYPE.defence) {
							newMonsters [j] ["att"] = newMonsters [j] ["att"].ToInt () + 1;
						}
						if (monsters [i] ["elitetype"].ToInt () != ELITETYPE.attack) {
							newMonsters [j] ["def"] = newMonsters [j] ["def"].ToInt () + 1;
						}
					}
				}
				monsters.Add (newMonsters[j]);
			}
		}
		// A boss kill takes priority; otherwise two or more kills trigger the multi-kill line.
		if (isKillBoss) {
			getWords (SM.getStartpoint ().x, SM.getStartpoint ().y, "killboss");
		} else if (killMonsterNum >= 2) {
			getWords (SM.getStartpoint ().x, SM.getStartpoint ().y, "skill2monsters");
		}
		_lObject.showHurt (skillAttr);
		_lEffect.showDamages (skillAttr);
		// Monsters that SM spawns after the cast are dropped onto the board, the tiles are
		// recoloured, and the new monsters are checked against the path.
		JsonData dropN = SM.createNewMonsters ();

		if (dropN.Count > 0) {
			_lObject.DropNewMonsters (dropN);
			_lTiles.changeColors (SM.getTiles());
			checkMonsterOnPath (dropN);
		}
		// The status refresh waits 0.5 seconds, so it runs after the 0.4-second orc mage heal when
		// both are scheduled.
		this.scheduleOnce (delegate() {
			updateStatusAfterChange ();
		}, 0.5f
		);
	}




	/// <summary>
	/// Starts the meteor skill from slot 0. It picks a random live monster, plus a second distinct
	/// one with the liuxinghuoyu plus, shows a projectile for each, and resolves the hits through
	/// castMeteorAfter.
	/// </summary>
	private void castMeteor(){
		JsonData allMIndex = JsonMapper.ToObject("[]");
		JsonData monsters = SM.getMonsters ();
		JsonData skill = SM.getStatus () ["charsAttr"] ["skill"] [0];
		JsonData tmpIndexs = JsonMapper.ToObject("[]");
		// Indexes of live monsters; targets are drawn only from these, so a dead monster is never
		// picked.
		for(int i = 0; i < monsters.Count;i++){
			if (!monsters[i].isTrue("isdead")) {
				tmpIndexs.Add (i);
			}
		}
		int ri = UnityEngine.Random.Range (0, tmpIndexs.Count);
		int mIndex = tmpIndexs[ri].ToInt();

		float mx = monsters[mIndex]["x"].ToFloat();
		float my = monsters[mIndex]["y"].ToFloat();
		if (monsters [mIndex].isTrue ("isBigBoss")) {
			mx += 0.5f;
			my += 0.5f;
		}
		Vector3 s = _lEffect.getScreenPosition (mx,my);
		// Each projectile starts 100 units right and up from the target's screen position and ends
		// at its board position.
		allMIndex.Add(JsonMapper.ToObject("{ \"s\":" + cc.p(s.x + 100f, s.y + 100f).ToJson() + ",\"e\":" + cc.p(mx, my).ToJson() + ",\"c\":\"red\"}"));
		int mIndex2 = -1;
		if (skill ["plus"].ToString () == "liuxinghuoyu") {
			// Removing the first pick before drawing again keeps the second target distinct; with
			// a single live monster no second meteor is cast and mIndex2 stays -1.
			tmpIndexs.RemoveAt (ri);
			if (tmpIndexs.Count > 0) {
				mIndex2 = tmpIndexs [UnityEngine.Random.Range (0, tmpIndexs.Count)].ToInt ();
				mx = monsters [mIndex2] ["x"].ToFloat ();
				my = monsters [mIndex2] ["y"].ToFloat ();
				if (monsters [mIndex2].isTrue ("isBigBoss")) {
					mx += 0.5f;
					my += 0.5f;
				}
				s = _lEffect.getScreenPosition (mx, my);
				allMIndex.Add (JsonMapper.ToObject ("{ \"s\":" + cc.p (s.x + 100f, s.y + 100f).ToJson () + ",\"e\":" + cc.p (mx, my).ToJson () + ",\"c\":\"red\"}"));
			}
		}
		_lEffect.showCaseMagic (allMIndex);
		// Hits are resolved by monster index once the 0.4-second cast animation has played; both
		// indexes are captured by the closure.
		this.scheduleOnce (delegate() {
			castMeteorAfter(mIndex);
			if (mIndex2 != -1)
				castMeteorAfter(mIndex2);
		},0.4f);
	}


}
