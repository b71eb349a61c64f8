/*
 * Defines the cerberus monster: per-floor stats, a cross-shaped attack footprint and death-piece
 * colours. Its mutation also sets the attack-count keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;

public class mCerberus: iMonster
{
	public mCerberus ()
	{
		_png = "enemy_cerberus";
		_mutantpng = "mutant_cerberus";
		_sName = "cerberus";
	}

	public override JsonData getStatus (int floor)
	{
		// This is the fallback for floors outside 0 to 5 and uses maxwait 4. Floors 0 to 5 use
		// maxwait 2, so wait starts at 0 or 1. For example, floor 3 gives hp 14, att 10 and def 5.
		JsonData attr = getAttr (5, 9, 5, 4);
		if (floor == 0) {
			attr = getAttr (4, 5, 1, 2);
		} else if (floor == 1) {
			attr = getAttr (6, 6, 2, 2);
		} else if (floor == 2) {
			attr = getAttr (9, 7, 3, 2);
		} else if (floor == 3) {
			attr = getAttr (14, 10, 5, 2);
		} else if (floor == 4) {
			attr = getAttr (19, 14, 6, 2);
		} else if (floor == 5) {
			attr = getAttr (25, 19, 6, 2);
		}
		return getStatus (attr, "[1,2,3]", floor);
	}

	public override List<JsonData> getAttackArray (JsonData monster)
	{
		List<JsonData> array =new List<JsonData> ();
		// Thirteen offsets: both diagonals out to distance 2, plus the line x = 0 from y -2 to 2,
		// with the centre counted once.
		array.Add (cc.p (-2, -2));
		array.Add (cc.p (-1, -1));
		array.Add (cc.p (1, 1));
		array.Add (cc.p (2, 2));
		array.Add (cc.p (2, -2));
		array.Add (cc.p (1, -1));
		array.Add (cc.p (-1, 1));
		array.Add (cc.p (-2, 2));
		array.Add (cc.p (0, 0));
		array.Add (cc.p (0, -2));
		array.Add (cc.p (0, -1));
		array.Add (cc.p (0, 1));
		array.Add (cc.p (0, 2));
		return array;
	}

	public override List<UnityEngine.Color32> getPieces ()
	{
		List<UnityEngine.Color32> array =new List<UnityEngine.Color32> ();
		// There are ten entries. A repeat adds another piece of that colour.
		array.Add (cc.color (153, 51, 51));
		array.Add (cc.color (153, 51, 51));
		array.Add (cc.color (153, 51, 51));
		array.Add (cc.color (153, 51, 51));
		array.Add (cc.color (255, 170, 34));
		array.Add (cc.color (255, 170, 34));
		array.Add (cc.color (255, 170, 34));
		array.Add (cc.color (255, 170, 34));
		array.Add (cc.color (255, 255, 255));
		array.Add (cc.color (255, 255, 255));
		return array;
	}

	public override void setMutant (JsonData info)
	{
		info ["isMutant"] = true;
		int index = info ["index"].ToInt ();
		// The hp bonus runs from index to index+3 and is added to both hp and maxhp. For example,
		// a floor 1 cerberus with hp 6 ends with hp between 7 and 10.
		int hp = UnityEngine.Random.Range (index, index + 4);
		info ["hp"] = info ["hp"].ToInt () + hp;
		info ["maxhp"] = info ["maxhp"].ToInt () + hp;
		info ["mutantskill"] = _sName;
		// getStatus here never writes attTimes or originAttTimes, so mutation adds both keys with
		// the value 3.
		info ["attTimes"] = 3;
		info ["originAttTimes"] = 3;
	}
}
