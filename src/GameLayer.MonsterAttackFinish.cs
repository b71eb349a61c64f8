/*
 * Resolves one exchange of blows on the board. monsterAttackFinish applies a batch of attack
 * records (monster hits on the hero and hero hits on monsters) to the shared LitJson state from
 * SM, handles deaths and their boss, elite and mutant side effects, drives the display layers, and
 * then schedules the next step of the turn. spartaCounter and bombBlast each build their own
 * records aimed at monsters and feed them back into monsterAttackFinish after a short delay.
 * Monster and status nodes are changed in place, so every later reader of SM sees the new values.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;

public partial class GameLayer : MonoBehaviour
{
	// 判定怪物传入法杖的伤害
	void monsterAttackFinish(LitJson.JsonData attacks, int nextMonster)
	{
		// Collects everything that hit the hero in this call. "d" sums ordinary damage and "dird"
		// sums manticore damage. "isblock" starts true, so the hero hit shows as blocked until an
		// unblocked damaging attack arrives.
		LitJson.JsonData heroAttack = LitJson.JsonMapper.ToObject("{ \"t\":\"h\",\"d\":0,\"ad\":0 ,\"x\":-1,\"y\":-1,\"hp\":0,\"c\":\"purple\",\"isblock\":true,\"isinvalid\":false,\"dird\":0}");

		LitJson.JsonData monsters = SM.getMonsters();
		// Indexed by monster position and sized before any slimes are spawned, so the damage loop
		// never visits monsters added in this call. A null slot means that monster took no hit.
		LitJson.JsonData[] beHurtMonsters = new LitJson.JsonData[monsters.Count];

		LitJson.JsonData status = SM.getStatus();

		LitJson.JsonData attackArray = LitJson.JsonMapper.ToObject("[]");

		bool isHeroDamage = false;
		// The hero stands at the last point of the current path. Its integer cell places skill
		// labels and spoken words.
		Vector3 heroPoint = SM.getPath().getLastPoint();

		int heroPointX = (int)heroPoint.x;
		int heroPointY = (int)heroPoint.y;

		bool isMonsterDamage = false;

		bool isHeroSkillMonk = false;

		int killMonsterQty = 0;

		// counter gathers attacker indices for the sparta counterattack. makeUpMonsters holds
		// spawned slimes, which join monsters only after the damage loop.
		LitJson.JsonData counter = LitJson.JsonMapper.ToObject("[]");
		LitJson.JsonData makeUpMonsters = LitJson.JsonMapper.ToObject("[]");

		int killMutantOrcMageNum = 0;

		// 判断英雄挨打情况
		for (int i = 0; i < attacks.Count; i++)
		{
			int damageNum = attacks[i]["d"].ToInt();
			// A target of -1 marks an attack on the hero and a value of 0 or more indexes into
			// monsters. Any other value is ignored.
			if (attacks[i]["target"].ToInt() == -1)
			{
				// 修士技能 减伤
				if (SM.isSkin("monk") && status["armor"].ToInt() > 0 && damageNum > 2)
				{
					attacks[i]["d"] = 2;
					damageNum = 2;
					isHeroSkillMonk = true;
				}

				LitJson.JsonData attackMonster = null;
				if (attacks[i].isNotNull("attacker"))
				{
					// "attacker" is an index into monsters. When it is absent, attackMonster stays
					// null and the hit counts as ordinary damage.
					attackMonster = monsters[attacks[i]["attacker"].ToInt()];
				}
				// 恶魔击飞特判
				if (attackMonster != null && SM.isMutant(attackMonster, "manticore"))
				{
					// Manticore damage goes to "dird" and is taken straight off status hp here, so
					// it is not part of the total passed to heroHurt below. It joins "d" only for
					// display, after heroHurt runs.
					heroAttack["dird"] = heroAttack["dird"].ToInt() + damageNum;
					status["hp"] = status["hp"].ToInt() - damageNum;
				} else
					heroAttack["d"] = heroAttack["d"].ToInt() + damageNum;

				isHeroDamage = true;

				// Direction and landing cell come from the last hero hit processed. "ad" is end x
				// minus start x.
				heroAttack["ad"] = attacks[i]["e"]["x"].ToInt() - attacks[i]["s"]["x"].ToInt();
				heroAttack["x"] = attacks[i]["e"]["x"];
				heroAttack["y"] = attacks[i]["e"]["y"];

				// Once a damaging unblocked hit has been seen, isblock stays false. isinvalid is
				// copied only while no damage of either kind has built up, so it follows the
				// latest zero-damage hit.
				if (heroAttack["d"].ToInt() > 0 && !attacks[i].isTrue("isblock"))
					heroAttack["isblock"] = false;
				else if (heroAttack["d"].ToInt() == 0 && heroAttack["dird"].ToInt() == 0)
					heroAttack["isinvalid"] = attacks[i].isTrue("isinvalid");

				bool fullBlocked = attacks[i].isTrue("isblock");

				// 对战士生效
				if (SM.isSkin("sparta", "sparta2") && fullBlocked)
				{
					// A fully blocked hit queues its attacker for the counterattack; the attacker
					// index is spliced into the JSON text.
					counter.Add(LitJson.JsonMapper.ToObject("{ \"target\":" + attacks[i]["attacker"].ToString() + "}"));
				}
				TASK.hurt(attacks[i], attackMonster);
			}
			// 英雄伤害怪物
			else if (attacks[i]["target"].ToInt() >= 0)
			{
				// The first hit on a monster snapshots its current hp, att and def and the color
				// of the tile the attack started from. Later hits on the same monster add into
				// this record.
				if (beHurtMonsters[attacks[i]["target"].ToInt()] == null)
					beHurtMonsters[attacks[i]["target"].ToInt()] = LitJson.JsonMapper.ToObject("{\"hp\":" + monsters[attacks[i]["target"].ToInt()]["hp"].ToString() + ",\"damage\":0,\"ad\":0,\"x\":0,\"y\":0,\"c\":" + GC.attackColor[SM.getTiles()[attacks[i]["s"]["x"].ToInt()][attacks[i]["s"]["y"].ToInt()]["color"].ToInt()].ToJsonString() + ",\"att\":" + monsters[attacks[i]["target"].ToInt()]["att"].ToString() + ",\"def\":" + monsters[attacks[i]["target"].ToInt()]["def"].ToString() + ",\"isblock\":false}");

				// Damage is summed across hits: hits of 3 and 4 on a 10-hp monster leave hp 3 and
				// damage 7. Negative damage raises hp instead.
				beHurtMonsters[attacks[i]["target"].ToInt()]["hp"] = beHurtMonsters[attacks[i]["target"].ToInt()]["hp"].ToInt() - damageNum;
				beHurtMonsters[attacks[i]["target"].ToInt()]["damage"] = beHurtMonsters[attacks[i]["target"].ToInt()]["damage"].ToInt() + damageNum;
				// Direction, color and block flag refresh only for non-negative damage, so a heal
				// does not overwrite how a real hit is shown.
				if (damageNum >= 0)
				{
					beHurtMonsters[attacks[i]["target"].ToInt()]["ad"] = attacks[i]["e"]["x"].ToInt() - attacks[i]["s"]["x"].ToInt();
					beHurtMonsters[attacks[i]["target"].ToInt()]["c"] = GC.attackColor[SM.getTiles()[attacks[i]["s"]["x"].ToInt()][attacks[i]["s"]["y"].ToInt()]["color"].ToInt()];
					beHurtMonsters[attacks[i]["target"].ToInt()]["isblock"] = attacks[i].isTrue("isblock");
				}
				beHurtMonsters[attacks[i]["target"].ToInt()]["x"] = attacks[i]["e"]["x"];
				beHurtMonsters[attacks[i]["target"].ToInt()]["y"] = attacks[i]["e"]["y"];

				isMonsterDamage = true;
				TASK.hitMons(attacks[i], monsters[attacks[i]["target"].ToInt()]);
			}
		}

		// 怪物受到伤害
		if (isMonsterDamage)
		{
			for (int i = 0; i < beHurtMonsters.Length; i++)
			{
				if (beHurtMonsters[i] != null)
				{
					// Overheal clamp: with hp 8, maxhp 10 and summed damage -5, the record hp is
					// 13. Damage is rewritten to 8 - 10 = -2 and hp is set to 10, so the shown
					// number matches the real change.
					if (beHurtMonsters[i]["hp"].ToInt() > monsters[i]["maxhp"].ToInt())
					{
						beHurtMonsters[i]["damage"] = monsters[i]["hp"].ToInt() - monsters[i]["maxhp"].ToInt();

						monsters[i]["hp"] = monsters[i]["maxhp"].ToInt();
					} else
					{
						monsters[i]["hp"] = beHurtMonsters[i]["hp"].ToInt();

						// While form is under 4, Tartarus cannot drop below the hp floor of its
						// current form. At form 1 its hp is raised back to formhp[1].
						if (monsters[i]["name"].ToString() == "tartarus" && monsters[i]["form"].ToInt() < 4 && monsters[i]["hp"].ToInt() < monsters[i]["formhp"][monsters[i]["form"].ToInt()].ToInt())
							monsters[i]["hp"] = monsters[i]["formhp"][monsters[i]["form"].ToInt()].ToInt();
					}

					bool isDrop = true;

					// Death: hp is pinned at 0 and the monster is flagged dead and reported to SM
					// and checkBoss before any boss-specific steps run.
					if (monsters[i]["hp"].ToInt() <= 0)
					{
						monsters[i]["hp"] = 0;
						monsters[i]["isdead"] = true;

						SM.killMonster(monsters[i]);
					
						//超级领主
						checkBoss(monsters[i]);

						bool isLvup = true;

						++killMonsterQty;
						if (SM.isMutant(monsters[i], "orcmage"))
							++killMutantOrcMageNum;

						bool isBossCancelDead = monsters[i].isTrue("isBigBoss");
						// 击杀怪物
						TASK.killMons(monsters[i], beHurtMonsters[i]["c"].ToString());

						// 移除冰封的技能
						if (monsters[i].isNotNull("debuff") && monsters[i]["debuff"].Count > 0)
						{
							// Killing a monster that carries a Frost debuff with the "cigubinghan"
							// plus restores 1 mp, capped at maxmp. The break limits this to one
							// point per kill.
							for (int ix = 0; ix < monsters[i]["debuff"].Count; ix++)
							{
								if (monsters[i]["debuff"][ix]["name"].ToString() == "Frost" && monsters[i]["debuff"][ix]["plus"].ToString() == "cigubinghan")
								{
									SM.getStatus()["mp"] = SM.getStatus()["mp"].ToInt() + 1;
									if (SM.getStatus()["mp"].ToInt() > SM.getStatus()["maxmp"].ToInt())
										SM.getStatus()["mp"] = SM.getStatus()["maxmp"].ToInt();
									break;
								}
							}
						}

						// 精英怪物特殊处理
						if (monsters[i]["elitetype"].ToInt() != ELITETYPE.normal)
						{
							// An elite's death weakens every other living monster. Att drops by 1
							// unless the elite is of the defence type, and def and origindef drop
							// by 1 unless it is of the attack type, so any other elite type lowers
							// both. Att and def are floored at 0, but origindef is not.
							for (int j = 0; j < monsters.Count; j++)
							{
								if (i != j && !monsters[j].isTrue("isdead"))
								{
									if (monsters[i]["elitetype"].ToInt() != ELITETYPE.defence)
									{
										monsters[j]["att"] = monsters[j]["att"].ToInt() - 1;
										if (monsters[j]["att"].ToInt() < 0)
											monsters[j]["att"] = 0;
									}

									if (monsters[i]["elitetype"].ToInt() != ELITETYPE.attack)
									{
										monsters[j]["def"] = monsters[j]["def"].ToInt() - 1;
										if (monsters[j]["def"].ToInt() < 0)
											monsters[j]["def"] = 0;
										monsters[j]["origindef"] = monsters[j]["origindef"].ToInt() - 1;
									}

								}
							}
						}

						// The slime king splits into four slimes, alternating blue and green, that
						// fill the 2x2 block from its anchor (x, y) to (x+1, y+1).
						if (monsters[i]["name"].ToString() == "slimeking")
						{
							isLvup = false;

							LitJson.JsonData newMonster1 = SM.getNewMonster("slimeblue");

							LitJson.JsonData newMonster2 = SM.getNewMonster("slimegreen");


							LitJson.JsonData newMonster3 = SM.getNewMonster("slimeblue");
							LitJson.JsonData newMonster4 = SM.getNewMonster("slimegreen");

							/** mutant**/
							if (SM.getStatus()["difficult"].ToInt() > 0)
							{
								// On any difficulty above 0, each spawned slime gets the mutant
								// setup of its own monster type.
								I.MONSTERS["slimeblue"].setMutant(newMonster1);
								I.MONSTERS["slimegreen"].setMutant(newMonster2);

								I.MONSTERS["slimeblue"].setMutant(newMonster3);
								I.MONSTERS["slimegreen"].setMutant(newMonster4);
							}

							// x + 0 y + 0
							newMonster1["x"] = monsters[i]["x"].ToInt();
							newMonster1["y"] = monsters[i]["y"].ToInt();

							newMonster2["x"] = monsters[i]["x"].ToInt() + 1;
							newMonster2["y"] = monsters[i]["y"].ToInt();

							newMonster3["x"] = monsters[i]["x"].ToInt() + 1;
							newMonster3["y"] = monsters[i]["y"].ToInt() + 1;

							newMonster4["x"] = monsters[i]["x"].ToInt();
							newMonster4["y"] = monsters[i]["y"].ToInt() + 1;


							// Spawned slimes are flagged isFromBoss and written straight onto the
							// map tiles, but they join the monsters list only at the end of this
							// method.
							newMonster1["isFromBoss"] = true;
							newMonster2["isFromBoss"] = true;
							newMonster3["isFromBoss"] = true;
							newMonster4["isFromBoss"] = true;


							makeUpMonsters.Add(newMonster1);
							makeUpMonsters.Add(newMonster2);
							makeUpMonsters.Add(newMonster3);
							makeUpMonsters.Add(newMonster4);

							LitJson.JsonData map = SM.getTiles();
							map[newMonster1["x"].ToInt()][newMonster1["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
							map[newMonster1["x"].ToInt()][newMonster1["y"].ToInt()]["monster"] = newMonster1;

							map[newMonster2["x"].ToInt()][newMonster2["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
							map[newMonster2["x"].ToInt()][newMonster2["y"].ToInt()]["monster"] = newMonster2;

							map[newMonster3["x"].ToInt()][newMonster3["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
							map[newMonster3["x"].ToInt()][newMonster3["y"].ToInt()]["monster"] = newMonster3;

							map[newMonster4["x"].ToInt()][newMonster4["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
							map[newMonster4["x"].ToInt()][newMonster4["y"].ToInt()]["monster"] = newMonster4;

							// The slime king gets its own damage record and stays out of
							// attackArray, so its numbers appear only through this separate
							// showDamages call.
							isDrop = false;

							LitJson.JsonData bossAttack = LitJson.JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" + beHurtMonsters[i]["damage"].ToString() + ",\"ad\":" + beHurtMonsters[i]["ad"].ToString() + " ,\"x\":" + beHurtMonsters[i]["x"].ToString() + ",\"y\":" + beHurtMonsters[i]["y"].ToString() + ",\"hp\":" + monsters[i]["hp"].ToString() + ",\"c\":" + beHurtMonsters[i]["c"].ToJsonString() + ",\"att\":" + beHurtMonsters[i]["att"].ToString() + ",\"def\":" + beHurtMonsters[i]["def"].ToString() + ",\"isblock\":" + beHurtMonsters[i].isTrue("isblock").ToLowerString() + "}");

							_lObject.killSlimeKing(bossAttack, new LitJson.JsonData[]{ newMonster1, newMonster2, newMonster3, newMonster4 });
							_lEffect.showDamages(LitJson.JsonMapper.ToObject("[" + bossAttack.ToJson() + "]"));

							_lEffect.showBossSkill(monsters[i]["x"].ToInt() + 0.5f, monsters[i]["y"].ToInt() + 0.5f, L.getText("slimeking_skill_label"), true);
						}

						if (monsters[i]["name"].ToString() == "tartarus")
						{
							isDrop = false;
							isLvup = false;
							// A Tartarus death uses the same kind of separate record and also
							// suppresses both kinds of drop.
							LitJson.JsonData bossAttack = LitJson.JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" + beHurtMonsters[i]["damage"].ToString() + ",\"ad\":" + beHurtMonsters[i]["ad"].ToString() + " ,\"x\":" + beHurtMonsters[i]["x"].ToString() + ",\"y\":" + beHurtMonsters[i]["y"].ToString() + ",\"hp\":" + monsters[i]["hp"].ToString() + ",\"c\":" + beHurtMonsters[i]["c"].ToJsonString() + ",\"att\":" + beHurtMonsters[i]["att"].ToString() + ",\"def\":" + beHurtMonsters[i]["def"].ToString() + ",\"isblock\":" + beHurtMonsters[i].isTrue("isblock").ToLowerString() + "}");
							_lObject.killTartarus(bossAttack);
							_lEffect.showDamages(LitJson.JsonMapper.ToObject("[" + bossAttack.ToJson() + "]"));

                            
							// Shakes this transform. The three moves sum to zero, so each 0.12 s
							// loop returns to the start, and 45 loops last about 5.4 s.
							Sequence continueBossMove = DOTween.Sequence();
							continueBossMove.Append(transform.DOBlendableMoveBy(cc.point(0.044444446f, -0.08888889f),0.03f));
							continueBossMove.Append(transform.DOBlendableMoveBy(cc.point(-0.08888889f, 0.17777778f), 0.06f));
							continueBossMove.Append(transform.DOBlendableMoveBy(cc.point(0.044444446f, -0.08888889f),0.03f));
							continueBossMove.SetLoops(45);
                            
							_lEffect.showBossWords(L.getText("tartarus_word5"));
						}

						// 增加消灭怪物数
						if (status["stageType"].ToInt() == 1)
							status["killQty"] = status["killQty"].ToInt() + 1;

						if (isLvup)
						{
							// Tiles drop for the dead monster unless it was the slime king or
							// Tartarus, both of which clear isLvup.
							_lTiles.tileDropByMonster(monsters[i], SM.getTiles());
						}
					}

					if (isDrop)
					{
						// This display record carries the monster's hp after clamping. Att and def
						// are the values snapshotted at its first hit, before any elite death in
						// this call changed them.
						attackArray.Add(LitJson.JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" + beHurtMonsters[i]["damage"].ToString() + ",\"ad\":" + beHurtMonsters[i]["ad"].ToString() + " ,\"x\":" + beHurtMonsters[i]["x"].ToString() + ",\"y\":" + beHurtMonsters[i]["y"].ToString() + ",\"hp\":" + monsters[i]["hp"].ToString() + ",\"c\":" + beHurtMonsters[i]["c"].ToJsonString() + ",\"att\":" + beHurtMonsters[i]["att"].ToString() + ",\"def\":" + beHurtMonsters[i]["def"].ToString() + ",\"isblock\":" + beHurtMonsters[i].isTrue("isblock").ToLowerString() + "}"));
					}


				}
			}
		}

		// 任何怪物死亡触发的对所有怪物附加属性
		if (killMonsterQty > 0)
		{
			// Each living orcfighter mutant gains att equal to the kills in this call, so two
			// kills give +2.
			for (int i = 0; i < monsters.Count; i++)
			{
				if (!monsters[i].isTrue("isdead") && SM.isMutant(monsters[i], "orcfighter"))
					monsters[i]["att"] = monsters[i]["att"].ToInt() + killMonsterQty;
			}
		}

		if (killMutantOrcMageNum > 0)
		{
			// After 0.4 s, each killed orcmage mutant heals every living monster by 10. With two
			// kills dhp is -20, so hp rises by 20 up to maxhp and the record shows d as -20 with
			// the "heal" color. Slimes spawned in this call are in monsters by then and are healed
			// too.
			this.scheduleOnce(delegate {
				LitJson.JsonData effects = LitJson.JsonMapper.ToObject("[]");
				for (int i = 0; i < monsters.Count; i++)
				{
					if (!monsters[i].isTrue("isdead"))
					{
						int dhp = -killMutantOrcMageNum * 10;
						monsters[i]["hp"] = monsters[i]["hp"].ToInt() - dhp;
						if (monsters[i]["hp"].ToInt() > monsters[i]["maxhp"].ToInt())
							monsters[i]["hp"] = monsters[i]["maxhp"].ToInt();


						effects.Add(LitJson.JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" + dhp.ToString() + ",\"ad\":0,\"x\":" + monsters[i]["x"].ToString() + ",\"y\":" + monsters[i]["y"].ToString() + ",\"hp\":" + monsters[i]["hp"].ToString() + ",\"c\":\"heal\",\"att\":0,\"def\":0,\"isblock\":false}"));
					}
				}
				_lObject.showHurt(effects);
				_lEffect.showDamages(effects);
				_lObject.updateMonstersAttAndDef(monsters);

			}, .4f);
		}

		if (makeUpMonsters.Count > 0)
		{
			// Each spawned slime gains +1 att for each living elite not of the defence type and +1
			// def for each not of the attack type, mirroring the elite-death penalties. Only then
			// is it appended to monsters.
			for (int i = 0; i < makeUpMonsters.Count; i++)
			{
				for (int j = 0; j < monsters.Count; j++)
				{
					if (!monsters[j].isTrue("isdead") && monsters[j]["elitetype"].ToInt() != ELITETYPE.normal)
					{
						
						if (monsters[j]["elitetype"].ToInt() != ELITETYPE.defence)
						{
							makeUpMonsters[i]["att"] = makeUpMonsters[i]["att"].ToInt() + 1;
						}

						if (monsters[j]["elitetype"].ToInt() != ELITETYPE.attack)
						{
							makeUpMonsters[i]["def"] = makeUpMonsters[i]["def"].ToInt() + 1;
						}
					}
				}
				monsters.Add(makeUpMonsters[i]);
			}
		}

		// 更新英雄数据
		if (isHeroDamage)
		{
			// Only ordinary damage reaches heroHurt; the manticore share was already taken from
			// hp.
			int beHurtNum = heroAttack["d"].ToInt();

			if (isHeroSkillMonk)
			{
				_lEffect.showHeroSkill(heroPointX, heroPointY, L.getText("monk_skill_label"));
			}

			// heroHurt's boolean result selects the armor-broken words. A low-health warning takes
			// priority when a damaging hit leaves hp plus armor at 5 or less.
			bool make_hero_armor = heroHurt(status, beHurtNum);

			if (status["hp"].ToInt() > 0)
			{
				if (beHurtNum > 0 && status["hp"].ToInt() + status["armor"].ToInt() <= 5)
					getWords(heroPointX, heroPointY, "behurt");
				else if (make_hero_armor)
					getWords(heroPointX, heroPointY, "armorbroken");
			}

			// Defeat is scheduled 1 s later, and the turn branch below is skipped because hp is no
			// longer positive.
			if (status["hp"].ToInt() <= 0)
			{
				this.scheduleOnce(delegate
				{
					gamelost();
				}, 1.0f);
			}

			// For display, the total becomes ordinary plus manticore damage, and hp is the value
			// after the hit.
			heroAttack["d"] = heroAttack["d"].ToInt() + heroAttack["dird"].ToInt();
			heroAttack["hp"] = status["hp"].ToInt();

			// 更新ui
			_lUI.updateHP(status["hp"].ToInt(), status["maxhp"].ToInt());
			_lUI.updateArmor(status["armor"].ToInt(), status["maxarmor"].ToInt());

			// The hero record goes last in attackArray, after all monster records.
			attackArray.Add(heroAttack);
		}

		// 移动怪物受击动作
		_lObject.updateMonstersAttAndDef(monsters);
		// Monster stats are refreshed before the hurt animations and damage numbers for the whole
		// batch.
		_lObject.showHurt(attackArray);


		_lEffect.showDamages(attackArray);

		// 判断怪物攻击
		// 还活着，就判断 怪物攻击了。
		if (status["hp"].ToInt() > 0)
		{
			// If every monster is dead, the floor check runs after 0.5 s, or after 5 s when
			// SM.hasBoss reports tartarus. Otherwise a sparta counter runs if any hit was fully
			// blocked, and if not, the next monster attacks after 0.2 s.
			if (SM.isKillAllMonster())
			{
				float timeout = .5f;
				if (SM.hasBoss("tartarus", true))
				{
					timeout = 5.0f;
				}
				this.scheduleOnce(delegate
				{
					checkPassFloor();
				},timeout);
			} else if(SM.isSkin("sparta","sparta2") && counter.Count > 0)
			{
				this.scheduleOnce(delegate
					{
						spartaCounter(counter, nextMonster);
					}, .2f);				
			}else 
			{
				this.scheduleOnce(delegate
				{
					monsterAttack(nextMonster);
				}, .2f);
			}
		}
	}

	/// <summary>
	/// The hero strikes back at each queued attacker that is still alive, using the hero's def for
	/// the element of the tile it stands on.
	/// </summary>
	void spartaCounter(LitJson.JsonData counter, int nextMonster){
		LitJson.JsonData mons = SM.getMonsters();
		GamePath path = SM.getPath();
		UnityEngine.Vector3 pdot = path.getLastPoint();
		LitJson.JsonData attackArray = LitJson.JsonMapper.ToObject("[]");

		// Hero stats are taken at the last point of the path, the same cell that sets the attack
		// area and element.
		LitJson.JsonData heroData = this.getStatusOnPath(SM.getStatus(), path.getPath(), SM.getTiles(), path.getPath().Count - 1);

		LitJson.JsonData attackArea = null;
		int type = 0;
		// Only the monk class looks up the Release buff for the current tile color. The result
		// selects the attack area variant, which defaults to 0.
		if (SM.getStatus()["class"].ToString() == "monk")
		{
			type = SM.hasBuff("Release", SM.getTiles()[(int)pdot.x][(int)pdot.y]["color"]);
		}
		attackArea = SM.getHero().getAttackArea((int)pdot.x, (int)pdot.y, SM.getTiles()[(int)pdot.x][(int)pdot.y]["color"].ToInt(), type);

		for (int i = 0; i < counter.Count; i++) {
			int target = counter[i]["target"].ToInt();
			if (mons.isNotNull(target) && !mons[target].isTrue("isdead"))
			{
				//攻击怪物的坐标
				float x = mons[target]["x"].ToInt();
				float y = mons[target]["y"].ToInt();

				if (mons[target].isTrue("isBigBoss"))
				{
					x = mons[target]["x"].ToInt() + .5f;
					y = mons[target]["y"].ToInt() + .5f;
				}

				int manaMulti = 1;
				// The multiplier is 2, or 3 for the sparta2 skin, when the attacker's anchor cell
				// lies in the hero's attack area. A big boss also qualifies if any other cell of
				// its 2x2 block is in range.
				if (attackArea[mons[target]["x"].ToInt()][mons[target]["y"].ToInt()].Equals(true))
				{
					manaMulti = 2;
					if(SM.isSkin("sparta2"))
						manaMulti = 3;
				} else
					if (mons[target].isTrue("isBigBoss"))
					{
						if (attackArea[mons[target]["x"].ToInt() + 1][mons[target]["y"].ToInt()].Equals(true) || attackArea[mons[target]["x"].ToInt()][mons[target]["y"].ToInt() + 1].Equals(true) || attackArea[mons[target]["x"].ToInt() + 1][mons[target]["y"].ToInt() + 1].Equals(true))
						{
							manaMulti = 2; if(SM.isSkin("sparta2"))
								manaMulti = 3;
						}
					}

				// Damage is element def times multiplier minus monster def, so def 5, multiplier 2
				// and monster def 3 give 7.
				int attackval = heroData["charsAttr"][GC.elementName[SM.getTiles()[(int)pdot.x][(int)pdot.y]["color"].ToInt()]]["def"].ToInt() * manaMulti - mons[target]["def"].ToInt();

				bool isBlock = false;
				// A result of 0 or less becomes a blocked hit of 1, or of 0 for a gargoyle mutant.
				if (attackval <= 0)
				{
					attackval = 1;
					isBlock = true;
					if (SM.isMutant(mons[target], "gargoyle"))
						attackval = 0;
				}

				// The record has the shape monsterAttackFinish reads: target index, start s, end
				// e, color and d. A big boss is aimed at the center of its 2x2 block.
				attackArray.Add(LitJson.JsonMapper.ToObject("{\"target\":" + target.ToString() + ",\"s\":" + cc.p(pdot.x, pdot.y).ToJson() + ",\"e\":" + cc.p(x, y).ToJson() + ",\"c\":" + GC.attackColor[SM.getTiles()[(int)pdot.x][(int)pdot.y]["color"].ToInt()].ToJsonString() + ",\"d\":" + attackval.ToString() + ",\"v\":true,\"isblock\":" + isBlock.ToLowerString() + "}"));
			}

		}

		// 英雄伤害怪物
		if (attackArray.Count > 0)
		{
			_lEffect.showHeroSkill((int)pdot.x, (int)pdot.y, L.getText("sparta_skill_label"));
			_lEffect.showAttacks(attackArray);

			// Every counter record targets a monster, so the nested monsterAttackFinish queues no
			// new counter and moves on to monsterAttack(nextMonster) unless the floor is cleared.
			this.scheduleOnce(()=>monsterAttackFinish(attackArray, nextMonster),.2f );
		}else
		monsterAttack(nextMonster);
	}

	void bombBlast()
	{
		// The blast is centered on SM.getStartpoint.
		UnityEngine.Vector3 dot = SM.getStartpoint();

		// The offsets form a cross reaching 9 cells in each direction, with the center listed
		// once. On the 9x9 board this covers the center's whole row and column.
		List<LitJson.JsonData> aoe = new List<LitJson.JsonData> ();
		aoe.Add (cc.p (0, -9));
		aoe.Add (cc.p (0, -8));
		aoe.Add (cc.p (0, -7));
		aoe.Add (cc.p (0, -6));
		aoe.Add (cc.p (0, -5));
		aoe.Add (cc.p (0, -4));
		aoe.Add (cc.p (0, -3));
		aoe.Add (cc.p (0, -2));
		aoe.Add (cc.p (0, -1));
		aoe.Add (cc.p (0, 0));
		aoe.Add (cc.p (0, 1));
		aoe.Add (cc.p (0, 2));
		aoe.Add (cc.p (0, 3));
		aoe.Add (cc.p (0, 4));
		aoe.Add (cc.p (0, 5));
		aoe.Add (cc.p (0, 6));
		aoe.Add (cc.p (0, 7));
		aoe.Add (cc.p (0, 8));
		aoe.Add (cc.p (0, 9));

		aoe.Add (cc.p (-9, 0));
		aoe.Add (cc.p (-8, 0));
		aoe.Add (cc.p (-7, 0));
		aoe.Add (cc.p (-6, 0));
		aoe.Add (cc.p (-5, 0));
		aoe.Add (cc.p (-4, 0));
		aoe.Add (cc.p (-3, 0));
		aoe.Add (cc.p (-2, 0));
		aoe.Add (cc.p (-1, 0));
		aoe.Add (cc.p (1, 0));
		aoe.Add (cc.p (2, 0));
		aoe.Add (cc.p (3, 0));
		aoe.Add (cc.p (4, 0));
		aoe.Add (cc.p (5, 0));
		aoe.Add (cc.p (6, 0));
		aoe.Add (cc.p (7, 0));
		aoe.Add (cc.p (8, 0));
		aoe.Add (cc.p (9, 0));

		int heroPointX = (int)dot.x;
		int heroPointY = (int)dot.y;

		// A 9x9 grid of flags; offsets that land off the board are dropped by the bounds check.
		LitJson.JsonData inRange = Tool.createIntArray(9, 9, false);

		for (int i = 0; i < aoe.Count; i++)
		{
			int x = heroPointX + aoe [i] ["x"].ToInt ();
			int y = heroPointY + aoe [i] ["y"].ToInt ();
			if(x >= 0 && x < 9 && y >= 0 && y < 9)
				inRange [x] [y] = true;
		}

		LitJson.JsonData attackArray = LitJson.JsonMapper.ToObject("[]");

		LitJson.JsonData mons = SM.getMonsters();

		for (int i = 0; i < mons.Count; i++)
		{
			if (!mons[i].isTrue("isdead"))
			{
				float x = mons[i]["x"].ToInt();
				float y = mons[i]["y"].ToInt();

				if (mons[i].isTrue("isBigBoss"))
				{
					x = mons[i]["x"].ToInt() + .5f;
					y = mons[i]["y"].ToInt() + .5f;
				}

				bool isBlock = false;

				// Here isBlock means the monster is hit: its anchor cell, or for a big boss any
				// cell of its 2x2 block, lies in the cross.
				if (inRange[mons[i]["x"].ToInt()][mons[i]["y"].ToInt()].Equals(true))
				{
					isBlock = true;
				} else
					if (mons[i].isTrue("isBigBoss"))
					{
						if (inRange[mons[i]["x"].ToInt() + 1][mons[i]["y"].ToInt()].Equals(true) || inRange[mons[i]["x"].ToInt()][mons[i]["y"].ToInt() + 1].Equals(true) || inRange[mons[i]["x"].ToInt() + 1][mons[i]["y"].ToInt() + 1].Equals(true))
						{
							isBlock = true; 
						}
					}

				if (isBlock)
				{
					// Every hit monster takes the same stored bombdmg, which is reset to 0 once
					// all records are built.
					int attackval = SM.getStatus()["skinParam"]["bombdmg"].ToInt();

					bool isBlock1 = false;

					attackArray.Add(LitJson.JsonMapper.ToObject("{\"target\":" + i.ToString() + ",\"s\":" + cc.p(heroPointX, heroPointY).ToJson() + ",\"e\":" + cc.p(x, y).ToJson() + ",\"c\":\"red\",\"d\":" + attackval.ToString() + ",\"v\":true,\"isblock\":" + isBlock1.ToLowerString() + "}"));
				}
			}
		}

		_lObject.bombBlast();

		SM.getStatus()["skinParam"]["bombdmg"] = 0;
		// After 0.5 s the blast effect plays at the center and tiles drop there through
		// tileDropByMonkey.
		this.scheduleOnce(delegate
		{
			this._lObject.showBlast(heroPointX, heroPointY, SM.getTiles());
			this.tileDropByMonkey(cc.p(heroPointX, heroPointY).ToJson());
		}, .5f);

		// 英雄伤害怪物
		if (attackArray.Count > 0)
		{
			// Both branches pass the current monster count as nextMonster.
			this.scheduleOnce(delegate
			{
				monsterAttackFinish(attackArray, SM.getMonsters().Count);
			}, .5f);
		} else
			this.scheduleOnce(delegate
			{
				monsterAttack(SM.getMonsters().Count);
			}, .5f);
	}
}
