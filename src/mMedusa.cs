/*
 * Defines the medusa monster type: image names, per-floor stats, attacked cells, piece colours and
 * the mutant roll, in the same form as the other iMonster subclasses.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mMedusa : iMonster {
    public mMedusa() {
        _png = "enemy_medusa";
        _mutantpng = "mutant_medusa";
        _sName = "medusa";
    }

    /// <summary>
    /// Only floors 0 to 5 get their own values; any other floor keeps getAttr(4, 4, 7, 2). The
    /// result goes through the base getStatus with this type's bracketed string and the floor.
    /// </summary>
    public override JsonData getStatus(int floor) {
        JsonData status = getAttr(4, 4, 7, 2);
        if (floor == 0) status = getAttr(4, 3, 2, 1);
        else if (floor == 1) status = getAttr(6, 4, 3, 1);
        else if (floor == 2) status = getAttr(9, 5, 4, 1);
        else if (floor == 3) status = getAttr(14, 8, 6, 1);
        else if (floor == 4) status = getAttr(20, 11, 7, 1);
        else if (floor == 5) status = getAttr(27, 15, 7, 1);
        return getStatus(status, "[1,1,1,2,2,0]", floor);
    }

    /// <summary>
    /// Thirty-seven offsets in a straight cross: the centre plus every cell out to 9 along each
    /// axis, with no diagonals.
    /// </summary>
    public override List<JsonData> getAttackArray(JsonData monster) {
        List<JsonData> attack = new List<JsonData>();
        attack.Add(cc.p(-9, 0));
        attack.Add(cc.p(-8, 0));
        attack.Add(cc.p(-7, 0));
        attack.Add(cc.p(-6, 0));
        attack.Add(cc.p(-5, 0));
        attack.Add(cc.p(-4, 0));
        attack.Add(cc.p(-3, 0));
        attack.Add(cc.p(-2, 0));
        attack.Add(cc.p(-1, 0));
        attack.Add(cc.p(1, 0));
        attack.Add(cc.p(2, 0));
        attack.Add(cc.p(3, 0));
        attack.Add(cc.p(4, 0));
        attack.Add(cc.p(5, 0));
        attack.Add(cc.p(6, 0));
        attack.Add(cc.p(7, 0));
        attack.Add(cc.p(8, 0));
        attack.Add(cc.p(9, 0));
        attack.Add(cc.p(0, 0));
        attack.Add(cc.p(0, -9));
        attack.Add(cc.p(0, -8));
        attack.Add(cc.p(0, -7));
        attack.Add(cc.p(0, -6));
        attack.Add(cc.p(0, -5));
        attack.Add(cc.p(0, -4));
        attack.Add(cc.p(0, -3));
        attack.Add(cc.p(0, -2));
        attack.Add(cc.p(0, -1));
        attack.Add(cc.p(0, 1));
        attack.Add(cc.p(0, 2));
        attack.Add(cc.p(0, 3));
        attack.Add(cc.p(0, 4));
        attack.Add(cc.p(0, 5));
        attack.Add(cc.p(0, 6));
        attack.Add(cc.p(0, 7));
        attack.Add(cc.p(0, 8));
        attack.Add(cc.p(0, 9));
        return attack;
    }

    /// <summary>
    /// Ten colours; the first appears four times and the second three times.
    /// </summary>
    public override List<Color32> getPieces() {
        List<Color32> pieces = new List<Color32>();
        pieces.Add(cc.color(71, 185, 37));
        pieces.Add(cc.color(71, 185, 37));
        pieces.Add(cc.color(71, 185, 37));
        pieces.Add(cc.color(71, 185, 37));
        pieces.Add(cc.color(247, 178, 147));
        pieces.Add(cc.color(247, 178, 147));
        pieces.Add(cc.color(247, 178, 147));
        pieces.Add(cc.color(204, 157, 107));
        pieces.Add(cc.color(196, 215, 226));
        pieces.Add(cc.color(252, 255, 98));
        return pieces;
    }

    public override void setMutant(JsonData info) {
        // Marks the data so that Monster.setInfo loads sprites from the mutant folder.
        info["isMutant"] = true;
        int index = info["index"].ToInt();
        // The range is index to index+3, since the integer Random.Range upper bound is exclusive;
        // with index 1 and a roll of 3, hp 9 of 9 becomes 12 of 12.
        int atk = Random.Range(index, index + 4);
        info["hp"] = info["hp"].ToInt() + atk;
        info["maxhp"] = info["maxhp"].ToInt() + atk;
        // mutantskill records this type's name.
        info["mutantskill"] = _sName;
    }
}
