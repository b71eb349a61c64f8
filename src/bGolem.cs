/*
 * Gives a boss monster per-floor stats with a random wait, a 24-entry shape of offset pairs and 19
 * Color32 entries. getStatus chooses getAttr arguments by floor and rolls attr["wait"] from
 * attr["maxwait"]. It passes attr with "[1,2,3]" to the inherited getStatus, then sets islowdef to
 * false on the result.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class bGolem : iMonster
{
    public bGolem()
    {
        _png = "boss_golem";
        _sName = "golem";
        _isBoss = true;
    }

    public override JsonData getStatus(int floor)
    {
        JsonData attr = getAttr(30, 5, 15, 3);
        // Floors 0 and 1 share a row; floors outside 0 to 5 keep the default from getAttr(30, 5,
        // 15, 3).
        if (floor == 0 || floor == 1)
        {
            attr = getAttr(48, 5, 13, 2);
        }
        else if (floor == 2)
        {
            attr = getAttr(70, 6, 15, 2);
        }
        else if (floor == 3)
        {
            attr = getAttr(85, 8, 17, 2);
        }
        else if (floor == 4)
        {
            attr = getAttr(109, 11, 18, 2);
        }
        else if (floor == 5)
        {
            attr = getAttr(138, 14, 18, 2);
        }

        // Unity's integer Random.Range excludes its upper bound, so with a maxwait of 4 the wait
        // is 1, 2 or 3. It is rolled again on every call, and set before getStatus so the
        // inherited code sees it.
        attr["wait"] = Random.Range(1, ExtensionMethods.ToInt(attr["maxwait"]));
        JsonData status = getStatus(attr, "[1,2,3]", floor);
        // Written after getStatus, so it replaces any islowdef value that call stored.
        status["islowdef"] = false;
        return status;
    }

    /// <summary>
    /// A plus of five 2 by 2 blocks around the block at (0..1, 0..1), four entries per block. The
    /// four diagonal corner cells (-1, -1), (-1, 2), (2, 2) and (2, -1) come last.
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
    /// 19 entries: 15 copies of one triple, then two each of two more.
    /// </summary>
    public override List<Color32> getPieces()
    {
        List<Color32> list = new List<Color32>();
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(148, 172, 174));
        list.Add(cc.color(79, 94, 95));
        list.Add(cc.color(79, 94, 95));
        list.Add(cc.color(253, 20, 49));
        list.Add(cc.color(253, 20, 49));
        return list;
    }

    public override void setMutant(JsonData info)
    {
    }
}
