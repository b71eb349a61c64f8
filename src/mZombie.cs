/*
 * Zombie monster: chooses base attributes by floor and passes them, with a fixed string, to the
 * inherited getStatus. It also defines the attack shape, the colour pieces and the extra health a
 * mutant gains.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Random = UnityEngine.Random;

public class mZombie : iMonster
{
    public mZombie()
    {
        _png = "enemy_zombie";
        _mutantpng = "mutant_zombie";
        _sName = "zombie";
    }

    public override JsonData getStatus(int floor)
    {
        // Default for any floor outside 0 to 5, including negative ones; floors 0 to 5 replace it
        // below.
        var attr = getAttr(9, 6, 4, 3);

        if (floor == 0)
        {
            attr = getAttr(12, 4, 1, 2);
        }
        else if (floor == 1)
        {
            attr = getAttr(14, 5, 1, 2);
        }
        else if (floor == 2)
        {
            attr = getAttr(17, 6, 2, 2);
        }
        else if (floor == 3)
        {
            attr = getAttr(23, 9, 3, 2);
        }
        else if (floor == 4)
        {
            attr = getAttr(29, 12, 4, 2);
        }
        else if (floor == 5)
        {
            attr = getAttr(36, 16, 4, 2);
        }

        return getStatus(attr, "[2,2,3]", floor);
    }

    public override List<JsonData> getAttackArray(JsonData monster)
    {
        var data = new List<JsonData>();
        // Five offsets in a plus: the centre and one step left, up, down and right.
        data.Add(cc.p(-1, 0));
        data.Add(cc.p(0, 1));
        data.Add(cc.p(0, 0));
        data.Add(cc.p(0, -1));
        data.Add(cc.p(1, 0));
        return data;
    }

    public override List<Color32> getPieces()
    {
        // Ten entries, where a repeated colour takes several slots.
        var data = new List<Color32>();
        data.Add(cc.color(132, 213, 155));
        data.Add(cc.color(132, 213, 155));
        data.Add(cc.color(132, 213, 155));
        data.Add(cc.color(132, 213, 155));
        data.Add(cc.color(132, 213, 155));
        data.Add(cc.color(132, 213, 155));
        data.Add(cc.color(203, 204, 203));
        data.Add(cc.color(236, 30, 67));
        data.Add(cc.color(32, 64, 106));
        data.Add(cc.color(32, 64, 106));
        return data;
    }

    public override void setMutant(JsonData info)
    {
        info["isMutant"] = true;
        var index = info["index"].ToInt();
        // Integer Random.Range excludes the upper bound, so extra falls from index to index+3; for
        // example, index 2 gives 2, 3, 4 or 5, added equally to hp and maxhp.
        var extra = Random.Range(index, index + 4);
        info["hp"] = info["hp"].ToInt() + extra;
        info["maxhp"] = info["maxhp"].ToInt() + extra;
        // Stores the internal name, not the translated one.
        info["mutantskill"] = _sName;
    }
}
