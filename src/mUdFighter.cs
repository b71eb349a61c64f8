/*
 * Defines the udfighter enemy. The constructor sets sprite and name keys, and getStatus picks four
 * numbers by floor. getAttackArray gives a plus-shaped reach, and setMutant raises hp the same way
 * as the other classes shown.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mUdFighter : iMonster
{
	public mUdFighter()
	{
		this._png = "enemy_udfighter";
		this._mutantpng = "mutant_udfighter";
		this._sName = "udfighter";
	}

	public override JsonData getStatus(int floor)
	{
		// Used when floor is not 0 to 5; for comparison, floor 5 gives (30, 12, 8, 2).
		var initData = this.getAttr(9, 4, 6, 3);
		if (floor == 0)
		{
			initData = this.getAttr(9, 2, 3, 2);
		}
		else if (floor == 1)
		{
			initData = this.getAttr(11, 3, 4, 2);
		}
		else if (floor == 2)
		{
			initData = this.getAttr(14, 4, 5, 2);
		}
		else if (floor == 3)
		{
			initData = this.getAttr(19, 6, 6, 2);
		}
		else if (floor == 4)
		{
			initData = this.getAttr(24, 9, 7, 2);
		}
		else if (floor == 5)
		{
			initData = this.getAttr(30, 12, 8, 2);
		}
		return this.getStatus(initData, "[0,1,2,3,4]", floor);
	}

	public override List<JsonData> getAttackArray(JsonData monster)
	{
		// Up to two cells along each axis in all four directions, plus (0,0), for nine offsets
		// with no diagonals.
		var list = new List<JsonData>();
		list.Add(cc.p(-2f, 0f));
		list.Add(cc.p(-1f, 0f));
		list.Add(cc.p(1f, 0f));
		list.Add(cc.p(2f, 0f));
		list.Add(cc.p(0f, -2f));
		list.Add(cc.p(0f, -1f));
		list.Add(cc.p(0f, 1f));
		list.Add(cc.p(0f, 2f));
		list.Add(cc.p(0f, 0f));
		return list;
	}

	public override List<Color32> getPieces()
	{
		// Five, two, two and one copies of four colors make up the ten entries.
		var list = new List<Color32>();
		list.Add(cc.color(255, 255, 255));
		list.Add(cc.color(255, 255, 255));
		list.Add(cc.color(255, 255, 255));
		list.Add(cc.color(255, 255, 255));
		list.Add(cc.color(255, 255, 255));
		list.Add(cc.color(245, 219, 0));
		list.Add(cc.color(245, 219, 0));
		list.Add(cc.color(217, 217, 217));
		list.Add(cc.color(217, 217, 217));
		list.Add(cc.color(224, 144, 74));
		return list;
	}

	public override void setMutant(JsonData info)
	{
		info["isMutant"] = true;
		var i = info["index"].ToInt();
		// The upper bound is exclusive, so the bonus lies between index and index+3 and is added
		// equally to hp and maxhp.
		var hpp = UnityEngine.Random.Range(i, i+4);
		info["hp"] = info["hp"].ToInt()+hpp;
		info["maxhp"] = info["maxhp"].ToInt()+hpp;
		info["mutantskill"] = this._sName;
	}
}
