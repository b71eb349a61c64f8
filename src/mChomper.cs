/*
 * Defines the chomper monster: per-floor stats, a small plus-shaped attack footprint and
 * death-piece colours. Its mutation raises hp and maxhp and marks the status as mutant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;

public class mChomper: iMonster
{
	public mChomper ()
	{
		_png = "enemy_chomper";
		_mutantpng = "mutant_chomper";
		_sName = "chomper";
	}

	public override JsonData getStatus (int floor)
	{
		// This is the fallback for floors outside 0 to 5. Floors 0 to 5 use maxwait 3, so the
		// starting wait is 0, 1 or 2. For example, floor 1 gives hp 13, att 7 and def 0.
		JsonData attr = getAttr (10, 8, 2, 2);
		if (floor == 0) {
			attr = getAttr (10, 5, 0, 3);
		} else if (floor == 1) {
			attr = getAttr (13, 7, 0, 3);
		} else if (floor == 2) {
			attr = getAttr (16, 8, 1, 3);
		} else if (floor == 3) {
			attr = getAttr (21, 11, 2, 3);
		} else if (floor == 4) {
			attr = getAttr (26, 15, 3, 3);
		} else if (floor == 5) {
			attr = getAttr (32, 20, 3, 3);
		}
		return getStatus (attr, "[2,2,3,4]", floor);
	}

	public override List<JsonData> getAttackArray (JsonData monster)
	{
		List<JsonData> array =new List<JsonData> ();
		// Five offsets: the centre and its four edge neighbours.
		array.Add (cc.p (-1, 0));
		array.Add (cc.p (0, 1));
		array.Add (cc.p (0, 0));
		array.Add (cc.p (0, -1));
		array.Add (cc.p (1, 0));
		return array;
	}

	public override List<UnityEngine.Color32> getPieces ()
	{
		List<UnityEngine.Color32> array =new List<UnityEngine.Color32> ();
		// There are ten entries. A repeated colour gives more pieces of that colour.
		array.Add (cc.color (255, 255, 255));
		array.Add (cc.color (255, 255, 255));
		array.Add (cc.color (211, 86, 80));
		array.Add (cc.color (211, 86, 80));
		array.Add (cc.color (211, 86, 80));
		array.Add (cc.color (211, 86, 80));
		array.Add (cc.color (211, 86, 80));
		array.Add (cc.color (211, 86, 80));
		array.Add (cc.color (156, 192, 31));
		array.Add (cc.color (156, 192, 31));
		return array;
	}

	public override void setMutant (JsonData info)
	{
		info ["isMutant"] = true;
		int index = info ["index"].ToInt ();
		// This adds between index and index+3. For example, a floor 0 chomper goes from hp 10 to
		// between 10 and 13, with maxhp raised by the same amount.
		int hp = UnityEngine.Random.Range (index, index + 4);
		info ["hp"] = info ["hp"].ToInt () + hp;
		info ["maxhp"] = info ["maxhp"].ToInt () + hp;
		info ["mutantskill"] = _sName; 
	}
}
