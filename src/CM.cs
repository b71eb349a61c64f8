/*
 * Loads card definitions from a JSON resource and two inline suit tables, then uses them to build
 * shop, summon, reward and event card offers, to format rich-text card and suit descriptions, and
 * to apply an equipped deck to battle stats. Cards move around as LitJson JsonData objects, and
 * getOneNewCard deep-copies a definition so callers can change the copy without touching _cards.
 * _suitsCondition is shared state: checkSuits fills it from a set of cards, the description
 * methods colour their text by it, and setBattleUpdates fills it, reads it and then clears it.
 * Init has to run before any other method, and checkUnlock writes into _cards, so unlocks stay in
 * effect for later calls.
 */
using System;
using LitJson;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every member is static. ready is only reported through isReady, and no method here checks it
/// before reading the tables.
/// </summary>
public class CM
{   
	static private bool ready;
	/// <summary>
	/// Card definitions keyed by card name. Entries are read for rank, class, type, element, attr,
	/// upattr, att, upatt, def, updef and isNoPool.
	/// </summary>
	static private JsonData _cards;
	/// <summary>
	/// Null except between checkSuits and clearCheckSuits. Maps a suit attribute such as "suits
	/// fire" to the distinct names of the checked cards that carry it, so the size of each list is
	/// the number of pieces held.
	/// </summary>
	static private JsonData _suitsCondition;
	/// <summary>
	/// Maps each suit key to its bonus tiers in ascending qty order. getCardDesc uses the qty of
	/// the last tier as the full-set size.
	/// </summary>
	static private JsonData _suits;
	/// <summary>
	/// Maps each suit key to the names of all its member cards. These names are used as keys into
	/// _cards by getSuitDesc, checkUnlock and setBattleUpdates.
	/// </summary>
	static private JsonData _suitsFull;

	public static void Init ()
	{
		string file = "Card";
		// Resources.Load searches the project's Resources folders for Json/Card. If the asset is
		// absent, reading .text fails before ready is set.
		_cards = JsonMapper.ToObject (Resources.Load<TextAsset> ("Json/" + file).text);
		// The tier table comes from this literal and not from the resource, so adding a suit means
		// editing this string and the one below together. Keys carry the same "suits " prefix that
		// card attribute strings use.
		_suits = JsonMapper.ToObject ("{\"suits fire\":[{\"qty\":2,\"attr\":\"suits fire 1\"}],\"suits water\":[{\"qty\":2,\"attr\":\"suits water 1\"}],\"suits earth\":[{\"qty\":2,\"attr\":\"suits earth 1\"}],\"suits step\":[{\"qty\":2,\"attr\":\"suits step 1\"},{\"qty\":3,\"attr\":\"suits step 2\"}],\"suits yuansulingyu\":[{\"qty\":2,\"attr\":\"suits yuansulingyu 1\"},{\"qty\":3,\"attr\":\"suits yuansulingyu 2\"}],\"suits zhanshen\":[{\"qty\":2,\"attr\":\"suits zhanshen 1\"},{\"qty\":3,\"attr\":\"suits zhanshen 2\"}],\"suits zonghengsihai\":[{\"qty\":2,\"attr\":\"suits zonghengsihai 1\"},{\"qty\":3,\"attr\":\"suits zonghengsihai 2\"}],\"suits shikonglingzhu\":[{\"qty\":2,\"attr\":\"suits shikonglingzhu 1\"},{\"qty\":3,\"attr\":\"suits shikonglingzhu 2\"}],\"suits jurenshashou\":[{\"qty\":2,\"attr\":\"suits jurenshashou 1\"}],\"suits aonengbingfa\":[{\"qty\":2,\"attr\":\"suits aonengbingfa 1\"}],\"suits xunshoushi\":[{\"qty\":2,\"attr\":\"suits xunshoushi 1\"},{\"qty\":3,\"attr\":\"suits xunshoushi 2\"}],\"suits shijiezhishu\":[{\"qty\":2,\"attr\":\"suits shijiezhishu 1\"}],\"suits wuzhongshengyou\":[{\"qty\":2,\"attr\":\"suits wuzhongshengyou 1\"}],\"suits zuihoushouhuzhe\":[{\"qty\":2,\"attr\":\"suits zuihoushouhuzhe 1\"},{\"qty\":3,\"attr\":\"suits zuihoushouhuzhe 2\"}],\"suits xushidaifa\":[{\"qty\":2,\"attr\":\"suits xushidaifa 1\"},{\"qty\":3,\"attr\":\"suits xushidaifa 2\"}],\"suits huozhishiyue\":[{\"qty\":2,\"attr\":\"suits huozhishiyue 1\"}],\"suits shuizhishiyue\":[{\"qty\":2,\"attr\":\"suits shuizhishiyue 1\"}],\"suits tuzhishiyue\":[{\"qty\":2,\"attr\":\"suits tuzhishiyue 1\"}]}");
		_suitsFull = JsonMapper.ToObject ("{\"suits fire\":[\"huozhijiyi\",\"douqijiyi\",\"yunshijiyi\",\"biaojijiyi\"],\"suits water\":[\"shuizhijiyi\",\"pokongjiyi\",\"shuangdongjiyi\",\"yanwujiyi\"],\"suits earth\":[\"tuzhijiyi\",\"tiebijiyi\",\"suiyanjiyi\",\"duanbingjiyi\"],\"suits step\":[\"qinshizhiying\",\"heianzhiwu\",\"wuqingzhiren\"],\"suits yuansulingyu\":[\"huozhilingyu\",\"shuizhilingyu\",\"tuzhilingyu\"],\"suits zhanshen\":[\"tuluzhihun\",\"shiyuezhixue\",\"xianzhenzhizhi\"],\"suits zonghengsihai\":[\"tahuoxingxue\",\"panbingzhe\",\"handizhanxue\"],\"suits shikonglingzhu\":[\"zhuorezhiyan\",\"jihanzhixin\",\"taitanzhiwo\"],\"suits jurenshashou\":[\"daweiwang\",\"geliya\"],\"suits aonengbingfa\":[\"wajie\",\"chongji\"],\"suits xunshoushi\":[\"juxiong\",\"junying\",\"kuanglang\"],\"suits shijiezhishu\":[\"mingjingzhishui\",\"shengshengbuxi\"],\"suits wuzhongshengyou\":[\"jieyue\",\"jiejian\"],\"suits zuihoushouhuzhe\":[\"jianyi\",\"jianren\",\"jianding\"],\"suits xushidaifa\":[\"chongneng\",\"juqi\",\"xuli\"],\"suits huozhishiyue\":[\"huozhiwu\",\"huozhige\"],\"suits shuizhishiyue\":[\"shuizhiwu\",\"shuizhige\"],\"suits tuzhishiyue\":[\"tuzhiwu\",\"tuzhige\"]}");


		// Set last, so isReady turns true only after all three tables have parsed.
		ready = true;
	}

	/// <summary>
	/// Takes the suit name without its prefix: "fire" looks up "suits fire" and returns fresh,
	/// non-upgraded copies of its four member cards, in table order.
	/// </summary>
	public static JsonData getSuitCards (string suitname)
	{
		JsonData cardlist = JsonMapper.ToObject ("[]");
		JsonData cards = _suitsFull ["suits " + suitname];
		for (int i = 0; i < cards.Count; i++) {
			cardlist.Add (getOneNewCard (cards [i].ToString (), false));
		}
		return cardlist;
	}

	/// <summary>
	/// Builds the rich-text body of a card, one coloured line per attribute, taken from upattr when
	/// hasup is true. A card flagged noget shows only question marks in its rank colour. len
	/// estimates the visible length so that long text can be shrunk.
	/// </summary>
	public static string getCardDesc (JsonData cardInfo)
	{
		string desc = "";
		// noget is set by getCardBooks on collection entries. ContainsKey guards cards that never
		// went through getCardBooks.
		if (cardInfo.ContainsKey ("noget") && cardInfo ["noget"].Equals (true)) {
			desc += "<color="+GC.getCardRankColor16 (cardInfo ["rank"].ToInt ())+">? ? ?</color>";
		} else {
			JsonData attr = cardInfo ["attr"];
			int len = 0;
			if (cardInfo ["hasup"].Equals (true)) {
				attr = cardInfo ["upattr"];
			}
			for (int i = 0; i < attr.Count; i++) {
				// IndexOf(...) == 0 is a prefix test, so only attributes that start with "suits"
				// are treated as suit tags.
				if (attr [i].ToString ().IndexOf ("suits") == 0) {
					int now = 1;
					// With no checked deck, the current count defaults to 1, meaning only this
					// card.
					if (_suitsCondition != null) {
						now = _suitsCondition [attr [i].ToString ()].Count;
					}
					// The total is the qty of the last tier. For "suits step" the tiers are 2 and
					// 3, so the line reads [n/3]. For "suits fire" it reads [n/2].
					int total = _suits [attr [i].ToString ()] [_suits [attr [i].ToString ()].Count - 1] ["qty"].ToInt ();
					string color = "#b4b4b4ff";
					// The line stays grey until at least two pieces are present. When
					// _suitsCondition is null, now is 1, so suit lines are always grey in that
					// mode.
					if (now > 1) {
						color = GC.getCardRankColor16 (cardInfo ["rank"].ToInt ());
					}
					if (desc.Length > 0) {
						desc += "\n";
					}
					desc += "<color=" + color + ">" + L.getText (attr [i].ToString ()) + " [" +now+ "/" + total + "]</color>";
					// The extra 5 roughly covers the bracketed count suffix in the length
					// estimate.
					len += L.getText (attr [i].ToString ()).Length + 5;
				} else {
					string text;
					string color;
					// Skill attributes use their own localized key in white. Other attributes use
					// the key plus "_desc" in the rank colour, e.g. "jiushu" reads the
					// "jiushu_desc" text.
					if (attr [i].ToString ().IndexOf ("Skill") == 0) {
						text = L.getText (attr [i].ToString ());
						color = "#ffffffff";
					} else {
						text = L.getText (attr [i].ToString () + "_desc");
						color = GC.getCardRankColor16 (cardInfo ["rank"].ToInt ());
					}
					if (desc.Length > 0) {
						desc += "\n";
					}
					desc += "<color=" + color + ">" + text + "</color>";
					len+= text.Length;
				}
			}
			// Example: three lines of 12 characters give len 36, which is above 30. If
			// L.isChinese() also returns true, the whole text is wrapped in size 14.
			if (len > 30 && L.isChinese()) {
				desc = "<size=14>" + desc + "</size>";
			}
		}
		return desc;
	}

	/// <summary>
	/// Appends three cards with distinct names to goodslist and returns that same list. The pool is
	/// weighted: rank 0 and 1 names appear once per copy left in cardPool, while rank 2 names
	/// appear once and only when index is above 0. The rolls come from shopRandom positions 5 to 8,
	/// scaled against 10000, so the same shopRandom yields the same offer for the same pool.
	/// </summary>
	public static List<JsonData> getRandomTradeCard (List<JsonData> goodslist, JsonData cardPool, int index, JsonData shopRandom)
	{
		JsonData pool = JsonMapper.ToObject ("[]");
		foreach (string card in cardPool.Keys) {
			// A rank 2 card counts as a single entry, whatever its copy count.
			if (_cards [card] ["rank"].ToInt () == 2 && cardPool [card].ToInt () > 0 && index > 0) {
				pool.Add (card);
			} else if (_cards [card] ["rank"].ToInt () < 2 && cardPool [card].ToInt () > 0) {
				int copies = cardPool [card].ToInt ();
				for (int i = 0; i < copies; i++) {
					pool.Add (card);
				}
			}
		}
		JsonData cardCards = JsonMapper.ToObject ("[]");
		// Chooses which slot, 0 to 2, is upgraded. For example, shopRandom[5] = 5000 gives floor(3
		// * 0.5) = 1, the middle card.
		int up = getRandom(shopRandom [5].ToInt (), 3);
		for (int i = 0; i < 3; i++) {
			// Each slot rolls against the pool as it shrinks. For example, 7000 over 10 entries
			// picks index 7.
			int key = getRandom (shopRandom [6 + i].ToInt (), pool.Count);
			cardCards.Add (getOneNewCard (pool [key].ToString (), (i == up)));
			// removeListObj drops every copy of the chosen name, so later slots cannot repeat it.
			pool = removeListObj (pool, pool [key]);
		}
		for (int i = 0; i < cardCards.Count; i++) {
			goodslist.Add (cardCards [i]);
		}
		return goodslist;
	}

	/// <summary>
	/// Returns a new array holding every element whose JSON text differs from obj's. Comparing
	/// ToJson output matches strings and objects by value, and the input list is left unchanged.
	/// </summary>
	static private JsonData removeListObj (JsonData list, JsonData obj)
	{
		JsonData newlist = JsonMapper.ToObject ("[]");
		for (int i = 0; i < list.Count; i++) {
			if (list [i].ToJson () != obj.ToJson ()) {
				newlist.Add (list [i]);
			}
		}
		return newlist;
	}

	/// <summary>
	/// Maps a roll scaled to 10000 onto the range proportionally. For example, randomNum 2500 with
	/// range 8 gives floor(8 * 0.25) = 2.
	/// </summary>
	static private int getRandom (int randomNum, int range)
	{
		float devide = ((float)range * (float)randomNum / 10000f);
		return (int)Mathf.Floor (devide);
	}

	/// <summary>
	/// Lets the class be resolved from the card or from the current status.
	/// </summary>
	public static string getSuitDesc (JsonData cardInfo)
	{
		return getSuitDesc (cardInfo, null);
	}

	/// <summary>
	/// Builds the suit panel for the first suit attribute on the card. It shows a heading, then the
	/// member cards visible to charClass coloured by whether they are held, then each tier's bonus
	/// coloured by whether it is met. It returns an empty string when the card has no suit
	/// attribute.
	/// </summary>
	public static string getSuitDesc (JsonData cardInfo, string charClass)
	{
		// The class is resolved in this order: the explicit argument, the card's class field, the
		// "class" field of SM.getStatus(), then "monk".
		if (charClass == null) {
			if (cardInfo.isNotNull ("class")) {
				charClass = cardInfo ["class"].ToString ();
			} else {
				if (SM.getStatus () != null) {
					charClass = SM.getStatus () ["class"].ToString ();
				} else {
					charClass = "monk";
				}
			}
		}
		string suitdesc = "";
		JsonData attr = cardInfo ["attr"];
		if (cardInfo ["hasup"].Equals (true)) {
			attr = cardInfo ["upattr"];
		}
		for (int i = 0; i < attr.Count; i++) {
			if (attr [i].ToString ().IndexOf ("suits") == 0) {
				suitdesc += "<color=" + GC.getCardRankColor16 (cardInfo ["rank"].ToInt ()) + "><size=18>" + L.getText (attr [i].ToString ()) + "</size></color>\n";
				suitdesc += "\n";
				for (int j = 0; j < _suitsFull [attr [i].ToString ()].Count; j++) {
					// Classless members are listed for every class, and class-bound members only
					// when they match charClass. A listing can therefore be shorter than its
					// _suitsFull entry.
					if (_cards [_suitsFull [attr [i].ToString ()] [j].ToString ()] ["class"] == null || _cards [_suitsFull [attr [i].ToString ()] [j].ToString ()] ["class"].Equals (charClass)) {
						string color;
						// With no checked deck, only the viewed card itself is lit. Otherwise
						// every member recorded in _suitsCondition is lit.
						if (_suitsCondition == null) {
							if (_suitsFull [attr [i].ToString ()] [j].Equals (cardInfo ["name"])) {
								color = GC.getCardRankColor16 (cardInfo ["rank"].ToInt ());
							} else {
								color = "#b4b4b4ff";
							}
						} else if (Tool.indexOf (_suitsCondition [attr [i].ToString ()], _suitsFull [attr [i].ToString ()] [j].ToString ()) > -1) {
							color = GC.getCardRankColor16 (cardInfo ["rank"].ToInt ());
						} else {
							color = "#b4b4b4ff";
						}
						suitdesc += "<color=" + color + ">" + L.getText (_suitsFull [attr [i].ToString ()] [j].ToString ()) + "</color>\n";
					}
				}
				suitdesc += "\n";
				int len = 0;
				string suits = "";
				for (int j = 0; j < _suits [attr [i].ToString ()].Count; j++) {
					string color;
					if (_suitsCondition == null) {
						color = "#b4b4b4ff";
					} else if (_suitsCondition [attr [i].ToString ()].Count >= _suits [attr [i].ToString ()] [j] ["qty"].ToInt ()) {
						color = GC.getCardRankColor16 (cardInfo ["rank"].ToInt ());
					} else {
						color = "#b4b4b4ff";
					}
					// The tier text key is given the localized element name of this card as an
					// argument, so the same tier can read differently for each element.
					suits += "<color=" + color + ">" + L.getText ("suitsqty", _suits [attr [i].ToString ()] [j] ["qty"] + "") + L.getText (_suits [attr [i].ToString ()] [j] ["attr"].ToString (), L.getText ("suits_element_" + cardInfo ["element"])) + "</color>";
					len += L.getText (_suits [attr [i].ToString ()] [j] ["attr"].ToString (), L.getText ("suits_element_" + cardInfo ["element"])).Length;
					if (j != _suits [attr [i].ToString ()].Count - 1) {
						suits += "\n";
					}
				}
				// Same shrinking rule as getCardDesc, but with a threshold of 25 and size 13, and
				// it applies only to the tier block.
				if (len > 25 && L.isChinese()) {
					suits = "<size=13>" + suits + "</size>";
				}
				suitdesc += suits;
				// Only the first suit attribute is described, even if a card carries more than
				// one.
				break;
			}
		}
		return suitdesc;
	}

	/// <summary>
	/// Returns the name, level and description of the first Skill attribute. It does this only for
	/// class-bound cards; for any other card it returns an empty string.
	/// </summary>
	public static string getSkillDesc (JsonData cardInfo)
	{
		string skilldesc = "";
		if (cardInfo ["class"] != null) {
			JsonData attr = cardInfo ["attr"];
			if (cardInfo ["hasup"].Equals (true)) {
				attr = cardInfo ["upattr"];
			}
			for (int i = 0; i < attr.Count; i++) {
				if (attr [i].ToString ().IndexOf ("Skill") == 0) {
					// Substring(6) drops "Skill" plus one separator character. The remainder is
					// passed to getSkill on the I.HERO entry keyed by the card's class.
					JsonData skill = I.HERO [cardInfo ["class"].ToString ()].getSkill (attr [i].ToString ().Substring(6), false);
					skilldesc += "<size=18>" + L.getText (skill ["name"].ToString ()) + " " + L.getText ("skill_level" + skill ["skilllv"]) + "</size>\n";
					skilldesc += L.getText (skill ["name"] + " Desc " + skill ["skilllv"]);
					break;
				}
			}
		}
		return skilldesc;
	}

	/// <summary>
	/// Builds the collection view: one sorted array per class key, with "normal" for classless
	/// cards plus "monk", "mage" and "archer". Each entry is a fresh copy with noget set.
	/// </summary>
	public static JsonData getCardBooks ()
	{
		// null selects cards that have no class. It becomes "normal" only when used as the result
		// key.
		string[] classes = new string[]{ null, "monk", "mage", "archer" };
		JsonData get = DB.getOption () ["cardget"];
		JsonData json = new JsonData ();
		for (int i = 0; i < classes.Length; i++) {
			string key = classes [i];
			JsonData arr = new JsonData ();
			arr.SetJsonType (JsonType.Array);
			foreach (string k in _cards.Keys) {
				if (ClassEquals (key, _cards [k] ["class"])) {
					JsonData newcard = getOneNewCard (k, false);
					// A card is flagged noget unless cardget records it. The exception is a rank 0
					// card marked isNoPool, which is never flagged. checkUnlock can clear isNoPool
					// and so change this outcome.
					if ((!newcard.isTrue ("isNoPool") || !newcard ["rank"].ToInt ().Equals (0)) && !get.isTrue (k)) {
						newcard ["noget"] = true;
					} else {
						newcard ["noget"] = false;
					}
					arr.Add (newcard);
				}
			}
			// Sorting relies on noget being set on every entry, because CardComparer compares it
			// first.
			arr = cardSort (arr);
			if (key == null) {
				key = "normal";
			}
			json [key] = arr;
		}
		return json;
	}

	/// <summary>
	/// Round-trips the definition through JSON text to get a deep copy, so setting hasup or noget
	/// on the result never changes _cards. isUp can only add hasup = true; passing false leaves
	/// whatever the definition holds.
	/// </summary>
	public static JsonData getOneNewCard (string name, bool isUp = false)
	{
		JsonData card = JsonMapper.ToObject (JsonMapper.ToJson (_cards [name]));
		if (isUp) {
			card ["hasup"] = true;
		}
		return card;
	}

	/// <summary>
	/// A classless card matches only a null className, and a class-bound card matches only the same
	/// name. A null on just one side is always false.
	/// </summary>
	public static bool ClassEquals (string className, JsonData cardClass)
	{
		bool res = false;
		if (className == null && cardClass == null) {
			res = true;
		} else if (className != null && cardClass != null) {
			res = className.Equals (cardClass.ToString ());
		}
		return res;
	}

	public static bool isReady ()
	{
		return ready;
	}


	/// <summary>
	/// Orders held cards before unobtained ones, then by ascending rank, then "normal" type first
	/// and "special" last, then "fire" element first and "earth" last. Remaining ties return 0, and
	/// List.Sort is not stable, so tied cards may come out in any order.
	/// </summary>
	public class CardComparer : IComparer<JsonData>
	{
		public int Compare (JsonData a, JsonData b)
		{
			if (!a ["noget"].Equals (b ["noget"])) {
				if (b ["noget"].Equals (true)) {
					return -1;
				} else {
					return 1;
				}
			}
			if (!a ["rank"].Equals (b ["rank"])) {
				// Lower rank sorts first. For example, rank 0 against rank 2 returns -2.
				return (a ["rank"].ToInt () - b ["rank"].ToInt ());
			}
			if (!a ["type"].Equals (b ["type"])) {
				if ((a ["type"].Equals ("normal"))) {
					return -1;
				} else if ((b ["type"].Equals ("normal"))) {
					return 1;
				} else if ((a ["type"].Equals ("special"))) {
					return 1;
				} else if ((b ["type"].Equals ("special"))) {
					return -1;
				}
			} 
			//特殊牌先按属性排,火>地等
			if (!a ["element"].Equals (b ["element"])) {
				if ((a ["element"].Equals ("fire"))) {
					return -1;
				} else if ((b ["element"].Equals ("fire"))) {
					return 1;
				} else if ((a ["element"].Equals ("earth"))) {
					return 1;
				} else if ((b ["element"].Equals ("earth"))) {
					return -1;
				}
			} 
			return 0;
		}
	}

	/// <summary>
	/// Copies the entries into a List to sort them with CardComparer, then into a new JSON array.
	/// The entries are the same objects as in the input.
	/// </summary>
	static private JsonData cardSort (JsonData array)
	{
		List<JsonData> list = new List<JsonData> ();
		for (int i = 0; i < array.Count; i++) {
			list.Add (array [i]);
		}
		list.Sort (new CardComparer ());
		JsonData res = new JsonData ();
		res.SetJsonType (JsonType.Array);
		for (int i = 0; i < list.Count; i++) {
			res.Add (list [i]);
		}
		return res;
	}


	/// <summary>
	/// Builds the starting copy counts for a class. Every pool card that is classless or matches
	/// charclass gets 3 minus its rank, so rank 0 gets 3, rank 1 gets 2 and rank 2 gets 1.
	/// checkUnlock runs first so that unlocked cards have isNoPool cleared before filtering.
	/// </summary>
	public static JsonData getOriginCardPool (string charclass)
	{
		checkUnlock ();
		JsonData cardPool = new JsonData ();
		foreach (string k in _cards.Keys) {
			if (!_cards [k].isTrue ("isNoPool")) {
				if (_cards [k] ["class"] == null || _cards [k] ["class"].ToString () == charclass) {
					cardPool [k] = (3 - _cards [k] ["rank"].ToInt ());
				}
			}
		}
		return cardPool;
	}

	/// <summary>
	/// For each unlocked achievement, clears isNoPool on one card (type "card") or on every member
	/// of a suit (type "set", given without the "suits " prefix). The change stays in the static
	/// table for all later calls.
	/// </summary>
	static private void checkUnlock ()
	{
		JsonData achieves = DB.getAchieve ();
		for (int i = 0; i < achieves.Count; i++) {
			if (achieves [i].isTrue ("unlock")) {
				if (achieves [i] ["type"].ToString () == "card") {
					_cards [achieves [i] ["name"].ToString ()] ["isNoPool"] = false;
				} else if (achieves [i] ["type"].ToString () == "set") { 
					JsonData suits = _suitsFull ["suits " + achieves [i] ["name"].ToString ()];
					for (int j = 0; j < suits.Count; j++) {
						_cards [suits [j].ToString ()] ["isNoPool"] = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Splits a deck into "equip" and "noequip". Non-temporary cards that are forced or new are
	/// equipped first, then random picks are added until num is reached or no candidate is left. A
	/// candidate is skipped if a chosen card already shares both its type and element. tempToUse
	/// cards end up in neither list.
	/// </summary>
	public static JsonData randomEquipCard (JsonData cards, int num)
	{
		JsonData canequipIndex = JsonMapper.ToObject ("[]");
		JsonData mustequipIndex = JsonMapper.ToObject ("[]");
		for (int i = 0; i < cards.Count; i++) {
			if (!cards [i].isTrue ("tempToUse")) {
				canequipIndex.Add (i);
				if (cards [i].isTrue ("forceToUse")) {
					mustequipIndex.Add (i);
				} else if (cards [i].isTrue ("isNew")) {
					mustequipIndex.Add (i);
				}
			}
			// isNew is cleared on every card in the caller's array, temporary ones included, so a
			// new card is auto-equipped only on the first call after it arrives.
			cards [i] ["isNew"] = false;
		}
		JsonData candidates = getNextRandomIndexArray (cards, canequipIndex, mustequipIndex);
		// Forced and new cards alone can already exceed num, in which case the loop adds nothing.
		while (mustequipIndex.Count < num && candidates.Count > 0) {
			// Random.Range with int arguments excludes the upper bound, so every candidate
			// position can be drawn.
			JsonData index = candidates [UnityEngine.Random.Range (0, candidates.Count)];
			mustequipIndex.Add (index);
			candidates = getNextRandomIndexArray (cards, canequipIndex, mustequipIndex);
		}
		JsonData newequip = JsonMapper.ToObject ("[]");
		JsonData newnoequip = JsonMapper.ToObject ("[]");
		for (int i = 0; i < cards.Count; i++) {
			if (Tool.indexOf (mustequipIndex, i) == -1) {
				if (!cards [i].isTrue ("tempToUse")) {
					newnoequip.Add (cards [i]);
				}
			} else {
				newequip.Add (cards [i]);
			}
		}
		return new JsonData{ ["equip"] = newequip,
			["noequip"] = newnoequip
		};
	}

	/// <summary>
	/// The result is a subset of candidates that keeps their order. Candidates are removed only on
	/// a type and element match, so two cards of the same type but different elements can both be
	/// chosen.
	/// </summary>
	static private JsonData getNextRandomIndexArray (JsonData cards, JsonData candidates, JsonData indexResult)
	{
		// A candidate already in indexResult matches itself on type and element, so chosen indices
		// never reappear in the result.
		JsonData remaining = JsonMapper.ToObject ("[]");
		for (int i = 0; i < candidates.Count; i++) {
			bool isNotSameFound = true;
			for (int j = 0; j < indexResult.Count; j++) {
				//如果箱子中的卡牌属性和已选的定制的卡牌相同，则不选取出来
				if (cards [candidates [i].ToInt ()] ["type"].ToString () == cards [indexResult [j].ToInt ()] ["type"].ToString () &&
				                   cards [candidates [i].ToInt ()] ["element"].ToString () == cards [indexResult [j].ToInt ()] ["element"].ToString ()) {
					isNotSameFound = false;
				} 
			}
			if (isNotSameFound) {
				remaining.Add (candidates [i]);
			}
		}
		return remaining;
	}


	/// <summary>
	/// Replaces _suitsCondition with a fresh map built from cards. For each suit attribute on a
	/// card (from upattr when upgraded), the card name is recorded once, so several copies of one
	/// card count as a single piece.
	/// </summary>
	static public void checkSuits (JsonData cards)
	{
		_suitsCondition = new JsonData ();
		for (int i = 0; i < cards.Count; i++) {
			JsonData attr = cards [i] ["attr"];
			if (cards [i].isTrue ("hasup")) {
				attr = cards [i] ["upattr"];
			}
			for (int j = 0; j < attr.Count; j++) {
				if (attr [j].ToString ().IndexOf ("suits") == 0) {
					if (!_suitsCondition.ContainsKey (attr [j].ToString ())) {
						_suitsCondition [attr [j].ToString ()] = JsonMapper.ToObject ("[]");
						_suitsCondition [attr [j].ToString ()].Add (cards [i] ["name"].ToString ());
					} else if (Tool.indexOf (_suitsCondition [attr [j].ToString ()], cards [i] ["name"].ToString ()) == -1) {
						_suitsCondition [attr [j].ToString ()].Add (cards [i] ["name"].ToString ());
					}
				}
			}
		}
	}

	/// <summary>
	/// Puts the description methods back into their single-card mode.
	/// </summary>
	static public void clearCheckSuits ()
	{
		_suitsCondition = null;
	}

	/// <summary>
	/// Returns up to four random indices into cards, as candidates for replacing slot num of
	/// selected. A card is excluded when any other selected slot has the same type and element.
	/// Slot num is skipped, so cards like the one being replaced stay eligible.
	/// </summary>
	public static JsonData randomChangeCards (JsonData cards, int num, JsonData selected)
	{
		JsonData canesleectIndex = JsonMapper.ToObject ("[]");
		for (int i = 0; i < cards.Count; i++) {
			bool isNotSameFound = true;
			for (int j = 0; j < selected.Count; j++) {
				if (j != num) {
					if (cards [i] ["type"].ToString () == selected [j] ["type"].ToString () &&
					    cards [i] ["element"].ToString () == selected [j] ["element"].ToString ()) {
						isNotSameFound = false;
					} 
				}
			}
			if (isNotSameFound) {
				canesleectIndex.Add (i);
			}
		}
		JsonData newList = JsonMapper.ToObject ("[]");
		// Gives fewer than four results when fewer cards qualify. Removing each pick keeps the
		// indices distinct.
		for (int n = 0; n < 4; n++) {
			if (canesleectIndex.Count > 0) {
				int key = UnityEngine.Random.Range (0, canesleectIndex.Count);
				newList.Add (canesleectIndex [key]);
				canesleectIndex.RemoveAt (key);
			}
		}
		return newList;
	}

	/// <summary>
	/// Moves cards[changeNum] into selected[selectNum], changing selected in place, and returns it
	/// with the other cards. The card previously in that slot appears in neither returned list.
	/// </summary>
	public static JsonData selectChangeCard (JsonData cards, int selectNum, int changeNum, JsonData selected)
	{
		JsonData newnoselect = JsonMapper.ToObject ("[]");
		for (int i = 0; i < cards.Count; i++) {
			if (changeNum != i) {
				newnoselect.Add (cards [i]);
			} else {
				selected [selectNum] = cards [i];
			}
		}
		return new JsonData{ ["equip"] = selected,
			["noequip"] = newnoselect
		};
	}

	/// <summary>
	/// Draws a replacement with copies left, a rank equal to or above the old card's, and a
	/// different name, and keeps the old card's upgrade state. Each eligible name has an equal
	/// chance, whatever its copy count.
	/// </summary>
	public static JsonData randomChangeCard (JsonData cardPool, JsonData oldcard)
	{
		JsonData cardsPool = JsonMapper.ToObject ("[]");
		foreach (string k in cardPool.Keys) {
			if (k != oldcard ["name"].ToString () && cardPool [k].ToInt () > 0 && _cards [k] ["rank"].ToInt () >= oldcard ["rank"].ToInt ()) {
				cardsPool.Add (k);
			}
		}
		return getOneNewCard (cardsPool [UnityEngine.Random.Range (0, cardsPool.Count)].ToString (),
			oldcard.isTrue ("hasup"));
	}

	/// <summary>
	/// Returns four cards: one rank 2, one rank 1, then two rank 0 cards with distinct names, each
	/// draw weighted by copies left. The pool names run opposite to the ranks: poolR0 collects rank
	/// 2 and poolR2 collects rank 0.
	/// </summary>
	public static JsonData randomSummonCardsNew (string chars, JsonData cardPool)
	{
		JsonData poolR0 = JsonMapper.ToObject ("[]");
		JsonData poolR1 = JsonMapper.ToObject ("[]");
		JsonData poolR2 = JsonMapper.ToObject ("[]");
		foreach (string k in cardPool.Keys) {
			if (_cards [k] ["rank"].ToInt () == 0 && cardPool [k].ToInt () > 0) {
				int copies = cardPool [k].ToInt ();
				for (int i = 0; i < copies; i++) {
					poolR2.Add (k);
				}
			}
			if (_cards [k] ["rank"].ToInt () == 1 && cardPool [k].ToInt () > 0) {
				int copies = cardPool [k].ToInt ();
				for (int i = 0; i < copies; i++) {
					poolR1.Add (k);
				}
			}
			if (_cards [k] ["rank"].ToInt () == 2 && cardPool [k].ToInt () > 0) {
				int copies = cardPool [k].ToInt ();
				for (int i = 0; i < copies; i++) {
					poolR0.Add (k);
				}
			}
		}
		
		JsonData cards = JsonMapper.ToObject ("[]");
		int key = UnityEngine.Random.Range (0, poolR0.Count);
		cards.Add (getOneNewCard (poolR0 [key].ToString (), false));
		key = UnityEngine.Random.Range (0, poolR1.Count);
		cards.Add (getOneNewCard (poolR1 [key].ToString (), false));
		for (int i = 0; i < 2; i++) {
			key = UnityEngine.Random.Range (0, poolR2.Count);
			cards.Add (getOneNewCard (poolR2 [key].ToString (), false));
			// Only the rank 0 draws remove the chosen name, which keeps the two rank 0 cards
			// distinct.
			poolR2 = removeListObj (poolR2, poolR2 [key]);
		}
		return cards;
	}

	/// <summary>
	/// Offers three cards with distinct names, weighted by copies. The pool holds rank 1 cards when
	/// index is below 2 and rank 2 cards otherwise.
	/// </summary>
	public static JsonData randomBossRewardNew (string classchar, int index, JsonData cardPool)
	{
		JsonData pool = JsonMapper.ToObject ("[]");
		
		foreach (string k in cardPool.Keys) {
			if (index < 2) {
				if (_cards [k] ["rank"].ToInt () == 1 && cardPool [k].ToInt () > 0) {
					int copies = cardPool [k].ToInt ();
					for (int i = 0; i < copies; i++) {
						pool.Add (k);
					}
				}
			} else {
				if (_cards [k] ["rank"].ToInt () == 2 && cardPool [k].ToInt () > 0) {
					int copies = cardPool [k].ToInt ();
					for (int i = 0; i < copies; i++) {
						pool.Add (k);
					}
				}
			}
		}
		
		JsonData cards = JsonMapper.ToObject ("[]");
		for (int i = 0; i < 3; i++) {
			int key = UnityEngine.Random.Range (0, pool.Count);
			cards.Add (getOneNewCard (pool [key].ToString (), false));
			pool = removeListObj (pool, pool [key]);
		}
		return cards;
	}

	/// <summary>
	/// Offers three cards with distinct names, the first upNum of them upgraded. Rank 0 cards
	/// always qualify when they have copies left. Rank 1 cards qualify only once exp exceeds 9.
	/// </summary>
	public static JsonData randomBattleRewardNew (string classchar, int upNum, JsonData cardPool, int exp)
	{
		JsonData pool = JsonMapper.ToObject ("[]");
		
		foreach (string k in cardPool.Keys) {
			if (_cards [k] ["rank"].ToInt () == 0 && cardPool [k].ToInt () > 0) {
				int copies = cardPool [k].ToInt ();
				// Above 56 exp, each rank 0 name is capped at two entries (3 copies become 2),
				// which raises the relative weight of rank 1 cards.
				if (exp > 56) {
					copies = Mathf.Min (2, cardPool [k].ToInt ());
				}
				for (int i = 0; i < copies; i++) {
					pool.Add (k);
				}
				
			} else if (_cards [k] ["rank"].ToInt () == 1 && cardPool [k].ToInt () > 0 && exp > 9) {
				int copies = cardPool [k].ToInt ();
				// From 10 to 30 exp, each rank 1 name gets a single entry. From 31 on, it is
				// weighted by all its copies.
				if (exp < 31) {
					copies = 1;
				}
				for (int i = 0; i < copies; i++) {
					pool.Add (k);
				}
			}
		}
		
		
		JsonData cards = JsonMapper.ToObject ("[]");
		for (int i = 0; i < 3; i++) {
			int key = UnityEngine.Random.Range (0, pool.Count);
			// upNum 1 upgrades only the first card, and 3 or more upgrades all three.
			cards.Add (getOneNewCard (pool [key].ToString (), (i < upNum)));
			pool = removeListObj (pool, pool [key]);
		}
		return cards;
	}

	/// <summary>
	/// Picks qty distinct entries. A non-empty cards argument is used directly as the pool.
	/// Otherwise the pool is the card names in cardPool that pass each non-empty filter on type,
	/// element and rank; the copy count is not consulted.
	/// </summary>
	static public JsonData getRandomEventCard (JsonData cardPool, JsonData cards, int qty, JsonData types, JsonData elements, JsonData ranks)
	{
		JsonData pool = JsonMapper.ToObject ("[]");
		if (cards != null && cards.Count > 0) {
			// pool starts as the caller's array, but removeListObj returns new arrays, so that
			// array is never shortened.
			pool = cards;
		} else {
			foreach (string k in cardPool.Keys) {
				bool added = true;
				if (types != null && types.Count > 0 && Tool.indexOf (types, _cards [k] ["type"].ToString ()) == -1) {
					added = false;
				}
				if (elements != null && elements.Count > 0 && Tool.indexOf (elements, _cards [k] ["element"].ToString ()) == -1) {
					added = false;
				} 
				if (ranks != null && ranks.Count > 0 && Tool.indexOf (ranks, _cards [k] ["rank"].ToInt ()) == -1) {
					added = false;
				} 
				if (added) {
					pool.Add (k);
				}
			}
		}
		JsonData cardslist = JsonMapper.ToObject ("[]");
		for (int i = 0; i < qty; i++) {
			int key = UnityEngine.Random.Range (0, pool.Count);
			cardslist.Add (pool [key]);
			pool = removeListObj (pool, pool [key]);
		}
		return cardslist;
	}

	/// <summary>
	/// Chooses up to qty deck entries to remove, returned as stubs holding only name and hasup,
	/// using the same filters as getRandomEventCard. Stubs equal in name and upgrade state collapse
	/// on removal, so two identical copies can yield only one pick.
	/// </summary>
	static public JsonData removeRandomEventCard (JsonData allcards, JsonData cards, int qty, JsonData types, JsonData elements, JsonData ranks)
	{
		JsonData pool = JsonMapper.ToObject ("[]");
		if (cards != null && cards.Count > 0) {
			pool = cards;
		} else { 
			for (int i = 0; i < allcards.Count; i++) {
				bool added = true;
				if (types != null && types.Count > 0 && Tool.indexOf (types, allcards [i] ["type"].ToString ()) == -1) {
					added = false;
				}
				if (elements != null && elements.Count > 0 && Tool.indexOf (elements, allcards [i] ["element"].ToString ()) == -1) {
					added = false;
				} 
				if (ranks != null && ranks.Count > 0 && Tool.indexOf (ranks, allcards [i] ["rank"].ToInt ()) == -1) {
					added = false;
				} 
				if (added) {
					pool.Add (JsonMapper.ToObject ("{ \"name\":" + allcards [i] ["name"].ToJsonString () + ",\"hasup\":" + allcards [i].isTrue ("hasup").ToLowerString () + "}"));
				}
			}
		}
		JsonData cardslist = JsonMapper.ToObject ("[]");
		// Clamping means a pool with fewer matches than qty simply yields a shorter list.
		qty = Mathf.Min (qty, pool.Count);
		for (int i = 0; i < qty; i++) {
			int key = UnityEngine.Random.Range (0, pool.Count);
			cardslist.Add (pool [key]);
			pool = removeListObj (pool, pool [key]);
		}
		return cardslist;
	}

	/// <summary>
	/// Works like removeRandomEventCard, but already upgraded cards are excluded and the stubs hold
	/// only the name. Copies of one card collapse into a single pick.
	/// </summary>
	static public JsonData upgradeRandomEventCard (JsonData allcards, JsonData cards, int qty, JsonData types, JsonData elements, JsonData ranks)
	{
		JsonData pool = JsonMapper.ToObject ("[]");
		if (cards != null && cards.Count > 0) {
			pool = cards;
		} else { 
			for (int i = 0; i < allcards.Count; i++) {
				bool added = true;
				if (allcards [i].isTrue ("hasup")) {
					added = false;
				}
				if (types != null && types.Count > 0 && Tool.indexOf (types, allcards [i] ["type"].ToString ()) == -1) {
					added = false;
				}
				if (elements != null && elements.Count > 0 && Tool.indexOf (elements, allcards [i] ["element"].ToString ()) == -1) {
					added = false;
				} 
				if (ranks != null && ranks.Count > 0 && Tool.indexOf (ranks, allcards [i] ["rank"].ToInt ()) == -1) {
					added = false;
				} 
				if (added) {
					pool.Add (JsonMapper.ToObject ("{ \"name\":" + allcards [i] ["name"].ToJsonString () + "}"));
				}
			}
		}
		JsonData cardslist = JsonMapper.ToObject ("[]");
		qty = Mathf.Min (qty, pool.Count);
		for (int i = 0; i < qty; i++) {
			int key = UnityEngine.Random.Range (0, pool.Count);
			cardslist.Add (pool [key]);
			pool = removeListObj (pool, pool [key]);
		}
		return cardslist;
	}

	/// <summary>
	/// Applies the battle deck to updates and status in place. It resets the passives and the three
	/// element skills, moves tempToUse cards from allcards into cards, and drops forceToUse cards
	/// from allcards. It then adds each card's att and def to its element, applies every attribute
	/// effect in card order, and finally applies suit tier bonuses. Effects that assign values
	/// instead of adding them depend on this order.
	/// </summary>
	static public void setBattleUpdates (JsonData updates, JsonData status, JsonData cards, JsonData mission, JsonData allcards)
	{
		// Passives start empty on each call. Skill slots are reset to the level 0 skill of each
		// element, in the order 0 fire, 1 water, 2 earth, which matches getElementIndex.
		status ["passive"] = JsonMapper.ToObject ("{\"fire\":[],\"water\":[],\"earth\":[]}");
		updates ["skill"] [0] = SM.getHero ().getSKillByElement (0, 0);
		updates ["skill"] [1] = SM.getHero ().getSKillByElement (1, 0);
		updates ["skill"] [2] = SM.getHero ().getSKillByElement (2, 0);
		// Iterates backwards so that RemoveAt does not shift entries not yet visited.
		for (int i = allcards.Count - 1; i >= 0; i--) {
			if (allcards [i].isTrue ("tempToUse")) {
				// cards may arrive null and is created at the first temporary card. Both this list
				// and allcards belong to the caller and are changed in place.
				if (cards == null) {
					cards = JsonMapper.ToObject ("[]");
				}
				cards.Add (allcards [i]);
			}
			if (allcards [i].isTrue ("tempToUse") || allcards [i].isTrue ("forceToUse")) {
				allcards.RemoveAt (i);
			}
		}
		// With no cards at all, updates keeps only the reset skills and passives, and
		// _suitsCondition is left as it was.
		if (cards != null && cards.Count > 0) {
			// checkSuits must run before the attribute loop, because quanfuwuzhuang and the suit
			// stage read _suitsCondition.
			checkSuits (cards);
			for (int i = 0; i < cards.Count; i++) {
				// For example, an upgraded fire card with upatt 3 adds 3 to
				// updates["fire"]["att"]. The card's element string must already be a key in
				// updates.
				updates [cards [i] ["element"].ToString ()] ["att"] = updates [cards [i] ["element"].ToString ()] ["att"].ToInt () + (cards [i].isTrue ("hasup") ? cards [i] ["upatt"].ToInt () : cards [i] ["att"].ToInt ());
				updates [cards [i] ["element"].ToString ()] ["def"] = updates [cards [i] ["element"].ToString ()] ["def"].ToInt () + (cards [i].isTrue ("hasup") ? cards [i] ["updef"].ToInt () : cards [i] ["def"].ToInt ());
			}
			for (int i = 0; i < cards.Count; i++) {
				JsonData attr = cards [i] ["attr"];
				if (cards [i].isTrue ("hasup")) {
					attr = cards [i] ["upattr"];
				}
				if (attr.Count > 0) {
					for (int j = 0; j < attr.Count; j++) {
						// The Skill and Passive prefixes are stripped with Substring(6) and
						// Substring(8), which covers each word plus one separator. Every other
						// attribute must match its name exactly.
						if (attr [j].ToString ().IndexOf ("Skill") == 0) {
							// A Skill attribute replaces the whole skill object for the card's
							// element, discarding plus or cost changes that earlier cards made to
							// that slot.
							updates ["skill"] [getElementIndex (cards [i] ["element"].ToString ())] = SM.getHero ().getSkill (attr [j].ToString ().Substring (6), false);
						} else if (attr [j].ToString ().IndexOf ("Passive") == 0) {
							status ["passive"] [cards [i] ["element"].ToString ()].Add (attr [j].ToString ().Substring (8));
						} else if (attr [j].ToString () == "yingxiong") {
							// Counts every fire card in the deck, this one included. For example,
							// three fire cards add 3 to fire att.
							for (int k = 0; k < cards.Count; k++) {
								if (cards [k] ["element"].ToString () == "fire") {
									updates ["fire"] ["att"] = updates ["fire"] ["att"].ToInt () + 1;
								}
							}
						} else if (attr [j].ToString () == "baolei") {
							for (int k = 0; k < cards.Count; k++) {
								if (cards [k] ["element"].ToString () == "earth") {
									updates ["earth"] ["def"] = updates ["earth"] ["def"].ToInt () + 1;
								}
							}
						} else if (attr [j].ToString () == "jiushu") {
							// Heals 2 HP but never above maxhp. jiushu2 below heals 3 HP under the
							// same cap.
							status ["hp"] = status ["hp"].ToInt () + 2;
							if (status ["hp"].ToInt () > status ["maxhp"].ToInt ()) {
								status ["hp"] = status ["maxhp"].ToInt ();
							}
						} else if (attr [j].ToString () == "jiushu2") {
							status ["hp"] = status ["hp"].ToInt () + 3;
							if (status ["hp"].ToInt () > status ["maxhp"].ToInt ()) {
								status ["hp"] = status ["maxhp"].ToInt ();
							}
						} else if (attr [j].ToString () == "tianxiawushuang") {
							// Assigns instead of adding, so this element's total becomes this
							// card's own values, wiping the sums from the loop above. Later
							// attribute effects still add on top.
							updates [cards [i] ["element"].ToString ()] ["att"] = (cards [i].isTrue ("hasup") ? cards [i] ["upatt"].ToInt () : cards [i] ["att"].ToInt ());
							updates [cards [i] ["element"].ToString ()] ["def"] = (cards [i].isTrue ("hasup") ? cards [i] ["updef"].ToInt () : cards [i] ["def"].ToInt ());
						} else if (attr [j].ToString () == "wuxiekeji") {
							// Doubles the value at this point, so effects from later cards are not
							// doubled.
							updates ["water"] ["def"] = updates ["water"] ["def"].ToInt () * 2;
						} else if (attr [j].ToString () == "chongfengxianzhen") {
							updates ["earth"] ["att"] = updates ["earth"] ["att"].ToInt () * 2;
						} else if (attr [j].ToString () == "shibukedang") {
							// plus holds a single modifier per skill slot, so a later assignment
							// to the same slot overwrites this one.
							updates ["skill"] [0] ["plus"] = "shibukedang";
						} else if (attr [j].ToString () == "hengsaoqianjun") {
							updates ["skill"] [1] ["plus"] = "hengsaoqianjun";
						} else if (attr [j].ToString () == "houjibofa") {
							updates ["skill"] [2] ["plus"] = "houjibofa";
						} else if (attr [j].ToString () == "liehuofenshen") {
							updates ["skill"] [0] ["plus"] = "liehuofenshen";
						} else if (attr [j].ToString () == "cigubinghan") {
							updates ["skill"] [1] ["plus"] = "cigubinghan";
						} else if (attr [j].ToString () == "dadizhinu") {
							updates ["skill"] [2] ["plus"] = "dadizhinu";
						} else if (attr [j].ToString () == "lieyanbenteng") {
							updates ["skill"] [0] ["plus"] = "lieyanbenteng";
						} else if (attr [j].ToString () == "lieyanbenteng2") {
							updates ["skill"] [0] ["plus"] = "lieyanbenteng2";
						} else if (attr [j].ToString () == "jidushenhan") {
							updates ["skill"] [1] ["plus"] = "jidushenhan";
						} else if (attr [j].ToString () == "jidushenhan2") {
							updates ["skill"] [1] ["plus"] = "jidushenhan2";
						} else if (attr [j].ToString () == "fensuidadi") {
							updates ["skill"] [2] ["plus"] = "fensuidadi";
						} else if (attr [j].ToString () == "jieyue") {
							// Makes slot 0 free and marks it, until a later Skill attribute or
							// suit tier replaces the slot.
							updates ["skill"] [0] ["cost"] = 0;
							updates ["skill"] [0] ["plus"] = "jieyue";
						} else if (attr [j].ToString () == "jiejian") {
							updates ["skill"] [1] ["plus"] = "jiejian";
						} else if (attr [j].ToString () == "fire skill 2") {
							updates ["skill"] [0] = SM.getHero ().getSKillByElement (0, 1);
						} else if (attr [j].ToString () == "fire skill 3") {
							updates ["skill"] [0] = SM.getHero ().getSKillByElement (0, 2);
						} else if (attr [j].ToString () == "water skill 2") {
							updates ["skill"] [1] = SM.getHero ().getSKillByElement (1, 1);
						} else if (attr [j].ToString () == "water skill 3") {
							updates ["skill"] [1] = SM.getHero ().getSKillByElement (1, 2);
						} else if (attr [j].ToString () == "guozai") {
							updates ["skill"] [2] ["cost"] = 3;
							updates ["skill"] [2] ["plus"] = "guozai";
						} else if (attr [j].ToString () == "guozai2") {
							updates ["skill"] [2] ["cost"] = 2;
							updates ["skill"] [2] ["plus"] = "guozai2";
						} else if (attr [j].ToString () == "earth skill 2") {
							updates ["skill"] [2] = SM.getHero ().getSKillByElement (2, 1);
						} else if (attr [j].ToString () == "earth skill 3") {
							updates ["skill"] [2] = SM.getHero ().getSKillByElement (2, 2);
						} else if (attr [j].ToString () == "shiqigaoang") {
							updates ["skill"] [0] ["plus"] = "shiqigaoang";
						} else if (attr [j].ToString () == "bubuweiying") {
							// Assigns attup and defup instead of adding, replacing any water attup
							// or defup set by earlier effects.
							updates ["water"] ["attup"] = -2;
							updates ["water"] ["defup"] = 1;
						} else if (attr [j].ToString () == "bubuweiying2") {
							updates ["water"] ["attup"] = -2;
							updates ["water"] ["defup"] = 2;
						} else if (attr [j].ToString () == "kongmingquan") {
							updates ["skill"] [1] ["plus"] = "kongmingquan";
						} else if (attr [j].ToString () == "kongmingquan2") {
							updates ["skill"] [1] ["plus"] = "kongmingquan2";
						} else if (attr [j].ToString () == "tiechunv") {
							updates ["skill"] [2] ["plus"] = "tiechunv";
						} else if (attr [j].ToString () == "tiechunv2") {
							updates ["skill"] [2] ["plus"] = "tiechunv2";
						} else if (attr [j].ToString () == "jinshangtianhua") {
							// numR1 counts rank 2 cards, and floor(count / 3) is added to both att
							// and def. For example, five rank 2 cards give +1.
							int numR1 = 0;
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["rank"].ToInt () == 2) {
									numR1++;
								}
							}
							updates [cards [i] ["element"].ToString ()] ["att"] = updates [cards [i] ["element"].ToString ()] ["att"].ToInt () + Mathf.Floor (numR1 / 3f);
							updates [cards [i] ["element"].ToString ()] ["def"] = updates [cards [i] ["element"].ToString ()] ["def"].ToInt () + Mathf.Floor (numR1 / 3f);
						} else if (attr [j].ToString () == "jinshangtianhua2") {
							int numR1 = 0;
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["rank"].ToInt () == 2) {
									numR1++;
								}
							}
							// The divisor is 2 here, so five rank 2 cards give +2 each.
							updates [cards [i] ["element"].ToString ()] ["att"] = updates [cards [i] ["element"].ToString ()] ["att"].ToInt () + Mathf.Floor (numR1 / 2f);
							updates [cards [i] ["element"].ToString ()] ["def"] = updates [cards [i] ["element"].ToString ()] ["def"].ToInt () + Mathf.Floor (numR1 / 2f);
						} else if (attr [j].ToString () == "guruojintang") {
							updates ["skill"] [2] ["plus"] = "guruojintang";
						} else if (attr [j].ToString () == "guruojintang2") {
							updates ["skill"] [2] ["plus"] = "guruojintang2";
						} else if (attr [j].ToString () == "liuxinghuoyu") {
							updates ["skill"] [0] ["plus"] = "liuxinghuoyu";
						} else if (attr [j].ToString () == "jinghua") {
							updates ["skill"] [1] ["plus"] = "jinghua";
						} else if (attr [j].ToString () == "dianshichengjin") {
							// Adds each normal rank 0 card's att and def a second time, doubling
							// its contribution. dianshichengjin2 does the same for every rank 0
							// card, whatever its type.
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["rank"].ToInt () == 0 && cards [m] ["type"].ToString () == "normal") {
									updates [cards [m] ["element"].ToString ()] ["att"] = updates [cards [m] ["element"].ToString ()] ["att"].ToInt () + (cards [m].isTrue ("hasup") ? cards [m] ["upatt"].ToInt () : cards [m] ["att"].ToInt ());
									updates [cards [m] ["element"].ToString ()] ["def"] = updates [cards [m] ["element"].ToString ()] ["def"].ToInt () + (cards [m].isTrue ("hasup") ? cards [m] ["updef"].ToInt () : cards [m] ["def"].ToInt ());
								}
							}
						} else if (attr [j].ToString () == "dianshichengjin2") {
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["rank"].ToInt () == 0) {
									updates [cards [m] ["element"].ToString ()] ["att"] = updates [cards [m] ["element"].ToString ()] ["att"].ToInt () + (cards [m].isTrue ("hasup") ? cards [m] ["upatt"].ToInt () : cards [m] ["att"].ToInt ());
									updates [cards [m] ["element"].ToString ()] ["def"] = updates [cards [m] ["element"].ToString ()] ["def"].ToInt () + (cards [m].isTrue ("hasup") ? cards [m] ["updef"].ToInt () : cards [m] ["def"].ToInt ());
								}
							}
						} else if (attr [j].ToString () == "huoyankongzhi") {
							updates [cards [i] ["element"].ToString ()] ["plus"] = "huoyankongzhi";
						} else if (attr [j].ToString () == "falidongdang") {
							int numWater = 0;
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["element"].ToString () == "water") {
									numWater++;
								}
							}
							// When exactly one water card is in the deck, this card's
							// contributions are swapped: both are subtracted, then def is added to
							// att and att to def. For example, att 1 and def 3 turn +1/+3 into
							// +3/+1.
							if (numWater == 1) {
								updates [cards [i] ["element"].ToString ()] ["att"] = updates [cards [i] ["element"].ToString ()] ["att"].ToInt () - (cards [i].isTrue ("hasup") ? cards [i] ["upatt"].ToInt () : cards [i] ["att"].ToInt ());
								updates [cards [i] ["element"].ToString ()] ["def"] = updates [cards [i] ["element"].ToString ()] ["def"].ToInt () - (cards [i].isTrue ("hasup") ? cards [i] ["updef"].ToInt () : cards [i] ["def"].ToInt ());
								
								updates [cards [i] ["element"].ToString ()] ["att"] = updates [cards [i] ["element"].ToString ()] ["att"].ToInt () + (cards [i].isTrue ("hasup") ? cards [i] ["updef"].ToInt () : cards [i] ["def"].ToInt ());
								updates [cards [i] ["element"].ToString ()] ["def"] = updates [cards [i] ["element"].ToString ()] ["def"].ToInt () + (cards [i].isTrue ("hasup") ? cards [i] ["upatt"].ToInt () : cards [i] ["att"].ToInt ());
							}
						} else if (attr [j].ToString () == "fengshui") {
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["element"].ToString () == "water") {
									updates ["water"] ["att"] = updates ["water"] ["att"].ToInt () + 1;
								}
							}
							// Water att gains 1 per water card, and earth att is set to 0
							// outright, overriding every earlier earth att.
							updates ["earth"] ["att"] = 0;
						} else if (attr [j].ToString () == "fengshui2") {
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["element"].ToString () == "water") {
									updates ["water"] ["att"] = updates ["water"] ["att"].ToInt () + 2;
								}
							}
							updates ["earth"] ["att"] = 0;
						} else if (attr [j].ToString () == "tegong") {
							int special = 0;
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["type"].ToString () == "special") {
									special++;
								}
							}
							// tegong needs at least one special card for +1 fire att. tegong2
							// needs two for +2.
							if (special > 0) {
								updates ["fire"] ["att"] = updates ["fire"] ["att"].ToInt () + 1;
							}
						} else if (attr [j].ToString () == "tegong2") {
							int special = 0;
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["type"].ToString () == "special") {
									special++;
								}
							}
							if (special > 1) {
								updates ["fire"] ["att"] = updates ["fire"] ["att"].ToInt () + 2;
							}
						} else if (attr [j].ToString () == "pingzhang") {
							updates ["earth"] ["defup"] = updates ["earth"] ["defup"].ToInt () - 1;
						} else if (attr [j].ToString () == "quanfuwuzhuang") {
							int suits = 0;
							// Counts suits that have at least one met tier. break stops at the
							// first met tier so each suit counts once. Any positive count then
							// gives water +1 att and +1 def.
							foreach (string k in _suitsCondition.Keys) {
								JsonData suitdata = _suits [k];
								for (int m = 0; m < suitdata.Count; m++) {
									if (suitdata [m] ["qty"].ToInt () <= _suitsCondition [k].Count) {
										suits++;
										break;
									}
								}
							}
							if (suits > 0) {
								updates ["water"] ["att"] = updates ["water"] ["att"].ToInt () + 1;
								updates ["water"] ["def"] = updates ["water"] ["def"].ToInt () + 1;
							}
						} else if (attr [j].ToString () == "quanfuwuzhuang2") {
							int suits = 0;
							foreach (string k in _suitsCondition.Keys) {
								JsonData suitdata = _suits [k];
								for (int m = 0; m < suitdata.Count; m++) {
									if (suitdata [m] ["qty"].ToInt () <= _suitsCondition [k].Count) {
										suits++;
										break;
									}
								}
							}
							if (suits > 0) {
								updates ["water"] ["att"] = updates ["water"] ["att"].ToInt () + 3;
								updates ["water"] ["def"] = updates ["water"] ["def"].ToInt () + 3;
							}
						} else if (attr [j].ToString () == "huoliyazhi") {
							updates ["skill"] [0] ["plus"] = "huoliyazhi";
						} else if (attr [j].ToString () == "siwangmanyan") {
							updates ["skill"] [0] ["plus"] = "siwangmanyan";
						} else if (attr [j].ToString () == "zhiwu") {
							updates ["skill"] [1] ["plus"] = "zhiwu";
						} else if (attr [j].ToString () == "shoulijian") {
							updates ["skill"] [2] ["plus"] = "shoulijian";
						} else if (attr [j].ToString () == "armor1") {
							updates ["armor"] = updates ["armor"].ToInt () + 1;
							status ["maxarmor"] = status ["maxarmor"].ToInt () + 1;
						} else if (attr [j].ToString () == "shuihuoburong") {
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["element"].ToString () == "water") {
									updates ["fire"] ["att"] = updates ["fire"] ["att"].ToInt () - 1;
								}
							}
						} else if (attr [j].ToString () == "fengqiyunyong") {
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["element"].ToString () == "fire") {
									updates ["water"] ["att"] = updates ["water"] ["att"].ToInt () + 1;
								}
								if (cards [m] ["element"].ToString () == "earth") {
									updates ["water"] ["def"] = updates ["water"] ["def"].ToInt () + 1;
								}
							}
						} else if (attr [j].ToString () == "yushijufen") {
							for (int m = 0; m < cards.Count; m++) {
								if (cards [m] ["element"].ToString () == "fire") {
									updates ["earth"] ["def"] = updates ["earth"] ["def"].ToInt () - 1;
								}
							}
						} else if (attr [j].ToString () == "huozhiwu") {
							updates ["skill"] [0] ["plus"] = "huozhiwu";
						} else if (attr [j].ToString () == "huozhiwu2") {
							updates ["skill"] [0] ["plus"] = "huozhiwu2";
						} else if (attr [j].ToString () == "shuizhiwu") {
							updates ["skill"] [1] ["plus"] = "shuizhiwu";
						} else if (attr [j].ToString () == "shuizhiwu2") {
							updates ["skill"] [1] ["plus"] = "shuizhiwu2";
						} else if (attr [j].ToString () == "tuzhiwu") {
							updates ["skill"] [2] ["plus"] = "tuzhiwu";
						} else if (attr [j].ToString () == "tuzhiwu2") {
							updates ["skill"] [2] ["plus"] = "tuzhiwu2";
						} else if (attr [j].ToString () == "shenshangxiansu") {
							updates ["skill"] [0] ["plus"] = "shenshangxiansu";
						} else if (attr [j].ToString () == "shenshangxiansu2") {
							updates ["skill"] [0] ["plus"] = "shenshangxiansu2";
						} else if (attr [j].ToString () == "bingfengshijie") {
							updates ["water"] ["attup"] = updates ["water"] ["attup"].ToInt () + 1;
						} else if (attr [j].ToString () == "bingfengshijie2") {
							updates ["water"] ["attup"] = updates ["water"] ["attup"].ToInt () + 1;
							updates ["water"] ["defup"] = updates ["water"] ["defup"].ToInt () + 1;
						} else if (attr [j].ToString () == "shiwanhuosu") {
							// step is created at 0 when absent, so on a fresh updates the
							// increment makes it positive and mov rises by 1 for each shiwanhuosu.
							if (!updates.isNotNull ("step")) {
								updates ["step"] = 0;
							}
							updates ["step"] = updates ["step"].ToInt () + 1;
							if (updates ["step"].ToInt () > 0) {
								status ["mov"] = status ["mov"].ToInt () + 1;
							}
						} else if (attr [j].ToString () == "shenchuguimo") {
							updates ["skill"] [1] ["plus"] = "shenchuguimo";
						} else if (attr [j].ToString () == "gaoshanjingxing") {
							updates ["earth"] ["attup"] = updates ["earth"] ["attup"].ToInt () + 1;
						} else if (attr [j].ToString () == "gaoshanjingxing2") {
							updates ["earth"] ["attup"] = updates ["earth"] ["attup"].ToInt () + 1;
							updates ["earth"] ["defup"] = updates ["earth"] ["defup"].ToInt () + 1;
						}
					}
				}
			}
			
			// Suit tiers are applied after every card attribute, so a tier that assigns a skill,
			// plus or passive overrides card-level values. Every met tier of a suit applies: three
			// step cards trigger both tier 1 and tier 2.
			foreach (string k in _suitsCondition.Keys) {
				JsonData suitdata = _suits [k];
				for (int j = 0; j < suitdata.Count; j++) {
					if (suitdata [j] ["qty"].ToInt () <= _suitsCondition [k].Count) {
						if (suitdata [j] ["attr"].ToString () == "suits fire 1") {
							updates ["fire"] ["attup"] = updates ["fire"] ["attup"].ToInt () + 1;
						} else if (suitdata [j] ["attr"].ToString () == "suits water 1") {
							updates ["water"] ["attup"] = updates ["water"] ["attup"].ToInt () + 1;
						} else if (suitdata [j] ["attr"].ToString () == "suits earth 1") {
							updates ["earth"] ["attup"] = updates ["earth"] ["attup"].ToInt () + 1;
						} else if (suitdata [j] ["attr"].ToString () == "suits step 1") {
							// Tier 1 marks only the slots whose elements appear among the member
							// cards held. For example, fire and water step cards mark slots 0 and
							// 1.
							for (int m = 0; m < _suitsCondition [k].Count; m++) {
								string nameIndex = _suitsCondition [k] [m].ToString ();
								if (_cards [nameIndex] ["element"].ToString () == "fire") {
									updates ["skill"] [0] ["plus"] = "suits step 1";
								} else if (_cards [nameIndex] ["element"].ToString () == "water") {
									updates ["skill"] [1] ["plus"] = "suits step 1";
								} else if (_cards [nameIndex] ["element"].ToString () == "earth") {
									updates ["skill"] [2] ["plus"] = "suits step 1";
								}
							}
						} else if (suitdata [j] ["attr"].ToString () == "suits step 2") {
							// Tier 2 overwrites all three slots, replacing the tier 1 marks set
							// just before.
							updates ["skill"] [0] ["plus"] = "suits step 2";
							updates ["skill"] [1] ["plus"] = "suits step 2";
							updates ["skill"] [2] ["plus"] = "suits step 2";
						} else if (suitdata [j] ["attr"].ToString () == "suits yuansulingyu 1") {
							for (int m = 0; m < _suitsCondition [k].Count; m++) {
								string nameIndex = _suitsCondition [k] [m].ToString ();
								if (_cards [nameIndex] ["element"].ToString () == "fire") {
									// Replaces the skill object, dropping any plus or cost already
									// set on that slot.
									updates ["skill"] [0] = SM.getHero ().getSKillByElement (0, 1);
								} else if (_cards [nameIndex] ["element"].ToString () == "water") {
									updates ["skill"] [1] = SM.getHero ().getSKillByElement (1, 1);
								} else if (_cards [nameIndex] ["element"].ToString () == "earth") {
									updates ["skill"] [2] = SM.getHero ().getSKillByElement (2, 1);
								}
							}
						} else if (suitdata [j] ["attr"].ToString () == "suits yuansulingyu 2") {
							updates ["skill"] [0] = SM.getHero ().getSKillByElement (0, 2);
							updates ["skill"] [1] = SM.getHero ().getSKillByElement (1, 2);
							updates ["skill"] [2] = SM.getHero ().getSKillByElement (2, 2);
						} else if (suitdata [j] ["attr"].ToString () == "suits zhanshen 1") {
							for (int m = 0; m < _suitsCondition [k].Count; m++) {
								string nameIndex = _suitsCondition [k] [m].ToString ();
								if (_cards [nameIndex] ["element"].ToString () == "fire") {
									// Sets attup to 1 for member elements instead of adding, which
									// replaces a suits fire or water bonus applied earlier in this
									// stage.
									updates ["fire"] ["attup"] = 1;
								} else if (_cards [nameIndex] ["element"].ToString () == "water") {
									updates ["water"] ["attup"] = 1;
								} else if (_cards [nameIndex] ["element"].ToString () == "earth") {
									updates ["earth"] ["attup"] = 1;
								}
							}
						} else if (suitdata [j] ["attr"].ToString () == "suits zhanshen 2") {
							updates ["fire"] ["defup"] = updates ["fire"] ["defup"].ToInt () + 1;
							updates ["water"] ["defup"] = updates ["water"] ["defup"].ToInt () + 1;
							updates ["earth"] ["defup"] = updates ["earth"] ["defup"].ToInt () + 1;
						} else if (suitdata [j] ["attr"].ToString () == "suits shikonglingzhu 1") {
							for (int m = 0; m < _suitsCondition [k].Count; m++) {
								string nameIndex = _suitsCondition [k] [m].ToString ();
								if (_cards [nameIndex] ["element"].ToString () == "fire") {
									updates ["skill"] [0] ["plus"] = "suits shikonglingzhu 1";
								} else if (_cards [nameIndex] ["element"].ToString () == "water") {
									updates ["skill"] [1] ["plus"] = "suits shikonglingzhu 1";
								} else if (_cards [nameIndex] ["element"].ToString () == "earth") {
									updates ["skill"] [2] ["plus"] = "suits shikonglingzhu 1";
								}
							}
						} else if (suitdata [j] ["attr"].ToString () == "suits shikonglingzhu 2") {
							updates ["skill"] [0] ["plus"] = "suits shikonglingzhu 2";
							updates ["skill"] [1] ["plus"] = "suits shikonglingzhu 2";
							updates ["skill"] [2] ["plus"] = "suits shikonglingzhu 2";
						} else if (suitdata [j] ["attr"].ToString () == "suits jurenshashou 1") {
							// mission is read only in this branch, so it matters only for decks
							// that meet this tier.
							if (mission ["type"].ToString () == "boss") {
								updates ["fire"] ["att"] = updates ["fire"] ["att"].ToInt () + 2;
								updates ["water"] ["att"] = updates ["water"] ["att"].ToInt () + 2;
								updates ["fire"] ["def"] = updates ["fire"] ["def"].ToInt () + 2;
								updates ["water"] ["def"] = updates ["water"] ["def"].ToInt () + 2;
							}
						} else if (suitdata [j] ["attr"].ToString () == "suits aonengbingfa 1") {
							// Assigning a new array replaces every Passive entry collected from
							// cards for that element.
							status ["passive"] ["fire"] = JsonMapper.ToObject ("[\"wajie2\"]");
							status ["passive"] ["water"] = JsonMapper.ToObject ("[\"chongji2\"]");
						} else if (suitdata [j] ["attr"].ToString () == "suits xunshoushi 1") {
							// Pet values are added only when a pet exists. The tier 2 branch
							// performs the same additions, so with three members both tiers add
							// them.
							iPet pet = SM.getPet ();
							if (pet != null) {
								JsonData petStatus = pet.getStatus ();
								updates ["fire"] ["att"] = updates ["fire"] ["att"].ToInt () + petStatus ["fire"] ["att"].ToInt ();
								updates ["fire"] ["def"] = updates ["fire"] ["def"].ToInt () + petStatus ["fire"] ["def"].ToInt ();
								updates ["water"] ["att"] = updates ["water"] ["att"].ToInt () + petStatus ["water"] ["att"].ToInt ();
								updates ["water"] ["def"] = updates ["water"] ["def"].ToInt () + petStatus ["water"] ["def"].ToInt ();
								updates ["earth"] ["att"] = updates ["earth"] ["att"].ToInt () + petStatus ["earth"] ["att"].ToInt ();
								updates ["earth"] ["def"] = updates ["earth"] ["def"].ToInt () + petStatus ["earth"] ["def"].ToInt ();
								updates ["hp"] = updates ["hp"].ToInt () + petStatus ["hp"].ToInt ();
								updates ["mp"] = updates ["mp"].ToInt () + petStatus ["mp"].ToInt ();
								if (!updates.isNotNull ("step")) {
									updates ["step"] = 0;
								}
								updates ["step"] = updates ["step"].ToInt () + petStatus ["step"].ToInt ();
								// status hp and maxhp rise only while the running updates hp total
								// is positive. The mp and step checks below follow the same rule.
								if (updates ["hp"].ToInt () > 0) {
									status ["hp"] = status ["hp"].ToInt () + petStatus ["hp"].ToInt ();
									status ["maxhp"] = status ["maxhp"].ToInt () + petStatus ["hp"].ToInt ();
								}
								if (updates ["mp"].ToInt () > 0) {
									status ["mp"] = status ["mp"].ToInt () + petStatus ["mp"].ToInt ();
									status ["maxmp"] = status ["maxmp"].ToInt () + petStatus ["mp"].ToInt ();
								}
								if (updates ["step"].ToInt () > 0) {
									status ["mov"] = status ["mov"].ToInt () + petStatus ["step"].ToInt ();
								}
							}
						} else if (suitdata [j] ["attr"].ToString () == "suits xunshoushi 2") {
							iPet pet = SM.getPet ();
							if (pet != null) {
								JsonData petStatus = pet.getStatus ();
								updates ["fire"] ["att"] = updates ["fire"] ["att"].ToInt () + petStatus ["fire"] ["att"].ToInt ();
								updates ["fire"] ["def"] = updates ["fire"] ["def"].ToInt () + petStatus ["fire"] ["def"].ToInt ();
								updates ["water"] ["att"] = updates ["water"] ["att"].ToInt () + petStatus ["water"] ["att"].ToInt ();
								updates ["water"] ["def"] = updates ["water"] ["def"].ToInt () + petStatus ["water"] ["def"].ToInt ();
								updates ["earth"] ["att"] = updates ["earth"] ["att"].ToInt () + petStatus ["earth"] ["att"].ToInt ();
								updates ["earth"] ["def"] = updates ["earth"] ["def"].ToInt () + petStatus ["earth"] ["def"].ToInt ();
								updates ["hp"] = updates ["hp"].ToInt () + petStatus ["hp"].ToInt ();
								updates ["mp"] = updates ["mp"].ToInt () + petStatus ["mp"].ToInt ();
								if (!updates.isNotNull ("step")) {
									updates ["step"] = 0;
								}
								updates ["step"] = updates ["step"].ToInt () + petStatus ["step"].ToInt ();
								if (updates ["hp"].ToInt () > 0) {
									status ["hp"] = status ["hp"].ToInt () + petStatus ["hp"].ToInt ();
									status ["maxhp"] = status ["maxhp"].ToInt () + petStatus ["hp"].ToInt ();
								}
								if (updates ["mp"].ToInt () > 0) {
									status ["mp"] = status ["mp"].ToInt () + petStatus ["mp"].ToInt ();
									status ["maxmp"] = status ["maxmp"].ToInt () + petStatus ["mp"].ToInt ();
								}
								if (updates ["step"].ToInt () > 0) {
									status ["mov"] = status ["mov"].ToInt () + petStatus ["step"].ToInt ();
								}
							}
						} else if (suitdata [j] ["attr"].ToString () == "suits shijiezhishu 1") {
							status ["passive"] ["water"] = JsonMapper.ToObject ("[\"mingjingzhishui2\"]");
							status ["passive"] ["earth"] = JsonMapper.ToObject ("[\"shengshengbuxi2\"]");
						} else if (suitdata [j] ["attr"].ToString () == "suits zonghengsihai 1") {
							for (int m = 0; m < _suitsCondition [k].Count; m++) {
								string nameIndex = _suitsCondition [k] [m].ToString ();
								if (_cards [nameIndex] ["element"].ToString () == "fire") {
									status ["passive"] ["fire"] = JsonMapper.ToObject ("[\"tahuoxingxue2\"]");
								} else if (_cards [nameIndex] ["element"].ToString () == "water") {
									status ["passive"] ["water"] = JsonMapper.ToObject ("[\"panbingzhe2\"]");
								} else if (_cards [nameIndex] ["element"].ToString () == "earth") {
									status ["passive"] ["earth"] = JsonMapper.ToObject ("[\"handizhanxue2\"]");
								}
							}
						} else if (suitdata [j] ["attr"].ToString () == "suits zonghengsihai 2") {
							status ["passive"] ["fire"] = JsonMapper.ToObject ("[\"tahuoxingxue3\"]");
							status ["passive"] ["water"] = JsonMapper.ToObject ("[\"panbingzhe3\"]");
							status ["passive"] ["earth"] = JsonMapper.ToObject ("[\"handizhanxue3\"]");
						}  else if (suitdata [j] ["attr"].ToString () == "suits wuzhongshengyou 1") {
							// Overrides any card-level cost and plus on slots 0 and 1, including a
							// jieyue mark.
							updates ["skill"] [0] ["cost"] = 0;
							updates ["skill"] [0] ["plus"] = "jiejian";
							updates ["skill"] [1] ["cost"] = 0;
							updates ["skill"] [1] ["plus"] = "jiejian";
						} else if (suitdata [j] ["attr"].ToString () == "suits zuihoushouhuzhe 1") {
							// The armor bonuses stack: a deck meeting both tiers gains 2 plus 4
							// maxarmor.
							status ["maxarmor"] = status ["maxarmor"].ToInt () + 2;
						} else if (suitdata [j] ["attr"].ToString () == "suits zuihoushouhuzhe 2") {
							status ["maxarmor"] = status ["maxarmor"].ToInt () + 4;
						} else if (suitdata [j] ["attr"].ToString () == "suits xushidaifa 1") {
							for (int m = 0; m < _suitsCondition [k].Count; m++) {
								string nameIndex = _suitsCondition [k] [m].ToString ();
								if (_cards [nameIndex] ["element"].ToString () == "fire") {
									updates ["skill"] [0] ["plus"] = "suits xushidaifa 1";
								} else if (_cards [nameIndex] ["element"].ToString () == "water") {
									updates ["skill"] [1] ["plus"] = "suits xushidaifa 1";
								} else if (_cards [nameIndex] ["element"].ToString () == "earth") {
									updates ["skill"] [2] ["plus"] = "suits xushidaifa 1";
								}
							}
						} else if (suitdata [j] ["attr"].ToString () == "suits xushidaifa 2") {
							updates ["skill"] [0] ["plus"] = "suits xushidaifa 2";
							updates ["skill"] [1] ["plus"] = "suits xushidaifa 2";
							updates ["skill"] [2] ["plus"] = "suits xushidaifa 2";
						} else if (suitdata [j] ["attr"].ToString () == "suits huozhishiyue 1") {
							status ["passive"] ["fire"] = JsonMapper.ToObject ("[\"huozhige2\"]");
						} else if (suitdata [j] ["attr"].ToString () == "suits shuizhishiyue 1") {
							status ["passive"] ["water"] = JsonMapper.ToObject ("[\"shuizhige2\"]");
						} else if (suitdata [j] ["attr"].ToString () == "suits tuzhishiyue 1") {
							status ["passive"] ["earth"] = JsonMapper.ToObject ("[\"tuzhige2\"]");
						}
					}
				}
			}
			// After this, the description methods fall back to single-card mode.
			clearCheckSuits ();
		}
	}

	/// <summary>
	/// Any string other than "fire" or "water", earth included, maps to slot 2.
	/// </summary>
	static int getElementIndex (string element)
	{
		if (element == "fire") {
			return 0;
		} else if (element == "water") {
			return 1;
		} else {
			return 2;
		}
	}
}
