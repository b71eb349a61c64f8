/*
 * Defines the werewolf boss, the only boss here with a second image key. Its attack footprint
 * grows once the status field attup reaches 5. getStatus seeds attup at 0 and isOtherPng at false.
 * getAttackArray reads attup back from the status object it is given, so that object must be one
 * built here.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine; 

public class bWerewolf: iMonster
{
	public bWerewolf ()
	{
		_png = "boss_werewolf";
		_sName = "werewolf";
		// This gives getOtherPng and getOtherBorder a non-null result for this boss.
		_png2="boss_werewolf2";
		_isBoss = true;
	}

	public override JsonData getStatus (int floor)
	{
		// This is the fallback for floors outside 0 to 5. Every listed floor uses maxwait 1, so
		// wait starts at 0. For example, floor 2 gives hp 124, att 6 and def 2.
		JsonData attr = getAttr (48, 5, 3, 1);
		if (floor == 0 || floor == 1) {
			attr = getAttr (84, 5, 1, 1);
		} else if (floor == 2) {
			attr = getAttr (124, 6, 2, 1);
		} else if (floor == 3) {
			attr = getAttr (143, 9, 3, 1);
		} else if (floor == 4) {
			attr = getAttr (170, 12, 4, 1);
		} else if (floor == 5) {
			attr = getAttr (212, 16, 4, 1);
		}
		JsonData s =getStatus (attr, "[3,1,1,0,0]", floor);
		// Both keys are added after the base JSON is built. getAttackArray calls ToInt on attup,
		// so it depends on that key being present.
		s ["attup"] = 0;
		s ["isOtherPng"] = false;
		return s;
	}

	public override List<JsonData> getAttackArray (JsonData monster)
	{
		// At attup 5 or more the list has 24 offsets, and below that it has 16. For example, attup
		// 4 gives only the four corner blocks.
		if (monster ["attup"].ToInt () >= 5) {
			List<JsonData> array =new List<JsonData> ();
			// These are four 2×2 blocks on the diagonals: x in -2..-1 or 2..3, and y in -2..-1 or
			// 2..3.
			array.Add (cc.p (-1, 2));
			array.Add (cc.p (-1, 3));
			array.Add (cc.p (-2, 2));
			array.Add (cc.p (-2, 3));
			array.Add (cc.p (-1, -1));
			array.Add (cc.p (-1, -2));
			array.Add (cc.p (-2, -1));
			array.Add (cc.p (-2, -2));  
			array.Add (cc.p (2, 2));  
			array.Add (cc.p (2, 3));  
			array.Add (cc.p (3, 2));  
			array.Add (cc.p (3, 3));  
			array.Add (cc.p (2, -1));
			array.Add (cc.p (2, -2)); 
			array.Add (cc.p (3, -1));
			array.Add (cc.p (3, -2)); 
			// The eight extra cells are the ones edge-adjacent to the 2×2 block of offsets with x
			// and y in 0..1, a block neither branch includes.
			array.Add (cc.p (-1, 0));
			array.Add (cc.p (-1, 1));
			array.Add (cc.p (0, 2));
			array.Add (cc.p (1, 2));
			array.Add (cc.p (2, 1));
			array.Add (cc.p (2, 0));
			array.Add (cc.p (0, -1));
			array.Add (cc.p (1, -1));
			return array;
		} else {
			List<JsonData> array =new List<JsonData> ();
			array.Add (cc.p (-1, 2));
			array.Add (cc.p (-1, 3));
			array.Add (cc.p (-2, 2));
			array.Add (cc.p (-2, 3));
			array.Add (cc.p (-1, -1));
			array.Add (cc.p (-1, -2));
			array.Add (cc.p (-2, -1));
			array.Add (cc.p (-2, -2));  
			array.Add (cc.p (2, 2));  
			array.Add (cc.p (2, 3));  
			array.Add (cc.p (3, 2));  
			array.Add (cc.p (3, 3));  
			array.Add (cc.p (2, -1));
			array.Add (cc.p (2, -2)); 
			array.Add (cc.p (3, -1));
			array.Add (cc.p (3, -2)); 
			return array;
		}

	}

	public override List<UnityEngine.Color32> getPieces ()
	{
		List<UnityEngine.Color32> array =new List<UnityEngine.Color32> ();
		// There are nineteen colour entries. A repeat adds another piece of the same colour.
		array.Add (cc.color (96, 109, 126));
		array.Add (cc.color (96, 109, 126));
		array.Add (cc.color (96, 109, 126));
		array.Add (cc.color (96, 109, 126));
		array.Add (cc.color (96, 109, 126));
		array.Add (cc.color (96, 109, 126));
		array.Add (cc.color (96, 109, 126));
		array.Add (cc.color (134, 142, 152));
		array.Add (cc.color (134, 142, 152));
		array.Add (cc.color (134, 142, 152));
		array.Add (cc.color (134, 142, 152));
		array.Add (cc.color (134, 142, 152));
		array.Add (cc.color (134, 142, 152));
		array.Add (cc.color (255, 255, 255));
		array.Add (cc.color (255, 255, 255));
		array.Add (cc.color (255, 0, 0));
		array.Add (cc.color (255, 0, 0));
		array.Add (cc.color (64, 74, 87));
		array.Add (cc.color (64, 74, 87));
		return array;
	}

	public override void setMutant (JsonData info)
	{
	}
}
