/*
 * Defines the mage hero. Its constructor parses inline JSON tables for skill cards, per-skin
 * rank-up limits, starting attributes, level-up gains and accessory bonuses, and fills six lists
 * of piece colours, all stored in inherited iHero fields. The overrides answer questions the game
 * asks about this hero: which board offsets an element's attack covers, which cards a skin starts
 * with, which skill matches an element and level, which skins exist, and which cells of a 9 by 9
 * grid a Frost or Stone skill marks. The tables are fixed once the constructor finishes. The fire
 * answer of getAttackArray also reads SM.getUpdates() at call time, so it depends on that shared
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;

/// <summary>
/// Mage implementation of iHero. All of its data lives in inherited fields that the constructor
/// fills, so the constructor must run before any override reads _skills.
/// </summary>
public class hMage : iHero
{
    //法师

    public hMage()
    {
        // The same string appears as the last talent of the first rank-up entry and as the skin
        // field of skin 0 in getSkinArray.
        _className = "mage";
        _classPng = "class_mage";
        //技能
        string skills = "{\"Meteor 1\":{\"name\":\"Meteor\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_meteor\",\"icon\":\"skillcard_meteor\",\"desc\":[7,0],\"skilllv\":1,\"color\":" + Tool.ToString(GC.color.red) + ",\"isused\":false,\"plus\":\"\"},\"Meteor 2\":{\"name\":\"Meteor\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_meteor\",\"icon\":\"skillcard_meteor\",\"desc\":[9,1],\"skilllv\":2,\"color\":" + Tool.ToString(GC.color.red) + ",\"isused\":false,\"plus\":\"\"},\"Meteor 3\":{\"name\":\"Meteor\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_meteor\",\"icon\":\"skillcard_meteor\",\"desc\":[12,2],\"skilllv\":3,\"color\":" + Tool.ToString(GC.color.red) + ",\"isused\":false,\"plus\":\"\"},\"Frost 1\":{\"name\":\"Frost\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_frost\",\"icon\":\"skillcard_frost\",\"desc\":[3,2],\"skilllv\":1,\"color\":" + Tool.ToString(GC.color.blue) + ",\"isused\":false,\"plus\":\"\"},\"Frost 2\":{\"name\":\"Frost\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_frost\",\"icon\":\"skillcard_frost\",\"desc\":[4,3],\"skilllv\":2,\"color\":" + Tool.ToString(GC.color.blue) + ",\"isused\":false,\"plus\":\"\"},\"Frost 3\":{\"name\":\"Frost\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_frost\",\"icon\":\"skillcard_frost\",\"desc\":[6,5],\"skilllv\":3,\"color\":" + Tool.ToString(GC.color.blue) + ",\"isused\":false,\"plus\":\"\"},\"Stone 1\":{\"name\":\"Stone\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_stone\",\"icon\":\"skillcard_stone\",\"desc\":4,\"skilllv\":1,\"color\":" + Tool.ToString(GC.color.green) + ",\"isused\":false,\"plus\":\"\"},\"Stone 2\":{\"name\":\"Stone\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_stone\",\"icon\":\"skillcard_stone\",\"desc\":6,\"skilllv\":2,\"color\":" + Tool.ToString(GC.color.green) + ",\"isused\":false,\"plus\":\"\"},\"Stone 3\":{\"name\":\"Stone\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_stone\",\"icon\":\"skillcard_stone\",\"desc\":9,\"skilllv\":3,\"color\":" + Tool.ToString(GC.color.green) + ",\"isused\":false,\"plus\":\"\"}}";
        // Nine skill entries keyed "Meteor 1" to "Stone 3", three levels per element.
        // Tool.ToString output is spliced into the text, so it must be valid JSON or the parse
        // throws. Meteor and Frost store desc as a two-number array but Stone stores a single
        // number, so readers of desc must accept both shapes. getSKillByElement looks up these
        // keys, and getSkillArea reads the name and skilllv fields.
        _skills = JsonMapper.ToObject(skills);
        //升级点数上限
        string rankUpObj = "[{\"hp\":[8,8,8,8]," +
            "\"mp\":[20,24,24,24]," +
            "\"armor\":[2 ,2 ,2, 2]," +
            "\"step\": [3 ,3 ,3 ,3]," +
            "\"talent\":[\"none\",\"none\",\"none\",\"mage\"]," +
            "\"scrolls\":[" +
            "[2,2,2]," +
            "[2,2,2]," +
            "[5,5,5]," +
            "[5,5,5]]}," +
            "{\"hp\":   [15,15,15,15],\"mp\":   [22,22,22,22],\"armor\":[1 ,1 ,1,1],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"cleric\",\"cleric\",\"cleric\",\"cleric2\"],\"scrolls\":[[3,1,2],[3,1,2],[3,1,2],[3,1,2]]}," +
            "{\"hp\":   [9,9,9,9],\"mp\":   [18,18,18,18],\"armor\":[3 ,3 ,3,3],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"astrologian\",\"astrologian\",\"astrologian\",\"astrologian2\"],\"scrolls\":[[3,3,0],[8,3,0],[8,3,0],[8,3,0]]}," +
            "{\"hp\":   [12,12,12,12],\"mp\":   [12,12,12,12],\"armor\":[4 ,4 ,4, 4],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"gothic\",\"gothic\",\"gothic\",\"gothic2\"],\"scrolls\":[[2,0,4],[2,0,4],[2,0,4],[2,0,4]]}," +
            "{\"hp\":   [10,10,10,10],\"mp\":   [16,16,16,16],\"armor\":[2 ,2 ,2,2],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"fairy\",\"fairy\",\"fairy\",\"fairy2\"],\"scrolls\":[[0,3,3],[0,3,3],[0,3,3],[0,3,3]]}," +
            "{\"hp\":   [12,12,12,12],\"mp\":   [15,15,15,15],\"armor\":[4,4,4,4],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"jeann\",\"jeann\",\"jeann\",\"jeann2\"],\"scrolls\":[[3,2,1],[8,2,1],[8,2,1],[8,2,1]]}]";
        // Six entries, the same count as _initial, _updates, _skinRanks and _pieces. In each
        // entry, hp, mp, armor, step and talent are four-element arrays and scrolls holds four
        // three-number arrays, so outer indexes must stay within 0..3 and inner scroll indexes
        // within 0..2. Each talent array ends in a different value from its first three, for
        // example "cleric" three times and then "cleric2".
        _rankUp = JsonMapper.ToObject(rankUpObj);
        //初始属性
        string initalObj = "[{\"step\":3,\"maxstep\":20,\"stepUp\":20," +
            "\"fire\":{\"att\":4,\"def\":0,\"attup\":2,\"defup\":2}," +
            "\"water\":{\"att\":2,\"def\":2,\"attup\":2,\"defup\":2}," +
            "\"earth\":{\"att\":2,\"def\":1,\"attup\":2,\"defup\":2}," +
            "\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}," +
            "{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":2,\"def\":1,\"attup\":2,\"defup\":2},\"water\":{\"att\":2,\"def\":2,\"attup\":2,\"defup\":2},\"earth\":{\"att\":0,\"def\":2,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}," +
            "{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":2,\"def\":2,\"attup\":2,\"defup\":2},\"water\":{\"att\":4,\"def\":1,\"attup\":2,\"defup\":2},\"earth\":{\"att\":0,\"def\":3,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}," +
            "{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":4,\"def\":1,\"attup\":2,\"defup\":2},\"water\":{\"att\":3,\"def\":1,\"attup\":2,\"defup\":2},\"earth\":{\"att\":1,\"def\":1,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}," +
            "{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":3,\"def\":0,\"attup\":2,\"defup\":2},\"water\":{\"att\":3,\"def\":2,\"attup\":2,\"defup\":2},\"earth\":{\"att\":1,\"def\":2,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}," +
            "{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":3,\"def\":2,\"attup\":2,\"defup\":2},\"water\":{\"att\":2,\"def\":1,\"attup\":2,\"defup\":2},\"earth\":{\"att\":1,\"def\":2,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}]";
        // Six starting profiles, all with step 3, maxstep 20 and stepUp 20, that differ only in
        // fire, water and earth att/def. For example, the first starts at fire 4/0, water 2/2 and
        // earth 2/1. Each skill array holds three getLockSkill(0) results concatenated as text
        // before parsing, so that text must be valid JSON or JsonMapper.ToObject throws.
        _initial = JsonMapper.ToObject(initalObj);

        //6个英雄升级增加的属性
        string UpdateObj = "[{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" +
            JsonMapper.ToJson(getSkill("Meteor 1", false)) + "," + JsonMapper.ToJson(getSkill("Frost 1", false)) + "," + JsonMapper.ToJson(getSkill("Stone 1", false)) + "]}," +
            "{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" +
            JsonMapper.ToJson(getSkill("Meteor 1", false)) + "," + JsonMapper.ToJson(getSkill("Frost 1", false)) + "," + JsonMapper.ToJson(getSkill("Stone 1", false)) + "]}," +
            "{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" +
            JsonMapper.ToJson(getSkill("Meteor 1", false)) + "," + JsonMapper.ToJson(getSkill("Frost 1", false)) + "," + JsonMapper.ToJson(getSkill("Stone 1", false)) + "]}," +
            "{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" +
            JsonMapper.ToJson(getSkill("Meteor 1", false)) + "," + JsonMapper.ToJson(getSkill("Frost 1", false)) + "," + JsonMapper.ToJson(getSkill("Stone 1", false)) + "]}," +
            "{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" +
            JsonMapper.ToJson(getSkill("Meteor 1", false)) + "," + JsonMapper.ToJson(getSkill("Frost 1", false)) + "," + JsonMapper.ToJson(getSkill("Stone 1", false)) + "]}," +
            "{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" +
            JsonMapper.ToJson(getSkill("Meteor 1", false)) + "," + JsonMapper.ToJson(getSkill("Frost 1", false)) + "," + JsonMapper.ToJson(getSkill("Stone 1", false)) + "]}]";
        // Six identical all-zero gain profiles. Their skill arrays hold the level-1 Meteor, Frost
        // and Stone entries. getSkill is called with keys that exist in _skills, which was
        // assigned earlier in this constructor. Each result is serialized with JsonMapper.ToJson
        // and then parsed again as part of the larger array.
        _updates = JsonMapper.ToObject(UpdateObj);
        //配饰升级属性
        string SkinRankObj = "[[" +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]," +
            "[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]," +
            "[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]," +
            "[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":1,\"def\":1},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]," +
            "[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]," +
            "[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}," +
            "{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]]";
        // Six groups of three fire/water/earth att-def sets. Every value is zero except the second
        // set of the fourth group, which gives fire att 1 and def 1.
        _skinRanks = JsonMapper.ToObject(SkinRankObj);
        //英雄的碎片颜色
        _pieces = new List<List<Color32>>()
        {
            new List<Color32>(){
                // Six colour lists of ten entries each, with repeats inside a list. This first
                // list, for instance, holds four of one colour, three of another, two of a third
                // and one of a fourth.
                cc.color(101,103,142), cc.color(101,103,142),cc.color(101,103,142), cc.color(101,103,142),
                cc.color(239,200,205), cc.color(239,200,205),cc.color(239,200,205),
                cc.color(255,255,240),cc.color(255,255,240),
                cc.color(186,162,124)},
            new List<Color32>(){
                cc.color(68,133,169), cc.color(68,133,169),cc.color(68,133,169),
                cc.color(103,158,255),cc.color(103,158,255),cc.color(103,158,255),
                cc.color(219,247,255),
                cc.color(42,128,47),
                cc.color(251,210,197),
                cc.color(240,209,81)},
            new List<Color32>(){
                cc.color(82,37,116), cc.color(82,37,116),cc.color(82,37,116),
                cc.color(5,5,5),cc.color(5,5,5),
                cc.color(121,193,172),cc.color(121,193,172),cc.color(121,193,172),
                cc.color(108,251,245),
                cc.color(152,252,245)},
            new List<Color32>(){
                cc.color(239,194,49), cc.color(239,194,49),cc.color(239,194,49),
                cc.color(163,36,34),cc.color(163,36,34),cc.color(163,36,34),
                cc.color(0,0,0),
                cc.color(0,0,0),
                cc.color(243,224,210),cc.color(243,224,210)},
            new List<Color32>(){
                cc.color(126,86,87), cc.color(126,86,87),cc.color(126,86,87), cc.color(126,86,87),
                cc.color(227,123,12), cc.color(227,123,12),cc.color(227,123,12),
                cc.color(255,254,240),cc.color(255,254,240),
                cc.color(0,0,0)},
            new List<Color32>(){
                cc.color(158,158,158), cc.color(158,158,158),cc.color(158,158,158),
                cc.color(246,224,187),cc.color(246,224,187),cc.color(246,224,187),
                cc.color(105,145,193),cc.color(105,145,193),
                cc.color(198,190,185),
                cc.color(0,0,0)}
        };
    }
    /// <summary>
    /// Returns the board offsets that an attack of element type covers, relative to a
    /// caller-supplied origin. The list holds raw offsets, and nothing here clips them to the board
    /// the way getSkillArea does.
    /// </summary>
    public override List<JsonData> getAttackArray(int type, int hasBuff)
    {
        // type is cast straight to GC.colorIndex. A value that matches none of red, blue or green
        // leaves the switch and reaches the empty list at the end.
        switch ((GC.colorIndex)type)
        {
            case GC.colorIndex.red:
                // ContainsKey keeps the indexer from failing on a fire entry that has no plus key.
                // When plus equals "huoyankongzhi", the same card id that getOriginCards gives the
                // gothic skin, fire shrinks to a short column.
                if (SM.getUpdates()["fire"].ContainsKey("plus") && SM.getUpdates()["fire"]["plus"].Equals("huoyankongzhi"))
                {
                    // Five cells: the origin plus two steps each way along the y axis, (0,-2) to
                    // (0,2).
                    return new List<JsonData>()
                      {
                            cc.p(0,0),
                             cc.p(0,-2),
                               cc.p(0,-1),
                                  cc.p(0,1),
                                      cc.p(0,2),
                          };
                }
                else
                {
                    // Nineteen cells along the y axis from (0,-9) to (0,9), origin included. On a
                    // column of nine cells this reaches every row from any starting row.
                    return new List<JsonData>()
                      {
                            cc.p(0,0),
                            cc.p(0,-9),
                            cc.p(0,-8),
                            cc.p(0,-7),
                            cc.p(0,-6),
                            cc.p(0,-5),
                            cc.p(0,-4),
                            cc.p(0,-3),
                             cc.p(0,-2),
                              cc.p(0,-1),
                                  cc.p(0,1),
                                      cc.p(0,2),
                                          cc.p(0,3),
                                            cc.p(0,4),
                                               cc.p(0,5),
                                                   cc.p(0,6),
                                                      cc.p(0,7),
                                                         cc.p(0,8),
                                                            cc.p(0,9),
                          };
                }

            case GC.colorIndex.blue:
                // Water mirrors the long fire column on the x axis, with nineteen offsets from
                // (-9,0) to (9,0). It has no short form.
                return new List<JsonData>()
                  {
                     cc.p(-9,0),
                     cc.p(-8,0),
                     cc.p(-7,0),
                     cc.p(-6,0),
                     cc.p(-5,0),
                     cc.p(-4,0),
                     cc.p(-3,0),
                     cc.p(-2,0),
                     cc.p(-1,0),
                     cc.p(0,0),
                     cc.p(1,0),
                     cc.p(2,0),
                     cc.p(3,0),
                     cc.p(4,0),
                     cc.p(5,0),
                     cc.p(6,0),
                     cc.p(7,0),
                     cc.p(8,0),
                     cc.p(9,0),
                  };
            case GC.colorIndex.green:
                // Earth covers thirteen cells: the 3 by 3 block around the origin plus one cell
                // two steps away in each axis direction. getSkillArea uses the same pattern for
                // Frost at level 2 and above.
                return new List<JsonData>()
                  {
                      cc.p(0,0),
                      cc.p(-1,-1),//左下左边
                      cc.p(0,  -1),
                      cc.p(1,   -1),
                        cc.p(-1, 0),
                        cc.p(1,  0),
                        cc.p(-1,  1),//左上左边
                        cc.p(0,    1),
                        cc.p(1,     1),//右下右边

                        cc.p(-2,     0),//左左边
                         cc.p(2,      0),

                          cc.p(0,     -2),//左上位置
                        cc.p(0,     2),//左下位置
                  };
        }

        // Callers get an empty list, not null, for an unhandled type.
        return new List<JsonData>();
    }
    public override JsonData getAttrUp()
    {
        // Parsed fresh on every call from a fixed string: hp 3, mp 4, armor 2 and mov 2. The key
        // is mov, not step as in the constructor tables.
        return JsonMapper.ToObject("{\"hp\":3,\"mp\":4,\"armor\":2,\"mov\":2}");
    }
    /// <summary>
    /// Builds the starting deck for a skin index. It adds six base cards for every skin, then
    /// extras gated by the name getSkin returns and the rank getSkinRank returns.
    /// </summary>
    public override JsonData getOriginCards(int skin)
    {
        JsonData CardArr = new JsonData();
        // Marks the new JsonData as an array before the Add calls below append cards to it.
        CardArr.SetJsonType(JsonType.Array);
        // The rank is read once and reused by every check below.
        int rank = getSkinRank(skin);
        // Every skin receives these six cards in this order, each created with false as the second
        // argument.
        CardArr.Add(CM.getOneNewCard("huozhichongji", false));
        CardArr.Add(CM.getOneNewCard("shuizhichongji", false));
        CardArr.Add(CM.getOneNewCard("tuzhichongji", false));
        CardArr.Add(CM.getOneNewCard("yunshijinjie", false));
        CardArr.Add(CM.getOneNewCard("shuangdongjinjie", false));
        CardArr.Add(CM.getOneNewCard("suiyanjinjie", false));

        // These are independent ifs, not else-ifs, so one skin can collect several extras. A
        // cleric of rank 2 or more passes this check and the next and ends with eight cards; a
        // cleric of rank 1 gets seven.
        if (getSkin(skin).Equals("cleric") && rank >= 1)
        {
            CardArr.Add(CM.getOneNewCard("jieyue", false));
        }
        if (getSkin(skin).Equals("cleric") && rank >= 2)
        {
            // The only card in this method created with true as the second argument.
            CardArr.Add(CM.getOneNewCard("jiejian", true));
        }
        // Gothic needs only rank 1. The id added here is the string getAttackArray compares
        // against when it shortens the fire column.
        if (getSkin(skin).Equals("gothic") && rank >= 1)
        {
            CardArr.Add(CM.getOneNewCard("huoyankongzhi", false));
        }
        // Fairy and astrologian need rank 2. The base mage skin, and any name not tested here,
        // keeps just the six base cards.
        if (getSkin(skin).Equals("fairy") && rank >= 2)
        {
            CardArr.Add(CM.getOneNewCard("jinghua", false));
        }
        if (getSkin(skin).Equals("astrologian") && rank >= 2)
        {
            CardArr.Add(CM.getOneNewCard("liuxinghuoyu", false));
        }
        // Example: a gothic skin at rank 1 returns seven cards, the six base cards followed by
        // huoyankongzhi.
        return CardArr;
    }
    /// <summary>
    /// Maps element index 0, 1 or 2 to the Meteor, Frost or Stone row, and a zero-based level 0 to
    /// 2 to that row's key. The key is then looked up in _skills and passed through Tool.copyJson.
    /// </summary>
    public override JsonData getSKillByElement(int ele, int lv)
    {
        // The table is rebuilt on each call. Indexes outside 0..2 make the List indexer throw
        // ArgumentOutOfRangeException before _skills is touched.
        List<List<string>> skills = new List<List<string>>()
        {
            new List<string>(){"Meteor 1","Meteor 2","Meteor 3"},
            new List<string>(){"Frost 1","Frost 2","Frost 3"},
            new List<string>(){"Stone 1","Stone 2","Stone 3"}
        };
        // Example: ele 1 and lv 2 select "Frost 3", the entry with skilllv 3 and desc [6,5].
        return Tool.copyJson(_skills[skills[ele][lv]]);
    }
    /// <summary>
    /// Parses a fresh five-skin list on every call, so the name fields come from L.getText at the
    /// moment of the call. IDs run from 0 to 4, and the skin values are the strings getOriginCards
    /// tests for. Only the gothic and fairy entries carry a productid, so readers must check for
    /// that key before indexing it.
    /// </summary>
    public override JsonData getSkinArray()
    {
        //配饰阶段
        return JsonMapper.ToObject("[" +
            "{\"ID\":0,\"png\":\"hero_mage\",\"hero\":\"hero_mage\",\"back\":\"hero_mage_back\",\"disable\":\"hero_mage_disable\",\"skin\":\"mage\"," +
            "\"name\":\"" + L.getText("mage_name") + "\",\"piecevalue\":4}," +

            "{\"ID\":1,\"png\":\"hero_mage_cleric\",\"hero\":\"hero_mage_cleric\",\"back\":\"hero_mage_cleric_back\",\"disable\":\"hero_mage_cleric_disable\",\"skin\":\"cleric\"," +
            "\"name\":\"" + L.getText("cleric_name") + "\",\"piecevalue\":8}," +

            "{\"ID\":2,\"png\":\"hero_mage_astrologian\",\"hero\":\"hero_mage_astrologian\",\"back\":\"hero_mage_astrologian_back\",\"disable\":\"hero_mage_onmuji_disable\",\"skin\":\"astrologian\"," +
            "\"name\":\"" + L.getText("astrologian_name") + "\",\"piecevalue\":21}," +

            "{\"ID\":3,\"png\":\"hero_mage_gothic\",\"hero\":\"hero_mage_gothic\",\"back\":\"hero_mage_gothic_back\",\"disable\":\"hero_mage_gothic_disable\",\"skin\":\"gothic\"," +
            "\"name\":\"" + L.getText("gothic_name") + "\",\"productid\":\"13\",\"piecevalue\":12}," +

            "{\"ID\":4,\"png\":\"hero_mage_fairy\",\"hero\":\"hero_mage_fairy\",\"back\":\"hero_mage_fairy_back\",\"disable\":\"hero_mage_fairy_disable\",\"skin\":\"fairy\"," +
            "\"name\":\"" + L.getText("fairy_name") + "\",\"productid\":\"14\",\"piecevalue\":30}]");
    }
    /// <summary>
    /// Turns a skill used at cell (x, y) into a 9 by 9 grid of flags. It picks an offset pattern by
    /// the skill's name and level, adds each offset to (x, y), and sets only the cells that land on
    /// the board. Meteor, or any name besides Frost and Stone, leaves the pattern empty, so the
    /// blank grid comes back untouched.
    /// </summary>
    public override JsonData getSkillArea(int x, int y, JsonData skill)
    {
        List<JsonData> crossArr = new List<JsonData>();
        // skill must carry name and, for Frost and Stone, skilllv, as the entries in _skills do.
        if (skill["name"].Equals("Frost"))
        {
            // Frost at level 2 or 3 uses the thirteen-cell earth pattern from getAttackArray;
            // level 1 uses only the 3 by 3 block.
            if (skill["skilllv"].ToInt() >= 2)
            {
                crossArr = new List<JsonData>()
                  {
                      cc.p(0,0),
                      cc.p(-1,-1),//左下左边
                      cc.p(0,  -1),
                      cc.p(1,   -1),
                        cc.p(-1, 0),
                        cc.p(1,  0),
                        cc.p(-1,  1),//左上左边
                        cc.p(0,    1),
                        cc.p(1,     1),//右下右边

                        cc.p(-2,     0),//左左边
                         cc.p(2,      0),

                          cc.p(0,     -2),//左上位置
                        cc.p(0,     2),//左下位置
                  };
            }
            else
            {
                // Nine cells: the origin and its eight neighbours.
                crossArr = new List<JsonData>()
                  {
                      cc.p(0,0),
                      cc.p(-1,-1),//左下左边
                      cc.p(0,  -1),
                      cc.p(1,   -1),
                        cc.p(-1, 0),
                        cc.p(1,  0),
                        cc.p(-1,  1),//左上左边
                        cc.p(0,    1),
                        cc.p(1,     1),//右下右边
                  };
            }
        }
        else if (skill["name"].Equals("Stone"))
        {
            // Level 2 and above reaches eight steps along all eight directions: sixteen offsets on
            // each of the two diagonals and the two axes, plus the origin, 65 in all. Level 1
            // keeps only the two axes, 33 offsets.
            if (skill["skilllv"].ToInt() >= 2)
            {
                // The origin appears once, at the end. Order does not matter because each offset
                // only sets a flag.
                crossArr = new List<JsonData>()
                  {
                      cc.p(-8,-8),
                      cc.p(-7,-7),
                      cc.p(-6,-6),
                      cc.p(-5,-5),
                      cc.p(-4,-4),
                      cc.p(-3,-3),
                      cc.p(-2,-2),
                      cc.p(-1,-1),
                      cc.p(8,8),
                      cc.p(7,7),
                      cc.p(6,6),
                      cc.p(5,5),
                      cc.p(4,4),
                      cc.p(3,3),
                      cc.p(2,2),
                      cc.p(1,1),

                      cc.p(-8,8),
                      cc.p(-7,7),
                      cc.p(-6,6),
                      cc.p(-5,5),
                      cc.p(-4,4),
                      cc.p(-3,3),
                      cc.p(-2,2),
                      cc.p(-1,1),
                      cc.p(8,-8),
                      cc.p(7,-7),
                      cc.p(6,-6),
                      cc.p(5,-5),
                      cc.p(4,-4),
                      cc.p(3,-3),
                      cc.p(2,-2),
                      cc.p(1,-1),

                       cc.p(0,-8),
                        cc.p(0,-7),
                        cc.p(0,-6),
                        cc.p(0,-5),
                        cc.p(0,-4),
                        cc.p(0,-3),
                        cc.p(0,-2),
                        cc.p(0,-1),
                       cc.p(0,8),
                        cc.p(0,7),
                        cc.p(0,6),
                        cc.p(0,5),
                        cc.p(0,4),
                        cc.p(0,3),
                        cc.p(0,2),
                        cc.p(0,1),

                         cc.p(-8,0),
                        cc.p(-7,0),
                        cc.p(-6,0),
                        cc.p(-5,0),
                        cc.p(-4,0),
                        cc.p(-3,0),
                        cc.p(-2,0),
                        cc.p(-1,0),
                       cc.p(8,0),
                        cc.p(7,0),
                        cc.p(6,0),
                        cc.p(5,0),
                        cc.p(4,0),
                        cc.p(3,0),
                        cc.p(2,0),
                        cc.p(1,0),
                        cc.p(0,0),
                    };
            }
            else
            {
                // Example: at (4,4) this cross clips to the nine cells with y 4 and the nine with
                // x 4, 17 cells once the shared centre is counted once.
                crossArr = new List<JsonData>()
                  {
                      cc.p(0,-8),
                        cc.p(0,-7),
                        cc.p(0,-6),
                        cc.p(0,-5),
                        cc.p(0,-4),
                        cc.p(0,-3),
                        cc.p(0,-2),
                        cc.p(0,-1),
                       cc.p(0,8),
                        cc.p(0,7),
                        cc.p(0,6),
                        cc.p(0,5),
                        cc.p(0,4),
                        cc.p(0,3),
                        cc.p(0,2),
                        cc.p(0,1),

                         cc.p(-8,0),
                        cc.p(-7,0),
                        cc.p(-6,0),
                        cc.p(-5,0),
                        cc.p(-4,0),
                        cc.p(-3,0),
                        cc.p(-2,0),
                        cc.p(-1,0),
                       cc.p(8,0),
                        cc.p(7,0),
                        cc.p(6,0),
                        cc.p(5,0),
                        cc.p(4,0),
                        cc.p(3,0),
                        cc.p(2,0),
                        cc.p(1,0),
                        cc.p(0,0),
                    };
            }
        }

        // The grid is indexed first by x and then by y. The loop below needs it to span at least
        // 0..8 on both axes.
        JsonData newArr = getBlankAttackArea();
        for (int i = 0; i < crossArr.Count; i++)
        {
            int newx = x + crossArr[i]["x"].ToInt();
            int newy = y + crossArr[i]["y"].ToInt();
            // Cells outside 0..8 on either axis are dropped, not wrapped. Example: Frost level 2
            // at (0,0) keeps (0,0), (1,0), (2,0), (0,1), (0,2) and (1,1), six of its thirteen
            // offsets.
            if (newx >= 0 && newx < 9 && newy >= 0 && newy < 9)
            {
                // A repeated offset only sets the same flag again, so no cell is counted twice.
                newArr[newx][newy] = true;
            }
        }
        // Cells set here are true; every other cell keeps whatever getBlankAttackArea put there.
        return newArr;
    }
}
