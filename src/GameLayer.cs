/*
 * Walks a proposed move path one point at a time and builds a preview of its outcome. Working
 * monster, status and tile values come from the Tool copy helpers applied to the arguments. Each
 * point after the first marks its tile as moved, spends steps, and applies skin and passive
 * effects. It then fills each monster's tempDmg and tempHurt and gives the path point a yellow or
 * red colour. Two layers run side by side: monsters and status carry effects into later points,
 * while resultMonsters and resultStatus are rebuilt from them at every ordinary point and hold
 * that point's one-off bonuses and damage. The GamePath passive list is cleared first and gets one
 * entry per ordinary point.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class GameLayer : MonoBehaviour
{
	/// <summary>
	/// p is the path, with p[0] as the point the hero stands on; m, s and t are the monster array,
	/// the status object and the tile grid indexed [x][y]. Returns a JsonData with monsters, status
	/// and tiles keys. It also writes pointcolor and linecolor into the PathPoint objects of p, so
	/// the caller reads danger colours from the list it passed in, not from the return value.
	/// </summary>
	private LitJson.JsonData checkPathDanger(List<PathPoint> p, LitJson.JsonData m, LitJson.JsonData s, LitJson.JsonData t)
	{
		// The rest of the method reads and writes only these three values and never refers to m, s
		// or t again by name.
		LitJson.JsonData status = Tool.copyJson(s);
		LitJson.JsonData monsters = Tool.copyArray(m);
		LitJson.JsonData tiles = Tool.copyTiles(t);
		// Loop indices shared by every loop below. Many loops reuse d and g, so any inner loop
		// must use a different index than the loop around it.
		int d = 0;
		int g = 0;
		int i = 0;
		int j = 0;
		GamePath gamePath = SM.getPath();
		// The passive list is emptied before the walk; pushPassive further down adds one entry per
		// ordinary point.
		gamePath.clearPassive();
		// Monsters already flagged isExciting before any movement get their label again, so the
		// preview shows the state carried in from the start position.
		if (SM.isSkin("gothic", "gothic2"))
		{
			for (d = 0; d < monsters.Count; d++)
			{
				if (! monsters[d].isTrue("isdead") && monsters[d].isTrue("isExciting"))
				{
					monsters[d]["skilllabel"] = L.getText("gothic_skill_label");
				}
			}
		}
		// Until a point rebuilds them, the result layers are the working layers themselves. A path
		// of zero or one point skips the loop and returns them as they are, apart from the gothic
		// labels.
		LitJson.JsonData resultMonsters = monsters;
		LitJson.JsonData resultStatus = status;
		// Processing starts at index 1 because p[0] is the starting position, not a move.
		if (p.Count > 1)
		{
			for (i = 1; i < p.Count; i++)
			{
				// tile comes from the working grid, so the moved flag ends up in the returned
				// tiles. Every path point must lie on the grid or this indexing fails.
				LitJson.JsonData tile = tiles[(int)p[i].point.x][(int)p[i].point.y];
				tile["moved"] = true;
				// A flash move passes over passTile. A living monster there (tile type MONSTER or
				// 5) loses def. This runs for every kind of point, charge and ice points included.
				if (p[i].isFlash && SM.isSkin("ninja", "ninja2"))
				{
					Vector3 passTile = p[i].passTile;
					if (tiles[(int)passTile.x][(int)passTile.y]["type"].ToInt() == (int)TILETYPE.MONSTER || tiles[(int)passTile.x][(int)passTile.y]["type"].ToInt() == 5)
					{
						LitJson.JsonData passMonster = tiles[(int)passTile.x][(int)passTile.y]["monster"];
						if (! passMonster.isTrue("isdead"))
						{
							for (d = 0; d < monsters.Count; d++)
							{
								// The monster on the tile is matched to the working array by its x
								// and y, and the first living match takes the whole reduction.
								if (! monsters[d].isTrue("isdead") && monsters[d]["x"].ToInt() == passMonster["x"].ToInt() && monsters[d]["y"].ToInt() == passMonster["y"].ToInt())
								{
									int defDown = 2;
									if (SM.isSkin("ninja2"))
									{
										defDown = 3;
									}
									// def drops by 2, or 3 for ninja2, and is clamped at 0.
									// origindef drops by the full amount with no clamp. Example:
									// def 1, origindef 1 with ninja2 gives def 0 and origindef -2.
									monsters[d]["def"] = monsters[d]["def"].ToInt() - defDown;
									if (monsters[d]["def"].ToInt() < 0)
									{
										monsters[d]["def"] = 0;
									}
									monsters[d]["origindef"] = monsters[d]["origindef"].ToInt() - defDown;
									// ninjadown starts at 0 on first use. It then accumulates
									// every reduction so the total can be given back when the
									// monster is hit later on the path; in the example above it
									// becomes 3.
									if (! monsters[d].isNotNull("ninjadown"))
									{
										monsters[d]["ninjadown"] = 0;
									}
									monsters[d]["ninjadown"] = monsters[d]["ninjadown"].ToInt() + defDown;
									break;
								}
							}
						}
					}
				}
				// A barserkar charge point skips the step cost, the passives, the danger colouring
				// and the normal attack work. It only rebuilds the result layers and scores the
				// charge target.
				if (p[i].isBarserkarCharge)
				{
					resultMonsters = Tool.copyArray(monsters);
					resultStatus = Tool.copyJson(status);
					resultStatus["charsAttr"] = Tool.copyJson(status["charsAttr"]);
					resultStatus["passiveParam"] = Tool.copyJson(status["passiveParam"]);
					// isshow is set only for the colour of the last path point, here and in the
					// ordinary branch.
					if (tile["color"].ToInt() != 0 && i == p.Count - 1)
					{
						resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["isshow"] = true;
					}
					resultStatus["skinParam"]["label"] = L.getText("barserkar_skill_label");
					Vector3 chargeTarget = p[i].chargeTarget;
					// The charge scores only when chargeTarget is on the board (noRightTile false)
					// and holds a monster that is not dead.
					if (! noRightTile(chargeTarget.x, chargeTarget.y) && tiles[(int)chargeTarget.x][(int)chargeTarget.y].isNotNull("monster") && ! tiles[(int)chargeTarget.x][(int)chargeTarget.y]["monster"].isTrue("isdead"))
					{
						LitJson.JsonData chargeMonster = tiles[(int)chargeTarget.x][(int)chargeTarget.y]["monster"];
						for (d = 0; d < resultMonsters.Count; d++)
						{
							if (resultMonsters[d]["x"].ToInt() == chargeMonster["x"].ToInt() && resultMonsters[d]["y"].ToInt() == chargeMonster["y"].ToInt())
							{
								// Base charge damage is 4, and barserkar2 adds 2 per cell of
								// chargeRoute. Example: a 3-cell route gives 4 + 6 = 10. The value
								// goes straight into tempDmg with no def subtracted, and tempHurt
								// is fixed at purple.
								int chargeDmg = 4;
								if (SM.isSkin("barserkar2"))
								{
									chargeDmg += p[i].chargeRoute.Count * 2;
								}
								resultMonsters[d]["tempDmg"] = chargeDmg;
								resultMonsters[d]["tempHurt"] = "purple";
								break;
							}
						}
					}
				}
				else if (! p[i].isIce)
				{
					// Ordinary, non-ice points. passive holds the passive shown for this point.
					// Each later block that fires overwrites it, so when several fire only the one
					// latest in this sequence is pushed.
					LitJson.JsonData passive = null;
					// hitList gets one entry per monster attack offset that lands on this point.
					// attackList gets one entry per hero hit as {target, att, def}. target is a
					// monsters index, or -3 for the trap entries added near the end of this
					// branch.
					LitJson.JsonData hitList = LitJson.JsonMapper.ToObject("[]");
					LitJson.JsonData attackList = LitJson.JsonMapper.ToObject("[]");
					// Tiles of colour 0 skip every stat-growth block below, as well as the cowboy
					// flag and isshow further down.
					if (tile["color"].ToInt() != 0)
					{
						// Writes to status in this part happen before resultStatus is rebuilt, so
						// they show in this point's preview and in every later point. jinjijiebei
						// adds 1 def only where it is active and the armor of the latest result
						// layer is 0 or less; otherwise it adds 0.
						if (SM.hasNewPassive("jinjijiebei", "earth"))
						{
							int defBonus = 0;
							if (SM.isNewPassive("jinjijiebei", (int)p[i].point.x, (int)p[i].point.y) && resultStatus["armor"].ToInt() <= 0)
							{
								defBonus = 1;
								passive = LitJson.JsonMapper.ToObject(" { \"name\":\"jinjijiebei\"}");
							}
							status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"] = status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"].ToInt() + defBonus;
						}
						// baibuchuanyang checks the eight neighbours of the point, or only the
						// four orthogonal ones when baibuchuanyang2 is held. It reads
						// SM.getTiles(), not the working tiles, and skips neighbours off the
						// board.
						if (SM.hasNewPassive("baibuchuanyang", "earth") || SM.hasNewPassive("baibuchuanyang2", "earth"))
						{
							int attBonus = 0;
							if (SM.isNewPassive("baibuchuanyang", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("baibuchuanyang2", (int)p[i].point.x, (int)p[i].point.y))
							{
								List<Vector3> allDirections = new List<Vector3>();
								allDirections.Add(cc.point(- 1f, 0f));
								allDirections.Add(cc.point(1f, 0f));
								allDirections.Add(cc.point(0f, - 1f));
								allDirections.Add(cc.point(0f, 1f));
								allDirections.Add(cc.point(- 1f, 1f));
								allDirections.Add(cc.point(1f, 1f));
								allDirections.Add(cc.point(- 1f, - 1f));
								allDirections.Add(cc.point(1f, - 1f));
								List<Vector3> directions = allDirections;
								if (SM.hasNewPassive("baibuchuanyang2", "earth"))
								{
									List<Vector3> crossDirections = new List<Vector3>();
									crossDirections.Add(cc.point(- 1f, 0f));
									crossDirections.Add(cc.point(1f, 0f));
									crossDirections.Add(cc.point(0f, - 1f));
									crossDirections.Add(cc.point(0f, 1f));
									directions = crossDirections;
								}
								// Any immovable trap or any living monster (type MONSTER or 5) in
								// the ring blocks the bonus. An empty ring gives att +1 for the
								// tile colour.
								bool isClear = true;
								for (d = 0; d < directions.Count; d++)
								{
									if (SM.getTiles().isNotNull((int)p[i].point.x + (int)directions[d].x) && SM.getTiles()[(int)p[i].point.x + (int)directions[d].x].isNotNull((int)p[i].point.y + (int)directions[d].y))
									{
										LitJson.JsonData neighborTile = SM.getTiles()[(int)p[i].point.x + (int)directions[d].x][(int)p[i].point.y + (int)directions[d].y];
										if (neighborTile["type"].ToInt() == (int)TILETYPE.TRAP && ! neighborTile["trap"].isTrue("canMove"))
										{
											isClear = false;
										}
										else if (neighborTile["type"].ToInt() == (int)TILETYPE.MONSTER || neighborTile["type"].ToInt() == 5)
										{
											if (! neighborTile["monster"].isTrue("isdead"))
											{
												isClear = false;
											}
										}
									}
								}
								if (isClear)
								{
									attBonus = 1;
									passive = LitJson.JsonMapper.ToObject("{ \"name\":\"baibuchuanyang\"}");
								}
							}
							status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() + attBonus;
						}
						// The per-colour growth (attup and defup) applies on every coloured point
						// except a qixi point while isFirstFire is still true. The qixi block
						// further down then clears that flag.
						if (! SM.isNewPassive("qixi", (int)p[i].point.x, (int)p[i].point.y) || ! status["passiveParam"].isTrue("isFirstFire"))
						{
							// On top of the normal growth, darkelf skins give +1 att to the two
							// charsAttr entries the switch names for the tile colour, and darkelf2
							// also gives +2 def to the same two. Example: colour 1 raises water
							// and earth att by 1. Colours outside 1 to 3 get no cross bonus.
							if (SM.isSkin("darkelf", "darkelf2"))
							{
								status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() + status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["attup"].ToInt();
								status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"] = status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"].ToInt() + status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["defup"].ToInt();
								switch (tile["color"].ToInt())
								{
								case 1 :
									status["charsAttr"]["water"]["att"] = status["charsAttr"]["water"]["att"].ToInt() + 1;
									status["charsAttr"]["earth"]["att"] = status["charsAttr"]["earth"]["att"].ToInt() + 1;
									break;
								case 2 :
									status["charsAttr"]["fire"]["att"] = status["charsAttr"]["fire"]["att"].ToInt() + 1;
									status["charsAttr"]["earth"]["att"] = status["charsAttr"]["earth"]["att"].ToInt() + 1;
									break;
								case 3 :
									status["charsAttr"]["fire"]["att"] = status["charsAttr"]["fire"]["att"].ToInt() + 1;
									status["charsAttr"]["water"]["att"] = status["charsAttr"]["water"]["att"].ToInt() + 1;
									break;
								}
								if (SM.isSkin("darkelf2"))
								{
									switch (tile["color"].ToInt())
									{
									case 1 :
										status["charsAttr"]["water"]["def"] = status["charsAttr"]["water"]["def"].ToInt() + 2;
										status["charsAttr"]["earth"]["def"] = status["charsAttr"]["earth"]["def"].ToInt() + 2;
										break;
									case 2 :
										status["charsAttr"]["fire"]["def"] = status["charsAttr"]["fire"]["def"].ToInt() + 2;
										status["charsAttr"]["earth"]["def"] = status["charsAttr"]["earth"]["def"].ToInt() + 2;
										break;
									case 3 :
										status["charsAttr"]["fire"]["def"] = status["charsAttr"]["fire"]["def"].ToInt() + 2;
										status["charsAttr"]["water"]["def"] = status["charsAttr"]["water"]["def"].ToInt() + 2;
										break;
									}
								}
							}
							else
							{
								status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() + status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["attup"].ToInt();
								status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"] = status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"].ToInt() + status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["defup"].ToInt();
							}
						}
						// Each coloured point moves the gothic effect. Every exciting monster is
						// first restored, and then living monsters next to the new point are
						// marked and weakened. excitingDef is 1, or 2 when SM.getSkinRank() is 3
						// or more.
						if (SM.isSkin("gothic", "gothic2"))
						{
							int excitingDef = 1;
							if (SM.getSkinRank() >= 3)
							{
								excitingDef = 2;
							}
							for (d = 0; d < monsters.Count; d++)
							{
								if (! monsters[d].isTrue("isdead") && monsters[d].isTrue("isExciting"))
								{
									// Restoring raises origindef by excitingDef and sets def to
									// origindef rather than adding to def, so def follows
									// origindef from here on. The clamp keeps def at 0 or above.
									monsters[d]["isExciting"] = false;
									monsters[d]["origindef"] = monsters[d]["origindef"].ToInt() + excitingDef;
									monsters[d]["def"] = monsters[d]["origindef"].ToInt();
									if (monsters[d]["def"].ToInt() < 0)
									{
										monsters[d]["def"] = 0;
									}
									monsters[d]["skilllabel"] = null;
								}
							}
							// normalAround is the eight cells around a one-cell monster.
							// bossAround is the twelve-cell ring around a big boss, which the code
							// treats as covering x to x+1 and y to y+1.
							List<Vector3> normalAround = new List<Vector3>();
							normalAround.Add(cc.point(- 1f, 0f));
							normalAround.Add(cc.point(- 1f, 1f));
							normalAround.Add(cc.point(0f, 1f));
							normalAround.Add(cc.point(1f, 1f));
							normalAround.Add(cc.point(1f, 0f));
							normalAround.Add(cc.point(1f, - 1f));
							normalAround.Add(cc.point(0f, - 1f));
							normalAround.Add(cc.point(- 1f, - 1f));
							List<Vector3> normalOffsets = normalAround;
							List<Vector3> bossAround = new List<Vector3>();
							bossAround.Add(cc.point(- 1f, 0f));
							bossAround.Add(cc.point(- 1f, 1f));
							bossAround.Add(cc.point(- 1f, 2f));
							bossAround.Add(cc.point(0f, 2f));
							bossAround.Add(cc.point(1f, 2f));
							bossAround.Add(cc.point(2f, 2f));
							bossAround.Add(cc.point(2f, 1f));
							bossAround.Add(cc.point(2f, 0f));
							bossAround.Add(cc.point(2f, - 1f));
							bossAround.Add(cc.point(1f, - 1f));
							bossAround.Add(cc.point(0f, - 1f));
							bossAround.Add(cc.point(- 1f, - 1f));
							List<Vector3> bossOffsets = bossAround;
							for (d = 0; d < monsters.Count; d++)
							{
								if (! monsters[d].isTrue("isdead"))
								{
									List<Vector3> offsets;
									if (monsters[d].isTrue("isBigBoss"))
									{
										offsets = bossOffsets;
									}
									else
									{
										offsets = normalOffsets;
									}
									for (g = 0; g < offsets.Count; g++)
									{
										// The offsets are distinct, so a monster is marked at most
										// once per point. Marking lowers both origindef and def by
										// excitingDef and clamps only def. Example: def 3,
										// origindef 3 and excitingDef 2 make both 1.
										if (((float)p[i].point.x).CompareTo((float)monsters[d]["x"].ToInt() + offsets[g].x) == 0 && ((float)p[i].point.y).CompareTo((float)monsters[d]["y"].ToInt() + offsets[g].y) == 0)
										{
											monsters[d]["isExciting"] = true;
											monsters[d]["skilllabel"] = L.getText("gothic_skill_label");
											monsters[d]["origindef"] = monsters[d]["origindef"].ToInt() - excitingDef;
											monsters[d]["def"] = monsters[d]["def"].ToInt() - excitingDef;
											if (monsters[d]["def"].ToInt() < 0)
											{
												monsters[d]["def"] = 0;
											}
										}
									}
								}
							}
						}
					}
					// Only the monk and archer classes pass a buff level into getAttackArea: monk
					// uses the Release buff for this colour, archer the Dagger buff. Every other
					// class passes 0.
					int buffLevel = 0;
					if (SM.getStatus()["class"].ToString() == "monk")
					{
						buffLevel = SM.hasBuff("Release", tile["color"]);
					}
					else if (SM.getStatus()["class"].ToString() == "archer")
					{
						buffLevel = SM.hasBuff("Dagger", tile["color"]);
					}
					// attackArea is a grid indexed [x][y] whose true cells are hit from this
					// point. The Target buff replaces it with the result of getTargetAttackArea.
					LitJson.JsonData attackArea = SM.getHero().getAttackArea((int)p[i].point.x, (int)p[i].point.y, tile["color"].ToInt(), buffLevel);
					if (SM.hasBuff("Target") == 1)
					{
						attackArea = getTargetAttackArea(attackArea, tile["color"].ToInt());
					}
					// The result layers are rebuilt here, after all stat growth for this point.
					// From now on, writes to resultMonsters or resultStatus apply to this point
					// only, while writes to monsters or status carry forward. charsAttr and
					// passiveParam also go through Tool.copyJson on their own.
					resultMonsters = Tool.copyArray(monsters);
					resultStatus = Tool.copyJson(status);
					resultStatus["charsAttr"] = Tool.copyJson(status["charsAttr"]);
					resultStatus["passiveParam"] = Tool.copyJson(status["passiveParam"]);
					if (tile["color"].ToInt() != 0)
					{
						if (i == p.Count - 1)
						{
							resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["isshow"] = true;
						}
						// For cowboy skins, the first visit to each colour sets a skinParam flag
						// in both layers. Once fire, water and earth are all set, the cowboy label
						// is shown. A colour that is already flagged does nothing.
						if (SM.isSkin("cowboy", "cowboy2") && ! status["skinParam"].isTrue(GC.elementName[tile["color"].ToInt()]))
						{
							status["skinParam"][GC.elementName[tile["color"].ToInt()]] = true;
							resultStatus["skinParam"][GC.elementName[tile["color"].ToInt()]] = true;
							if (status["skinParam"].isTrue("fire") && status["skinParam"].isTrue("water") && status["skinParam"].isTrue("earth"))
							{
								resultStatus["skinParam"]["label"] = L.getText("cowboy_skill_label");
							}
						}
					}
					// costStep decides whether step drops at this point. Smoke on this cell, a
					// trap-walking passive on a movable trap, a fly tile and a first qixi point
					// each make the move free.
					bool costStep = true;
					if (SM.hasBuff("Smoke", cc.p((int)p[i].point.x, (int)p[i].point.y)) == 1)
					{
						costStep = false;
					}
					// The three trap-walking passives share one pattern. On a trap whose canMove
					// is true the move is free; the second form adds 2 att, and the third adds 2
					// att and 2 def, to this point's result only. The first form gives no stat
					// bonus.
					if (SM.isNewPassive("tahuoxingxue", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("tahuoxingxue2", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("tahuoxingxue3", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (tile["type"].ToInt() == (int)TILETYPE.TRAP && tile["trap"].isTrue("canMove"))
						{
							if (SM.isNewPassive("tahuoxingxue2", (int)p[i].point.x, (int)p[i].point.y))
							{
								resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() + 2;
							}
							else if (SM.isNewPassive("tahuoxingxue3", (int)p[i].point.x, (int)p[i].point.y))
							{
								resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() + 2;
								resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"].ToInt() + 2;
							}
							passive = LitJson.JsonMapper.ToObject("{ \"name\":\"tahuoxingxue\"}");
							costStep = false;
						}
					}
					if (SM.isNewPassive("panbingzhe", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("panbingzhe2", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("panbingzhe3", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (tile["type"].ToInt() == (int)TILETYPE.TRAP && tile["trap"].isTrue("canMove"))
						{
							if (SM.isNewPassive("panbingzhe2", (int)p[i].point.x, (int)p[i].point.y))
							{
								resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() + 2;
							}
							else if (SM.isNewPassive("panbingzhe3", (int)p[i].point.x, (int)p[i].point.y))
							{
								resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() + 2;
								resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"].ToInt() + 2;
							}
							passive = LitJson.JsonMapper.ToObject("{ \"name\":\"panbingzhe\"}");
							costStep = false;
						}
					}
					if (SM.isNewPassive("handizhanxue", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("handizhanxue2", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("handizhanxue3", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (tile["type"].ToInt() == (int)TILETYPE.TRAP && tile["trap"].isTrue("canMove"))
						{
							if (SM.isNewPassive("handizhanxue2", (int)p[i].point.x, (int)p[i].point.y))
							{
								resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() + 2;
							}
							else if (SM.isNewPassive("handizhanxue3", (int)p[i].point.x, (int)p[i].point.y))
							{
								resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() + 2;
								resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"].ToInt() + 2;
							}
							passive = LitJson.JsonMapper.ToObject("{ \"name\":\"handizhanxue\"}");
							costStep = false;
						}
					}
					// A fly tile is always free. The fairy label appears only when a fairy skin
					// actually flies there.
					if (p[i].isFlyTile)
					{
						costStep = false;
						if (SM.isSkin("fairy", "fairy2") && p[i].isFly)
						{
							resultStatus["skinParam"]["label"] = L.getText("fairy_skill_label");
						}
					}
					if (p[i].isFlash && SM.isSkin("ninja", "ninja2"))
					{
						resultStatus["skinParam"]["label"] = L.getText("ninja_skill_label");
					}
					// qixi makes only its first use free. Clearing isFirstFire in status means
					// later qixi points on this path pay the step and get the normal growth.
					if (SM.isNewPassive("qixi", (int)p[i].point.x, (int)p[i].point.y) && status["passiveParam"].isTrue("isFirstFire"))
					{
						costStep = false;
						status["passiveParam"]["isFirstFire"] = false;
						passive = LitJson.JsonMapper.ToObject("{\"name\":\"qixi\"}");
					}
					// maxstep always drops by 1, while step drops only when costStep is true. Both
					// clamp at 0 and are then written into the result. Example: step 3, maxstep 5
					// on a fly tile gives step 3, maxstep 4; step 0 on a normal tile stays 0.
					if (costStep)
					{
						status["charsAttr"]["step"] = status["charsAttr"]["step"].ToInt() - 1;
					}
					status["charsAttr"]["maxstep"] = status["charsAttr"]["maxstep"].ToInt() - 1;
					if (status["charsAttr"]["step"].ToInt() < 0)
					{
						status["charsAttr"]["step"] = 0;
					}
					if (status["charsAttr"]["maxstep"].ToInt() < 0)
					{
						status["charsAttr"]["maxstep"] = 0;
					}
					resultStatus["charsAttr"]["step"] = status["charsAttr"]["step"];
					resultStatus["charsAttr"]["maxstep"] = status["charsAttr"]["maxstep"];
					// Points start yellow. The trap and dark knight checks below turn both colours
					// red; the cyclops and satan checks later set only pointcolor.
					p[i].pointcolor = "yellow";
					p[i].linecolor = "yellow";
					// Every trap tile on the grid is checked at every point. If the grid returned
					// by getAttackArea for that trap marks this point true, the point turns red,
					// unless a trap-walking passive is active here.
					for (d = 0; d < tiles.Count; d++)
					{
						for (g = 0; g < tiles[d].Count; g++)
						{
							if (tiles[d][g]["type"].ToInt() == (int)TILETYPE.TRAP && I.TRAP[tiles[d][g]["trap"]["name"].ToString()].getAttackArea(d, g, tiles[d][g]["trap"]["form"].ToInt())[(int)p[i].point.x][(int)p[i].point.y].Equals(true))
							{
								bool isDangerous = true;
								if (SM.isNewPassive("tahuoxingxue", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("tahuoxingxue2", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("tahuoxingxue3", (int)p[i].point.x, (int)p[i].point.y))
								{
									isDangerous = false;
								}
								if (SM.isNewPassive("panbingzhe", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("panbingzhe2", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("panbingzhe3", (int)p[i].point.x, (int)p[i].point.y))
								{
									isDangerous = false;
								}
								if (SM.isNewPassive("handizhanxue", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("handizhanxue2", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("handizhanxue3", (int)p[i].point.x, (int)p[i].point.y))
								{
									isDangerous = false;
								}
								if (isDangerous)
								{
									p[i].pointcolor = "red";
									p[i].linecolor = "red";
								}
							}
						}
					}
					// The dark knight is read from resultMonsters at the index given by
					// SM.getBossNumber(), so its label belongs to this point's result only. If its
					// attack offsets, added to its own x and y, land on this point, the point
					// turns red.
					if (SM.hasBoss("darkknight"))
					{
						LitJson.JsonData darkKnight = resultMonsters[SM.getBossNumber()];
						List<LitJson.JsonData> attackArray = I.MONSTERS[darkKnight["name"].ToString()].getAttackArray(darkKnight);
						for (g = 0; g < attackArray.Count; g++)
						{
							if (darkKnight["x"].ToInt() + attackArray[g]["x"].ToInt() == (int)p[i].point.x && darkKnight["y"].ToInt() + attackArray[g]["y"].ToInt() == (int)p[i].point.y)
							{
								p[i].pointcolor = "red";
								p[i].linecolor = "red";
								darkKnight["skilllabel"] = L.getText("darkknight_skill_label");
							}
						}
					}
					// att for the tile colour doubles when it is a multiple of 7 or ends in 7.
					// Example: 14 becomes 28, 17 becomes 34, and 15 stays 15.
					if (SM.isNewPassive("qishangquan", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("qishangquan2", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["att"].ToInt() % 7 == 0 || resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["att"].ToInt() % 10 == 7)
						{
							resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["att"] = resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["att"].ToInt() * 2;
							passive = LitJson.JsonMapper.ToObject("{ \"name\":\"qishangquan\"}");
						}
					}
					// zhigaonengliang needs full armor and a point not already turned red, so it
					// must stay after the trap and dark knight checks. It doubles this point's
					// att.
					if (SM.isNewPassive("zhigaonengliang", (int)p[i].point.x, (int)p[i].point.y) && resultStatus["armor"].ToInt() == resultStatus["maxarmor"].ToInt() && p[i].linecolor != "red")
					{
						resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["att"] = resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["att"].ToInt() * 2;
						passive = LitJson.JsonMapper.ToObject("{ \"name\":\"zhigaonengliang\"}");
					}
					// shuihua counts the orthogonal neighbours on SM.getTiles() that have colour 2
					// and no drop flag. att rises by that count, or twice the count with shuihua2.
					// Example: 3 such neighbours with shuihua2 add 6.
					if (SM.isNewPassive("shuihua", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("shuihua2", (int)p[i].point.x, (int)p[i].point.y))
					{
						List<Vector3> waterAround = new List<Vector3>();
						waterAround.Add(cc.point(- 1f, 0f));
						waterAround.Add(cc.point(1f, 0f));
						waterAround.Add(cc.point(0f, 1f));
						waterAround.Add(cc.point(0f, - 1f));
						List<Vector3> waterOffsets = waterAround;
						int waterCount = 0;
						for (d = 0; d < waterOffsets.Count; d++)
						{
							if (SM.getTiles().isNotNull((int)p[i].point.x + (int)waterOffsets[d].x) && SM.getTiles()[(int)p[i].point.x + (int)waterOffsets[d].x].isNotNull((int)p[i].point.y + (int)waterOffsets[d].y) && SM.getTiles()[(int)p[i].point.x + (int)waterOffsets[d].x][(int)p[i].point.y + (int)waterOffsets[d].y]["color"].ToInt() == 2 && ! SM.getTiles()[(int)p[i].point.x + (int)waterOffsets[d].x][(int)p[i].point.y + (int)waterOffsets[d].y].isTrue("drop"))
							{
								waterCount++;
							}
						}
						if (waterCount > 0)
						{
							int waterBonus = 1;
							if (SM.isNewPassive("shuihua2", (int)p[i].point.x, (int)p[i].point.y))
							{
								waterBonus = 2;
							}
							resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["att"] = resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["att"].ToInt() + waterCount * waterBonus;
							passive = LitJson.JsonMapper.ToObject("{ \"name\":\"shuihua\"}");
						}
					}
					// zhengzhanzhe counts living monsters in the working array. The earth att and
					// def bonus is half that count rounded down, or the full count with
					// zhengzhanzhe2; 5 alive give 2 or 5. The bonus applies at every point while
					// the passive is held on earth, but the name is pushed only where it is
					// active.
					if (SM.hasNewPassive("zhengzhanzhe", "earth") || SM.hasNewPassive("zhengzhanzhe2", "earth"))
					{
						int aliveCount = 0;
						for (d = 0; d < monsters.Count; d++)
						{
							if (! monsters[d].isTrue("isdead"))
							{
								aliveCount++;
							}
						}
						float earthBonus = Mathf.Floor((float)aliveCount / 2f);
						if (SM.hasNewPassive("zhengzhanzhe2", "earth"))
						{
							earthBonus = (float)aliveCount;
						}
						if (aliveCount > 0)
						{
							// The sum is written back as a double, not an int, so later ToInt
							// reads of earth att and def at this point see that value.
							resultStatus["charsAttr"]["earth"]["att"] = (double)(resultStatus["charsAttr"]["earth"]["att"].ToInt() + earthBonus);
							resultStatus["charsAttr"]["earth"]["def"] = (double)(resultStatus["charsAttr"]["earth"]["def"].ToInt() + earthBonus);
							if (SM.isNewPassive("zhengzhanzhe", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("zhengzhanzhe2", (int)p[i].point.x, (int)p[i].point.y))
							{
								passive = LitJson.JsonMapper.ToObject("{ \"name\":\"zhengzhanzhe\"}");
							}
						}
					}
					// beishuiyizhan counts a side when it is off the board or its tile type is 4,
					// and one such side is enough.
					if (SM.isNewPassive("beishuiyizhan", (int)p[i].point.x, (int)p[i].point.y))
					{
						bool hasWaterSide = false;
						List<Vector3> sideAround = new List<Vector3>();
						sideAround.Add(cc.point(- 1f, 0f));
						sideAround.Add(cc.point(1f, 0f));
						sideAround.Add(cc.point(0f, - 1f));
						sideAround.Add(cc.point(0f, 1f));
						List<Vector3> sideOffsets = sideAround;
						for (d = 0; d < sideOffsets.Count; d++)
						{
							bool isWaterSide = true;
							if (tiles.isNotNull((int)p[i].point.x + (int)sideOffsets[d].x) && tiles[(int)p[i].point.x + (int)sideOffsets[d].x].isNotNull((int)p[i].point.y + (int)sideOffsets[d].y) && tiles[(int)p[i].point.x + (int)sideOffsets[d].x][(int)p[i].point.y + (int)sideOffsets[d].y]["type"].ToInt() != 4)
							{
								isWaterSide = false;
							}
							if (isWaterSide)
							{
								hasWaterSide = true;
								break;
							}
						}
						if (hasWaterSide)
						{
							// Water att and def each gain the current earth values. Example: earth
							// att 6 and def 2 turn water att 3, def 1 into 9 and 3.
							resultStatus["charsAttr"]["water"]["att"] = resultStatus["charsAttr"]["water"]["att"].ToInt() + resultStatus["charsAttr"]["earth"]["att"].ToInt();
							resultStatus["charsAttr"]["water"]["def"] = resultStatus["charsAttr"]["water"]["def"].ToInt() + resultStatus["charsAttr"]["earth"]["def"].ToInt();
							passive = LitJson.JsonMapper.ToObject("{ \"name\":\"beishuiyizhan\"}");
						}
					}
					// liumangxing only records the passive when def is a multiple of 6 or ends in
					// 6. It changes no numbers here.
					if (SM.isNewPassive("liumangxing", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["def"].ToInt() % 6 == 0 || resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["def"].ToInt() % 10 == 6)
						{
							passive = LitJson.JsonMapper.ToObject("{ \"name\":\"liumangxing\"}");
						}
					}
					// Smoke with plus shenchuguimo doubles att after every bonus above, so the
					// doublings stack. Example: att 7 doubled by qishangquan to 14 becomes 28
					// here.
					if (SM.hasBuff("Smoke", cc.p((int)p[i].point.x, (int)p[i].point.y)) == 1)
					{
						LitJson.JsonData buff = SM.getBuff("Smoke");
						if (buff.isNotNull("plus") && buff["plus"].ToString() == "shenchuguimo")
						{
							resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() * 2;
						}
					}
					// For each living monster, the code first finds whether it threatens this
					// point and then whether the hero hits it. isonhit is reset at every point, so
					// only the last point's flags are returned.
					for (d = 0; d < resultMonsters.Count; d++)
					{
						if (! resultMonsters[d].isTrue("isdead"))
						{
							resultMonsters[d]["isonhit"] = false;
							// Only monsters with wait 0 and no isHealer flag threaten the point.
							// Each matching attack offset adds a hitList entry with the monster's
							// att and the hero's def for this colour.
							if (resultMonsters[d]["wait"].ToInt() == 0 && ! resultMonsters[d].isTrue("isHealer"))
							{
								List<LitJson.JsonData> monsterAttackArray = I.MONSTERS[resultMonsters[d]["name"].ToString()].getAttackArray(resultMonsters[d]);
								for (g = 0; g < monsterAttackArray.Count; g++)
								{
									if (resultMonsters[d]["x"].ToInt() + monsterAttackArray[g]["x"].ToInt() == (int)p[i].point.x && resultMonsters[d]["y"].ToInt() + monsterAttackArray[g]["y"].ToInt() == (int)p[i].point.y)
									{
										resultMonsters[d]["isonhit"] = true;
										hitList.Add(LitJson.JsonMapper.ToObject("{ \"target\":" + d + ",\"att\":" + resultMonsters[d]["att"] + ",\"def\":" + resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"] + "}"));
									}
								}
							}
							// A monster is hit when attackArea is true on its cell, except a ghost
							// mutant whose wait is above 0. A big boss whose anchor cell is missed
							// is still hit through its cells at x+1, y+1 or both. That check reads
							// x+1 and y+1, so the grid must reach one cell past a boss anchor.
							bool inAttackArea = false;
							if (attackArea[resultMonsters[d]["x"].ToInt()][resultMonsters[d]["y"].ToInt()].Equals(true))
							{
								inAttackArea = true;
								if (SM.isMutant(resultMonsters[d], "ghost") && resultMonsters[d]["wait"].ToInt() > 0)
								{
									inAttackArea = false;
								}
							}
							else if (resultMonsters[d].isTrue("isBigBoss"))
							{
								if (attackArea[resultMonsters[d]["x"].ToInt() + 1][resultMonsters[d]["y"].ToInt()].Equals(true) || attackArea[resultMonsters[d]["x"].ToInt()][resultMonsters[d]["y"].ToInt() + 1].Equals(true) || attackArea[resultMonsters[d]["x"].ToInt() + 1][resultMonsters[d]["y"].ToInt() + 1].Equals(true))
								{
									inAttackArea = true;
								}
							}
							if (inAttackArea)
							{
								// iAttTimes lives on the working array, so it counts every point
								// along the path whose attack reaches the monster.
								if (! monsters[d].isNotNull("iAttTimes"))
								{
									monsters[d]["iAttTimes"] = 0;
								}
								monsters[d]["iAttTimes"] = monsters[d]["iAttTimes"].ToInt() + 1;
								// tempHurt takes the attack colour entry for this tile colour.
								resultMonsters[d]["tempHurt"] = GC.attackColor[tile["color"].ToInt()];
								// Enemy def is lowered by the Dagger buff's qty and not below 0.
								int iEnemyDef = resultMonsters[d]["def"].ToInt();
								if (SM.hasBuff("Dagger") == 1)
								{
									LitJson.JsonData daggerBuff = SM.getBuff("Dagger");
									iEnemyDef = resultMonsters[d]["def"].ToInt() - daggerBuff["qty"].ToInt();
									if (iEnemyDef < 0)
									{
										iEnemyDef = 0;
									}
								}
								attackList.Add(LitJson.JsonMapper.ToObject("{\"target\":" + d + ",\"att\":" + resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] + ",\"def\":" + iEnemyDef + "}"));
								// Damage is att minus enemy def. A result of 0 or less becomes 1,
								// or 0 for a gargoyle mutant. Example: att 5 against def 3 gives
								// 2; att 3 against def 5 gives 1.
								resultMonsters[d]["tempDmg"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() - iEnemyDef;
								if (resultMonsters[d]["tempDmg"].ToInt() <= 0)
								{
									resultMonsters[d]["tempDmg"] = 1;
									if (SM.isMutant(resultMonsters[d], "gargoyle"))
									{
										resultMonsters[d]["tempDmg"] = 0;
									}
								}
								// When a monster other than the cyclops is hit and the cyclops's
								// attack offsets cover this point, pointcolor turns red and the
								// cyclops label is set. linecolor stays as it was.
								if (SM.hasBoss("cyclops"))
								{
									LitJson.JsonData cyclops = resultMonsters[SM.getBossNumber()];
									if (resultMonsters[d]["name"].ToString() != "cyclops")
									{
										List<LitJson.JsonData> cyclopsAttackArray = I.MONSTERS[cyclops["name"].ToString()].getAttackArray(cyclops);
										for (g = 0; g < cyclopsAttackArray.Count; g++)
										{
											if (cyclops["x"].ToInt() + cyclopsAttackArray[g]["x"].ToInt() == (int)p[i].point.x && cyclops["y"].ToInt() + cyclopsAttackArray[g]["y"].ToInt() == (int)p[i].point.y)
											{
												p[i].pointcolor = "red";
												cyclops["skilllabel"] = L.getText("cyclops_skill_label");
											}
										}
									}
								}
								// Hitting satan always marks the point red and shows its label.
								if (resultMonsters[d]["name"].ToString() == "satan")
								{
									p[i].pointcolor = "red";
									resultMonsters[d]["skilllabel"] = L.getText("satan_skill_label");
								}
								// Hitting a monster the ninja weakened gives back the stored
								// ninjadown. origindef rises by it, def resets to origindef
								// (clamped at 0), and ninjadown returns to 0. In the earlier
								// example, -2 + 3 gives 1. Because this writes the working array,
								// the current point's damage still used the lowered def.
								if (SM.isSkin("ninja", "ninja2") && monsters[d].isNotNull("ninjadown"))
								{
									monsters[d]["origindef"] = monsters[d]["origindef"].ToInt() + monsters[d]["ninjadown"].ToInt();
									monsters[d]["def"] = monsters[d]["origindef"].ToInt();
									if (monsters[d]["def"].ToInt() < 0)
									{
										monsters[d]["def"] = 0;
									}
									monsters[d]["ninjadown"] = 0;
								}
							}
							else if (SM.isNewPassive("xinghongjianyu", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("xinghongjianyu2", (int)p[i].point.x, (int)p[i].point.y))
							{
								// With xinghongjianyu active at this point, every living monster
								// outside attackArea is attacked too, with 8 extra def (5 with
								// xinghongjianyu2) added before the Dagger reduction. Example: def
								// 2 and att 12 give 12 - 10 = 2. The rest mirrors the in-area
								// handling.
								if (! monsters[d].isNotNull("iAttTimes"))
								{
									monsters[d]["iAttTimes"] = 0;
								}
								monsters[d]["iAttTimes"] = monsters[d]["iAttTimes"].ToInt() + 1;
								resultMonsters[d]["tempHurt"] = GC.attackColor[tile["color"].ToInt()];
								int extraDef = 8;
								if (SM.isNewPassive("xinghongjianyu2", (int)p[i].point.x, (int)p[i].point.y))
								{
									extraDef = 5;
								}
								int enemyDef = resultMonsters[d]["def"].ToInt() + extraDef;
								if (SM.hasBuff("Dagger") == 1)
								{
									LitJson.JsonData daggerBuff = SM.getBuff("Dagger");
									enemyDef -= daggerBuff["qty"].ToInt();
									if (enemyDef < 0)
									{
										enemyDef = 0;
									}
								}
								attackList.Add(LitJson.JsonMapper.ToObject("{ \"target\":" + d + ",\"att\":" + resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] + ",\"def\":" + enemyDef + "}"));
								resultMonsters[d]["tempDmg"] = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() - enemyDef;
								if (resultMonsters[d]["tempDmg"].ToInt() <= 0)
								{
									resultMonsters[d]["tempDmg"] = 1;
									if (SM.isMutant(resultMonsters[d], "gargoyle"))
									{
										resultMonsters[d]["tempDmg"] = 0;
									}
								}
								if (SM.hasBoss("cyclops"))
								{
									LitJson.JsonData cyclops = resultMonsters[SM.getBossNumber()];
									if (resultMonsters[d]["name"].ToString() != "cyclops")
									{
										List<LitJson.JsonData> cyclopsAttackArray = I.MONSTERS[cyclops["name"].ToString()].getAttackArray(cyclops);
										for (g = 0; g < cyclopsAttackArray.Count; g++)
										{
											if (cyclops["x"].ToInt() + cyclopsAttackArray[g]["x"].ToInt() == (int)p[i].point.x && cyclops["y"].ToInt() + cyclopsAttackArray[g]["y"].ToInt() == (int)p[i].point.y)
											{
												p[i].pointcolor = "red";
												cyclops["skilllabel"] = L.getText("cyclops_skill_label");
											}
										}
									}
								}
								if (resultMonsters[d]["name"].ToString() == "satan")
								{
									p[i].pointcolor = "red";
									resultMonsters[d]["skilllabel"] = L.getText("satan_skill_label");
								}
								if (SM.isSkin("ninja", "ninja2") && monsters[d].isNotNull("ninjadown"))
								{
									monsters[d]["origindef"] = monsters[d]["origindef"].ToInt() + monsters[d]["ninjadown"].ToInt();
									monsters[d]["def"] = monsters[d]["origindef"].ToInt();
									if (monsters[d]["def"].ToInt() < 0)
									{
										monsters[d]["def"] = 0;
									}
									monsters[d]["ninjadown"] = 0;
								}
								passive = LitJson.JsonMapper.ToObject("{ \"name\":\"xinghongjianyu\"}");
							}
							// Monkey skins add a trailing hit from the previous point when that
							// point's tile has a colour. Its attack area is built with the Release
							// buff level for that colour, and this runs for monsters outside this
							// point's area as well.
							if (SM.isSkin("monkey", "monkey2") && i >= 1 && tiles[(int)p[i - 1].point.x][(int)p[i - 1].point.y]["color"].ToInt() != 0)
							{
								LitJson.JsonData prevAttackArea = SM.getHero().getAttackArea((int)p[i - 1].point.x, (int)p[i - 1].point.y, tiles[(int)p[i - 1].point.x][(int)p[i - 1].point.y]["color"].ToInt(), SM.hasBuff("Release", tiles[(int)p[i - 1].point.x][(int)p[i - 1].point.y]["color"].ToInt()));
								bool inPrevArea = false;
								if (prevAttackArea[resultMonsters[d]["x"].ToInt()][resultMonsters[d]["y"].ToInt()].Equals(true))
								{
									inPrevArea = true;
								}
								else if (resultMonsters[d].isTrue("isBigBoss"))
								{
									if (prevAttackArea[resultMonsters[d]["x"].ToInt() + 1][resultMonsters[d]["y"].ToInt()].Equals(true) || prevAttackArea[resultMonsters[d]["x"].ToInt()][resultMonsters[d]["y"].ToInt() + 1].Equals(true) || prevAttackArea[resultMonsters[d]["x"].ToInt() + 1][resultMonsters[d]["y"].ToInt() + 1].Equals(true))
									{
										inPrevArea = true;
									}
								}
								if (inPrevArea)
								{
									if (! monsters[d].isNotNull("iAttTimes"))
									{
										monsters[d]["iAttTimes"] = 0;
									}
									monsters[d]["iAttTimes"] = monsters[d]["iAttTimes"].ToInt() + 1;
									// A monster inside the previous area gets 1 more damage, or 2
									// with monkey2. A monster with no tempHurt yet takes the
									// previous colour's hurt and just that damage.
									int monkeyDmg = 1;
									if (SM.isSkin("monkey2"))
									{
										monkeyDmg = 2;
									}
									if (! resultMonsters[d].isNotNull("tempHurt"))
									{
										resultMonsters[d]["tempHurt"] = GC.attackColor[tiles[(int)p[i - 1].point.x][(int)p[i - 1].point.y]["color"].ToInt()];
										resultMonsters[d]["tempDmg"] = monkeyDmg;
									}
									else
									{
										resultMonsters[d]["tempDmg"] = resultMonsters[d]["tempDmg"].ToInt() + monkeyDmg;
									}
								}
							}
						}
					}
					// Each point whose attack area covers the cell from SM.getStartpoint() raises
					// bombdmg in status by 1, or 2 for gunner2, so the total grows along the path.
					// The total is mirrored to the result.
					if (SM.isSkin("gunner", "gunner2"))
					{
						Vector3 startpoint = SM.getStartpoint();
						if (attackArea[(int)startpoint.x][(int)startpoint.y].Equals(true))
						{
							int bombBonus = 1;
							if (SM.isSkin("gunner2"))
							{
								bombBonus = 2;
							}
							status["skinParam"]["bombdmg"] = status["skinParam"]["bombdmg"].ToInt() + bombBonus;
							resultStatus["skinParam"]["bombdmg"] = status["skinParam"]["bombdmg"].ToInt();
						}
					}
					// xueruodaji lowers att in the working array for every hit monster with wait
					// 0, by 1 or 2 and never below 1. The change shows from the next point on.
					if (SM.isNewPassive("xueruodaji", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("xueruodaji2", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (attackList.Count > 0)
						{
							for (d = 0; d < attackList.Count; d++)
							{
								if (attackList[d]["target"].ToInt() >= 0)
								{
									LitJson.JsonData target = monsters[attackList[d]["target"].ToInt()];
									if (target["wait"].ToInt() == 0)
									{
										int attDown = 1;
										if (SM.isNewPassive("xueruodaji2", (int)p[i].point.x, (int)p[i].point.y))
										{
											attDown = 2;
										}
										target["att"] = target["att"].ToInt() - attDown;
										if (target["att"].ToInt() < 1)
										{
											target["att"] = 1;
										}
										passive = LitJson.JsonMapper.ToObject("{ \"name\":\"xueruodaji\"}");
									}
								}
							}
						}
					}
					// xianfazhiren records itself only on the first point with any hit while
					// isFirstWater is true, then clears the flag for the rest of the path.
					if (SM.isNewPassive("xianfazhiren", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("xianfazhiren2", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (attackList.Count > 0 && status["passiveParam"].isTrue("isFirstWater"))
						{
							status["passiveParam"]["isFirstWater"] = false;
							passive = LitJson.JsonMapper.ToObject("{\"name\":\"xianfazhiren\"}");
						}
					}
					// xianjingjiechu only records the passive when a movable trap lies beside the
					// point: orthogonally, or in all eight directions with the second form.
					// noRightTile guards each grid lookup.
					if (SM.isNewPassive("xianjingjiechu", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("xianjingjiechu2", (int)p[i].point.x, (int)p[i].point.y))
					{
						List<Vector3> trapAround = new List<Vector3>();
						trapAround.Add(cc.point(- 1f, 0f));
						trapAround.Add(cc.point(1f, 0f));
						trapAround.Add(cc.point(0f, - 1f));
						trapAround.Add(cc.point(0f, 1f));
						List<Vector3> trapOffsets = trapAround;
						if (SM.isNewPassive("xianjingjiechu2", (int)p[i].point.x, (int)p[i].point.y))
						{
							List<Vector3> trapAroundWide = new List<Vector3>();
							trapAroundWide.Add(cc.point(- 1f, 0f));
							trapAroundWide.Add(cc.point(1f, 0f));
							trapAroundWide.Add(cc.point(0f, - 1f));
							trapAroundWide.Add(cc.point(0f, 1f));
							trapAroundWide.Add(cc.point(- 1f, 1f));
							trapAroundWide.Add(cc.point(1f, 1f));
							trapAroundWide.Add(cc.point(- 1f, - 1f));
							trapAroundWide.Add(cc.point(1f, - 1f));
							trapOffsets = trapAroundWide;
						}
						for (d = 0; d < trapOffsets.Count; d++)
						{
							if (! noRightTile((int)p[i].point.x + (int)trapOffsets[d].x, (int)p[i].point.y + (int)trapOffsets[d].y))
							{
								LitJson.JsonData nearTile = tiles[(int)p[i].point.x + (int)trapOffsets[d].x][(int)p[i].point.y + (int)trapOffsets[d].y];
								if (nearTile["type"].ToInt() == (int)TILETYPE.TRAP && nearTile["trap"].isTrue("canMove"))
								{
									passive = LitJson.JsonMapper.ToObject("{ \"name\":\"xianjingjiechu\"}");
								}
							}
						}
					}
					// pingdeng needs at least two hits and raises every hit's damage to the
					// largest among them. Trap entries are added later, so every entry here is a
					// monster. Example: hits of 2 and 5 become 5 and 5.
					if (SM.isNewPassive("pingdeng", (int)p[i].point.x, (int)p[i].point.y) && attackList.Count > 1)
					{
						passive = LitJson.JsonMapper.ToObject("{ \"name\":\"pingdeng\"}");
						int maxDmg = 0;
						for (g = 0; g < attackList.Count; g++)
						{
							LitJson.JsonData attack = attackList[g];
							if (attack["target"].ToInt() != -1)
							{
								int dmg = attack["att"].ToInt() - attack["def"].ToInt();
								if (dmg <= 0)
								{
									dmg = 1;
									if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
									{
										dmg = 0;
									}
								}
								if (dmg > maxDmg)
								{
									maxDmg = dmg;
								}
							}
						}
						for (g = 0; g < attackList.Count; g++)
						{
							LitJson.JsonData attack = attackList[g];
							if (attack["target"].ToInt() != -1)
							{
								int dmg = attack["att"].ToInt() - attack["def"].ToInt();
								if (dmg <= 0)
								{
									dmg = 1;
									if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
									{
										dmg = 0;
									}
								}
								// The swap subtracts the base damage and adds the new value, so
								// any monkey extra already in tempDmg is kept. The blocks below
								// use the same swap.
								resultMonsters[attack["target"].ToInt()]["tempDmg"] = resultMonsters[attack["target"].ToInt()]["tempDmg"].ToInt() - dmg + maxDmg;
							}
						}
					}
					// wajie lowers target def by the vertical distance from the point, twice that
					// with wajie2, and not below 0. It then swaps the base damage for att minus
					// that def.
					if (SM.isNewPassive("wajie", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("wajie2", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (attackList.Count > 0)
						{
							passive = LitJson.JsonMapper.ToObject("{ \"name\":\"wajie\"}");
							for (g = 0; g < attackList.Count; g++)
							{
								LitJson.JsonData attack = attackList[g];
								if (attack["target"].ToInt() != -1)
								{
									// A big boss is measured from its centre at y+0.5, rounded
									// down. Example: point y 3 and boss y 5 give floor(2.5) = 2.
									// With att 8 and def 4, wajie turns damage 4 into 6.
									float targetY = resultMonsters[attack["target"].ToInt()]["y"].ToInt();
									if (resultMonsters[attack["target"].ToInt()].isTrue("isBigBoss"))
									{
										targetY += 0.5f;
									}
									int distance = (int)Mathf.Floor(Mathf.Abs(targetY - (float)p[i].point.y));
									int targetDef = resultMonsters[attack["target"].ToInt()]["def"].ToInt();
									if (SM.isNewPassive("wajie", (int)p[i].point.x, (int)p[i].point.y))
									{
										targetDef -= distance;
									}
									else if (SM.isNewPassive("wajie2", (int)p[i].point.x, (int)p[i].point.y))
									{
										targetDef -= distance * 2;
									}
									if (targetDef < 0)
									{
										targetDef = 0;
									}
									int newDmg = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() - targetDef;
									if (newDmg <= 0)
									{
										newDmg = 1;
										if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
										{
											newDmg = 0;
										}
									}
									int oldDmg = attack["att"].ToInt() - attack["def"].ToInt();
									if (oldDmg <= 0)
									{
										oldDmg = 1;
										if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
										{
											oldDmg = 0;
										}
									}
									resultMonsters[attack["target"].ToInt()]["tempDmg"] = resultMonsters[attack["target"].ToInt()]["tempDmg"].ToInt() - oldDmg + newDmg;
								}
							}
						}
					}
					// chongji works like the wajie block but measures along x, with the boss
					// centre at x+0.5.
					if (SM.isNewPassive("chongji", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("chongji2", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (attackList.Count > 0)
						{
							passive = LitJson.JsonMapper.ToObject("{ \"name\":\"chongji\"}");
							for (g = 0; g < attackList.Count; g++)
							{
								LitJson.JsonData attack = attackList[g];
								if (attack["target"].ToInt() != -1)
								{
									float targetX = resultMonsters[attack["target"].ToInt()]["x"].ToInt();
									if (resultMonsters[attack["target"].ToInt()].isTrue("isBigBoss"))
									{
										targetX += 0.5f;
									}
									int distance = (int)Mathf.Floor(Mathf.Abs(targetX - (float)p[i].point.x));
									int targetDef = resultMonsters[attack["target"].ToInt()]["def"].ToInt();
									if (SM.isNewPassive("chongji", (int)p[i].point.x, (int)p[i].point.y))
									{
										targetDef -= distance;
									}
									else if (SM.isNewPassive("chongji2", (int)p[i].point.x, (int)p[i].point.y))
									{
										targetDef -= distance * 2;
									}
									if (targetDef < 0)
									{
										targetDef = 0;
									}
									int newDmg = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() - targetDef;
									if (newDmg <= 0)
									{
										newDmg = 1;
										if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
										{
											newDmg = 0;
										}
									}
									int oldDmg = attack["att"].ToInt() - attack["def"].ToInt();
									if (oldDmg <= 0)
									{
										oldDmg = 1;
										if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
										{
											oldDmg = 0;
										}
									}
									resultMonsters[attack["target"].ToInt()]["tempDmg"] = resultMonsters[attack["target"].ToInt()]["tempDmg"].ToInt() - oldDmg + newDmg;
								}
							}
						}
					}
					// wanqiang counts living monsters in the eight cells around the point, and def
					// rises by the total.
					if (SM.isNewPassive("wanqiang", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("wanqiang2", (int)p[i].point.x, (int)p[i].point.y))
					{
						int adjacentCount = 0;
						List<Vector3> around = new List<Vector3>();
						around.Add(cc.point(1f, 0f));
						around.Add(cc.point(- 1f, 0f));
						around.Add(cc.point(0f, 1f));
						around.Add(cc.point(0f, - 1f));
						around.Add(cc.point(1f, 1f));
						around.Add(cc.point(- 1f, 1f));
						around.Add(cc.point(1f, - 1f));
						around.Add(cc.point(- 1f, - 1f));
						List<Vector3> aroundOffsets = around;
						for (j = 0; j < resultMonsters.Count; j++)
						{
							if (! resultMonsters[j].isTrue("isdead"))
							{
								for (g = 0; g < aroundOffsets.Count; g++)
								{
									int nearX = (int)p[i].point.x + (int)aroundOffsets[g].x;
									int nearY = (int)p[i].point.y + (int)aroundOffsets[g].y;
									// A one-cell match counts 1. A big boss also counts for each
									// of its other three cells that touches the point, 1 each with
									// wanqiang or 2 with wanqiang2, so one boss can count more
									// than once. Example with wanqiang: a small neighbour plus a
									// boss touching through two cells gives 3.
									if (resultMonsters[j]["x"].ToInt() == nearX && resultMonsters[j]["y"].ToInt() == nearY)
									{
										adjacentCount++;
									}
									else if (resultMonsters[j].isTrue("isBigBoss"))
									{
										if (resultMonsters[j]["x"].ToInt() + 1 == nearX && resultMonsters[j]["y"].ToInt() == nearY || (resultMonsters[j]["x"].ToInt() + 1 == nearX && resultMonsters[j]["y"].ToInt() + 1 == nearY || resultMonsters[j]["x"].ToInt() == nearX && resultMonsters[j]["y"].ToInt() + 1 == nearY))
										{
											if (SM.isNewPassive("wanqiang", (int)p[i].point.x, (int)p[i].point.y))
											{
												adjacentCount++;
											}
											else if (SM.isNewPassive("wanqiang2", (int)p[i].point.x, (int)p[i].point.y))
											{
												adjacentCount += 2;
											}
										}
									}
								}
							}
						}
						if (adjacentCount > 0)
						{
							passive = LitJson.JsonMapper.ToObject("{ \"name\":\"wanqiang\"}");
							resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["def"] = resultStatus["charsAttr"][GC.elementName[tiles[(int)p[i].point.x][(int)p[i].point.y]["color"].ToInt()]]["def"].ToInt() + adjacentCount;
						}
					}
					// weiya applies to each hit whose att does not exceed def. Entries here are
					// all monsters, since trap entries are added later.
					if (SM.isNewPassive("weiya", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("weiya2", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (attackList.Count > 0)
						{
							for (g = 0; g < attackList.Count; g++)
							{
								if (attackList[g]["att"].ToInt() <= attackList[g]["def"].ToInt())
								{
									int weiyaDown = 0;
									// The target's working def drops by 1, at most 2 times with
									// weiya or 4 times with weiya2, counted in weiyadown. golem
									// also loses origindef. The drop shows from the next point.
									if (! monsters[attackList[g]["target"].ToInt()].isNotNull("weiyadown"))
									{
										monsters[attackList[g]["target"].ToInt()]["weiyadown"] = 0;
									}
									if (SM.isNewPassive("weiya", (int)p[i].point.x, (int)p[i].point.y) && monsters[attackList[g]["target"].ToInt()]["weiyadown"].ToInt() < 2)
									{
										weiyaDown = 1;
									}
									else if (SM.isNewPassive("weiya2", (int)p[i].point.x, (int)p[i].point.y) && monsters[attackList[g]["target"].ToInt()]["weiyadown"].ToInt() < 4)
									{
										weiyaDown = 1;
									}
									if (weiyaDown > 0)
									{
										monsters[attackList[g]["target"].ToInt()]["def"] = monsters[attackList[g]["target"].ToInt()]["def"].ToInt() - weiyaDown;
										if (monsters[attackList[g]["target"].ToInt()]["def"].ToInt() < 0)
										{
											monsters[attackList[g]["target"].ToInt()]["def"] = 0;
										}
										if (monsters[attackList[g]["target"].ToInt()]["name"].ToString() == "golem")
										{
											monsters[attackList[g]["target"].ToInt()]["origindef"] = monsters[attackList[g]["target"].ToInt()]["origindef"].ToInt() - weiyaDown;
										}
										monsters[attackList[g]["target"].ToInt()]["weiyadown"] = monsters[attackList[g]["target"].ToInt()]["weiyadown"].ToInt() + 1;
										passive = LitJson.JsonMapper.ToObject("{ \"name\":\"weiya\"}");
									}
								}
							}
						}
					}
					// xietiao counts a target beside the point orthogonally; xietiao2 counts any
					// of the eight cells. A boss is measured from its centre at +0.5 in both axes.
					if (SM.isNewPassive("xietiao", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("xietiao2", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (attackList.Count > 0)
						{
							for (d = 0; d < attackList.Count; d++)
							{
								LitJson.JsonData attack = attackList[d];
								if (attackList[d]["target"].ToInt() >= 0)
								{
									float targetX = monsters[attackList[d]["target"].ToInt()]["x"].ToInt();
									float targetY = monsters[attackList[d]["target"].ToInt()]["y"].ToInt();
									if (monsters[attackList[d]["target"].ToInt()].isTrue("isBigBoss"))
									{
										targetX = (float)monsters[attackList[d]["target"].ToInt()]["x"].ToInt() + 0.5f;
										targetY = (float)monsters[attackList[d]["target"].ToInt()]["y"].ToInt() + 0.5f;
									}
									bool isAdjacent = false;
									if (SM.isNewPassive("xietiao", (int)p[i].point.x, (int)p[i].point.y))
									{
										if (Mathf.Floor(Mathf.Abs((float)p[i].point.x - targetX)).CompareTo(0f) == 0 && Mathf.Floor(Mathf.Abs((float)p[i].point.y - targetY)).CompareTo(1f) == 0)
										{
											isAdjacent = true;
										}
										if (Mathf.Floor(Mathf.Abs((float)p[i].point.x - targetX)).CompareTo(1f) == 0 && Mathf.Floor(Mathf.Abs((float)p[i].point.y - targetY)).CompareTo(0f) == 0)
										{
											isAdjacent = true;
										}
									}
									else if (SM.isNewPassive("xietiao2", (int)p[i].point.x, (int)p[i].point.y) && Mathf.Floor(Mathf.Abs((float)p[i].point.x - targetX)).CompareTo(1f) <= 0 && Mathf.Floor(Mathf.Abs((float)p[i].point.y - targetY)).CompareTo(1f) <= 0)
									{
										isAdjacent = true;
									}
									if (isAdjacent)
									{
										// For an adjacent target, the base damage is swapped for
										// the hero's def for this colour minus the target def.
										// Example: hero def 9, target def 4, att 3: damage 1
										// becomes 5.
										int newDmg = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"].ToInt() - attack["def"].ToInt();
										if (newDmg <= 0)
										{
											newDmg = 1;
											if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
											{
												newDmg = 0;
											}
										}
										int oldDmg = attack["att"].ToInt() - attack["def"].ToInt();
										if (oldDmg <= 0)
										{
											oldDmg = 1;
											if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
											{
												oldDmg = 0;
											}
										}
										resultMonsters[attack["target"].ToInt()]["tempDmg"] = resultMonsters[attack["target"].ToInt()]["tempDmg"].ToInt() - oldDmg + newDmg;
										passive = LitJson.JsonMapper.ToObject("{ \"name\":\"xietiao\"}");
									}
								}
							}
						}
					}
					// tiaojie applies when att does not exceed def. Damage becomes att plus the
					// hero's def for this colour, minus the target def. Example: att 3, hero def
					// 4, target def 5: damage 1 becomes 2.
					if (SM.isNewPassive("tiaojie", (int)p[i].point.x, (int)p[i].point.y) && attackList.Count > 0)
					{
						for (g = 0; g < attackList.Count; g++)
						{
							LitJson.JsonData attack = attackList[g];
							if (attackList[g]["att"].ToInt() <= attackList[g]["def"].ToInt())
							{
								passive = LitJson.JsonMapper.ToObject("{ \"name\":\"tiaojie\"}");
								int newDmg = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() + resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["def"].ToInt() - attack["def"].ToInt();
								if (newDmg <= 0)
								{
									newDmg = 1;
									if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
									{
										newDmg = 0;
									}
								}
								int oldDmg = attack["att"].ToInt() - attack["def"].ToInt();
								if (oldDmg <= 0)
								{
									oldDmg = 1;
									if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
									{
										oldDmg = 0;
									}
								}
								resultMonsters[attack["target"].ToInt()]["tempDmg"] = resultMonsters[attack["target"].ToInt()]["tempDmg"].ToInt() - oldDmg + newDmg;
							}
						}
					}
					// zhuanzhu applies when att does not exceed def. The hit then deals a flat 2,
					// or 3 with zhuanzhu2.
					if (SM.isNewPassive("zhuanzhu", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("zhuanzhu2", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (attackList.Count > 0)
						{
							for (g = 0; g < attackList.Count; g++)
							{
								if (attackList[g]["att"].ToInt() <= attackList[g]["def"].ToInt())
								{
									passive = LitJson.JsonMapper.ToObject("{ \"name\":\"zhuanzhu\"}");
									LitJson.JsonData attack = attackList[g];
									int newDmg = 2;
									if (SM.isNewPassive("zhuanzhu2", (int)p[i].point.x, (int)p[i].point.y))
									{
										newDmg = 3;
									}
									int oldDmg = attack["att"].ToInt() - attack["def"].ToInt();
									if (oldDmg <= 0)
									{
										oldDmg = 1;
										if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
										{
											oldDmg = 0;
										}
									}
									resultMonsters[attack["target"].ToInt()]["tempDmg"] = resultMonsters[attack["target"].ToInt()]["tempDmg"].ToInt() - oldDmg + newDmg;
								}
							}
						}
					}
					// Each immovable trap cell inside attackArea adds a target -3 entry. From here
					// on attackList.Count includes traps, and blocks that look up monsters skip
					// these entries by requiring target >= 0.
					for (d = 0; d < attackArea.Count; d++)
					{
						for (g = 0; g < attackArea[d].Count; g++)
						{
							if (attackArea[d][g].Equals(true) && tiles[d][g]["type"].ToInt() == (int)TILETYPE.TRAP && ! tiles[d][g]["trap"].isTrue("canMove"))
							{
								if (SM.isNewPassive("pohuai", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("pohuai2", (int)p[i].point.x, (int)p[i].point.y))
								{
									passive = LitJson.JsonMapper.ToObject("{ \"name\":\"pohuai\"}");
								}
								attackList.Add(LitJson.JsonMapper.ToObject("{ \"target\":-3,\"att\":0,\"def\":0}"));
							}
						}
					}
					// liushuizhuangjia applies only when nothing, monster or trap, is hit and
					// armor is below maxarmor. Armor rises by 1 or 2, is capped at maxarmor, and
					// is written to both layers.
					if (SM.isNewPassive("liushuizhuangjia", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("liushuizhuangjia2", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (attackList.Count == 0 && status["armor"].ToInt() < status["maxarmor"].ToInt())
						{
							int armorUp = 1;
							if (SM.isNewPassive("liushuizhuangjia2", (int)p[i].point.x, (int)p[i].point.y))
							{
								armorUp = 2;
							}
							status["armor"] = status["armor"].ToInt() + armorUp;
							if (status["armor"].ToInt() > status["maxarmor"].ToInt())
							{
								status["armor"] = status["maxarmor"].ToInt();
							}
							resultStatus["armor"] = status["armor"];
							passive = LitJson.JsonMapper.ToObject("{ \"name\":\"liushuizhuangjia\"}");
						}
					}
					// The buff named "xushidaifa " plus the element name is looked up in
					// status["buff"], and the last match wins.
					if (attackList.Count > 0 && SM.hasBuff("xushidaifa " + GC.elementName[tile["color"].ToInt()]) == 1)
					{
						LitJson.JsonData waitBuff = null;
						for (d = 0; d < status["buff"].Count; d++)
						{
							if (status["buff"][d]["name"].ToString() == "xushidaifa " + GC.elementName[tile["color"].ToInt()])
							{
								waitBuff = status["buff"][d];
							}
						}
						// On the first point where it hits a monster, hasAttack is set and the
						// colour's att drops by qty, not below 0. This edits status after the
						// result was built, so the drop shows from the next point.
						if (! waitBuff.isTrue("hasAttack"))
						{
							bool hasTarget = false;
							for (d = 0; d < attackList.Count; d++)
							{
								if (attackList[d]["target"].ToInt() >= 0)
								{
									hasTarget = true;
									break;
								}
							}
							if (hasTarget)
							{
								waitBuff["hasAttack"] = true;
								status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() - waitBuff["qty"].ToInt();
								if (status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt() < 0)
								{
									status["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"] = 0;
								}
							}
						}
					}
					// huoyanxuanwo applies when att exceeds target def plus 3 (2 with the second
					// form). The hit then deals full att and ignores def. Example: att 10 against
					// def 6: 10 > 9, so damage 4 becomes 10.
					if (SM.isNewPassive("huoyanxuanwo", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("huoyanxuanwo2", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (attackList.Count > 0)
						{
							for (g = 0; g < attackList.Count; g++)
							{
								LitJson.JsonData attack = attackList[g];
								if (attack["target"].ToInt() >= 0)
								{
									int heroAtt = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt();
									int targetDef = resultMonsters[attack["target"].ToInt()]["def"].ToInt();
									int margin = 3;
									if (SM.isNewPassive("huoyanxuanwo2", (int)p[i].point.x, (int)p[i].point.y))
									{
										margin = 2;
									}
									if (heroAtt > targetDef + margin)
									{
										int newDmg = resultStatus["charsAttr"][GC.elementName[tile["color"].ToInt()]]["att"].ToInt();
										int oldDmg = attack["att"].ToInt() - attack["def"].ToInt();
										if (oldDmg <= 0)
										{
											oldDmg = 1;
											if (SM.isMutant(resultMonsters[attack["target"].ToInt()], "gargoyle"))
											{
												oldDmg = 0;
											}
										}
										resultMonsters[attack["target"].ToInt()]["tempDmg"] = resultMonsters[attack["target"].ToInt()]["tempDmg"].ToInt() - oldDmg + newDmg;
										passive = LitJson.JsonMapper.ToObject("{ \"name\":\"huoyanxuanwo\"}");
									}
								}
							}
						}
					}
					// yemanshengzhang needs two or more entries whose target is not -1, so trap
					// entries (-3) count too.
					if (SM.isNewPassive("yemanshengzhang", (int)p[i].point.x, (int)p[i].point.y) || SM.isNewPassive("yemanshengzhang2", (int)p[i].point.x, (int)p[i].point.y))
					{
						if (attackList.Count > 1)
						{
							int targetCount = 0;
							for (g = 0; g < attackList.Count; g++)
							{
								if (attackList[g]["target"].ToInt() != -1)
								{
									targetCount++;
								}
							}
							int maxUp = 4;
							if (SM.isNewPassive("yemanshengzhang2", (int)p[i].point.x, (int)p[i].point.y))
							{
								maxUp = 8;
							}
							// Earth att in status rises by 1 per such point, and passiveParam
							// earthattup caps the total at 4 or 8. The rise shows from the next
							// point.
							if (targetCount > 1 && status["passiveParam"]["earthattup"].ToInt() < maxUp)
							{
								status["charsAttr"]["earth"]["att"] = status["charsAttr"]["earth"]["att"].ToInt() + 1;
								status["passiveParam"]["earthattup"] = status["passiveParam"]["earthattup"].ToInt() + 1;
								passive = LitJson.JsonMapper.ToObject("{ \"name\":\"yemanshengzhang\"}");
							}
						}
					}
					// Called once for each ordinary point, with null when no passive fired at it.
					gamePath.pushPassive(passive);
					if (attackList.Count > 0)
					{
						for (g = 0; g < attackList.Count; g++)
						{
							LitJson.JsonData attack = attackList[g];
							if (attack["target"].ToInt() >= 0)
							{
								LitJson.JsonData target = resultMonsters[attack["target"].ToInt()];
								// A minotauru mutant that takes a blocked hit (att not above def)
								// for 1 or less damage loses 1 wait, not below 0. The value is
								// written to both layers so later points see it.
								if (SM.isMutant(target, "minotauru") && attackList[g]["att"].ToInt() <= attackList[g]["def"].ToInt() && target["tempDmg"].ToInt() <= 1)
								{
									target["wait"] = target["wait"].ToInt() - 1;
									if (target["wait"].ToInt() < 0)
									{
										target["wait"] = 0;
									}
									monsters[attack["target"].ToInt()]["wait"] = target["wait"].ToInt();
								}
							}
						}
					}
				}
			}
		}
		// Ice points do not rebuild the result layers. If the path ends on ice, the returned
		// monsters and status come from the last earlier point that did.
		return new LitJson.JsonData{
			["monsters"] = resultMonsters,
			["status"] = resultStatus,
			["tiles"] = tiles
		};
	}
}
