/*
 * Defines the imp monster type on top of iMonster: its image names, per-floor stats, attacked
 * cells, piece colours and how a mutant is rolled. Monster.setInfo reads the isMutant flag set
 * here to load the mutant sprites, and it stores the colour list from getPieces.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mImp : iMonster {
    public mImp() {
        _png = "enemy_imp";
        _mutantpng = "mutant_imp";
        _sName = "imp";
    }

    /// <summary>
    /// Floors 0 to 5 replace the first set; any other floor, negative or above 5, keeps getAttr(6,
    /// 3, 7, 1). The result passes through the base getStatus with this type's bracketed string and
    /// the floor.
    /// </summary>
    public override JsonData getStatus(int floor) {
        JsonData status = getAttr(6, 3, 7, 1);
        if (floor == 0) status = getAttr(3, 2, 2, 0);
        else if (floor == 1) status = getAttr(5, 3, 3, 0);
        else if (floor == 2) status = getAttr(7, 4, 4, 0);
        else if (floor == 3) status = getAttr(11, 6, 6, 0);
        else if (floor == 4) status = getAttr(16, 9, 7, 0);
        else if (floor == 5) status = getAttr(21, 13, 7, 0);
        return getStatus(status, "[0]", floor);
    }

    /// <summary>
    /// The centre plus both diagonals out to 9 in each direction, 37 entries in all; the monster
    /// argument is not read.
    /// </summary>
    public override List<JsonData> getAttackArray(JsonData monster) {
        List<JsonData> attack = new List<JsonData>();
        attack.Add(cc.p(0, 0));
        attack.Add(cc.p(-9, -9));
        attack.Add(cc.p(-8, -8));
        attack.Add(cc.p(-7, -7));
        attack.Add(cc.p(-6, -6));
        attack.Add(cc.p(-5, -5));
        attack.Add(cc.p(-4, -4));
        attack.Add(cc.p(-3, -3));
        attack.Add(cc.p(-2, -2));
        attack.Add(cc.p(-1, -1));
        attack.Add(cc.p(1, 1));
        attack.Add(cc.p(2, 2));
        attack.Add(cc.p(3, 3));
        attack.Add(cc.p(4, 4));
        attack.Add(cc.p(5, 5));
        attack.Add(cc.p(6, 6));
        attack.Add(cc.p(7, 7));
        attack.Add(cc.p(8, 8));
        attack.Add(cc.p(9, 9));
        attack.Add(cc.p(-9, 9));
        attack.Add(cc.p(-8, 8));
        attack.Add(cc.p(-7, 7));
        attack.Add(cc.p(-6, 6));
        attack.Add(cc.p(-5, 5));
        attack.Add(cc.p(-4, 4));
        attack.Add(cc.p(-3, 3));
        attack.Add(cc.p(-2, 2));
        attack.Add(cc.p(-1, 1));
        attack.Add(cc.p(1, -1));
        attack.Add(cc.p(2, -2));
        attack.Add(cc.p(3, -3));
        attack.Add(cc.p(4, -4));
        attack.Add(cc.p(5, -5));
        attack.Add(cc.p(6, -6));
        attack.Add(cc.p(7, -7));
        attack.Add(cc.p(8, -8));
        attack.Add(cc.p(9, -9));
        return attack;
    }

    /// <summary>
    /// Ten colours, the first six identical.
    /// </summary>
    public override List<Color32> getPieces() {
        List<Color32> pieces = new List<Color32>();
        pieces.Add(cc.color(142, 58, 118));
        pieces.Add(cc.color(142, 58, 118));
        pieces.Add(cc.color(142, 58, 118));
        pieces.Add(cc.color(142, 58, 118));
        pieces.Add(cc.color(142, 58, 118));
        pieces.Add(cc.color(142, 58, 118));
        pieces.Add(cc.color(244, 18, 5));
        pieces.Add(cc.color(230, 250, 235));
        pieces.Add(cc.color(183, 18, 93));
        pieces.Add(cc.color(183, 18, 53));
        return pieces;
    }

    public override void setMutant(JsonData info) {
        info["isMutant"] = true;
        int index = info["index"].ToInt();
        // Integer Random.Range excludes the upper bound, so the roll is index to index+3; with
        // index 2 it is 2 to 5, and adding it to both hp and maxhp keeps their gap unchanged.
        int atk = Random.Range(index, index + 4);
        info["hp"] = info["hp"].ToInt() + atk;
        info["maxhp"] = info["maxhp"].ToInt() + atk;
        info["mutantskill"] = _sName;
    }
}
