/*
 * Describes the ghost enemy through the iMonster overrides. getStatus chooses a floor-specific
 * block, where the fourth getAttr argument is 0 on floors 0 to 5 but 2 in the fallback, and passes
 * it to the inherited overload. getAttackArray returns both full diagonals out to nine cells.
 * getPieces returns ten colours, and setMutant adds the same random amount to hp and maxhp.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mGhost : iMonster
{
    public mGhost()
    {
        _png = "enemy_ghost";
        _mutantpng = "mutant_ghost";
        _sName = "ghost";
    }

    public override JsonData getStatus(int floor)
    {
        // Any floor outside 0 to 5 keeps this fallback, which is the only block here with a
        // non-zero fourth argument.
        JsonData info = getAttr(3, 2, 6, 2);
        if (floor == 0)
        {
            info = getAttr(5, 2, 1, 0);
        }
        else if (floor == 1)
        {
            info = getAttr(7, 2, 2, 0);
        }
        else if (floor == 2)
        {
            info = getAttr(9, 3, 3, 0);
        }
        else if (floor == 3)
        {
            info = getAttr(13, 5, 4, 0);
        }
        else if (floor == 4)
        {
            info = getAttr(17, 8, 5, 0);
        }
        else if (floor == 5)
        {
            info = getAttr(22, 12, 6, 0);
        }

        // The layout string given to the inherited getStatus differs in length from the other
        // monsters' strings: five elements here.
        return getStatus(info, "[2,1,0,0,0]", floor);
    }

    /// <summary>
    /// The offsets are built as four rays of nine cells each, running towards (-9,-9), (9,9),
    /// (9,-9) and (-9,9), plus the centre. That is 4 × 9 + 1 = 37 entries. The monster argument is
    /// not read.
    /// </summary>
    public override List<JsonData> getAttackArray(JsonData monster)
    {
        List<JsonData> list = new List<JsonData>();

        // Listed from the far end inward, -9 down to -1, and likewise in the three groups after
        // it.
        list.Add(cc.p(-9, -9));
        list.Add(cc.p(-8, -8));
        list.Add(cc.p(-7, -7));
        list.Add(cc.p(-6, -6));
        list.Add(cc.p(-5, -5));
        list.Add(cc.p(-4, -4));
        list.Add(cc.p(-3, -3));
        list.Add(cc.p(-2, -2));
        list.Add(cc.p(-1, -1));

        list.Add(cc.p(9, 9));
        list.Add(cc.p(8, 8));
        list.Add(cc.p(7, 7));
        list.Add(cc.p(6, 6));
        list.Add(cc.p(5, 5));
        list.Add(cc.p(4, 4));
        list.Add(cc.p(3, 3));
        list.Add(cc.p(2, 2));
        list.Add(cc.p(1, 1));

        list.Add(cc.p(9, -9));
        list.Add(cc.p(8, -8));
        list.Add(cc.p(7, -7));
        list.Add(cc.p(6, -6));
        list.Add(cc.p(5, -5));
        list.Add(cc.p(4, -4));
        list.Add(cc.p(3, -3));
        list.Add(cc.p(2, -2));
        list.Add(cc.p(1, -1));

        list.Add(cc.p(-9, 9));
        list.Add(cc.p(-8, 8));
        list.Add(cc.p(-7, 7));
        list.Add(cc.p(-6, 6));
        list.Add(cc.p(-5, 5));
        list.Add(cc.p(-4, 4));
        list.Add(cc.p(-3, 3));
        list.Add(cc.p(-2, 2));
        list.Add(cc.p(-1, 1));

        // The centre is added once, after all the rays, so it is not repeated.
        list.Add(cc.p(0, 0));
        return list;
    }

    /// <summary>
    /// Eight copies of one colour and two of another, giving the same total of ten as the other
    /// monsters here.
    /// </summary>
    public override List<Color32> getPieces()
    {
        List<Color32> list = new List<Color32>();
        list.Add(cc.color(255, 255, 255));
        list.Add(cc.color(255, 255, 255));
        list.Add(cc.color(255, 255, 255));
        list.Add(cc.color(255, 255, 255));
        list.Add(cc.color(255, 255, 255));
        list.Add(cc.color(255, 255, 255));
        list.Add(cc.color(255, 255, 255));
        list.Add(cc.color(255, 255, 255));
        list.Add(cc.color(255, 255, 0));
        list.Add(cc.color(255, 255, 0));

        return list;
    }

    public override void setMutant(JsonData info)
    {
        info["isMutant"] = true;
        int index = info["index"].ToInt();
        // Unity's integer Random.Range leaves out the second bound, so with index 1 the added
        // amount is 1 to 4.
        int addNum = UnityEngine.Random.Range(index, index + 4);
        info["hp"] = info["hp"].ToInt() + addNum;
        info["maxhp"] = info["maxhp"].ToInt() + addNum;
        // Records this monster's _sName ("ghost") as the mutant skill.
        info["mutantskill"] = _sName;
    }
}
