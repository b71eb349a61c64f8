/*
 * Gives a boss monster per-floor stats, a 24-entry shape of offset pairs and 19 Color32 entries.
 * getStatus chooses getAttr arguments by floor and hands them, the literal "[1,0,0,0,0,0]" and the
 * floor to the inherited getStatus.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class bSatan : iMonster
{
    public bSatan()
    {
        _png = "boss_satan";
        _sName = "satan";
        _isBoss = true;
    }

    public override JsonData getStatus(int floor)
    {
        // Default for floors outside 0 to 5. Its second argument is 99 and its fourth is 7, while
        // every floor row passes 0 as the fourth.
        JsonData attr = getAttr(40, 99, 6, 7);
        if (floor == 0 || floor == 1)
        {
            // Floor 0 and floor 1 both use this row.
            attr = getAttr(76, 5, 5, 0);
        }
        else if (floor == 2)
        {
            attr = getAttr(96, 7, 7, 0);
        }
        else if (floor == 3)
        {
            attr = getAttr(126, 10, 9, 0);
        }
        else if (floor == 4)
        {
            attr = getAttr(156, 10, 10, 0);
        }
        else if (floor == 5)
        {
            attr = getAttr(169, 13, 13, 0);
        }

        return getStatus(attr, "[1,0,0,0,0,0]", floor);
    }

    /// <summary>
    /// The same 24 pairs in the same order as the golem's list: five 2 by 2 blocks in a plus around
    /// (0..1, 0..1), then the four diagonal corners last.
    /// </summary>
    public override List<JsonData> getAttackArray(JsonData monster)
    {
        List<JsonData> list = new List<JsonData>();
        list.Add(cc.p(-2f, 0f));
        list.Add(cc.p(-1f, 0f));
        list.Add(cc.p(-2f, 1f));
        list.Add(cc.p(-1f, 1f));
        list.Add(cc.p(0f, -2f));
        list.Add(cc.p(1f, -2f));
        list.Add(cc.p(0f, -1f));
        list.Add(cc.p(1f, -1f));
        list.Add(cc.p(0f, 0f));
        list.Add(cc.p(0f, 1f));
        list.Add(cc.p(1f, 0f));
        list.Add(cc.p(1f, 1f));
        list.Add(cc.p(0f, 2f));
        list.Add(cc.p(1f, 2f));
        list.Add(cc.p(0f, 3f));
        list.Add(cc.p(1f, 3f));
        list.Add(cc.p(2f, 0f));
        list.Add(cc.p(3f, 0f));
        list.Add(cc.p(2f, 1f));
        list.Add(cc.p(3f, 1f));
        list.Add(cc.p(-1f, -1f));
        list.Add(cc.p(-1f, 2f));
        list.Add(cc.p(2f, 2f));
        list.Add(cc.p(2f, -1f));
        return list;
    }

    /// <summary>
    /// 19 entries in runs of 8, 6, 3 and 2; byte.MaxValue is 255.
    /// </summary>
    public override List<Color32> getPieces()
    {
        List<Color32> list = new List<Color32>();
        list.Add(cc.color(235, 108, 93));
        list.Add(cc.color(235, 108, 93));
        list.Add(cc.color(235, 108, 93));
        list.Add(cc.color(235, 108, 93));
        list.Add(cc.color(235, 108, 93));
        list.Add(cc.color(235, 108, 93));
        list.Add(cc.color(235, 108, 93));
        list.Add(cc.color(235, 108, 93));
        list.Add(cc.color(212, 51, 69));
        list.Add(cc.color(212, 51, 69));
        list.Add(cc.color(212, 51, 69));
        list.Add(cc.color(212, 51, 69));
        list.Add(cc.color(212, 51, 69));
        list.Add(cc.color(212, 51, 69));
        list.Add(cc.color(0, 16, 26));
        list.Add(cc.color(0, 16, 26));
        list.Add(cc.color(0, 16, 26));
        list.Add(cc.color(148, byte.MaxValue, byte.MaxValue));
        list.Add(cc.color(148, byte.MaxValue, byte.MaxValue));
        return list;
    }

    /// <summary>
    /// Empty override: info is neither read nor changed.
    /// </summary>
    public override void setMutant(JsonData info)
    {
    }
}
