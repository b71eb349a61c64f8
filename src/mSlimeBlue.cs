/*
 * Defines the blue slime enemy, with the same members as the other iMonster classes here:
 * constructor keys, floor-indexed numbers for getAttr, a fixed attack pattern, ten colors and a
 * mutant hook that changes the passed JsonData.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mSlimeBlue : iMonster
{
	public mSlimeBlue()
	{
		this._png = "enemy_slimeblue";
		this._mutantpng = "mutant_slimeblue";
		this._sName = "slimeblue";
	}

	public override JsonData getStatus(int floor)
	{
		// Fallback used when floor is outside 0 to 5.
		var initData = this.getAttr(7, 7, 4, 3);
		if (floor == 0)
		{
			initData = this.getAttr(6, 4, 2, 2);
		}
		else if (floor == 1)
		{
			initData = this.getAttr(8, 5, 3, 2);
		}
		else if (floor == 2)
		{
			initData = this.getAttr(10, 7, 4, 2);
		}
		else if (floor == 3)
		{
			initData = this.getAttr(15, 10, 5, 2);
		}
		else if (floor == 4)
		{
			initData = this.getAttr(20, 14, 5, 2);
		}
		else if (floor == 5)
		{
			initData = this.getAttr(25, 18, 6, 2);
		}
		return this.getStatus(initData, "[1,2,3]", floor);
	}

	public override List<JsonData> getAttackArray(JsonData monster)
	{
		// The eight cells around the monster, then its own cell (0,0) last.
		var list = new List<JsonData>();
		list.Add(cc.p(-1f, 0f));
		list.Add(cc.p(-1f, 1f));
		list.Add(cc.p(0f, 1f));
		list.Add(cc.p(1f, 1f));
		list.Add(cc.p(1f, 0f));
		list.Add(cc.p(1f, -1f));
		list.Add(cc.p(0f, -1f));
		list.Add(cc.p(-1f, -1f));
		list.Add(cc.p(0f, 0f));
		return list;
	}

	public override List<Color32> getPieces()
	{
		// Repeated entries set how often each color appears: seven of the ten entries are the
		// first color, two the second and one the third.
		var list = new List<Color32>();
		list.Add(cc.color(149, 224, 253));
		list.Add(cc.color(149, 224, 253));
		list.Add(cc.color(149, 224, 253));
		list.Add(cc.color(149, 224, 253));
		list.Add(cc.color(149, 224, 253));
		list.Add(cc.color(149, 224, 253));
		list.Add(cc.color(149, 224, 253));
		list.Add(cc.color(255, 255, 96));
		list.Add(cc.color(255, 255, 96));
		list.Add(cc.color(59, 89, 101));
		return list;
	}

	public override void setMutant(JsonData info)
	{
		info["isMutant"] = true;
		var i = info["index"].ToInt();
		// The upper bound is exclusive, so the bonus runs from index to index+3; hp and maxhp rise
		// by the same amount, which leaves the difference between them unchanged.
		var hpp = UnityEngine.Random.Range(i, i+4);
		info["hp"] = info["hp"].ToInt()+hpp;
		info["maxhp"] = info["maxhp"].ToInt()+hpp;
		info["mutantskill"] = this._sName;
	}
}
