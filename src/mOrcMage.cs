/*
 * Defines the orcmage enemy. The constructor sets its sprite and name keys and marks it as a
 * healer. getStatus picks four numbers by floor, runs them through getAttr, and passes the result
 * with a pattern string to the base getStatus. getAttackArray returns a wide square of offsets,
 * getPieces returns ten colors, and setMutant edits the monster's JsonData in place.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class mOrcMage : iMonster
{
	public mOrcMage()
	{
		this._png = "enemy_orcmage";
		this._mutantpng = "mutant_orcmage";
		this._sName = "orcmage";
	    this._isHealer = true;
	}

	public override JsonData getStatus(int floor)
	{
		// These defaults stay in effect for any floor other than 0 to 5, such as floor 6 or -1.
		var initData = this.getAttr(8, 3, 4, 2);
		if (floor == 0)
		{
			initData = this.getAttr(9, 4, 1, 1);
		}
		else if (floor == 1)
		{
			initData = this.getAttr(11, 5, 2, 1);
		}
		else if (floor == 2)
		{
			initData = this.getAttr(13, 6, 3, 1);
		}
		else if (floor == 3)
		{
			initData = this.getAttr(17, 8, 4, 1);
		}
		else if (floor == 4)
		{
			initData = this.getAttr(21, 11, 5, 1);
		}
		else if (floor == 5)
		{
			initData = this.getAttr(26, 15, 5, 1);
		}
		return this.getStatus(initData, "[3,2,1,1,0]", floor);
	}

	public override List<JsonData> getAttackArray(JsonData monster)
	{
		var list = new List<JsonData>();
		// Covers every offset from -9 to 9 on both axes: 19 by 19, or 361 entries, including the
		// monster's own cell (0,0).
		for (var y = -9f; y <= 9f; y++)
		{
			for (var x = -9f; x <= 9f; x++)
			{
				list.Add(cc.p(x, y));
			}
		}
		return list;
	}

	public override List<Color32> getPieces()
	{
		var list = new List<Color32>();
		list.Add(cc.color(92, 164, 30));
		list.Add(cc.color(92, 164, 30));
		list.Add(cc.color(92, 164, 30));
		list.Add(cc.color(92, 164, 30));
		list.Add(cc.color(89, 89, 89));
		list.Add(cc.color(89, 89, 89));
		list.Add(cc.color(254, 255, 248));
		list.Add(cc.color(254, 255, 248));
		list.Add(cc.color(219, 167, 86));
		list.Add(cc.color(219, 167, 86));
		return list;
	}

	public override void setMutant(JsonData info)
	{
		info["isMutant"] = true;
		var i = info["index"].ToInt();
		// Unity's integer Random.Range excludes its upper bound, so for index 2 the bonus is 2 to
		// 5; hp and maxhp both get the same bonus.
		var hpp = UnityEngine.Random.Range(i, i+4);
		info["hp"] = info["hp"].ToInt()+hpp;
		info["maxhp"] = info["maxhp"].ToInt()+hpp;
		info["mutantskill"] = this._sName;
	}
}
