/*
 * Defines the manticore monster type: image names, per-floor stats, attacked cells, piece colours
 * and the mutant roll that Monster.setInfo later reads through isMutant.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mManticore : iMonster {
    public mManticore() {
        _png = "enemy_manticore";
        _mutantpng = "mutant_manticore";
        _sName = "manticore";
    }

    /// <summary>
    /// Floors outside 0 to 5, including 6 and above, keep getAttr(5, 6, 7, 4) before the base
    /// getStatus call.
    /// </summary>
    public override JsonData getStatus(int floor) {
        JsonData status = getAttr(5, 6, 7, 4);
        if (floor == 0) status = getAttr(5, 4, 3, 1);
        else if (floor == 1) status = getAttr(7, 5, 4, 1);
        else if (floor == 2) status = getAttr(9, 6, 5, 1);
        else if (floor == 3) status = getAttr(14, 9, 6, 1);
        else if (floor == 4) status = getAttr(16, 13, 7, 1);
        else if (floor == 5) status = getAttr(20, 17, 8, 1);
        return getStatus(status, "[2,2,1,1]", floor);
    }

    /// <summary>
    /// Eleven offsets: the centre, its four neighbours, the four diagonals and the two cells two
    /// steps away on the second coordinate only.
    /// </summary>
    public override List<JsonData> getAttackArray(JsonData monster) {
        List<JsonData> attack = new List<JsonData>();
        attack.Add(cc.p(-1, -1));
        attack.Add(cc.p(-1, 1));
        attack.Add(cc.p(0, -2));
        attack.Add(cc.p(0, 2));
        attack.Add(cc.p(1, -1));
        attack.Add(cc.p(1, 1));
        attack.Add(cc.p(-1, 0));
        attack.Add(cc.p(0, 1));
        attack.Add(cc.p(0, 0));
        attack.Add(cc.p(0, -1));
        attack.Add(cc.p(1, 0));
        return attack;
    }

    /// <summary>
    /// Ten colours, the last four identical.
    /// </summary>
    public override List<Color32> getPieces() {
        List<Color32> pieces = new List<Color32>();
        pieces.Add(cc.color(137, 34, 27));
        pieces.Add(cc.color(137, 34, 27));
        pieces.Add(cc.color(137, 34, 27));
        pieces.Add(cc.color(238, 6, 6));
        pieces.Add(cc.color(181, 56, 50));
        pieces.Add(cc.color(181, 56, 50));
        pieces.Add(cc.color(191, 126, 92));
        pieces.Add(cc.color(191, 126, 92));
        pieces.Add(cc.color(191, 126, 92));
        pieces.Add(cc.color(191, 126, 92));
        return pieces;
    }

    public override void setMutant(JsonData info) {
        info["isMutant"] = true;
        int index = info["index"].ToInt();
        // The roll is index to index+3, since the integer Random.Range upper bound is exclusive;
        // index 0 adds 0 to 3 to both hp and maxhp.
        int atk = Random.Range(index, index + 4);
        info["hp"] = info["hp"].ToInt() + atk;
        info["maxhp"] = info["maxhp"].ToInt() + atk;
        info["mutantskill"] = _sName;
    }
}
