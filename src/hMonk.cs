/*
 * Defines the monk hero as fixed data tables plus lookups over them. The constructor parses inline
 * JSON strings into the inherited tables for skills, rank-up values, initial stats, updates and
 * skin ranks, and builds one ten-color list per skin. The later methods either read those tables
 * or build fresh JSON on each call. Attack shapes are chosen by color and buff level, and the
 * starting card set depends on the skin name and its rank.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/**
* 武僧
*/
public class hMonk : iHero
{
    /// <summary>
    /// The fields are filled in a fixed order. _skills is parsed first because building _updates
    /// further down calls getSkill for "Power 1", "Release 1" and "Regeneration 1". Moving that
    /// parse later would leave those lookups without data.
    /// </summary>
    public hMonk()
    {
        _className = "monk";
        _classPng = "class_monk";

        //技能数据
        string js = "{" +
                    "\"Power 1\":{\"name\":\"Power\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_power\",\"icon\":\"skillcard_power\",\"desc\":1,\"skilllv\":1,\"color\":" + Tool.ToString(GC.color.red) + ",\"isused\":false,\"plus\":\"\"}," +
                    "\"Power 2\":{\"name\":\"Power\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_power\",\"icon\":\"skillcard_power\",\"desc\":1,\"skilllv\":2,\"color\":" + Tool.ToString(GC.color.red) + ",\"isused\":false,\"plus\":\"\"}," +
                    "\"Power 3\":{\"name\":\"Power\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_power\",\"icon\":\"skillcard_power\",\"desc\":2,\"skilllv\":3,\"color\":" + Tool.ToString(GC.color.red) + ",\"isused\":false,\"plus\":\"\"}," +
                    "\"Release 1\":{\"name\":\"Release\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_release\",\"icon\":\"skillcard_release\",\"desc\":2,\"skilllv\":1,\"color\":" + Tool.ToString(GC.color.blue) + ",\"isused\":false,\"plus\":\"\"}," +
                    "\"Release 2\":{\"name\":\"Release\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_release\",\"icon\":\"skillcard_release\",\"desc\":1,\"skilllv\":2,\"color\":" + Tool.ToString(GC.color.blue) + ",\"isused\":false,\"plus\":\"\"}," +
                    "\"Release 3\":{\"name\":\"Release\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_release\",\"icon\":\"skillcard_release\",\"desc\":1,\"skilllv\":3,\"color\":" + Tool.ToString(GC.color.blue) + ",\"isused\":false,\"plus\":\"\"}," +
                    "\"Regeneration 1\":{\"name\":\"Regeneration\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_regeneration\",\"icon\":\"skillcard_regeneration\",\"desc\":2,\"skilllv\":1,\"color\":" + Tool.ToString(GC.color.green) + ",\"isused\":false,\"plus\":\"\"}," +
                    "\"Regeneration 2\":{\"name\":\"Regeneration\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_regeneration\",\"icon\":\"skillcard_regeneration\",\"desc\":3,\"skilllv\":2,\"color\":" + Tool.ToString(GC.color.green) + ",\"isused\":false,\"plus\":\"\"}," +
                    "\"Regeneration 3\":{\"name\":\"Regeneration\",\"unlock\":true,\"cost\":1,\"png\":\"scroll_regeneration\",\"icon\":\"skillcard_regeneration\",\"desc\":5,\"skilllv\":3,\"color\":" + Tool.ToString(GC.color.green) + ",\"isused\":false,\"plus\":\"\"}}";
        // Nine skill entries are keyed by name plus level, three levels each for Power (red),
        // Release (blue) and Regeneration (green). Every entry starts unlocked, with cost 1,
        // isused false and an empty plus field. Only desc varies by level; for example,
        // Regeneration goes 2, 3, 5 across levels 1 to 3. getSKillByElement indexes this object by
        // the exact key text, so renaming a key breaks that lookup.
        _skills = JsonMapper.ToObject(js);

        // There are six rank-up rows. In each row, hp, mp, armor, step and talent are four-element
        // arrays, and scrolls holds four three-number triples, e.g. [4,0,2] repeated in the second
        // row. Adding an element to one array without the others would leave that row uneven.
        string rankup = "[" +
                        "{\"hp\":   [18,24,24,24],\"mp\":   [12,12,12,12],\"armor\":[5,5,5,5],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"none\",\"none\",\"none\",\"monk\"],\"scrolls\":[[2,2,2],[2,2,2],[2,2,2],[2,2,2]]}," +
                        "{\"hp\":   [21,21,21,21],\"mp\":   [6,6,6,6],\"armor\":[3,3,3,3],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"barserkar\",\"barserkar\",\"barserkar\",\"barserkar2\"],\"scrolls\":[[4,0,2],[4,0,2],[4,0,2],[4,0,2]]}," +
                        "{\"hp\":   [20,20,20,20],\"mp\":   [8,8,8,8],\"armor\":[7,7,9,9],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"sparta\",\"sparta\",\"sparta\",\"sparta2\"],\"scrolls\":[[1,1,4],[1,1,4],[1,1,4],[1,1,4]]}," +
                        "{\"hp\":   [20,25,25,25],\"mp\":   [10,10,15,15],\"armor\":[7,7,7,7],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"boxer\",\"boxer\",\"boxer\",\"boxer2\"],\"scrolls\":[[3,2,1],[3,2,1],[3,2,1],[3,2,1]]}," +
                        "{\"hp\":   [17,17,17,17],\"mp\":   [9,9,9,9],\"armor\":[6,6,6,6],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"pirate\",\"pirate\",\"pirate\",\"pirate2\"],\"scrolls\":[[0,3,3],[0,3,3],[0,3,3],[0,3,3]]}," +
                        "{\"hp\":   [12,12,12,12],\"mp\":   [15,15,15,15],\"armor\":[4,4,4,4],\"step\": [3 ,3 ,3 ,3],\"talent\":[\"monkey\",\"monkey\",\"monkey\",\"monkey2\"],\"scrolls\":[[3,2,1],[8,2,1],[8,2,1],[8,2,1]]}" +
                        "]";
        // In every row, the fourth talent slot differs from the first three. For example, the
        // second row has barserkar three times and then barserkar2. The first row is "none" in its
        // first three slots and "monk" only in the fourth.
        _rankUp = JsonMapper.ToObject(rankup);
        string ini = "[" +
                     "{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":3,\"def\":1,\"attup\":2,\"defup\":2},\"water\":{\"att\":2,\"def\":2,\"attup\":2,\"defup\":2},\"earth\":{\"att\":0,\"def\":3,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}," +
                     "{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":4,\"def\":0,\"attup\":2,\"defup\":2},\"water\":{\"att\":3,\"def\":0,\"attup\":2,\"defup\":2},\"earth\":{\"att\":2,\"def\":2,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}," +
                     "{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":2,\"def\":1,\"attup\":2,\"defup\":2},\"water\":{\"att\":1,\"def\":2,\"attup\":2,\"defup\":2},\"earth\":{\"att\":0,\"def\":3,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}," +
                     "{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":3,\"def\":1,\"attup\":2,\"defup\":2},\"water\":{\"att\":2,\"def\":2,\"attup\":2,\"defup\":2},\"earth\":{\"att\":2,\"def\":1,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}," +
                     "{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":5,\"def\":0,\"attup\":2,\"defup\":2},\"water\":{\"att\":4,\"def\":1,\"attup\":2,\"defup\":2},\"earth\":{\"att\":0,\"def\":2,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}," +
                     "{\"step\":3,\"maxstep\":20,\"stepUp\":20,\"fire\":{\"att\":3,\"def\":2,\"attup\":2,\"defup\":2},\"water\":{\"att\":2,\"def\":1,\"attup\":2,\"defup\":2},\"earth\":{\"att\":1,\"def\":2,\"attup\":2,\"defup\":2},\"skill\":[" + getLockSkill(0) + "," + getLockSkill(0) + "," + getLockSkill(0) + "]}" + "]";
        // The six starting rows share step 3, maxstep 20 and stepUp 20. Every attup and defup is
        // 2, so the rows differ only in their fire, water and earth att and def values. Each row's
        // three skill slots are filled by splicing the text of getLockSkill(0) straight into the
        // JSON, so that call must produce valid JSON for this parse to succeed.
        _initial = JsonMapper.ToObject(ini);
        string jt = "[" +
                    "{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson(getSkill("Power 1", false)) + "," + JsonMapper.ToJson(getSkill("Release 1", false)) + "," + JsonMapper.ToJson(getSkill("Regeneration 1", false)) + "]}," +
                    "{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson(getSkill("Power 1", false)) + "," + JsonMapper.ToJson(getSkill("Release 1", false)) + "," + JsonMapper.ToJson(getSkill("Regeneration 1", false)) + "]}," +
                    "{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson(getSkill("Power 1", false)) + "," + JsonMapper.ToJson(getSkill("Release 1", false)) + "," + JsonMapper.ToJson(getSkill("Regeneration 1", false)) + "]}," +
                    "{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson(getSkill("Power 1", false)) + "," + JsonMapper.ToJson(getSkill("Release 1", false)) + "," + JsonMapper.ToJson(getSkill("Regeneration 1", false)) + "]}," +
                    "{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson(getSkill("Power 1", false)) + "," + JsonMapper.ToJson(getSkill("Release 1", false)) + "," + JsonMapper.ToJson(getSkill("Regeneration 1", false)) + "]}," +
                    "{\"hp\":0,\"mp\":0,\"armor\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"water\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"earth\":{\"att\":0,\"def\":0,\"attup\":0,\"defup\":0},\"skill\":[" + JsonMapper.ToJson(getSkill("Power 1", false)) + "," + JsonMapper.ToJson(getSkill("Release 1", false)) + "," + JsonMapper.ToJson(getSkill("Regeneration 1", false)) + "]}" + "]";
        // The six update rows carry zero for every stat. Only their skill slots hold data: the
        // level-1 Power, Release and Regeneration entries, serialized with JsonMapper.ToJson and
        // spliced back into the string before it is parsed again.
        _updates = JsonMapper.ToObject(jt);
        string skinRanks = "[" +
                    "[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]," +
                    "[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]," +
                    "[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]," +
                    "[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]," +
                    "[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]," +
                    "[{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}},{\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}]" +
                    "]";
        // There are six groups of three entries each, and every fire, water and earth att and def
        // value in them is zero.
        _skinRanks = JsonMapper.ToObject(skinRanks);

        // There is one color list per skin, in the labeled order monk, barserkar, sparta, pirate,
        // monkey, boxer. Each list has exactly ten Color32 values, and repeats set how many of the
        // ten take a color. For example, monk is five of (233,169,121), three of (177,0,0) and two
        // black.
        _pieces = new List<List<Color32>>
        {
            //monk
            new List<Color32>()
            {
                cc.color(233,169,121),cc.color(233,169,121),cc.color(233,169,121),cc.color(233,169,121),cc.color(233,169,121),
                cc.color(177,0,0),cc.color(177,0,0),cc.color(177,0,0),
                cc.color(0,0,0),cc.color(0,0,0)
            },
            //barserkar
            new List<Color32>()
            {
                cc.color(233,169,121),cc.color(233,169,121),cc.color(233,169,121),cc.color(233,169,121),
                cc.color(225,69,59),
                cc.color(0,0,0),cc.color(0,0,0),
                cc.color(180,180,179),cc.color(180,180,179),cc.color(201,172,41)
            },
            //sparta
            new List<Color32>()
            {
                cc.color(249,224,36),cc.color(249,224,36),cc.color(249,224,36),cc.color(249,224,36),
                cc.color(223,6,0),cc.color(223,6,0),cc.color(223,6,0),
                cc.color(233,169,121),cc.color(233,169,121),cc.color(249,224,36)
            },
            //pirate
            new List<Color32>()
            {
                cc.color(0,0,0),cc.color(0,0,0),cc.color(0,0,0),
                cc.color(240,172,120),cc.color(240,172,120),cc.color(240,172,120),
                cc.color(201,29,55),cc.color(201,29,55),
                cc.color(117,124,141),cc.color(117,124,141)
            },
            //monkey
            new List<Color32>()
            {
                cc.color(80,80,80),cc.color(80,80,80),cc.color(80,80,80),cc.color(80,80,80),cc.color(80,80,80),
                cc.color(233,169,121),cc.color(233,169,121),cc.color(233,169,121),
                cc.color(156,156,156),
                cc.color(67,37,0)
            },
            //boxer
            new List<Color32>()
            {
                cc.color(186,104,48),
                cc.color(132,213,155),cc.color(132,213,155),cc.color(132,213,155),cc.color(132,213,155),
                cc.color(132,213,155),
                cc.color(203,204,203),
                cc.color(236,30,67),
                cc.color(32,64,106),cc.color(32,64,106)
            }
        };
    }

    /**
    * 技能的作用区域
    ***/
    public override List<JsonData> getAttackArray(int type, int hasBuff)
    {
        // The int is cast to GC.colorIndex with no range check. A value that matches none of the
        // three cases falls through to the empty list at the end. Every returned shape includes
        // the point (0,0).
        switch ((GC.colorIndex)type)
        {
            case (GC.colorIndex.red):
                {
                    // For red, hasBuff 1 extends the diagonal cross out to distance 2, giving nine
                    // points. hasBuff 2 switches to a 13-point diamond: the full 3x3 block plus
                    // the four points two steps away orthogonally. Any other value, including 0 or
                    // a negative number, gives the five-point X of the center and its four
                    // diagonals.
                    if (hasBuff == 1)
                    {
                        return new List<JsonData>
                        {
                            cc.p(0,0),cc.p(-1,1),cc.p(1,1),cc.p(-1,-1),cc.p(1,-1),cc.p(-2,2),cc.p(-2,-2),cc.p(2,-2),cc.p(2,2)
                        };
                    }
                    else if (hasBuff == 2)
                    {
                        return new List<JsonData>
                        {
                            cc.p(0,0),cc.p(-1,-1),cc.p(0,-1),cc.p(1,-1),cc.p(-1,0),cc.p(1,0),cc.p(-1,1),cc.p(0,1),cc.p(1,1),cc.p(-2,0),cc.p(2,0),cc.p(0,-2),cc.p(0,2)
                        };
                    }
                    else
                    {
                        return new List<JsonData>
                        {
                            cc.p(0,0),cc.p(-1,1),cc.p(1,1),cc.p(-1,-1),cc.p(1,-1)
                        };
                    }
                }
            case (GC.colorIndex.blue):
                {
                    // Blue mirrors red on the orthogonal axes. hasBuff 1 gives a nine-point plus
                    // reaching distance 2, and hasBuff 2 gives the same 13-point diamond. Any
                    // other value gives the five-point plus of the center and its four neighbors.
                    if (hasBuff == 1)
                    {
                        return new List<JsonData>
                        {
                            cc.p(-2,0),cc.p(-1,0),cc.p(1,0),cc.p(2,0),cc.p(0,-2),cc.p(0,-1),cc.p(0,0),cc.p(0,1),cc.p(0,2)
                        };
                    }
                    else if (hasBuff == 2)
                    {
                        return new List<JsonData>
                        {
                           cc.p(0,0),cc.p(-1,-1),cc.p(0,-1),cc.p(1,-1),cc.p(-1,0),cc.p(1,0),cc.p(-1,1),cc.p(0,1),cc.p(1,1),cc.p(-2,0),cc.p(2,0),cc.p(0,-2),cc.p(0,2)
                        };
                    }
                    else
                    {
                        return new List<JsonData>
                        {
                            cc.p(0,0),cc.p(-1,0),cc.p(1,0),cc.p(0,-1),cc.p(0,1)
                        };
                    }
                }

            case (GC.colorIndex.green):
                {
                    // Green treats hasBuff 1 and 2 alike and returns the 13-point diamond. Every
                    // other value gives the nine-point 3x3 block.
                    if (hasBuff == 1 || hasBuff == 2)
                    {
                        return new List<JsonData>
                        {
                            cc.p(0,0),cc.p(-1,-1),cc.p(0,-1),cc.p(1,-1),cc.p(-1,0),cc.p(1,0),cc.p(-1,1),cc.p(0,1),cc.p(1,1),cc.p(-2,0),cc.p(2,0),cc.p(0,-2),cc.p(0,2)
                        };
                    }
                    else
                    {
                        return new List<JsonData>
                        {
                            cc.p(0,0),cc.p(-1,-1),cc.p(0,-1),cc.p(1,-1),cc.p(-1,0),cc.p(1,0),cc.p(-1,1),cc.p(0,1),cc.p(1,1)
                        };
                    }
                }
        }
        // Reached only when type matches none of red, blue or green, since every branch above
        // returns.
        return new List<JsonData>();
    }

    public override JsonData getAttrUp()
    {
        // These are fixed increments: hp 4, mp 2, armor 3 and mov 2. Parsing on each call gives
        // every caller a separate JsonData object, so changing one result does not affect later
        // calls.
        return JsonMapper.ToObject("{\"hp\":4,\"mp\":2,\"armor\":3,\"mov\":2}");
    }

    public override JsonData getOriginCards(int skin)
    {
        JsonData cards = new JsonData();
        // SetJsonType marks the new JsonData as an array before any card is added.
        cards.SetJsonType(JsonType.Array);
        // The rank from getSkinRank only gates the extra skin cards below.
        int rank = getSkinRank(skin);
        // The six base cards are added in this fixed order for every skin, so they always sit at
        // indexes 0 to 5 of the result.
        cards.Add(CM.getOneNewCard("huozhichongji", false));
        cards.Add(CM.getOneNewCard("shuizhichongji", false));
        cards.Add(CM.getOneNewCard("tuzhichongji", false));
        cards.Add(CM.getOneNewCard("douqijinjie", false));
        cards.Add(CM.getOneNewCard("pokongjinjie", false));
        cards.Add(CM.getOneNewCard("tiebijinjie", false));
        // Each extra card is an independent check of the name from getSkin against a minimum rank,
        // so more than one can apply. A barserkar at rank 2 passes both of its checks and ends
        // with eight cards. A skin name that appears in none of these checks keeps only the six
        // base cards.
        if (getSkin(skin).Equals("monk") && rank >= 2)
        {
            cards.Add(CM.getOneNewCard("zhuanzhu", false));
        }
        if (getSkin(skin).Equals("barserkar") && rank >= 1)
        {
            cards.Add(CM.getOneNewCard("shiqigaoang", false));
        }
        if (getSkin(skin).Equals("barserkar") && rank >= 2)
        {
            cards.Add(CM.getOneNewCard("chengshengzhuiji", false));
        }
        if (getSkin(skin).Equals("monkey") && rank >= 2)
        {
            cards.Add(CM.getOneNewCard("tianxiawushuang", false));
        }
        if (getSkin(skin).Equals("pirate") && rank >= 1)
        {
            cards.Add(CM.getOneNewCard("fengyi", false));
        }
        if (getSkin(skin).Equals("sparta") && rank >= 1)
        {
            cards.Add(CM.getOneNewCard("bubuweiying", false));
        }
        return cards;
    }

    public override JsonData getSkillArea(int x, int y, JsonData skill)
    {
        // The x, y and skill arguments are ignored; the result is whatever getBlankAttackArea
        // returns.
        return getBlankAttackArea();
    }

    public override JsonData getSKillByElement(int ele, int lv)
    {
        // Rows follow the element index and columns the zero-based level, so ele 1 with lv 2 picks
        // "Release 3". An ele or lv outside 0 to 2 makes the List indexer throw
        // ArgumentOutOfRangeException before _skills is touched.
        List<List<string>> skills = new List<List<string>>
        {
            new List<string>{ "Power 1","Power 2","Power 3"},
            new List<string>{ "Release 1","Release 2","Release 3"},
            new List<string>{ "Regeneration 1","Regeneration 2","Regeneration 3"}
        };
        // The looked-up entry is passed through Tool.copyJson, and that call's result is what gets
        // returned.
        return Tool.copyJson(_skills[skills[ele][lv]]);
    }

    public override JsonData getSkinArray()
    {
        // The five skins carry IDs 0, 1, 2, 4 and 5, so from the pirate entry on, ID no longer
        // matches the entry's position in the array. Each display name is fetched through
        // L.getText when this method runs. Only pirate and monkey carry a productid, and
        // piecevalue differs per skin, from 2 for monk to 24 for barserkar.
        return JsonMapper.ToObject("[" +
                        "{\"ID\":0,\"png\":\"hero_monk\",\"hero\":\"hero_monk\",\"back\":\"hero_monk_back\",\"disable\":\"hero_monk_disable\",\"skin\":\"monk\",\"name\":\"" + L.getText("monk_name") + "\",\"piecevalue\":2}," +
                        "{\"ID\":1,\"png\":\"hero_monk_barserkar\",\"hero\":\"hero_monk_barserkar\",\"back\":\"hero_monk_barserkar_back\",\"disable\":\"hero_monk_barserkar_disable\",\"skin\":\"barserkar\",\"name\":\"" + L.getText("barserkar_name") + "\",\"piecevalue\":24}," +
                        "{\"ID\":2,\"png\":\"hero_monk_sparta\",\"hero\":\"hero_monk_sparta\",\"back\":\"hero_monk_sparta_back\",\"disable\":\"hero_monk_sparta_disable\",\"skin\":\"sparta\",\"name\":\"" + L.getText("sparta_name") + "\",\"piecevalue\":15}," +
                        "{\"ID\":4,\"png\":\"hero_monk_pirate\",\"hero\":\"hero_monk_pirate\",\"back\":\"hero_monk_pirate_back\",\"disable\":\"hero_monk_pirate_disable\",\"skin\":\"pirate\",\"name\":\"" + L.getText("pirate_name") + "\",\"productid\":\"10\",\"piecevalue\":10}," +
                        "{\"ID\":5,\"png\":\"hero_monk_monkey\",\"hero\":\"hero_monk_monkey\",\"back\":\"hero_monk_monkey_back\",\"disable\":\"hero_monk_monkey_disable\",\"skin\":\"monkey\",\"name\":\"" + L.getText("monkey_name") + "\",\"productid\":\"11\",\"piecevalue\":20}" + "]");
    }
}
