/*
 * Holds the archer hero's data tables and attack shapes. The constructor parses JSON string
 * literals into the inherited fields: skill cards, per-skin rank arrays, initial and update stat
 * blocks, skin bonuses, and colour lists. The overrides then answer the base class's queries.
 * These cover cell-offset attack patterns per colour, attribute growth, the starting card deck for
 * a skin and rank, and skill lookup by element and level. Several answers are rebuilt from
 * literals on every call rather than read from the fields.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Concrete archer hero. Every table is rebuilt per instance in the constructor, so two archers
/// never share the parsed JsonData produced here.
/// </summary>
public class hArcher : iHero {
	/// <summary>
	/// Each array-shaped table set here (_rankUp, _initial, _updates, _skinRanks, _pieces) has six
	/// entries, so one index lines up across all of them.
	/// </summary>
	public hArcher () {
		_className = "archer";
		_classPng = "class_archer";
		// Nine entries: Target, Smoke and Dagger at skilllv 1 to 3. The colour is inlined through
		// Tool.ToString of a GC.color value. The keys, like "Smoke 2", are exactly the strings
		// getSKillByElement builds its lookup table from.
		string skillString = "{\"Target 1\":{\"name\":\"Target\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_target\",\"icon\":\"skillcard_target\",\"desc\":1,\"skilllv\":1,\"color\":" + Tool.ToString (GC.color.red) + ",\"isused\":false,\"plus\":\"\"},\"Target 2\":{\"name\":\"Target\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_target\",\"icon\":\"skillcard_target\",\"desc\":1,\"skilllv\":2,\"color\":" + Tool.ToString (GC.color.red) + ",\"isused\":false,\"plus\":\"\"},\"Target 3\":{\"name\":\"Target\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_target\",\"icon\":\"skillcard_target\",\"desc\":1,\"skilllv\":3,\"color\":" + Tool.ToString (GC.color.red) + ",\"isused\":false,\"plus\":\"\"},\"Smoke 1\":{\"name\":\"Smoke\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_smoke\",\"icon\":\"skillcard_smoke\",\"desc\":1,\"skilllv\":1,\"color\":" + Tool.ToString (GC.color.blue) + ",\"isused\":false,\"plus\":\"\"},\"Smoke 2\":{\"name\":\"Smoke\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_smoke\",\"icon\":\"skillcard_smoke\",\"desc\":2,\"skilllv\":2,\"color\":" + Tool.ToString (GC.color.blue) + ",\"isused\":false,\"plus\":\"\"},\"Smoke 3\":{\"name\":\"Smoke\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_smoke\",\"icon\":\"skillcard_smoke\",\"desc\":3,\"skilllv\":3,\"color\":" + Tool.ToString (GC.color.blue) + ",\"isused\":false,\"plus\":\"\"},\"Dagger 1\":{\"name\":\"Dagger\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_dagger\",\"icon\":\"skillcard_dagger\",\"desc\":2,\"skilllv\":1,\"color\":" + Tool.ToString (GC.color.green) + ",\"isused\":false,\"plus\":\"\"},\"Dagger 2\":{\"name\":\"Dagger\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_dagger\",\"icon\":\"skillcard_dagger\",\"desc\":3,\"skilllv\":2,\"color\":" + Tool.ToString (GC.color.green) + ",\"isused\":false,\"plus\":\"\"},\"Dagger 3\":{\"name\":\"Dagger\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_dagger\",\"icon\":\"skillcard_dagger\",\"desc\":4,\"skilllv\":3,\"color\":" + Tool.ToString (GC.color.green) + ",\"isused\":false,\"plus\":\"\"}}";
		_skills = JsonMapper.ToObject (skillString);
		// Six objects, each with four-element hp, mp, armor, step, talent and scrolls arrays.
		// Talent keeps one value for three slots and changes only in the fourth, e.g. "ninja",
		// "ninja", "ninja", "ninja2". The first object's talent is "none" until the last slot,
		// which is "ranger".
		string rankString = "[{\"hp\":   [14,14,14,14],\"mp\":   [15,15,15,15],\"armor\":[4 ,4 ,4, 4],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"none\",\"none\",\"none\",\"ranger\"],\"scrolls\":[[2,2,2],[2,2,2],[2,2,2],[2,2,2]]},{\"hp\":   [13,13,13,13],\"mp\":   [20,20,20,20],\"armor\":[2 ,2 ,2,2],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"darkelf\",\"darkelf\",\"darkelf\",\"darkelf2\"],\"scrolls\":[[2,3,1],[2,3,1],[2,3,1],[2,3,1]]},{\"hp\":   [11,11,11,11],\"mp\":   [18,20,20,20],\"armor\":[3 ,3 ,3,3],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"ninja\",\"ninja\",\"ninja\",\"ninja2\"],\"scrolls\":[[0,2,4],[0,2,7],[0,2,7],[0,2,7]]},{\"hp\":   [20,20,20,20],\"mp\":   [12,12,12,12],\"armor\":[3 ,3 ,3, 3],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"cowboy\",\"cowboy\",\"cowboy\",\"cowboy2\"],\"scrolls\":[[3,0,3],[3,0,3],[3,0,3],[3,0,3]]},{\"hp\":   [17,17,17,17],\"mp\":   [9,9,9,9],\"armor\":[6,6,6,6],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"huntress\",\"huntress\",\"huntress\",\"huntress2\"],\"scrolls\":[[0,3,3],[0,3,3],[0,3,3],[0,3,3]]},{\"hp\":   [18,18,18,18],\"mp\":   [10,10,10,10],\"armor\":[5 ,5 ,5 , 5],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"gunner\",\"gunner\",\"gunner\",\"gunner2\"],\"scrolls\":[[4,1,1],[4,1,1],[4,1,1],[4,1,1]]}]";
		_rankUp = JsonMapper.ToObject (rankString);
		// Six initial blocks. All share step 3, maxstep 20, stepUp 20 and attup/defup 2 per
		// element, but each has its own att/def split; the first is fire 4/0, water 3/1, earth
		// 1/3. Each block's three skill slots come from getLockSkill(0).
		string initialString = "[{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":4,\"def\":0,\"attup\":2,\"defup\":2},\"water\":{\"att\":3,\"def\":1,\"attup\":2,\"defup\":2},\"earth\":{\"att\":1,\"def\":3,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill (0) + "," + getLockSkill (0) + "," + getLockSkill (0) + "]},{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":1,\"def\":2,\"attup\":2,\"defup\":2},\"water\":{\"att\":5,\"def\":0,\"attup\":2,\"defup\":2},\"earth\":{\"att\":0,\"def\":4,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill (0) + "," + getLockSkill (0) + "," + getLockSkill (0) + "]},{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":3,\"def\":1,\"attup\":2,\"defup\":2},\"water\":{\"att\":3,\"def\":2,\"attup\":2,\"defup\":2},\"earth\":{\"att\":3,\"def\":1,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill (0) + "," + getLockSkill (0) + "," + getLockSkill (0) + "]},{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":4,\"def\":1,\"attup\":2,\"defup\":2},\"water\":{\"att\":2,\"def\":1,\"attup\":2,\"defup\":2},\"earth\":{\"att\":2,\"def\":2,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill (0) + "," + getLockSkill (0) + "," + getLockSkill (0) + "]},{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":3,\"def\":0,\"attup\":2,\"defup\":2},\"water\":{\"att\":2,\"def\":1,\"attup\":2,\"defup\":2},\"earth\":{\"att\":1,\"def\":2,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill (0) + "," + getLockSkill (0) + "," + getLockSkill (0) + "]},{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":5,\"def\":0,\"attup\":2,\"defup\":2},\"water\":{\"att\":3,\"def\":0,\"attup\":2,\"defup\":2},\"earth\":{\"att\":1,\"def\":1,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill (0) + "," + getLockSkill (0) + "," + getLockSkill (0) + "]}]";
		_initial = JsonMapper.ToObject (initialString);			
		// Six update blocks whose numeric fields are all zero. Each skill array holds the
		// serialised level-1 Target, Smoke and Dagger skills, in that order, which is the same row
		// order getSKillByElement uses for elements 0, 1 and 2.
		string updateString = "[{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson (getSkill ("Target 1", false)) + "," + JsonMapper.ToJson (getSkill ("Smoke 1", false)) + "," + JsonMapper.ToJson (getSkill ("Dagger 1", false)) + "]},{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson (getSkill ("Target 1", false)) + "," + JsonMapper.ToJson (getSkill ("Smoke 1", false)) + "," + JsonMapper.ToJson (getSkill ("Dagger 1", false)) + "]},{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson (getSkill ("Target 1", false)) + "," + JsonMapper.ToJson (getSkill ("Smoke 1", false)) + "," + JsonMapper.ToJson (getSkill ("Dagger 1", false)) + "]},{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson (getSkill ("Target 1", false)) + "," + JsonMapper.ToJson (getSkill ("Smoke 1", false)) + "," + JsonMapper.ToJson (getSkill ("Dagger 1", false)) + "]},{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson (getSkill ("Target 1", false)) + "," + JsonMapper.ToJson (getSkill ("Smoke 1", false)) + "," + JsonMapper.ToJson (getSkill ("Dagger 1", false)) + "]},{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson (getSkill ("Target 1", false)) + "," + JsonMapper.ToJson (getSkill ("Smoke 1", false)) + "," + JsonMapper.ToJson (getSkill ("Dagger 1", false)) + "]}]";
		_updates = JsonMapper.ToObject (updateString);
		// Six lists of three fire/water/earth bonus objects. All values are zero except two: water
		// def 1 in the second list's first object, and earth att 1 in the fourth list's first
		// object.
		string skinString = "[[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}],[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":1},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}],[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}],[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":1,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}],[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}],[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]]";
		_skinRanks = JsonMapper.ToObject (skinString);

		// Six colour lists, each exactly ten Color32 values. Colours repeat inside a list, e.g.
		// the first list has one green four times, one red three times, one beige twice and one
		// brown once.
		_pieces = new List<List<Color32>>{
			new List<Color32>{ 
				cc.color (114, 179, 59), cc.color (114, 179, 59), cc.color (114, 179, 59), cc.color (114, 179, 59),
				cc.color (213, 112, 82), cc.color (213, 112, 82), cc.color (213, 112, 82),
				cc.color (212, 193, 172), cc.color (212, 193, 172),
				cc.color (134, 70, 61)
			},
			new List<Color32>{ 
				cc.color (68, 133, 169), cc.color (68, 133, 169), cc.color (68, 133, 169), 
				cc.color (103, 158, 255), cc.color (103, 158, 255), cc.color (103, 158, 255),
				cc.color (219, 247, 255),
				cc.color (42, 128, 47),
				cc.color (251, 210, 197),
				cc.color (240, 209, 81)
			},
			new List<Color32>{ 
				cc.color (96, 57, 106), cc.color (96, 57, 106),
				cc.color (201, 188, 146),
				cc.color (5, 5, 5), cc.color (5, 5, 5), 
				cc.color (251, 210, 196),
				cc.color (182, 85, 144), cc.color (182, 85, 144),
				cc.color (108, 10, 97), cc.color (149, 83, 59)
			},
			new List<Color32>{ 
				cc.color (239, 194, 49), cc.color (239, 194, 49), cc.color (239, 194, 49),
				cc.color (163, 36, 34), cc.color (163, 36, 34), cc.color (163, 36, 34),
				cc.color (0, 0, 0), cc.color (0, 0, 0),
				cc.color (243, 224, 210), cc.color (243, 224, 210)
			},
			new List<Color32>{ 
				cc.color (126, 86, 87), cc.color (126, 86, 87), cc.color (126, 86, 87), cc.color (126, 86, 87),
				cc.color (127, 89, 234), cc.color (127, 89, 234), cc.color (127, 89, 234),
				cc.color (255, 254, 240), cc.color (255, 254, 240),
				cc.color (0, 0, 0)
			},
			new List<Color32>{ 
				cc.color (158, 158, 158), cc.color (158, 158, 158), cc.color (158, 158, 158),
				cc.color (246, 224, 187), cc.color (246, 224, 187), cc.color (246, 224, 187),
				cc.color (105, 145, 193), cc.color (105, 145, 193),
				cc.color (198, 190, 185),
				cc.color (0, 0, 0)
			}
		};
	}

	/// <summary>
	/// Returns cell offsets relative to the hero, built with cc.p. A hasBuff of exactly 1 overrides
	/// the colour and gives the same small cross for every type. Any other hasBuff value falls
	/// through to the colour switch.
	/// </summary>
	public override List<JsonData> getAttackArray (int type, int hasBuff)
	{
		// The int is cast without a range check. A type that matches no listed case reaches the
		// default branch and gets an empty list.
		GC.colorIndex colorType = (GC.colorIndex)type;
		if (hasBuff == 1) {
			List<JsonData> cost1 = new List<JsonData> ();
			// The buffed shape is the only one here that contains the hero's own cell (0,0), plus
			// its four orthogonal neighbours.
			cost1.Add (cc.p (0, 0));
			cost1.Add (cc.p (-1, 0));
			cost1.Add (cc.p (1, 0));
			cost1.Add (cc.p (0, -1));
			cost1.Add (cc.p (0, 1));
			return cost1;
		} else {
			switch (colorType) {
			// Red fires in straight lines along both axes at distances 2 through 9 in each
			// direction, 32 offsets in total. Distance 1 is skipped, so (0,1) is not in the list
			// but (0,2) is.
			case GC.colorIndex.red:
				{
					List<JsonData> cost1 = new List<JsonData> ();
					cost1.Add (cc.p (0, -9));
					cost1.Add (cc.p (0, -8));
					cost1.Add (cc.p (0, -7));
					cost1.Add (cc.p (0, -6));
					cost1.Add (cc.p (0, -5));
					cost1.Add (cc.p (0, -4));
					cost1.Add (cc.p (0, -3));
					cost1.Add (cc.p (0, -2));
					cost1.Add (cc.p (0, 2));
					cost1.Add (cc.p (0, 3));
					cost1.Add (cc.p (0, 4));
					cost1.Add (cc.p (0, 5));
					cost1.Add (cc.p (0, 6));
					cost1.Add (cc.p (0, 7));
					cost1.Add (cc.p (0, 8));
					cost1.Add (cc.p (0, 9));
					cost1.Add (cc.p (-9, 0));
					cost1.Add (cc.p (-8, 0));
					cost1.Add (cc.p (-7, 0));
					cost1.Add (cc.p (-6, 0));
					cost1.Add (cc.p (-5, 0));
					cost1.Add (cc.p (-4, 0));
					cost1.Add (cc.p (-3, 0));
					cost1.Add (cc.p (-2, 0));
					cost1.Add (cc.p (2, 0));
					cost1.Add (cc.p (3, 0));
					cost1.Add (cc.p (4, 0));
					cost1.Add (cc.p (5, 0));
					cost1.Add (cc.p (6, 0));
					cost1.Add (cc.p (7, 0));
					cost1.Add (cc.p (8, 0));
					cost1.Add (cc.p (9, 0));
					return cost1;
				}
			// Blue is the eight cells at Manhattan distance exactly 2: (±2,0), (0,±2) and the four
			// diagonals (±1,±1). Nothing nearer is included.
			case GC.colorIndex.blue:
				{
					List<JsonData> cost1 = new List<JsonData> ();

					cost1.Add (cc.p (-2, 0));
					cost1.Add (cc.p (-1, -1));
					cost1.Add (cc.p (-1, 1));
					cost1.Add (cc.p (0, -2));
					cost1.Add (cc.p (0, 2));
					cost1.Add (cc.p (1, -1));
					cost1.Add (cc.p (1, 1));
					cost1.Add (cc.p (2, 0));

					return cost1;
				}
			// Green is the 16-cell outer ring of the 5x5 square centred on the hero, where the
			// larger of |x| and |y| equals 2. The list starts at (-2,0) and walks round the ring
			// in order; the inner 3x3 block is excluded.
			case GC.colorIndex.green:
				{
					List<JsonData> cost1 = new List<JsonData> ();
					cost1.Add (cc.p (-2, 0));
					cost1.Add (cc.p (-2, 1));
					cost1.Add (cc.p (-2, 2));
					cost1.Add (cc.p (-1, 2));
					cost1.Add (cc.p (0, 2));
					cost1.Add (cc.p (1, 2));
					cost1.Add (cc.p (2, 2));
					cost1.Add (cc.p (2, 1));
					cost1.Add (cc.p (2, 0));
					cost1.Add (cc.p (2, -1));
					cost1.Add (cc.p (2, -2));
					cost1.Add (cc.p (1, -2));
					cost1.Add (cc.p (0, -2));
					cost1.Add (cc.p (-1, -2));
					cost1.Add (cc.p (-2, -2));
					cost1.Add (cc.p (-2, -1));
					return cost1;
				}
			// The ordinary colours covered are red, blue and green; anything else yields no cells
			// instead of throwing.
			default:
				return new List<JsonData> ();
			}
		}
	}

	/// <summary>
	/// Parsed fresh on every call, so a caller may change the returned object without affecting
	/// later calls. The growth key is "mov", while the other tables in this class use "step".
	/// </summary>
	public override JsonData getAttrUp ()
	{
		return JsonMapper.ToObject ("{\"hp\":3,\"mp\":3,\"armor\":3,\"mov\":2}");
	}

	/// <summary>
	/// Always starts from the same six cards, then appends extras chosen by the skin name from
	/// getSkin and the rank from getSkinRank. A ranger at rank 2 passes both ranger checks and ends
	/// with eight cards; at rank 0 it has only six. A skin matched by none of the checks keeps the
	/// base six.
	/// </summary>
	public override JsonData getOriginCards (int skin)
	{
		JsonData cards = new JsonData ();
		// Marks the new JsonData as an array before anything is appended.
		cards.SetJsonType (JsonType.Array);
		// The rank is read once and reused, while getSkin is called again for every check below.
		int rank = getSkinRank (skin);
		cards.Add (CM.getOneNewCard ("huozhichongji", false));
		cards.Add (CM.getOneNewCard ("shuizhichongji", false));
		cards.Add (CM.getOneNewCard ("tuzhichongji", false));
		cards.Add (CM.getOneNewCard ("biaojijinjie", false));
		cards.Add (CM.getOneNewCard ("yanwujinjie", false));
		cards.Add (CM.getOneNewCard ("duanbingjinjie", false));
		if (getSkin (skin).Equals ("ranger") && rank >= 1)
			cards.Add (CM.getOneNewCard ("tegong", false));
		if (getSkin (skin).Equals ("ranger") && rank >= 2)
			cards.Add (CM.getOneNewCard ("xinghongjianyu", false));
		if (getSkin (skin).Equals ("gunner") && rank >= 1)
			cards.Add (CM.getOneNewCard ("guozai", false));
		if (getSkin (skin).Equals ("gunner") && rank >= 2)
			cards.Add (CM.getOneNewCard ("zhengzhanzhe", false));
		// The ninja and darkelf extras pass true as the second argument, unlike every other card
		// here, and appear only from rank 2 upward.
		if (getSkin (skin).Equals ("ninja") && rank >= 2)
			cards.Add (CM.getOneNewCard ("shoulijian", true));
		if (getSkin (skin).Equals ("cowboy") && rank >= 2)
			cards.Add (CM.getOneNewCard ("yuedongzhihuo", false));
		if (getSkin (skin).Equals ("darkelf") && rank >= 2)
			cards.Add (CM.getOneNewCard ("xianfazhiren", true));
		return cards;
	}

	/// <summary>
	/// Coordinates and skill are ignored, so every archer skill reports the same blank area from
	/// getBlankAttackArea.
	/// </summary>
	public override JsonData getSkillArea (int x, int y, JsonData skill)
	{
		return getBlankAttackArea ();
	}

	/// <summary>
	/// Element picks the row (0 Target, 1 Smoke, 2 Dagger) and lv is zero-based within it. For
	/// example, ele 1 with lv 2 gives "Smoke 3". An ele or lv outside 0 to 2 makes the List indexer
	/// throw ArgumentOutOfRangeException.
	/// </summary>
	public override JsonData getSKillByElement (int ele, int lv)
	{
		List< List<string>> typeObject = new List<List<string>> {
			new List <string> {"Target 1", "Target 2", "Target 3"},
			new List <string> {"Smoke 1", "Smoke 2", "Smoke 3"},
			new List <string> {"Dagger 1", "Dagger 2", "Dagger 3"}
		};
		// Returns what Tool.copyJson gives for the table entry, not the entry object itself.
		return Tool.copyJson (_skills [typeObject [ele] [lv]]);
	}

	/// <summary>
	/// Rebuilt on each call, with display names fetched through L.getText at that moment. There are
	/// five skins with IDs 0, 1, 2, 3 and 5; only cowboy and gunner carry a productid. Their skin
	/// strings are the ones getOriginCards compares against.
	/// </summary>
	public override JsonData getSkinArray ()
	{
		return JsonMapper.ToObject ("[{\"ID\":0,\"png\":\"hero_archer_ranger\",\"hero\":\"hero_archer_ranger\",\"back\":\"hero_archer_ranger_back\",\"disable\":\"hero_archer_ranger_disable\",\"skin\":\"ranger\",\"name\":\"" + L.getText ("ranger_name") + "\",\"piecevalue\":6},{\"ID\":1,\"png\":\"hero_archer_elf\",\"hero\":\"hero_archer_elf\",\"back\":\"hero_archer_elf_back\",\"disable\":\"hero_archer_elf_disable\",\"skin\":\"darkelf\",\"name\":\"" + L.getText ("darkelf_name") + "\",\"piecevalue\":9},{\"ID\":2,\"png\":\"hero_archer_ninja\",\"hero\":\"hero_archer_ninja\",\"back\":\"hero_archer_ninja_back\",\"disable\":\"hero_archer_ninja_disable\",\"skin\":\"ninja\",\"name\":\"" + L.getText ("ninja_name") + "\",\"piecevalue\":18},{\"ID\":3,\"png\":\"hero_archer_cowboy\",\"hero\":\"hero_archer_cowboy\",\"back\":\"hero_archer_cowboy_back\",\"disable\":\"hero_archer_cowboy_disable\",\"skin\":\"cowboy\",\"name\":\"" + L.getText ("cowboy_name") + "\",\"productid\":\"10\",\"piecevalue\":14},{\"ID\":5,\"png\":\"hero_archer_gunner\",\"hero\":\"hero_archer_gunner\",\"back\":\"hero_archer_gunner_back\",\"disable\":\"hero_archer_gunner_disable\",\"skin\":\"gunner\",\"name\":\"" + L.getText ("gunner_name") + "\",\"productid\":\"11\",\"piecevalue\":26}]");
	}
}
