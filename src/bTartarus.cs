/*
 * Defines the tartarus boss. Its status carries extra keys beyond the base JSON, and its attack
 * footprint is not fixed but is read back from the status object's area field. getStatus starts
 * area as null, so getAttackArray returns nothing until that field holds a list.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine; 

public class bTartarus: iMonster
{
	public bTartarus ()
	{
		_png = "boss_tartarus";
		_sName = "tartarus";
		_isBoss = true;
	}

	public override JsonData getStatus (int floor)
	{
		// Floors 2 to 5 share one stat set and floors 0 and 1 share another. Any other floor keeps
		// this fallback.
		JsonData attr = getAttr (48, 5, 3, 1);
		if (floor == 0 || floor == 1) {
			attr = getAttr (5, 1, 14, 1);
		} else if (floor == 2) {
			attr = getAttr (999, 15, 14, 1);
		} else if (floor == 3) {
			attr = getAttr (999, 15, 14, 1);
		} else if (floor == 4) {
			attr = getAttr (999, 15, 14, 1);
		} else if (floor == 5) {
			attr = getAttr (999, 15, 14, 1);
		}
		JsonData s =getStatus (attr, "[0,1,2]", floor);

		// These keys are added after the base JSON is built, so among the classes shown only this
		// boss's status has them.
		s ["attup"] = 0;
		s ["isOtherPng"] = false;
		s ["form"] = 0;
		s ["attTimes"] = 1;
		s ["originAttTimes"] = 1;
		s ["area"] = null;
		// The concatenation parses to the one-element array [1].
		s ["areaElement"] = JsonMapper.ToObject ("[" + 1 + "]");
		s ["formhp"] = JsonMapper.ToObject ("[900,650,420,200]");
		return s;
	}

	public override List<JsonData> getAttackArray (JsonData monster)
	{
		// A null area gives an empty list, so getAttackArea returns an all-false grid.
		if (monster ["area"] == null) {
			return new List<JsonData> ();
		}

		List<JsonData> array =new List<JsonData> ();
		// Entries are copied as they are. Each must carry x and y fields, because getAttackArea
		// reads them.
		for (int i = 0; i < monster ["area"].Count; i++) {
			array.Add (monster ["area"] [i]);
		}

		return array;
	}

	public override List<UnityEngine.Color32> getPieces ()
	{
		List<UnityEngine.Color32> array =new List<UnityEngine.Color32> ();
		// There are nineteen colour entries. The repeats set how many pieces get each colour.
		array.Add (cc.color (215, 213, 216));
		array.Add (cc.color (215, 213, 216));
		array.Add (cc.color (215, 213, 216));
		array.Add (cc.color (215, 213, 216));
		array.Add (cc.color (215, 213, 216));
		array.Add (cc.color (105, 103, 106));
		array.Add (cc.color (105, 103, 106));
		array.Add (cc.color (105, 103, 106));
		array.Add (cc.color (246, 236, 227));
		array.Add (cc.color (246, 236, 227));
		array.Add (cc.color (246, 236, 227));
		array.Add (cc.color (246, 236, 227));
		array.Add (cc.color (246, 236, 227));
		array.Add (cc.color (66, 62, 76));
		array.Add (cc.color (66, 62, 76));
		array.Add (cc.color (66, 62, 76));
		array.Add (cc.color (136, 16, 28));
		array.Add (cc.color (195, 84, 88));
		array.Add (cc.color (195, 84, 88));
		return array;
	}

	public override void setMutant (JsonData info)
	{
	}
}
