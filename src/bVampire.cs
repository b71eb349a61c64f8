/*
 * Defines the vampire boss: per-floor stats, a fixed 4×4 attack footprint and its death-piece
 * colours, all fed into iMonster's shared status and attack-area code.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine; 

public class bVampire: iMonster
{
	public bVampire ()
	{
		_png = "boss_vampire";
		_sName = "vampire";
		_isBoss = true;
	}

	public override JsonData getStatus (int floor)
	{
		// This fallback runs only for floors outside 0 to 5, and it is the only case here with a
		// nonzero maxwait. Floors 0 to 5 pass maxwait 0, so Random.Range(0, 0) returns 0 and wait
		// starts at 0. For example, floor 4 gives hp 164, att 14, def 5, wait 0 and maxwait 0.
		JsonData attr = getAttr (45, 8, 4, 2);
		if (floor == 0 || floor == 1) {
			attr = getAttr (80, 6, 1, 0);
		} else if (floor == 2) {
			attr = getAttr (118, 8, 3, 0);
		} else if (floor == 3) {
			attr = getAttr (137, 11, 4, 0);
		} else if (floor == 4) {
			attr = getAttr (164, 14, 5, 0);
		} else if (floor == 5) {
			attr = getAttr (205, 18, 5, 0);
		}
		// The waitlist is the single value [0], inserted into the JSON text unchanged.
		return getStatus (attr, "[0]", floor);
	}

	public override List<JsonData> getAttackArray (JsonData monster)
	{
		List<JsonData> array =new List<JsonData> ();
		// These are the same sixteen offsets as the slime king's: x and y each run from -1 to 2,
		// including (0, 0).
		array.Add (cc.p (-1, -1));
		array.Add (cc.p (0, -1));
		array.Add (cc.p (1, -1));
		array.Add (cc.p (2, -1));
		array.Add (cc.p (-1, 0));
		array.Add (cc.p (0, 0));  
		array.Add (cc.p (1, 0));  
		array.Add (cc.p (2, 0));  
		array.Add (cc.p (-1, 1));
		array.Add (cc.p (0, 1));  
		array.Add (cc.p (1, 1));  
		array.Add (cc.p (2, 1));  
		array.Add (cc.p (-1, 2)); 
		array.Add (cc.p (0, 2));  
		array.Add (cc.p (1, 2));  
		array.Add (cc.p (2, 2));  
		return array;
	}

	public override List<UnityEngine.Color32> getPieces ()
	{
		List<UnityEngine.Color32> array =new List<UnityEngine.Color32> ();
		// There are nineteen colour entries. The repeats set how many pieces get each colour.
		array.Add (cc.color (87, 77, 85));
		array.Add (cc.color (87, 77, 85));
		array.Add (cc.color (87, 77, 85));
		array.Add (cc.color (87, 77, 85));
		array.Add (cc.color (87, 77, 85));
		array.Add (cc.color (87, 77, 85));
		array.Add (cc.color (146, 198, 255));
		array.Add (cc.color (146, 198, 255));
		array.Add (cc.color (146, 198, 255));
		array.Add (cc.color (146, 198, 255));
		array.Add (cc.color (43, 36, 41));
		array.Add (cc.color (43, 36, 41));
		array.Add (cc.color (43, 36, 41));
		array.Add (cc.color (43, 36, 41));
		array.Add (cc.color (43, 36, 41));
		array.Add (cc.color (43, 36, 41));
		array.Add (cc.color (255, 255, 255));
		array.Add (cc.color (255, 255, 255));
		array.Add (cc.color (255, 0, 0));
		return array;
	}

	public override void setMutant (JsonData info)
	{
	}
}
