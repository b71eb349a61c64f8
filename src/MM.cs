using LitJson;
using UnityEngine;

public class MM
{
	/// <summary>
	/// eliterate is per mille; each monsters entry supplies a name and index. Stage types: 1 halves
	/// hp, 2 forces elites and splits hp, 3 mutates everyone when difficult.
	/// </summary>
	public static JsonData newRandomMonsters(JsonData monsters, int eliterate, int stageType, int difficult)
	{
		JsonData jsonData = JsonMapper.ToObject("[]");
		int[] elitetypes = new int[3]
		{
			ELITETYPE.attack,
			ELITETYPE.defence,
			ELITETYPE.both
		};
		if (stageType == 2)
		{
			// Random.Range(0, 1000) is always below 1000, so every non-boss becomes elite.
			eliterate = 1000;
		}
		for (int i = 0; i < monsters.Count; i++)
		{
			JsonData json = I.MONSTERS[monsters[i]["name"].ToString()].getStatus(monsters[i]["index"].ToInt());
			// Big bosses are never made elite.
			if (!json.isTrue("isBigBoss"))
			{
				json = randomElite(json, eliterate, elitetypes);
			}
			jsonData.Add(json);
		}
		for (int i = 0; i < jsonData.Count; i++)
		{
			JsonData jsonData2 = jsonData[i];
			// An elite gains +2 hp (+4 for both) and buffs every other member: attack types add
			// att, defence types add def and origindef, both adds all.
			if (jsonData2["elitetype"].ToInt() != ELITETYPE.normal)
			{
				if (jsonData2["elitetype"].ToInt() == ELITETYPE.attack || jsonData2["elitetype"].ToInt() == ELITETYPE.defence)
				{
					jsonData2["hp"] = jsonData2["hp"].ToInt() + 2;
					jsonData2["maxhp"] = jsonData2["maxhp"].ToInt() + 2;
				}
				else if (jsonData2["elitetype"].ToInt() == ELITETYPE.both)
				{
					jsonData2["hp"] = jsonData2["hp"].ToInt() + 4;
					jsonData2["maxhp"] = jsonData2["maxhp"].ToInt() + 4;
				}
				for (int j = 0; j < jsonData.Count; j++)
				{
					if (i != j)
					{
						JsonData jsonData3 = jsonData[j];
						if (jsonData2["elitetype"].ToInt() != ELITETYPE.defence)
						{
							jsonData3["att"] = jsonData3["att"].ToInt() + 1;
						}
						if (jsonData2["elitetype"].ToInt() != ELITETYPE.attack)
						{
							jsonData3["def"] = jsonData3["def"].ToInt() + 1;
							jsonData3["origindef"] = jsonData3["origindef"].ToInt() + 1;
						}
					}
				}
			}
			// Runs after this member's own elite bonus; later elites still add att and def here
			// but not hp.
			if (stageType == 1)
			{
				// Halves maxhp rounding up, minimum 2, then heals to full; e.g. 7 gives 4, 3 gives
				// 2.
				jsonData2["maxhp"] = (double)Mathf.Ceil((float)jsonData2["maxhp"].ToInt() * 0.5f);
				if (jsonData2["maxhp"].ToInt() < 2)
				{
					jsonData2["maxhp"] = 2;
				}
				jsonData2["hp"] = jsonData2["maxhp"].ToInt();
			}
			else if (stageType == 2)
			{
				// Scales maxhp by 4/count; e.g. 10 hp in a group of 5 gives 8, in a group of 3
				// gives 14.
				jsonData2["maxhp"] = (double)Mathf.Ceil((float)jsonData2["maxhp"].ToInt() * 4f / (float)monsters.Count);
				jsonData2["hp"] = jsonData2["maxhp"].ToInt();
			}
		}
		if (difficult > 0)
		{
			if (stageType == 3)
			{
				for (int i = 0; i < jsonData.Count; i++)
				{
					I.MONSTERS[jsonData[i]["name"].ToString()].setMutant(jsonData[i]);
				}
			}
			else
			{
				// Two to four distinct members mutate, since the upper bound is exclusive; fewer
				// if the group is smaller.
				int num = UnityEngine.Random.Range(2, 5);
				JsonData jsonData4 = JsonMapper.ToObject("[]");
				JsonData jsonData5 = JsonMapper.ToObject("[]");
				for (int i = 0; i < jsonData.Count; i++)
				{
					jsonData4.Add(i);
				}
				for (int i = 0; i < num; i++)
				{
					if (jsonData4.Count > 0)
					{
						int index = UnityEngine.Random.Range(0, jsonData4.Count);
						jsonData5.Add(jsonData4[index]);
						jsonData4.RemoveAt(index);
					}
				}
				for (int i = 0; i < jsonData5.Count; i++)
				{
					I.MONSTERS[jsonData[jsonData5[i].ToInt()]["name"].ToString()].setMutant(jsonData[jsonData5[i].ToInt()]);
				}
			}
		}
		return jsonData;
	}

	public static JsonData randomElite(JsonData json, int eliteRate, int[] elitetypes)
	{
		// A rate of 0 or less never makes an elite; 1000 or more always does.
		if (eliteRate > 0 && UnityEngine.Random.Range(0, 1000) < eliteRate)
		{
			int num = UnityEngine.Random.Range(0, elitetypes.Length);
			json["elitetype"] = elitetypes[num];
		}
		return json;
	}

	public static JsonData newDropMonster(JsonData monsters, int eliterate, int stageType, int num, int difficult)
	{
		JsonData jsonData = JsonMapper.ToObject("[]");
		int[] elitetypes = new int[3]
		{
			ELITETYPE.attack,
			ELITETYPE.defence,
			ELITETYPE.both
		};
		JsonData jsonData2 = JsonMapper.ToObject("[]");
		// Monsters must hold at least one non-boss entry for the picks below.
		for (int i = 0; i < monsters.Count; i++)
		{
			if (!I.MONSTERS[monsters[i]["name"].ToString()].isBigBoss())
			{
				jsonData2.Add(i);
			}
		}
		while (jsonData.Count < num)
		{
			// Picks with repetition, so the same monster can appear several times.
			int index = UnityEngine.Random.Range(0, jsonData2.Count);
			int index2 = jsonData2[index].ToInt();
			JsonData json = I.MONSTERS[monsters[index2]["name"].ToString()].getStatus(monsters[index2]["index"].ToInt());
			json = randomElite(json, eliterate, elitetypes);
			jsonData.Add(json);
		}
		for (int i = 0; i < jsonData.Count; i++)
		{
			JsonData jsonData3 = jsonData[i];
			if (jsonData3["elitetype"].ToInt() != ELITETYPE.normal)
			{
				if (jsonData3["elitetype"].ToInt() == ELITETYPE.attack || jsonData3["elitetype"].ToInt() == ELITETYPE.defence)
				{
					jsonData3["hp"] = jsonData3["hp"].ToInt() + 2;
					jsonData3["maxhp"] = jsonData3["maxhp"].ToInt() + 2;
				}
				else if (jsonData3["elitetype"].ToInt() == ELITETYPE.both)
				{
					jsonData3["hp"] = jsonData3["hp"].ToInt() + 4;
					jsonData3["maxhp"] = jsonData3["maxhp"].ToInt() + 4;
				}
				for (int j = 0; j < jsonData.Count; j++)
				{
					if (i != j)
					{
						JsonData jsonData4 = jsonData[j];
						if (jsonData3["elitetype"].ToInt() != ELITETYPE.defence)
						{
							jsonData4["att"] = jsonData4["att"].ToInt() + 1;
						}
						if (jsonData3["elitetype"].ToInt() != ELITETYPE.attack)
						{
							jsonData4["def"] = jsonData4["def"].ToInt() + 1;
							jsonData4["origindef"] = jsonData4["origindef"].ToInt() + 1;
						}
					}
				}
			}
			if (stageType == 1)
			{
				// Takes 40% rounded up, minimum 2; e.g. 10 gives 4, 4 gives 2.
				jsonData3["maxhp"] = (int)Mathf.Ceil((float)jsonData3["maxhp"].ToInt() * 0.4f);
				if (jsonData3["maxhp"].ToInt() < 2)
				{
					jsonData3["maxhp"] = 2;
				}
				jsonData3["hp"] = jsonData3["maxhp"];
			}
			else if (stageType == 2)
			{
				// hp and maxhp are scaled separately; e.g. 7 becomes 11.
				jsonData3["maxhp"] = (int)Mathf.Ceil((float)jsonData3["maxhp"].ToInt() * 1.5f);
				jsonData3["hp"] = (int)Mathf.Ceil((float)jsonData3["hp"].ToInt() * 1.5f);
			}
		}
		if (difficult > 0)
		{
			for (int i = 0; i < jsonData.Count; i++)
			{
				// Each drop monster has an even chance to mutate.
				if (UnityEngine.Random.Range(0, 2) > 0)
				{
					I.MONSTERS[jsonData[i]["name"].ToString()].setMutant(jsonData[i]);
				}
			}
		}
		return jsonData;
	}

	/// <summary>
	/// Each living elite in enemy1 buffs every living member of enemy2; every call adds the buffs
	/// again.
	/// </summary>
	public static void setEnemyEliteAttribute(JsonData enemy1, JsonData enemy2)
	{
		for (int i = 0; i < enemy1.Count; i++)
		{
			if (enemy1[i].isTrue("isdead"))
			{
				continue;
			}
			JsonData jsonData = enemy1[i];
			if (jsonData["elitetype"].ToInt() == ELITETYPE.normal)
			{
				continue;
			}
			for (int j = 0; j < enemy2.Count; j++)
			{
				if (!enemy2[j].isTrue("isdead"))
				{
					JsonData jsonData2 = enemy2[j];
					if (jsonData["elitetype"].ToInt() != ELITETYPE.defence)
					{
						jsonData2["att"] = jsonData2["att"].ToInt() + 1;
					}
					if (jsonData["elitetype"].ToInt() != ELITETYPE.attack)
					{
						jsonData2["def"] = jsonData2["def"].ToInt() + 1;
						jsonData2["origindef"] = jsonData2["origindef"].ToInt() + 1;
					}
				}
			}
		}
	}
}
