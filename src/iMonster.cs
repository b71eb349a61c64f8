/*
 * Abstract base for the monster and boss classes. Subclasses set the image keys, name and flags in
 * their constructors and supply the four abstract members. This class turns those into status
 * JSON, image and border keys, a shadow choice and a 9×9 attack grid. A subclass's
 * getStatus(floor) calls getAttr for a random starting wait, then calls the protected getStatus to
 * build the full status object. Later calls such as getAttackArea and setMutant read or change
 * that object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public abstract class iMonster
{
	protected string _png;
	protected string _png2;
	protected string _mutantpng;
	protected bool _isBigMonster = false;
	protected bool _isBoss = false;
	protected bool _isHealer = false;
	protected string _sName;

	/**
	 * 获取怪物信息
	 */
	public abstract JsonData getStatus (int floor);

	/**
	 * 获取怪物攻击范围
	 */
	public abstract List<JsonData> getAttackArray (JsonData monster);

	/**
	 * 获取怪物死亡后掉落的碎片
	 */
	public abstract List<Color32> getPieces ();

	/**
	 * 怪物变异处理
	 */
	public abstract void setMutant (JsonData info);

	public string getShowName ()
	{
		return L.getText (_sName);
	}

	public bool isBigBoss ()
	{
		return _isBoss;
	}

	public string getPng ()
	{
		return _png;
	}

	public string getBorder ()
	{
		return _png + "_border";
	}

	public string getMutantPng ()
	{
		return _mutantpng;
	}

	public string getMutantBorder ()
	{
		// When _mutantpng is unset, as in the bosses, this concatenation yields just "_border".
		return _mutantpng + "_border";
	}

	public string getOtherPng ()
	{
		// The result equals _png2 either way, so it is null for any monster without a second
		// image.
		if (_png2 != null) {
			return _png2;
		} else {
			return null;
		}

	}

	public string getOtherBorder ()
	{
		if (_png2 != null) {
			return _png2 + "_border";
		} else {
			return null;
		}
	}

	public string getShadow ()
	{
		// The choice is keyed on the boss flag, so every boss gets big_shadow.
		if (isBigBoss ()) {
			return "big_shadow";
		} else {
			return "small_shadow";
		}
	}

	public bool isBoss ()
	{
		return _isBoss;
	}

	public bool isHealer ()
	{
		return _isHealer;
	}


	/**
	 * 获取当前位置攻击
	 * @x
	 * @y
	 */
	public JsonData getAttackArea (int x, int y, JsonData monster)
	{
		// The first index is x and the second is y. Offsets landing outside 0 to 8 are skipped.
		// For example, a bat at x 3 keeps offsets -3 to 5 and marks all nine cells in its y.
		JsonData area = Tool.createIntArray (9, 9, false);
		List<JsonData> array=getAttackArray (monster);
		for (int i = 0; i < array.Count; i++) {
			int x1 = x + array [i] ["x"].ToInt ();
			int y1 = y + array [i] ["y"].ToInt ();
			if(x1>=0 && x1 < 9 && y1 >= 0 && y1 < 9){
				area [x1] [y1] = true;
			}
		}
		return area;
	}

	/**
	 *	创建空怪物攻击范围
	 * 
	 */
	public JsonData getBlankAttackArea ()
	{
		return Tool.createIntArray (9, 9, false);
	}

	/**
	 * 怪物属性
	 */
	public JsonData getAttr (int hp, int att, int def, int maxwait)
	{
		// Unity's integer Range excludes its max, so wait falls in 0..maxwait-1. It is 0 when
		// maxwait is 0 or 1.
		int wait = UnityEngine.Random.Range (0, maxwait);
		return JsonMapper.ToObject ("{ \"hp\":" + hp + ",\"att\":" + att + ",\"def\":" + def + ",\"wait\":" + wait + ",\"maxwait\":" + maxwait + "}");
	}

	protected JsonData getStatus (JsonData a, string waitlist, int floor)
	{
		// The status is built as JSON text. waitlist is spliced in raw, hp fills both hp and
		// maxhp, and def and att are copied again into origindef and oringinatt. floor is stored
		// as index, which the monsters' setMutant later reads for the hp bonus.
		return JsonMapper.ToObject ("{\"index\":" + floor + ",\"att\":" + a ["att"].ToString () + ",\"def\":" + a ["def"].ToString () + ",\"hp\":" + a ["hp"].ToString () + ",\"maxhp\":" + a ["hp"].ToString () + ",\"wait\":" + a ["wait"].ToString () + ",\"maxwait\":" + a ["maxwait"].ToString () + ",\"name\":\"" + _sName + "\",\"key\":false,\"gold\":0,\"exp\":2,\"isBigBoss\":" + isBigBoss ().ToLowerString () + ",\"origindef\":" + a ["def"] + ",\"isMutant\":false,\"oringinatt\":" + a ["att"] + ",\"x\":0,\"y\":0,\"isHealer\":" + isHealer ().ToLowerString () + ",\"elitetype\":" + ELITETYPE.normal + ",\"isshowitem\":false,\"action\":0,\"waitlist\":" + waitlist + ",\"mutantskill\":\"\"}");
	}
}

/// <summary>
/// getStatus writes normal (0) into elitetype. The other values are 1, 2 and 3; elite1, elite2 and
/// elite3 are defence, attack and both as constants (MonsterInfo's case labels).
/// </summary>
public static class ELITETYPE
{
	public const int elite1 = 1, elite2 = 2, elite3 = 3;
	public static int normal {
		get { 
			return 0;
		}
			
	}
	public static int defence {
		get { 
			return elite1;
		}
			
	}
	public static int attack {
		get { 
			return elite2;
		}
			
	}
	public static int both {
		get { 
			return elite3;
		}
			
	}
}
