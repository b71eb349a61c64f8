/*
 * Describes the gargoyle enemy through the iMonster overrides. getStatus picks one of six
 * floor-specific stat blocks, or a fallback for other floors, and passes it to the inherited
 * getStatus overload. getAttackArray returns a short X of nine offsets reaching two cells along
 * each diagonal. getPieces lists ten colours, and setMutant marks a record as mutant and raises
 * its hp and maxhp together.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mGargoyle : iMonster
{
    public mGargoyle()
    {
        _png = "enemy_gargoyle";
        _mutantpng = "mutant_gargoyle";
        _sName = "gargoyle";
    }

    public override JsonData getStatus(int floor)
    {
        // This is the fallback, kept only for floors outside 0 to 5.
        JsonData info = getAttr(6, 5, 9, 2);
        if (floor == 0)
        {
            info = getAttr(4, 3, 4, 2);
        }
        else if (floor == 1)
        {
            info = getAttr(6, 4, 5, 2);
        }
        else if (floor == 2)
        {
            info = getAttr(9, 5, 6, 2);
        }
        else if (floor == 3)
        {
            info = getAttr(13, 7, 8, 2);
        }
        else if (floor == 4)
        {
            info = getAttr(17, 10, 9, 2);
        }
        else if (floor == 5)
        {
            info = getAttr(22, 14, 9, 2);
        }

        return getStatus(info, "[1,2,3,3]", floor);
    }

    /// <summary>
    /// The entries come in groups: the first four lie on the diagonal where both coordinates are
    /// equal, the next four on the diagonal where they are opposite, and (0,0) is added last, for
    /// nine offsets.
    /// </summary>
    public override List<JsonData> getAttackArray(JsonData monster)
    {
        List<JsonData> list = new List<JsonData>();

        list.Add(cc.p(-2, -2));
        list.Add(cc.p(-1, -1));
        list.Add(cc.p(1, 1));
        list.Add(cc.p(2, 2));

        list.Add(cc.p(2, -2));
        list.Add(cc.p(1, -1));
        list.Add(cc.p(-1, 1));
        list.Add(cc.p(-2, 2));

        list.Add(cc.p(0, 0));

        return list;
    }

    /// <summary>
    /// Ten colours: six of a base shade, two of a darker one, then one white and one black.
    /// </summary>
    public override List<Color32> getPieces()
    {
        List<Color32> list = new List<Color32>();
        list.Add(cc.color(144, 162, 174));
        list.Add(cc.color(144, 162, 174));
        list.Add(cc.color(144, 162, 174));
        list.Add(cc.color(144, 162, 174));
        list.Add(cc.color(144, 162, 174));
        list.Add(cc.color(144, 162, 174));

        list.Add(cc.color(101, 113, 121));
        list.Add(cc.color(101, 113, 121));
        list.Add(cc.color(255, 255, 255));
        list.Add(cc.color(0, 0, 0));

        return list;
    }

    public override void setMutant(JsonData info)
    {
        info["isMutant"] = true;
        int index = info["index"].ToInt();
        // Unity's integer Random.Range leaves out its upper bound. With index 5, the bonus is 5,
        // 6, 7 or 8.
        int addNum = UnityEngine.Random.Range(index, index + 4);
        info["hp"] = info["hp"].ToInt() + addNum;
        info["maxhp"] = info["maxhp"].ToInt() + addNum;
        info["mutantskill"] = _sName;
    }
}
