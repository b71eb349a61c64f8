/*
 * Defines the slime king boss: a per-floor stat table passed through iMonster's getAttr and
 * protected getStatus, a fixed attack footprint, and the colours of its death pieces. The
 * constructor sets the image key, name and boss flag, which the base class getters and the status
 * JSON read.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine; 

public class bSlimeKing: iMonster
{
	public bSlimeKing ()
	{
		_png = "boss_slimeking";
		_sName = "slimeking";
		_isBoss = true;
	}

	public override JsonData getStatus (int floor)
	{
		// This is the fallback for any floor outside 0 to 5. For floors 0 to 5 it is computed and
		// then replaced. Every listed floor uses maxwait 1, so getAttr always gives wait 0. For
		// example, floor 3 gives hp and maxhp 125, att 10, def 5 and wait 0.
		JsonData attr = getAttr (42, 7, 4, 2);
		if (floor == 0 || floor == 1) {
			attr = getAttr (72, 6, 3, 1);
		} else if (floor == 2) {
			attr = getAttr (108, 8, 4, 1);
		} else if (floor == 3) {
			attr = getAttr (125, 10, 5, 1);
		} else if (floor == 4) {
			attr = getAttr (152, 13, 5, 1);
		} else if (floor == 5) {
			attr = getAttr (188, 17, 6, 1);
		}
		// The waitlist text is inserted into the status JSON unchanged, so it must stay a valid
		// JSON array.
		return getStatus (attr, "[1,2,0]", floor);
	}

	public override List<JsonData> getAttackArray (JsonData monster)
	{
		List<JsonData> array =new List<JsonData> ();
		// Sixteen offsets cover x and y from -1 to 2, a 4×4 block that includes the monster's own
		// cell (0, 0). getAttackArea drops any offset that lands off the 9×9 grid.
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
		// There are nineteen entries in all. A repeated colour just adds more pieces of that
		// colour.
		array.Add (cc.color (224, 96, 101));
		array.Add (cc.color (224, 96, 101));
		array.Add (cc.color (224, 96, 101));
		array.Add (cc.color (224, 96, 101));
		array.Add (cc.color (224, 96, 101));
		array.Add (cc.color (224, 96, 101));
		array.Add (cc.color (224, 96, 101));
		array.Add (cc.color (224, 96, 101));
		array.Add (cc.color (224, 96, 101));
		array.Add (cc.color (224, 96, 101));
		array.Add (cc.color (224, 96, 101));
		array.Add (cc.color (89, 38, 40));
		array.Add (cc.color (89, 38, 40));
		array.Add (cc.color (89, 38, 40));
		array.Add (cc.color (255, 255, 92));
		array.Add (cc.color (255, 255, 92));
		array.Add (cc.color (251, 255, 99));
		array.Add (cc.color (251, 255, 99));
		array.Add (cc.color (251, 255, 99));
		return array;
	}

	public override void setMutant (JsonData info)
	{
	}
}
