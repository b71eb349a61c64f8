/*
 * Defines the dark knight boss as an iMonster, with floor-scaled stats and a fixed attack shape.
 * getStatus selects attribute values by floor, builds the status through the base getStatus, and
 * marks it with "bosshit" set to false. getAttackArray ignores its monster argument and always
 * returns the same cross of 56 offsets. getPieces returns a fixed list of 19 colours.
 */
using LitJson;
using System.Collections.Generic;

public class bDarkknight : iMonster {
    public bDarkknight() {
        _png = "boss_darkknight";
        _sName = "darkknight";
        _isBoss = true;
    }

    /// <summary>
    /// Floors 0 and 1 share stats, and floors 2 to 5 each have their own. Other floors fall back to
    /// the values on the next line, whose last argument is 2 instead of the 3 used on every listed
    /// floor.
    /// </summary>
    public override LitJson.JsonData getStatus(int floor) {
        var status = getAttr(28, 6, 9, 2);
        if (0 == floor || 1 == floor)
            status = getAttr(44, 2, 5, 3);
        else if (2 == floor)
            status = getAttr(66, 4, 8, 3);
        else if (3 == floor)
            status = getAttr(77, 6, 10, 3);
        else if (4 == floor)
            status = getAttr(88, 9, 12, 3);
        else if (5 == floor)
            status = getAttr(128, 13, 12, 3);
        var result = getStatus(status, "[1,2,3,3,4,5]", floor);
        // No "isrange" key is set here, unlike the cyclops. This getAttackArray does not read the
        // monster at all.
        result["bosshit"] = false;
        return result;
    }

    /// <summary>
    /// Builds a cross two cells wide, centred on the 2 by 2 block at (0..1, 0..1), which is itself
    /// left out. The horizontal arms span x from -7 to -1 and from 2 to 8 on rows 0 and 1, giving
    /// 28 offsets.
    /// </summary>
    public override List<LitJson.JsonData> getAttackArray(LitJson.JsonData monster) {
        var result = new List<LitJson.JsonData>();
        result.Add(cc.p(-1, 0));
        result.Add(cc.p(-1, 1));
        result.Add(cc.p(-2, 0));
        result.Add(cc.p(-2, 1));
        result.Add(cc.p(-3, 0));
        result.Add(cc.p(-3, 1));
        result.Add(cc.p(-4, 0));
        result.Add(cc.p(-4, 1));
        result.Add(cc.p(-5, 0));
        result.Add(cc.p(-5, 1));
        result.Add(cc.p(-6, 0));
        result.Add(cc.p(-6, 1));
        result.Add(cc.p(-7, 0));
        result.Add(cc.p(-7, 1));
        result.Add(cc.p(2, 0));
        result.Add(cc.p(2, 1));
        result.Add(cc.p(3, 0));
        result.Add(cc.p(3, 1));
        result.Add(cc.p(4, 0));
        result.Add(cc.p(4, 1));
        result.Add(cc.p(5, 0));
        result.Add(cc.p(5, 1));
        result.Add(cc.p(6, 0));
        result.Add(cc.p(6, 1));
        result.Add(cc.p(7, 0));
        result.Add(cc.p(7, 1));
        result.Add(cc.p(8, 0));
        result.Add(cc.p(8, 1));
        // The vertical arms mirror the horizontal ones on columns 0 and 1, from y -7 to -1 and 2
        // to 8. This adds 28 more, for 56 in total.
        result.Add(cc.p(0, -1));
        result.Add(cc.p(1, -1));
        result.Add(cc.p(0, -2));
        result.Add(cc.p(1, -2));
        result.Add(cc.p(0, -3));
        result.Add(cc.p(1, -3));
        result.Add(cc.p(0, -4));
        result.Add(cc.p(1, -4));
        result.Add(cc.p(0, -5));
        result.Add(cc.p(1, -5));
        result.Add(cc.p(0, -6));
        result.Add(cc.p(1, -6));
        result.Add(cc.p(0, -7));
        result.Add(cc.p(1, -7));
        result.Add(cc.p(0, 2));
        result.Add(cc.p(1, 2));
        result.Add(cc.p(0, 3));
        result.Add(cc.p(1, 3));
        result.Add(cc.p(0, 4));
        result.Add(cc.p(1, 4));
        result.Add(cc.p(0, 5));
        result.Add(cc.p(1, 5));
        result.Add(cc.p(0, 6));
        result.Add(cc.p(1, 6));
        result.Add(cc.p(0, 7));
        result.Add(cc.p(1, 7));
        result.Add(cc.p(0, 8));
        result.Add(cc.p(1, 8));
        return result;
    }

    /// <summary>
    /// Returns 19 colours: 11 copies of the first, then 4 of the second and 4 of the third.
    /// </summary>
    public override List<UnityEngine.Color32> getPieces() {
        var result = new List<UnityEngine.Color32>();
        result.Add(cc.color(77, 77, 77));
        result.Add(cc.color(77, 77, 77));
        result.Add(cc.color(77, 77, 77));
        result.Add(cc.color(77, 77, 77));
        result.Add(cc.color(77, 77, 77));
        result.Add(cc.color(77, 77, 77));
        result.Add(cc.color(77, 77, 77));
        result.Add(cc.color(77, 77, 77));
        result.Add(cc.color(77, 77, 77));
        result.Add(cc.color(77, 77, 77));
        result.Add(cc.color(77, 77, 77));
        result.Add(cc.color(45, 44, 42));
        result.Add(cc.color(45, 44, 42));
        result.Add(cc.color(45, 44, 42));
        result.Add(cc.color(45, 44, 42));
        result.Add(cc.color(191, 31, 19));
        result.Add(cc.color(191, 31, 19));
        result.Add(cc.color(191, 31, 19));
        result.Add(cc.color(191, 31, 19));
        return result;
    }

    /// <summary>
    /// Empty body, so info is left unchanged for this boss.
    /// </summary>
    public override void setMutant(LitJson.JsonData info) {
    }
}
