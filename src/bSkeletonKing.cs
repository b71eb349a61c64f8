/*
 * Gives a boss monster per-floor stats, a 20-entry shape of offset pairs and 19 Color32 entries.
 * getStatus picks getAttr arguments by floor and passes them with "[2,2,3,4,4]" and the floor to
 * the inherited getStatus. Every row, the default included, ends in 3.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class bSkeletonKing : iMonster
{
    public bSkeletonKing()
    {
        _png = "boss_skeletonking";
        _sName = "skeletonking";
        _isBoss = true;
    }

    public override JsonData getStatus(int floor)
    {
        // Used for any floor outside 0 to 5. Floor 5, for example, gives getAttr(182, 15, 9, 3)
        // instead.
        JsonData attr = getAttr(38, 7, 8, 3);
        if (floor == 0 || floor == 1)
        {
            attr = getAttr(64, 5, 4, 3);
        }
        else if (floor == 2)
        {
            attr = getAttr(95, 7, 6, 3);
        }
        else if (floor == 3)
        {
            attr = getAttr(119, 9, 8, 3);
        }
        else if (floor == 4)
        {
            attr = getAttr(148, 12, 9, 3);
        }
        else if (floor == 5)
        {
            attr = getAttr(182, 15, 9, 3);
        }

        return getStatus(attr, "[2,2,3,4,4]", floor);
    }

    /// <summary>
    /// The first 20 pairs of the golem and satan lists, without their four diagonal corners. They
    /// form a plus of five 2 by 2 blocks centred on (0..1, 0..1), with each block's four entries
    /// listed in turn.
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
        return list;
    }

    /// <summary>
    /// 19 entries. The (254, 255, 248) triple appears in two separate places, indices 0 to 5 and
    /// index 10, so entries sharing a value are not always adjacent here.
    /// </summary>
    public override List<Color32> getPieces()
    {
        List<Color32> list = new List<Color32>();
        list.Add(cc.color(254, byte.MaxValue, 248));
        list.Add(cc.color(254, byte.MaxValue, 248));
        list.Add(cc.color(254, byte.MaxValue, 248));
        list.Add(cc.color(254, byte.MaxValue, 248));
        list.Add(cc.color(254, byte.MaxValue, 248));
        list.Add(cc.color(254, byte.MaxValue, 248));
        list.Add(cc.color(251, byte.MaxValue, 100));
        list.Add(cc.color(251, byte.MaxValue, 100));
        list.Add(cc.color(byte.MaxValue, 45, 0));
        list.Add(cc.color(byte.MaxValue, 45, 0));
        list.Add(cc.color(254, byte.MaxValue, 248));
        list.Add(cc.color(47, 20, 17));
        list.Add(cc.color(47, 20, 17));
        list.Add(cc.color(215, 215, 215));
        list.Add(cc.color(215, 215, 215));
        list.Add(cc.color(72, 72, 84));
        list.Add(cc.color(251, byte.MaxValue, 99));
        list.Add(cc.color(97, 103, 115));
        list.Add(cc.color(97, 103, 115));
        return list;
    }

    /// <summary>
    /// Empty override; info is left untouched.
    /// </summary>
    public override void setMutant(JsonData info)
    {
    }
}
