/*
 * Defines the cyclops boss as an iMonster, building floor-scaled stats and a list of attack
 * offsets. getStatus picks attribute values by floor, passes them to the base getStatus, and then
 * sets flags on the resulting JSON. One of those flags, "isrange", is set to true, and
 * getAttackArray reads it to choose between a large ring of targets and a compact close-range
 * pattern.
 */
using LitJson;
using System.Collections.Generic;

public class bCyclops : iMonster {
    public bCyclops() {
        _png = "boss_cyclops";
        _png2 = "boss_cyclops2";
        _sName = "cyclops";
        _isBoss = true;
    }

    /// <summary>
    /// Floors 0 and 1 share one stat set, and floors 2 to 5 each have their own. Any other floor,
    /// such as a negative one or anything above 5, keeps the fallback computed on the next line.
    /// </summary>
    public override LitJson.JsonData getStatus(int floor) {
        // This is computed first and then overwritten for floors 0 to 5. Its last argument is 3,
        // whereas every listed floor uses 2.
        var status = getAttr(64, 8, 2, 3);
        if (0 == floor || 1 == floor)
            status = getAttr(100, 5, 0, 2);
        else if (2 == floor)
            status = getAttr(145, 8, 1, 2);
        else if (3 == floor)
            status = getAttr(175, 11, 2, 2);
        else if (4 == floor)
            status = getAttr(200, 15, 3, 2);
        else if (5 == floor)
            status = getAttr(248, 20, 3, 2);
        var result = getStatus(status, "[0,1,2,3,4]", floor);
        result["bosshit"] = false;
        // getStatus always sets this to true, so a monster built here takes the ranged branch of
        // getAttackArray.
        result["isrange"] = true;
        result["isOtherPng"] = false;
        return result;
    }

    public override List<LitJson.JsonData> getAttackArray(LitJson.JsonData monster) {
        if (ExtensionMethods.isTrue(monster, "isrange")) {
            var range = new List<LitJson.JsonData>();
            // Scans a 16 by 16 square of offsets, from -7 to 8 on each axis.
            for (int y = -7; y <= 8; y++) {
                for (int x = -7; x <= 8; x++) {
                    // Skips the 4 by 4 block from -1 to 2, which is the same square the
                    // close-range pattern fills. This leaves 256 - 16 = 240 offsets.
                    if (x >= -1 && x <= 2 && y >= -1 && y <= 2)
                        continue;
                    range.Add(cc.p(x, y));
                }
            }
            return range;
        }
        // Close-range pattern of 24 offsets. It covers the full 4 by 4 block from -1 to 2, plus
        // arms two cells wide reaching out to -2 and 3 on each axis.
        var result = new List<LitJson.JsonData>();
        result.Add(cc.p(-2, 0));
        result.Add(cc.p(-1, 0));
        result.Add(cc.p(-2, 1));
        result.Add(cc.p(-1, 1));
        result.Add(cc.p(0, -2));
        result.Add(cc.p(1, -2));
        result.Add(cc.p(0, -1));
        result.Add(cc.p(1, -1));
        result.Add(cc.p(0, 0));
        result.Add(cc.p(0, 1));
        result.Add(cc.p(1, 0));
        result.Add(cc.p(1, 1));
        result.Add(cc.p(0, 2));
        result.Add(cc.p(1, 2));
        result.Add(cc.p(0, 3));
        result.Add(cc.p(1, 3));
        result.Add(cc.p(2, 0));
        result.Add(cc.p(3, 0));
        result.Add(cc.p(2, 1));
        result.Add(cc.p(3, 1));
        result.Add(cc.p(-1, -1));
        result.Add(cc.p(-1, 2));
        result.Add(cc.p(2, 2));
        result.Add(cc.p(2, -1));
        return result;
    }

    /// <summary>
    /// Returns 19 colours: 10 copies of the first, then 1, 2, 2 and 4 copies of the others, in that
    /// order.
    /// </summary>
    public override List<UnityEngine.Color32> getPieces() {
        var result = new List<UnityEngine.Color32>();
        result.Add(cc.color(144, 176, 93));
        result.Add(cc.color(144, 176, 93));
        result.Add(cc.color(144, 176, 93));
        result.Add(cc.color(144, 176, 93));
        result.Add(cc.color(144, 176, 93));
        result.Add(cc.color(144, 176, 93));
        result.Add(cc.color(144, 176, 93));
        result.Add(cc.color(144, 176, 93));
        result.Add(cc.color(144, 176, 93));
        result.Add(cc.color(144, 176, 93));
        result.Add(cc.color(117, 22, 24));
        result.Add(cc.color(202, 147, 149));
        result.Add(cc.color(202, 147, 149));
        result.Add(cc.color(250, 225, 205));
        result.Add(cc.color(250, 225, 205));
        result.Add(cc.color(148, 172, 174));
        result.Add(cc.color(148, 172, 174));
        result.Add(cc.color(148, 172, 174));
        result.Add(cc.color(148, 172, 174));
        return result;
    }

    /// <summary>
    /// Empty body, so info is left unchanged for this boss.
    /// </summary>
    public override void setMutant(LitJson.JsonData info) {
    }
}
