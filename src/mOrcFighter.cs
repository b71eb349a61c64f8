/*
 * Defines the orcfighter monster type: image names, per-floor stats, attacked cells, piece colours
 * and the mutant roll.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mOrcFighter : iMonster {
    public mOrcFighter() {
        _png = "enemy_orcfighter";
        _mutantpng = "mutant_orcfighter";
        _sName = "orcfighter";
    }

    /// <summary>
    /// Any floor outside 0 to 5 keeps getAttr(6, 8, 6, 3); the chosen set then goes through the
    /// base getStatus.
    /// </summary>
    public override JsonData getStatus(int floor) {
        JsonData status = getAttr(6, 8, 6, 3);
        if (floor == 0) status = getAttr(6, 5, 2, 3);
        else if (floor == 1) status = getAttr(8, 6, 3, 3);
        else if (floor == 2) status = getAttr(9, 7, 4, 3);
        else if (floor == 3) status = getAttr(13, 10, 6, 3);
        else if (floor == 4) status = getAttr(17, 14, 7, 3);
        else if (floor == 5) status = getAttr(21, 18, 8, 3);
        return getStatus(status, "[1,2,3,4,4]", floor);
    }

    /// <summary>
    /// Nine offsets in a plus shape: the centre and the cells one and two steps along each axis,
    /// with no diagonals.
    /// </summary>
    public override List<JsonData> getAttackArray(JsonData monster) {
        List<JsonData> attack = new List<JsonData>();
        attack.Add(cc.p(-2, 0));
        attack.Add(cc.p(-1, 0));
        attack.Add(cc.p(1, 0));
        attack.Add(cc.p(2, 0));
        attack.Add(cc.p(0, -2));
        attack.Add(cc.p(0, -1));
        attack.Add(cc.p(0, 1));
        attack.Add(cc.p(0, 2));
        attack.Add(cc.p(0, 0));
        return attack;
    }

    /// <summary>
    /// Ten colours, the first five identical and the last two identical.
    /// </summary>
    public override List<Color32> getPieces() {
        List<Color32> pieces = new List<Color32>();
        pieces.Add(cc.color(92, 164, 30));
        pieces.Add(cc.color(92, 164, 30));
        pieces.Add(cc.color(92, 164, 30));
        pieces.Add(cc.color(92, 164, 30));
        pieces.Add(cc.color(92, 164, 30));
        pieces.Add(cc.color(255, 115, 6));
        pieces.Add(cc.color(72, 71, 84));
        pieces.Add(cc.color(255, 245, 237));
        pieces.Add(cc.color(135, 98, 51));
        pieces.Add(cc.color(135, 98, 51));
        return pieces;
    }

    public override void setMutant(JsonData info) {
        info["isMutant"] = true;
        int index = info["index"].ToInt();
        // The roll is index to index+3; with index 3 it is 3 to 6, added to hp and maxhp alike.
        int atk = Random.Range(index, index + 4);
        info["hp"] = info["hp"].ToInt() + atk;
        info["maxhp"] = info["maxhp"].ToInt() + atk;
        info["mutantskill"] = _sName;
    }
}
