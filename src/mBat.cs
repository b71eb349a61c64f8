/*
 * Defines the bat monster: per-floor stats, a straight attack line along x, and its death-piece
 * colours. setMutant changes, in place, a status object already built by getStatus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;

public class mBat: iMonster
{
	public mBat ()
	{
		_png = "enemy_bat";
		_mutantpng = "mutant_bat";
		_sName = "bat";
	}

	public override JsonData getStatus (int floor)
	{
		// This is the fallback for floors outside 0 to 5. Every case uses maxwait 1, so wait
		// starts at 0. For example, floor 2 gives hp 14, att 4 and def 1.
		JsonData attr = getAttr (10, 4, 2, 1);
		if (floor == 0) {
			attr = getAttr (9, 2, 0, 1);
		} else if (floor == 1) {
			attr = getAttr (11, 3, 0, 1);
		} else if (floor == 2) {
			attr = getAttr (14, 4, 1, 1);
		} else if (floor == 3) {
			attr = getAttr (19, 7, 2, 1);
		} else if (floor == 4) {
			attr = getAttr (25, 10, 3, 1);
		} else if (floor == 5) {
			attr = getAttr (31, 14, 3, 1);
		}
		return getStatus (attr, "[2,1,1,0]", floor);
	}

	public override List<JsonData> getAttackArray (JsonData monster)
	{
		List<JsonData> array =new List<JsonData> ();
		// The offsets run from -9 to 9 along x with y fixed at 0. After getAttackArea clips them
		// to the grid, the bat covers every cell with its own y, whatever its x.
		array.Add (cc.p (-9, 0));
		array.Add (cc.p (-8, 0));
		array.Add (cc.p (-7, 0));
		array.Add (cc.p (-6, 0));
		array.Add (cc.p (-5, 0));
		array.Add (cc.p (-4, 0));
		array.Add (cc.p (-3, 0));
		array.Add (cc.p (-2, 0));
		array.Add (cc.p (-1, 0));
		array.Add (cc.p (0, 0));
		array.Add (cc.p (1, 0));
		array.Add (cc.p (2, 0));
		array.Add (cc.p (3, 0));
		array.Add (cc.p (4, 0));
		array.Add (cc.p (5, 0));
		array.Add (cc.p (6, 0));
		array.Add (cc.p (7, 0));
		array.Add (cc.p (8, 0));
		array.Add (cc.p (9, 0));
		return array;
	}

	public override List<UnityEngine.Color32> getPieces ()
	{
		List<UnityEngine.Color32> array =new List<UnityEngine.Color32> ();
		// There are ten entries. A repeat adds another piece of that colour.
		array.Add (cc.color (157, 166, 234));
		array.Add (cc.color (157, 166, 234));
		array.Add (cc.color (157, 166, 234));
		array.Add (cc.color (157, 166, 234));
		array.Add (cc.color (157, 166, 234));
		array.Add (cc.color (157, 166, 234));
		array.Add (cc.color (84, 91, 136));
		array.Add (cc.color (84, 91, 136));
		array.Add (cc.color (255, 0, 0));
		array.Add (cc.color (255, 255, 255));
		return array;
	}

	public override void setMutant (JsonData info)
	{
		// This reads index, hp and maxhp, so info must come from getStatus.
		info ["isMutant"] = true;
		int index = info ["index"].ToInt ();
		// The bonus runs from index to index+3. For example, a floor 2 bat with hp 14 ends with hp
		// and maxhp between 16 and 19.
		int hp = UnityEngine.Random.Range (index, index + 4);
		info ["hp"] = info ["hp"].ToInt () + hp;
		info ["maxhp"] = info ["maxhp"].ToInt () + hp;
		// The bat's own name is recorded as its mutant skill.
		info ["mutantskill"] = _sName; 
	}
}
