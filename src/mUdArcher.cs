/*
 * Defines the udarcher enemy. Per-floor numbers go to getAttr, and the result goes with a pattern
 * string to the base getStatus. Its attack reach is a diamond ring two cells out, and its mutant
 * form also sets attack counts, which the other classes shown do not.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mUdArcher : iMonster
{
	public mUdArcher()
	{
		this._png = "enemy_udarcher";
		this._mutantpng = "mutant_udarcher";
		this._sName = "udarcher";
	}

	public override JsonData getStatus(int floor)
	{
		// Fallback for floors outside 0 to 5; its fourth number is 1, while each listed floor uses
		// 0.
		var initData = this.getAttr(7, 5, 5, 1);
		if (floor == 0)
		{
			initData = this.getAttr(7, 3, 2, 0);
		}
		else if (floor == 1)
		{
			initData = this.getAttr(9, 4, 3, 0);
		}
		else if (floor == 2)
		{
			initData = this.getAttr(11, 5, 4, 0);
		}
		else if (floor == 3)
		{
			initData = this.getAttr(15, 8, 5, 0);
		}
		else if (floor == 4)
		{
			initData = this.getAttr(20, 12, 6, 0);
		}
		else if (floor == 5)
		{
			initData = this.getAttr(25, 16, 6, 0);
		}
		return this.getStatus(initData, "[1,0]", floor);
	}

	public override List<JsonData> getAttackArray(JsonData monster)
	{
		// Exactly the eight cells where |x|+|y| equals 2, so neither adjacent cells nor the
		// monster's own cell are in range.
		var list = new List<JsonData>();
		list.Add(cc.p(-2f, 0f));
		list.Add(cc.p(-1f, -1f));
		list.Add(cc.p(-1f, 1f));
		list.Add(cc.p(0f, -2f));
		list.Add(cc.p(0f, 2f));
		list.Add(cc.p(1f, -1f));
		list.Add(cc.p(1f, 1f));
		list.Add(cc.p(2f, 0f));
		return list;
	}

	public override List<Color32> getPieces()
	{
		var list = new List<Color32>();
		list.Add(cc.color(254, 255, 248));
		list.Add(cc.color(254, 255, 248));
		list.Add(cc.color(254, 255, 248));
		list.Add(cc.color(254, 255, 248));
		list.Add(cc.color(254, 255, 248));
		list.Add(cc.color(254, 255, 248));
		list.Add(cc.color(242, 218, 0));
		list.Add(cc.color(134, 70, 61));
		list.Add(cc.color(134, 70, 61));
		list.Add(cc.color(125, 106, 50));
		return list;
	}

	public override void setMutant(JsonData info)
	{
		info["isMutant"] = true;
		var i = info["index"].ToInt();
		// For index 1 the bonus is 1 to 4, and the same bonus is added to both hp and maxhp.
		var hpp = UnityEngine.Random.Range(i, i+4);
		info["hp"] = info["hp"].ToInt()+hpp;
		info["maxhp"] = info["maxhp"].ToInt()+hpp;
		info["mutantskill"] = this._sName;
		// Both keys get 2, so the current and original attack counts agree after mutation.
		info["attTimes"] = 2;
		info["originAttTimes"] = 2;
	}
}
