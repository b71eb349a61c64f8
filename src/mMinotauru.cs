/*
 * Defines the minotauru monster type: image names, per-floor stats, attacked cells, piece colours
 * and the mutant roll.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class mMinotauru : iMonster {
    public mMinotauru() {
        _png = "enemy_minotauru";
        _mutantpng = "mutant_minotauru";
        _sName = "minotauru";
    }

    /// <summary>
    /// Floors 0 to 5 get their own values, and every other floor keeps getAttr(8, 6, 8, 4); the
    /// chosen set then goes through the base getStatus call with the floor.
    /// </summary>
    public override JsonData getStatus(int floor) {
        JsonData status = getAttr(8, 6, 8, 4);
        if (floor == 0) status = getAttr(10, 3, 3, 3);
        else if (floor == 1) status = getAttr(13, 3, 4, 3);
        else if (floor == 2) status = getAttr(16, 4, 5, 3);
        else if (floor == 3) status = getAttr(21, 6, 7, 3);
        else if (floor == 4) status = getAttr(27, 9, 8, 3);
        else if (floor == 5) status = getAttr(33, 13, 8, 3);
        return getStatus(status, "[2,3,4]", floor);
    }

    /// <summary>
    /// Thirteen offsets forming a diamond of radius 2: every cell whose coordinates' absolute
    /// values sum to at most 2.
    /// </summary>
    public override List<JsonData> getAttackArray(JsonData monster) {
        List<JsonData> attack = new List<JsonData>();
        attack.Add(cc.p(-2, 0));
        attack.Add(cc.p(-1, -1));
        attack.Add(cc.p(-1, 1));
        attack.Add(cc.p(0, -2));
        attack.Add(cc.p(0, 2));
        attack.Add(cc.p(1, -1));
        attack.Add(cc.p(1, 1));
        attack.Add(cc.p(2, 0));
        attack.Add(cc.p(-1, 0));
        attack.Add(cc.p(0, 1));
        attack.Add(cc.p(0, 0));
        attack.Add(cc.p(0, -1));
        attack.Add(cc.p(1, 0));
        return attack;
    }

    /// <summary>
    /// Ten colours, the first five identical.
    /// </summary>
    public override List<Color32> getPieces() {
        List<Color32> pieces = new List<Color32>();
        pieces.Add(cc.color(160, 98, 83));
        pieces.Add(cc.color(160, 98, 83));
        pieces.Add(cc.color(160, 98, 83));
        pieces.Add(cc.color(160, 98, 83));
        pieces.Add(cc.color(160, 98, 83));
        pieces.Add(cc.color(255, 0, 12));
        pieces.Add(cc.color(249, 224, 204));
        pieces.Add(cc.color(249, 224, 204));
        pieces.Add(cc.color(246, 246, 246));
        pieces.Add(cc.color(225, 225, 104));
        return pieces;
    }

    public override void setMutant(JsonData info) {
        info["isMutant"] = true;
        int index = info["index"].ToInt();
        // Roll from index to index+3, added to both hp and maxhp; index 4 gives 4 to 7.
        int atk = Random.Range(index, index + 4);
        info["hp"] = info["hp"].ToInt() + atk;
        info["maxhp"] = info["maxhp"].ToInt() + atk;
        // Stores this type's name as the mutant skill.
        info["mutantskill"] = _sName;
    }
}
