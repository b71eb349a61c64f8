/*
 * Builds battle groups of monster status objects from lists of entries that each hold a name and
 * an index. newRandomMonsters and newDropMonster both roll elite types through randomElite, then
 * apply elite bonuses, scale hp by stage type and, when difficult is positive, pass some monsters
 * to setMutant. Each elite raises its own hp and raises the att and/or def of every other monster
 * in the group. setEnemyEliteAttribute applies the same att/def bonuses from the living elites of
 * one list to the living members of another.
 */
using LitJson;
using UnityEngine;

public class MM
{
	public static JsonData newRandomMonsters(JsonData monsters, int eliterate, int stageType, int difficult)
	{
		// Takes one entry per element of monsters, in order. Big bosses never become elite.
		JsonData group = JsonMapper.ToObject("[]");
		int[] elitetypes = new int[3]
		{
			ELITETYPE.attack,
			ELITETYPE.defence,
			ELITETYPE.both
		};
		// With eliterate forced to 1000, randomElite's roll of 0..999 always passes, so every
		// non-boss monster in stage type 2 is elite.
		if (stageType == 2)
		{
			eliterate = 1000;
		}
		for (int i = 0; i < monsters.Count; i++)
		{
			JsonData json = I.MONSTERS[monsters[i]["name"].ToString()].getStatus(monsters[i]["index"].ToInt());
			if (!json.isTrue("isBigBoss"))
			{
				json = randomElite(json, eliterate, elitetypes);
			}
			group.Add(json);
		}
		// Each elite's bonuses are added to the others one at a time, so they stack. Two "both"
		// elites give every third monster +2 att and +2 def.
		for (int i = 0; i < group.Count; i++)
		{
			JsonData monster = group[i];
			if (monster["elitetype"].ToInt() != ELITETYPE.normal)
			{
				if (monster["elitetype"].ToInt() == ELITETYPE.attack || monster["elitetype"].ToInt() == ELITETYPE.defence)
				{
					// Attack and defence elites get +2 hp and maxhp, and "both" gets +4. A defence
					// elite raises only def, an attack elite raises only att, and "both" raises
					// both.
					monster["hp"] = monster["hp"].ToInt() + 2;
					monster["maxhp"] = monster["maxhp"].ToInt() + 2;
				}
				else if (monster["elitetype"].ToInt() == ELITETYPE.both)
				{
					monster["hp"] = monster["hp"].ToInt() + 4;
					monster["maxhp"] = monster["maxhp"].ToInt() + 4;
				}
				for (int j = 0; j < group.Count; j++)
				{
					if (i != j)
					{
						JsonData other = group[j];
						if (monster["elitetype"].ToInt() != ELITETYPE.defence)
						{
							other["att"] = other["att"].ToInt() + 1;
						}
						if (monster["elitetype"].ToInt() != ELITETYPE.attack)
						{
							other["def"] = other["def"].ToInt() + 1;
							other["origindef"] = other["origindef"].ToInt() + 1;
						}
					}
				}
			}
			// Scaling comes after this monster's own elite hp bonus and resets hp to full. Stage 1
			// halves maxhp, rounding up, with a floor of 2: 5 becomes 3 and 3 becomes 2.
			if (stageType == 1)
			{
				monster["maxhp"] = Mathf.Ceil(monster["maxhp"].ToInt() * 0.5f);
				if (monster["maxhp"].ToInt() < 2)
				{
					monster["maxhp"] = 2;
				}
				monster["hp"] = monster["maxhp"].ToInt();
			}
			else if (stageType == 2)
			{
				// Stage 2 divides a pool of four times maxhp across the group. maxhp 6 with 3
				// monsters gives ceil(24/3) = 8.
				monster["maxhp"] = Mathf.Ceil(monster["maxhp"].ToInt() * 4f / monsters.Count);
				monster["hp"] = monster["maxhp"].ToInt();
			}
		}
		if (difficult > 0)
		{
			if (stageType == 3)
			{
				for (int i = 0; i < group.Count; i++)
				{
					I.MONSTERS[group[i]["name"].ToString()].setMutant(group[i]);
				}
			}
			else
			{
				// Range's upper bound is exclusive, so 2 to 4 distinct monsters are picked without
				// replacement. A group of 3 gets at most 3 mutants.
				int mutantCount = UnityEngine.Random.Range(2, 5);
				JsonData candidates = JsonMapper.ToObject("[]");
				JsonData mutantIndexes = JsonMapper.ToObject("[]");
				for (int i = 0; i < group.Count; i++)
				{
					candidates.Add(i);
				}
				for (int i = 0; i < mutantCount; i++)
				{
					if (candidates.Count > 0)
					{
						int index = UnityEngine.Random.Range(0, candidates.Count);
						mutantIndexes.Add(candidates[index]);
						candidates.RemoveAt(index);
					}
				}
				for (int i = 0; i < mutantIndexes.Count; i++)
				{
					I.MONSTERS[group[mutantIndexes[i].ToInt()]["name"].ToString()].setMutant(group[mutantIndexes[i].ToInt()]);
				}
			}
		}
		return group;
	}

	/// <summary>
	/// eliteRate is per mille: 250 gives a 25% chance, and 0 or less never makes an elite. When the
	/// roll succeeds, the elite type is chosen uniformly from elitetypes and written into json,
	/// which is also returned.
	/// </summary>
	public static JsonData randomElite(JsonData json, int eliteRate, int[] elitetypes)
	{
		if (eliteRate > 0 && UnityEngine.Random.Range(0, 1000) < eliteRate)
		{
			int typeIndex = UnityEngine.Random.Range(0, elitetypes.Length);
			json["elitetype"] = elitetypes[typeIndex];
		}
		return json;
	}

	public static JsonData newDropMonster(JsonData monsters, int eliterate, int stageType, int num, int difficult)
	{
		JsonData group = JsonMapper.ToObject("[]");
		int[] elitetypes = new int[3]
		{
			ELITETYPE.attack,
			ELITETYPE.defence,
			ELITETYPE.both
		};
		// Only non-boss entries can be drawn. The loop below picks among them with replacement, so
		// the same entry can appear several times.
		JsonData nonBossIndexes = JsonMapper.ToObject("[]");
		for (int i = 0; i < monsters.Count; i++)
		{
			if (!I.MONSTERS[monsters[i]["name"].ToString()].isBigBoss())
			{
				nonBossIndexes.Add(i);
			}
		}
		// Draws until exactly num monsters are in the group.
		while (group.Count < num)
		{
			int index = UnityEngine.Random.Range(0, nonBossIndexes.Count);
			int entryIndex = nonBossIndexes[index].ToInt();
			JsonData json = I.MONSTERS[monsters[entryIndex]["name"].ToString()].getStatus(monsters[entryIndex]["index"].ToInt());
			json = randomElite(json, eliterate, elitetypes);
			group.Add(json);
		}
		for (int i = 0; i < group.Count; i++)
		{
			JsonData monster = group[i];
			if (monster["elitetype"].ToInt() != ELITETYPE.normal)
			{
				if (monster["elitetype"].ToInt() == ELITETYPE.attack || monster["elitetype"].ToInt() == ELITETYPE.defence)
				{
					monster["hp"] = monster["hp"].ToInt() + 2;
					monster["maxhp"] = monster["maxhp"].ToInt() + 2;
				}
				else if (monster["elitetype"].ToInt() == ELITETYPE.both)
				{
					monster["hp"] = monster["hp"].ToInt() + 4;
					monster["maxhp"] = monster["maxhp"].ToInt() + 4;
				}
				for (int j = 0; j < group.Count; j++)
				{
					if (i != j)
					{
						JsonData other = group[j];
						if (monster["elitetype"].ToInt() != ELITETYPE.defence)
						{
							other["att"] = other["att"].ToInt() + 1;
						}
						if (monster["elitetype"].ToInt() != ELITETYPE.attack)
						{
							other["def"] = other["def"].ToInt() + 1;
							other["origindef"] = other["origindef"].ToInt() + 1;
						}
					}
				}
			}
			// Stage 1 takes 40% of maxhp, rounded up, with a minimum of 2, and sets hp to full.
			// maxhp 7 gives ceil(2.8) = 3.
			if (stageType == 1)
			{
				monster["maxhp"] = (int)Mathf.Ceil(monster["maxhp"].ToInt() * 0.4f);
				if (monster["maxhp"].ToInt() < 2)
				{
					monster["maxhp"] = 2;
				}
				monster["hp"] = monster["maxhp"];
			}
			else if (stageType == 2)
			{
				// Stage 2 multiplies maxhp and hp separately by 1.5, rounding up, so maxhp 5
				// becomes 8.
				monster["maxhp"] = (int)Mathf.Ceil(monster["maxhp"].ToInt() * 1.5f);
				monster["hp"] = (int)Mathf.Ceil(monster["hp"].ToInt() * 1.5f);
			}
		}
		if (difficult > 0)
		{
			for (int i = 0; i < group.Count; i++)
			{
				// Range(0, 2) returns 0 or 1, so each monster has a 50% chance to become a mutant.
				if (UnityEngine.Random.Range(0, 2) > 0)
				{
					I.MONSTERS[group[i]["name"].ToString()].setMutant(group[i]);
				}
			}
		}
		return group;
	}

	/// <summary>
	/// Dead elites give nothing, and dead members receive nothing. There is no self-exclusion, so
	/// if both arguments are the same list, each elite also buffs itself.
	/// </summary>
	public static void setEnemyEliteAttribute(JsonData enemy1, JsonData enemy2)
	{
		for (int i = 0; i < enemy1.Count; i++)
		{
			if (enemy1[i].isTrue("isdead"))
			{
				continue;
			}
			JsonData elite = enemy1[i];
			if (elite["elitetype"].ToInt() == ELITETYPE.normal)
			{
				continue;
			}
			for (int j = 0; j < enemy2.Count; j++)
			{
				if (!enemy2[j].isTrue("isdead"))
				{
					JsonData member = enemy2[j];
					if (elite["elitetype"].ToInt() != ELITETYPE.defence)
					{
						member["att"] = member["att"].ToInt() + 1;
					}
					if (elite["elitetype"].ToInt() != ELITETYPE.attack)
					{
						member["def"] = member["def"].ToInt() + 1;
						member["origindef"] = member["origindef"].ToInt() + 1;
					}
				}
			}
		}
	}
}
