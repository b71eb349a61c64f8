/*
 * Describes the evileye enemy for the iMonster base, using the same hooks as the other monsters
 * here. getStatus picks a stat block by floor and passes it to the inherited overload.
 * getAttackArray returns a single straight line of 19 offsets through the monster. getPieces gives
 * ten colours, and setMutant adds a random health bonus to a monster record. Unlike the dryad, it
 * leaves _isHealer untouched.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mEvileye : iMonster
{
    public mEvileye()
    {
        _png = "enemy_evileye";
        _mutantpng = "mutant_evileye";
        _sName = "evileye";
    }

    public override JsonData getStatus(int floor)
    {
        // Used only when floor is outside 0 to 5, because each of those floors replaces it below.
        JsonData info = getAttr(9, 7, 3, 2);
        if (floor == 0)
        {
            // Here the third argument starts at 0 on floor 0 and goes up by one per floor,
            // reaching 5 on floor 5.
            info = getAttr(7, 5, 0, 2);
        }
        else if (floor == 1)
        {
            info = getAttr(9, 6, 1, 2);
        }
        else if (floor == 2)
        {
            info = getAttr(12, 8, 2, 2);
        }
        else if (floor == 3)
        {
            info = getAttr(17, 10, 3, 2);
        }
        else if (floor == 4)
        {
            info = getAttr(23, 13, 4, 2);
        }
        else if (floor == 5)
        {
            info = getAttr(29, 17, 5, 2);
        }

        return getStatus(info, "[1,2,2]", floor);
    }

    /// <summary>
    /// The first argument of cc.p is 0 in every entry, and the second runs from -9 to 9. That makes
    /// 19 entries with (0,0) added first, then the negative side from -9 upward, then 1 to 9.
    /// </summary>
    public override List<JsonData> getAttackArray(JsonData monster)
    {
        List<JsonData> list = new List<JsonData>();

        list.Add(cc.p(0, 0));
        list.Add(cc.p(0, -9));
        list.Add(cc.p(0, -8));
        list.Add(cc.p(0, -7));
        list.Add(cc.p(0, -6));
        list.Add(cc.p(0, -5));
        list.Add(cc.p(0, -4));
        list.Add(cc.p(0, -3));
        list.Add(cc.p(0, -2));
        list.Add(cc.p(0, -1));

        list.Add(cc.p(0, 1));
        list.Add(cc.p(0, 2));
        list.Add(cc.p(0, 3));
        list.Add(cc.p(0, 4));
        list.Add(cc.p(0, 5));
        list.Add(cc.p(0, 6));
        list.Add(cc.p(0, 7));
        list.Add(cc.p(0, 8));
        list.Add(cc.p(0, 9));

        return list;
    }

    /// <summary>
    /// Six copies of one colour, then four single colours, for ten entries in all.
    /// </summary>
    public override List<Color32> getPieces()
    {
        List<Color32> list = new List<Color32>();
        list.Add(cc.color(238, 133, 111));
        list.Add(cc.color(238, 133, 111));
        list.Add(cc.color(238, 133, 111));
        list.Add(cc.color(238, 133, 111));
        list.Add(cc.color(238, 133, 111));
        list.Add(cc.color(238, 133, 111));

        list.Add(cc.color(255, 0, 0));
        list.Add(cc.color(255, 255, 255));
        list.Add(cc.color(255, 255, 255));
        list.Add(cc.color(0, 0, 0));
        return list;
    }

    public override void setMutant(JsonData info)
    {
        info["isMutant"] = true;
        int index = info["index"].ToInt();
        // Unity's integer Random.Range leaves out its maximum, so the bonus is between index and
        // index + 3. For example, index 0 gives a bonus of 0 to 3.
        int addNum = UnityEngine.Random.Range(index, index + 4);
        info["hp"] = info["hp"].ToInt() + addNum;
        info["maxhp"] = info["maxhp"].ToInt() + addNum;
        info["mutantskill"] = _sName;
    }
}
