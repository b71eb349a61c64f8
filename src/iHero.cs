using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Base for every hero class. Subclasses fill the tables in their constructor: _rankUp,
/// _initial, _updates and _skinRanks have one row per skin ID, and each _rankUp column is a
/// skin rank (0 to 3, from option "skinrank"). _pieces follows the order of getSkinArray.
/// </summary>
public abstract class iHero
{
	protected string _className;
	protected string _classPng;
	protected JsonData _skills;
	protected JsonData _rankUp;
	protected JsonData _initial;
	protected JsonData _updates;
	protected JsonData _skinRanks;
	protected List<List<Color32>> _pieces;

	/**
	 * 攻击范围的偏移
	 */
	public abstract List<JsonData> getAttackArray (int type, int hasBuff);

	/**
	 * 升级时增加的属性
	 */
	public abstract JsonData getAttrUp ();

	/**
	 * 初始卡牌
	 */
	public abstract JsonData getOriginCards (int skin);

	/**
	 * 技能的作用区域
	 */
	public abstract JsonData getSkillArea (int x, int y, JsonData skill);

	public abstract JsonData getSKillByElement (int ele, int lv);

	public abstract JsonData getSkinArray ();

	public string getClassName ()
	{
		return L.getText ("class_" + _className);
	}

	public string getClassPng ()
	{
		return _classPng;
	}

	/// <summary>
	/// A copy of the _skills entry, so callers may change it.
	/// </summary>
	public JsonData getSkill (string name, bool isused)
	{
		JsonData skill = Tool.copyJson (_skills [name]);
		skill ["isused"] = isused;
		return skill;
	}

	/// <summary>
	/// A locked skill slot as JSON text, with the same keys as a _skills entry.
	/// </summary>
	public string getLockSkill (int lv)
	{
		return "{\"name\":\"lock\",\"unlock\":false,\"cost\":0,\"png\":\"scroll_lock\",\"icon\":\"skillcard_lock\",\"desc\":0,\"skilllv\":" + lv + ",\"color\":" + Tool.ToString (cc.color (255, 255, 255)) + ",\"isused\":false,\"plus\":\"\"}";
	}

	/// <summary>
	/// The getSkinArray entry whose ID is skin, or null.
	/// </summary>
	public JsonData getSkinJson (int skin)
	{
		JsonData skins = getSkinArray ();
		int index = getSkinIndex (skins, skin);
		if (index < 0) {
			return null;
		}
		return skins [index];
	}

	public int getSkinIndex (JsonData skins, int skin)
	{
		for (int i = 0; i < skins.Count; i++) {
			if (skins [i] ["ID"].ToInt () == skin) {
				return i;
			}
		}
		return -1;
	}

	public string getSkin (int skin)
	{
		return getSkinJson (skin) ["skin"].ToString ();
	}

	public string getSkinName (int skin)
	{
		return getSkinJson (skin) ["name"].ToString ();
	}

	public string getPng (int skin)
	{
		return getSkinJson (skin) ["png"].ToString ();
	}

	public string getBorder (int skin)
	{
		return getPng (skin) + "_border";
	}

	public string getBackPng (int skin)
	{
		return getSkinJson (skin) ["back"].ToString ();
	}

	public string getBackBorder (int skin)
	{
		return getBackPng (skin) + "_border";
	}

	/// <summary>
	/// The palette at the skin's place in getSkinArray, since skin IDs may skip a number.
	/// </summary>
	public List<Color32> getPieces (int skin)
	{
		return _pieces [getSkinIndex (getSkinArray (), skin)];
	}

	public int getSkinRank (int skin)
	{
		return DB.getOption () ["skinrank"] [_className] [skin].ToInt ();
	}

	public int getSkinPiece (int skin)
	{
		return DB.getOption () ["piece"] [_className] [skin].ToInt ();
	}

	public int getOriginHP (int skin)
	{
		return _rankUp [skin] ["hp"] [getSkinRank (skin)].ToInt ();
	}

	public int getOriginMP (int skin)
	{
		return _rankUp [skin] ["mp"] [getSkinRank (skin)].ToInt ();
	}

	public int getOriginArmor (int skin)
	{
		return _rankUp [skin] ["armor"] [getSkinRank (skin)].ToInt ();
	}

	public int getOriginStep (int skin)
	{
		return _rankUp [skin] ["step"] [getSkinRank (skin)].ToInt ();
	}

	public string getTalent (int skin)
	{
		return _rankUp [skin] ["talent"] [getSkinRank (skin)].ToString ();
	}

	/// <summary>
	/// A copy of the three scroll counts, since the status changes them.
	/// </summary>
	public JsonData getOriginScroll (int skin)
	{
		return Tool.copyJson (_rankUp [skin] ["scrolls"] [getSkinRank (skin)]);
	}

	/// <summary>
	/// A copy of the skin's _updates row, which the cards then change.
	/// </summary>
	public JsonData getOriginUpdate (int skin)
	{
		return Tool.copyJson (_updates [skin]);
	}

	/// <summary>
	/// The hero's charsAttr: the skin's _initial row (step, maxstep, per element att, def,
	/// attup, defup) plus the updates, the _skinRanks bonuses of every rank reached and the pet's
	/// att and def; the skills are copies of the updates' skills. The pet's hp, mp and step are
	/// not here: SM adds them to the status.
	/// </summary>
	public JsonData getAttribute (int skin, JsonData updates, iPet pet)
	{
		JsonData attr = Tool.copyJson (_initial [skin]);
		int rank = getSkinRank (skin);
		JsonData petStatus = null;
		if (pet != null) {
			petStatus = pet.getStatus ();
		}
		string[] elements = new string[]{ "fire", "water", "earth" };
		for (int i = 0; i < elements.Length; i++) {
			JsonData ele = attr [elements [i]];
			ele ["att"] = ele ["att"].ToInt () + updates [elements [i]] ["att"].ToInt ();
			ele ["def"] = ele ["def"].ToInt () + updates [elements [i]] ["def"].ToInt ();
			ele ["attup"] = ele ["attup"].ToInt () + updates [elements [i]] ["attup"].ToInt ();
			ele ["defup"] = ele ["defup"].ToInt () + updates [elements [i]] ["defup"].ToInt ();
			for (int r = 0; r < rank; r++) {
				ele ["att"] = ele ["att"].ToInt () + _skinRanks [skin] [r] [elements [i]] ["att"].ToInt ();
				ele ["def"] = ele ["def"].ToInt () + _skinRanks [skin] [r] [elements [i]] ["def"].ToInt ();
			}
			if (petStatus != null) {
				ele ["att"] = ele ["att"].ToInt () + petStatus [elements [i]] ["att"].ToInt ();
				ele ["def"] = ele ["def"].ToInt () + petStatus [elements [i]] ["def"].ToInt ();
			}
		}
		attr ["skill"] = Tool.copyJson (updates ["skill"]);
		return attr;
	}

	/**
	 * 获取当前位置攻击
	 */
	public JsonData getAttackArea (int x, int y, int color, int hasBuff)
	{
		// Offsets are added to (x,y) and squares off the 9×9 board are dropped, as in
		// iMonster.getAttackArea. The board is indexed [x][y].
		JsonData area = getBlankAttackArea ();
		List<JsonData> array = getAttackArray (color, hasBuff);
		for (int i = 0; i < array.Count; i++) {
			int x1 = x + array [i] ["x"].ToInt ();
			int y1 = y + array [i] ["y"].ToInt ();
			if (x1 >= 0 && x1 < 9 && y1 >= 0 && y1 < 9) {
				area [x1] [y1] = true;
			}
		}
		return area;
	}

	/// <summary>
	/// Every square of the board.
	/// </summary>
	public JsonData getFullAttackArea ()
	{
		return Tool.createIntArray (9, 9, true);
	}

	public JsonData getBlankAttackArea ()
	{
		return Tool.createIntArray (9, 9, false);
	}
}
