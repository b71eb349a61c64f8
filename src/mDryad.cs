/*
 * Describes the dryad enemy by filling in iMonster's hooks: the constructor sets its image keys,
 * name and healer flag; getStatus picks a per-floor stat block and hands it to the inherited
 * getStatus overload; getAttackArray returns every offset in a 19 by 19 square; getPieces returns
 * ten colours; setMutant raises health on a monster record. Of the four monsters in this document,
 * it is the only one that sets _isHealer.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mDryad : iMonster
{
    public mDryad()
    {
        _png = "enemy_dryad";
        _mutantpng = "mutant_dryad";
        _sName = "dryad";
        _isHealer = true;
    }

    /// <summary>
    /// Floors 0 to 5 each have their own getAttr call, and any other floor keeps the default block
    /// built first. For example, floor 7 or floor -1 both get getAttr(6, 1, 5, 3).
    /// </summary>
    public override JsonData getStatus(int floor)
    {
        JsonData info = getAttr(6, 1, 5, 3);
        if (floor == 0)
        {
            info = getAttr(5, 3, 3, 3);
        }
        else if (floor == 1)
        {
            info = getAttr(7, 4, 4, 3);
        }
        else if (floor == 2)
        {
            info = getAttr(9, 6, 4, 3);
        }
        else if (floor == 3)
        {
            info = getAttr(14, 9, 5, 3);
        }
        else if (floor == 4)
        {
            info = getAttr(19, 13, 6, 3);
        }
        else if (floor == 5)
        {
            info = getAttr(24, 18, 6, 3);
        }

        return getStatus(info, "[2,3,4,4]", floor);
    }

    /// <summary>
    /// The monster argument is not read, so every dryad gets the same 361 offsets, and (0,0) is one
    /// of them.
    /// </summary>
    public override List<JsonData> getAttackArray(JsonData monster)
    {
        List<JsonData> list = new List<JsonData>();

        // every cell of the 19x19 square around the monster, row by row
        for (int y = -9; y <= 9; y++)
        {
            for (int x = -9; x <= 9; x++)
            {
                list.Add(cc.p(x, y));
            }
        }

        return list;
    }

    /// <summary>
    /// Returns ten colours: six of the first shade, two of the second, then one each of the last
    /// two.
    /// </summary>
    public override List<Color32> getPieces()
    {
        List<Color32> list = new List<Color32>();
        list.Add(cc.color(156, 118, 82));
        list.Add(cc.color(156, 118, 82));
        list.Add(cc.color(156, 118, 82));
        list.Add(cc.color(156, 118, 82));
        list.Add(cc.color(156, 118, 82));
        list.Add(cc.color(156, 118, 82));

        list.Add(cc.color(197, 148, 99));
        list.Add(cc.color(197, 148, 99));
        list.Add(cc.color(225, 166, 112));
        list.Add(cc.color(64, 188, 97));

        return list;
    }

    public override void setMutant(JsonData info)
    {
        info["isMutant"] = true;
        int index = info["index"].ToInt();
        // Unity's integer Random.Range leaves out its upper bound, so addNum runs from index to
        // index + 3. For example, index 2 gives 2, 3, 4 or 5.
        int addNum = UnityEngine.Random.Range(index, index + 4);
        // The same amount goes onto both hp and maxhp, so a monster at full health stays at full
        // health.
        info["hp"] = info["hp"].ToInt() + addNum;
        info["maxhp"] = info["maxhp"].ToInt() + addNum;
        info["mutantskill"] = _sName;
    }
}
