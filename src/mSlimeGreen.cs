/*
 * Defines the green slime. It has the same attack offsets and color counts as the blue slime but
 * its own sprite keys, per-floor numbers and pattern string for getStatus.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mSlimeGreen : iMonster
{
	public mSlimeGreen()
	{
		this._png = "enemy_slimegreen";
		this._mutantpng = "mutant_slimegreen";
		this._sName = "slimegreen";
	}

	public override JsonData getStatus(int floor)
	{
		// Used for any floor not matched below, for example floor 7.
		var initData = this.getAttr(9, 4, 2, 2);
		if (floor == 0)
		{
			initData = this.getAttr(8, 3, 0, 1);
		}
		else if (floor == 1)
		{
			initData = this.getAttr(10, 4, 1, 1);
		}
		else if (floor == 2)
		{
			initData = this.getAttr(13, 6, 1, 1);
		}
		else if (floor == 3)
		{
			initData = this.getAttr(17, 9, 2, 1);
		}
		else if (floor == 4)
		{
			initData = this.getAttr(23, 12, 3, 1);
		}
		else if (floor == 5)
		{
			initData = this.getAttr(28, 16, 3, 1);
		}
		// The pattern string is passed along unchanged, together with the numbers chosen above.
		return this.getStatus(initData, "[0,1,2]", floor);
	}

	public override List<JsonData> getAttackArray(JsonData monster)
	{
		// The same nine offsets as the blue slime: all eight neighbours and the monster's own
		// cell.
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
		var list = new List<Color32>();
		list.Add(cc.color(150, 232, 166));
		list.Add(cc.color(150, 232, 166));
		list.Add(cc.color(150, 232, 166));
		list.Add(cc.color(150, 232, 166));
		list.Add(cc.color(150, 232, 166));
		list.Add(cc.color(150, 232, 166));
		list.Add(cc.color(150, 232, 166));
		list.Add(cc.color(255, 255, 96));
		list.Add(cc.color(255, 255, 96));
		list.Add(cc.color(60, 93, 66));
		return list;
	}

	public override void setMutant(JsonData info)
	{
		info["isMutant"] = true;
		var i = info["index"].ToInt();
		// With index 0 the bonus is 0 to 3. The keys "index", "hp" and "maxhp" must already be set
		// in info, because all three are read here.
		var hpp = UnityEngine.Random.Range(i, i+4);
		info["hp"] = info["hp"].ToInt()+hpp;
		info["maxhp"] = info["maxhp"].ToInt()+hpp;
		info["mutantskill"] = this._sName;
	}
}
