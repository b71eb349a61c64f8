/*
 * Supplies per-floor stats, a fixed 19 by 19 grid of offset pairs and a list of 19 Color32 entries
 * for one boss monster, by overriding four iMonster members. getStatus picks one of six hard-coded
 * rows of getAttr arguments by floor. It hands the result, the literal "[1,2,2]" and the floor on
 * to the inherited three-argument getStatus. getAttackArray and getPieces build a new list from
 * constants on every call. Apart from the three fields set in the constructor, nothing is stored
 * on the instance.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Boss subclass of iMonster whose overrides return hard-coded data; floor is the only argument
/// that changes any result here.
/// </summary>
public class bDragon : iMonster
{
    /// <summary>
    /// Sets three inherited fields: two string literals and _isBoss = true. No other member of this
    /// class reads them, so their effect depends on iMonster and its callers.
    /// </summary>
    public bDragon()
    {
        _png = "boss_dragon";
        _sName = "dragon";
        _isBoss = true;
    }

    /// <summary>
    /// Builds the attribute object for a floor and passes it to the inherited getStatus. Floors 0
    /// and 1 share one row, and floors 2 to 5 each have their own. Every other floor, negative or
    /// above 5, keeps the default row built on the first line.
    /// </summary>
    public override JsonData getStatus(int floor)
    {
        // The default row is built unconditionally and replaced whenever floor is 0 to 5, so
        // getAttr runs twice for those floors and once otherwise. Example: floor 7 matches no
        // branch and returns stats built from getAttr(24, 9, 9, 4).
        JsonData attr = getAttr(24, 9, 9, 4);
        if (floor == 0 || floor == 1)
        {
            // Floor 0 is grouped with floor 1, so both get identical values rather than floor 0
            // falling through to the default.
            attr = getAttr(60, 4, 3, 2);
        }
        else if (floor == 2)
        {
            attr = getAttr(96, 5, 5, 2);
        }
        else if (floor == 3)
        {
            attr = getAttr(115, 7, 7, 2);
        }
        else if (floor == 4)
        {
            // Traced: floor 4 fails the first three tests and lands here, so the call is
            // getAttr(145, 10, 8, 2). Across floors 1 to 5 the first argument grows as 60, 96,
            // 115, 145, 174, and the last stays 2.
            attr = getAttr(145, 10, 8, 2);
        }
        else if (floor == 5)
        {
            attr = getAttr(174, 13, 8, 2);
        }

        // The literal "[1,2,2]" and floor are forwarded unchanged; the inherited overload decides
        // how they are used and what the returned JsonData holds.
        return getStatus(attr, "[1,2,2]", floor);
    }

    /// <summary>
    /// Returns every integer pair with both coordinates from -9 to 9: a full 19 by 19 square of 361
    /// entries, including (0, 0). Entries are in row order. The second coordinate is the outer
    /// sequence from -9 up to 9, and the first runs -9 to 9 within each row. So the pair (x, y)
    /// sits at index (y + 9) * 19 + (x + 9).
    /// </summary>
    public override List<JsonData> getAttackArray(JsonData monster)
    {
        // A new list is made on each call, so changes a caller makes to the returned list do not
        // carry into the next call.
        List<JsonData> list = new List<JsonData>();
        // First row: second coordinate -9, indices 0 to 18.
        list.Add(cc.p(-9f, -9f));
        list.Add(cc.p(-8f, -9f));
        list.Add(cc.p(-7f, -9f));
        list.Add(cc.p(-6f, -9f));
        list.Add(cc.p(-5f, -9f));
        list.Add(cc.p(-4f, -9f));
        list.Add(cc.p(-3f, -9f));
        list.Add(cc.p(-2f, -9f));
        list.Add(cc.p(-1f, -9f));
        list.Add(cc.p(0f, -9f));
        list.Add(cc.p(1f, -9f));
        list.Add(cc.p(2f, -9f));
        list.Add(cc.p(3f, -9f));
        list.Add(cc.p(4f, -9f));
        list.Add(cc.p(5f, -9f));
        list.Add(cc.p(6f, -9f));
        list.Add(cc.p(7f, -9f));
        list.Add(cc.p(8f, -9f));
        list.Add(cc.p(9f, -9f));
        // Second row starts at index 19 with (-9, -8); each later row begins 19 entries after the
        // one before.
        list.Add(cc.p(-9f, -8f));
        list.Add(cc.p(-8f, -8f));
        list.Add(cc.p(-7f, -8f));
        list.Add(cc.p(-6f, -8f));
        list.Add(cc.p(-5f, -8f));
        list.Add(cc.p(-4f, -8f));
        list.Add(cc.p(-3f, -8f));
        list.Add(cc.p(-2f, -8f));
        list.Add(cc.p(-1f, -8f));
        list.Add(cc.p(0f, -8f));
        list.Add(cc.p(1f, -8f));
        list.Add(cc.p(2f, -8f));
        list.Add(cc.p(3f, -8f));
        list.Add(cc.p(4f, -8f));
        list.Add(cc.p(5f, -8f));
        list.Add(cc.p(6f, -8f));
        list.Add(cc.p(7f, -8f));
        list.Add(cc.p(8f, -8f));
        list.Add(cc.p(9f, -8f));
        list.Add(cc.p(-9f, -7f));
        list.Add(cc.p(-8f, -7f));
        list.Add(cc.p(-7f, -7f));
        list.Add(cc.p(-6f, -7f));
        list.Add(cc.p(-5f, -7f));
        list.Add(cc.p(-4f, -7f));
        list.Add(cc.p(-3f, -7f));
        list.Add(cc.p(-2f, -7f));
        list.Add(cc.p(-1f, -7f));
        list.Add(cc.p(0f, -7f));
        list.Add(cc.p(1f, -7f));
        list.Add(cc.p(2f, -7f));
        list.Add(cc.p(3f, -7f));
        list.Add(cc.p(4f, -7f));
        list.Add(cc.p(5f, -7f));
        list.Add(cc.p(6f, -7f));
        list.Add(cc.p(7f, -7f));
        list.Add(cc.p(8f, -7f));
        list.Add(cc.p(9f, -7f));
        list.Add(cc.p(-9f, -6f));
        list.Add(cc.p(-8f, -6f));
        list.Add(cc.p(-7f, -6f));
        list.Add(cc.p(-6f, -6f));
        list.Add(cc.p(-5f, -6f));
        list.Add(cc.p(-4f, -6f));
        list.Add(cc.p(-3f, -6f));
        list.Add(cc.p(-2f, -6f));
        list.Add(cc.p(-1f, -6f));
        list.Add(cc.p(0f, -6f));
        list.Add(cc.p(1f, -6f));
        list.Add(cc.p(2f, -6f));
        list.Add(cc.p(3f, -6f));
        list.Add(cc.p(4f, -6f));
        list.Add(cc.p(5f, -6f));
        list.Add(cc.p(6f, -6f));
        list.Add(cc.p(7f, -6f));
        list.Add(cc.p(8f, -6f));
        list.Add(cc.p(9f, -6f));
        list.Add(cc.p(-9f, -5f));
        list.Add(cc.p(-8f, -5f));
        list.Add(cc.p(-7f, -5f));
        list.Add(cc.p(-6f, -5f));
        list.Add(cc.p(-5f, -5f));
        list.Add(cc.p(-4f, -5f));
        list.Add(cc.p(-3f, -5f));
        list.Add(cc.p(-2f, -5f));
        list.Add(cc.p(-1f, -5f));
        list.Add(cc.p(0f, -5f));
        list.Add(cc.p(1f, -5f));
        list.Add(cc.p(2f, -5f));
        list.Add(cc.p(3f, -5f));
        list.Add(cc.p(4f, -5f));
        list.Add(cc.p(5f, -5f));
        list.Add(cc.p(6f, -5f));
        list.Add(cc.p(7f, -5f));
        list.Add(cc.p(8f, -5f));
        list.Add(cc.p(9f, -5f));
        list.Add(cc.p(-9f, -4f));
        list.Add(cc.p(-8f, -4f));
        list.Add(cc.p(-7f, -4f));
        list.Add(cc.p(-6f, -4f));
        list.Add(cc.p(-5f, -4f));
        list.Add(cc.p(-4f, -4f));
        list.Add(cc.p(-3f, -4f));
        list.Add(cc.p(-2f, -4f));
        list.Add(cc.p(-1f, -4f));
        list.Add(cc.p(0f, -4f));
        list.Add(cc.p(1f, -4f));
        list.Add(cc.p(2f, -4f));
        list.Add(cc.p(3f, -4f));
        list.Add(cc.p(4f, -4f));
        list.Add(cc.p(5f, -4f));
        list.Add(cc.p(6f, -4f));
        list.Add(cc.p(7f, -4f));
        list.Add(cc.p(8f, -4f));
        list.Add(cc.p(9f, -4f));
        list.Add(cc.p(-9f, -3f));
        list.Add(cc.p(-8f, -3f));
        list.Add(cc.p(-7f, -3f));
        list.Add(cc.p(-6f, -3f));
        list.Add(cc.p(-5f, -3f));
        list.Add(cc.p(-4f, -3f));
        list.Add(cc.p(-3f, -3f));
        list.Add(cc.p(-2f, -3f));
        list.Add(cc.p(-1f, -3f));
        list.Add(cc.p(0f, -3f));
        list.Add(cc.p(1f, -3f));
        list.Add(cc.p(2f, -3f));
        list.Add(cc.p(3f, -3f));
        list.Add(cc.p(4f, -3f));
        list.Add(cc.p(5f, -3f));
        list.Add(cc.p(6f, -3f));
        list.Add(cc.p(7f, -3f));
        list.Add(cc.p(8f, -3f));
        list.Add(cc.p(9f, -3f));
        list.Add(cc.p(-9f, -2f));
        list.Add(cc.p(-8f, -2f));
        list.Add(cc.p(-7f, -2f));
        list.Add(cc.p(-6f, -2f));
        list.Add(cc.p(-5f, -2f));
        list.Add(cc.p(-4f, -2f));
        list.Add(cc.p(-3f, -2f));
        list.Add(cc.p(-2f, -2f));
        list.Add(cc.p(-1f, -2f));
        list.Add(cc.p(0f, -2f));
        list.Add(cc.p(1f, -2f));
        list.Add(cc.p(2f, -2f));
        list.Add(cc.p(3f, -2f));
        list.Add(cc.p(4f, -2f));
        list.Add(cc.p(5f, -2f));
        list.Add(cc.p(6f, -2f));
        list.Add(cc.p(7f, -2f));
        list.Add(cc.p(8f, -2f));
        list.Add(cc.p(9f, -2f));
        list.Add(cc.p(-9f, -1f));
        list.Add(cc.p(-8f, -1f));
        list.Add(cc.p(-7f, -1f));
        list.Add(cc.p(-6f, -1f));
        list.Add(cc.p(-5f, -1f));
        list.Add(cc.p(-4f, -1f));
        list.Add(cc.p(-3f, -1f));
        list.Add(cc.p(-2f, -1f));
        list.Add(cc.p(-1f, -1f));
        list.Add(cc.p(0f, -1f));
        list.Add(cc.p(1f, -1f));
        list.Add(cc.p(2f, -1f));
        list.Add(cc.p(3f, -1f));
        list.Add(cc.p(4f, -1f));
        list.Add(cc.p(5f, -1f));
        list.Add(cc.p(6f, -1f));
        list.Add(cc.p(7f, -1f));
        list.Add(cc.p(8f, -1f));
        list.Add(cc.p(9f, -1f));
        // Middle row, second coordinate 0, spans indices 171 to 189.
        list.Add(cc.p(-9f, 0f));
        list.Add(cc.p(-8f, 0f));
        list.Add(cc.p(-7f, 0f));
        list.Add(cc.p(-6f, 0f));
        list.Add(cc.p(-5f, 0f));
        list.Add(cc.p(-4f, 0f));
        list.Add(cc.p(-3f, 0f));
        list.Add(cc.p(-2f, 0f));
        list.Add(cc.p(-1f, 0f));
        // Centre pair, index 9 * 19 + 9 = 180; it is the only entry with both coordinates zero.
        list.Add(cc.p(0f, 0f));
        list.Add(cc.p(1f, 0f));
        list.Add(cc.p(2f, 0f));
        list.Add(cc.p(3f, 0f));
        list.Add(cc.p(4f, 0f));
        list.Add(cc.p(5f, 0f));
        list.Add(cc.p(6f, 0f));
        list.Add(cc.p(7f, 0f));
        list.Add(cc.p(8f, 0f));
        list.Add(cc.p(9f, 0f));
        list.Add(cc.p(-9f, 1f));
        list.Add(cc.p(-8f, 1f));
        list.Add(cc.p(-7f, 1f));
        list.Add(cc.p(-6f, 1f));
        list.Add(cc.p(-5f, 1f));
        list.Add(cc.p(-4f, 1f));
        list.Add(cc.p(-3f, 1f));
        list.Add(cc.p(-2f, 1f));
        list.Add(cc.p(-1f, 1f));
        list.Add(cc.p(0f, 1f));
        list.Add(cc.p(1f, 1f));
        list.Add(cc.p(2f, 1f));
        list.Add(cc.p(3f, 1f));
        list.Add(cc.p(4f, 1f));
        list.Add(cc.p(5f, 1f));
        list.Add(cc.p(6f, 1f));
        list.Add(cc.p(7f, 1f));
        list.Add(cc.p(8f, 1f));
        list.Add(cc.p(9f, 1f));
        list.Add(cc.p(-9f, 2f));
        list.Add(cc.p(-8f, 2f));
        list.Add(cc.p(-7f, 2f));
        list.Add(cc.p(-6f, 2f));
        list.Add(cc.p(-5f, 2f));
        list.Add(cc.p(-4f, 2f));
        list.Add(cc.p(-3f, 2f));
        list.Add(cc.p(-2f, 2f));
        list.Add(cc.p(-1f, 2f));
        list.Add(cc.p(0f, 2f));
        list.Add(cc.p(1f, 2f));
        list.Add(cc.p(2f, 2f));
        list.Add(cc.p(3f, 2f));
        list.Add(cc.p(4f, 2f));
        list.Add(cc.p(5f, 2f));
        list.Add(cc.p(6f, 2f));
        list.Add(cc.p(7f, 2f));
        list.Add(cc.p(8f, 2f));
        list.Add(cc.p(9f, 2f));
        list.Add(cc.p(-9f, 3f));
        list.Add(cc.p(-8f, 3f));
        list.Add(cc.p(-7f, 3f));
        list.Add(cc.p(-6f, 3f));
        list.Add(cc.p(-5f, 3f));
        list.Add(cc.p(-4f, 3f));
        list.Add(cc.p(-3f, 3f));
        list.Add(cc.p(-2f, 3f));
        list.Add(cc.p(-1f, 3f));
        list.Add(cc.p(0f, 3f));
        list.Add(cc.p(1f, 3f));
        list.Add(cc.p(2f, 3f));
        list.Add(cc.p(3f, 3f));
        list.Add(cc.p(4f, 3f));
        list.Add(cc.p(5f, 3f));
        list.Add(cc.p(6f, 3f));
        list.Add(cc.p(7f, 3f));
        list.Add(cc.p(8f, 3f));
        list.Add(cc.p(9f, 3f));
        list.Add(cc.p(-9f, 4f));
        list.Add(cc.p(-8f, 4f));
        list.Add(cc.p(-7f, 4f));
        list.Add(cc.p(-6f, 4f));
        list.Add(cc.p(-5f, 4f));
        list.Add(cc.p(-4f, 4f));
        list.Add(cc.p(-3f, 4f));
        list.Add(cc.p(-2f, 4f));
        list.Add(cc.p(-1f, 4f));
        list.Add(cc.p(0f, 4f));
        list.Add(cc.p(1f, 4f));
        list.Add(cc.p(2f, 4f));
        list.Add(cc.p(3f, 4f));
        list.Add(cc.p(4f, 4f));
        list.Add(cc.p(5f, 4f));
        list.Add(cc.p(6f, 4f));
        list.Add(cc.p(7f, 4f));
        list.Add(cc.p(8f, 4f));
        list.Add(cc.p(9f, 4f));
        list.Add(cc.p(-9f, 5f));
        list.Add(cc.p(-8f, 5f));
        list.Add(cc.p(-7f, 5f));
        list.Add(cc.p(-6f, 5f));
        list.Add(cc.p(-5f, 5f));
        list.Add(cc.p(-4f, 5f));
        list.Add(cc.p(-3f, 5f));
        list.Add(cc.p(-2f, 5f));
        list.Add(cc.p(-1f, 5f));
        list.Add(cc.p(0f, 5f));
        list.Add(cc.p(1f, 5f));
        list.Add(cc.p(2f, 5f));
        list.Add(cc.p(3f, 5f));
        list.Add(cc.p(4f, 5f));
        list.Add(cc.p(5f, 5f));
        list.Add(cc.p(6f, 5f));
        list.Add(cc.p(7f, 5f));
        list.Add(cc.p(8f, 5f));
        list.Add(cc.p(9f, 5f));
        list.Add(cc.p(-9f, 6f));
        list.Add(cc.p(-8f, 6f));
        list.Add(cc.p(-7f, 6f));
        list.Add(cc.p(-6f, 6f));
        list.Add(cc.p(-5f, 6f));
        list.Add(cc.p(-4f, 6f));
        list.Add(cc.p(-3f, 6f));
        list.Add(cc.p(-2f, 6f));
        list.Add(cc.p(-1f, 6f));
        list.Add(cc.p(0f, 6f));
        list.Add(cc.p(1f, 6f));
        list.Add(cc.p(2f, 6f));
        list.Add(cc.p(3f, 6f));
        list.Add(cc.p(4f, 6f));
        list.Add(cc.p(5f, 6f));
        list.Add(cc.p(6f, 6f));
        list.Add(cc.p(7f, 6f));
        list.Add(cc.p(8f, 6f));
        list.Add(cc.p(9f, 6f));
        list.Add(cc.p(-9f, 7f));
        list.Add(cc.p(-8f, 7f));
        list.Add(cc.p(-7f, 7f));
        list.Add(cc.p(-6f, 7f));
        list.Add(cc.p(-5f, 7f));
        list.Add(cc.p(-4f, 7f));
        list.Add(cc.p(-3f, 7f));
        list.Add(cc.p(-2f, 7f));
        list.Add(cc.p(-1f, 7f));
        list.Add(cc.p(0f, 7f));
        list.Add(cc.p(1f, 7f));
        list.Add(cc.p(2f, 7f));
        list.Add(cc.p(3f, 7f));
        list.Add(cc.p(4f, 7f));
        list.Add(cc.p(5f, 7f));
        list.Add(cc.p(6f, 7f));
        list.Add(cc.p(7f, 7f));
        list.Add(cc.p(8f, 7f));
        list.Add(cc.p(9f, 7f));
        list.Add(cc.p(-9f, 8f));
        list.Add(cc.p(-8f, 8f));
        list.Add(cc.p(-7f, 8f));
        list.Add(cc.p(-6f, 8f));
        list.Add(cc.p(-5f, 8f));
        list.Add(cc.p(-4f, 8f));
        list.Add(cc.p(-3f, 8f));
        list.Add(cc.p(-2f, 8f));
        list.Add(cc.p(-1f, 8f));
        list.Add(cc.p(0f, 8f));
        list.Add(cc.p(1f, 8f));
        list.Add(cc.p(2f, 8f));
        list.Add(cc.p(3f, 8f));
        list.Add(cc.p(4f, 8f));
        list.Add(cc.p(5f, 8f));
        list.Add(cc.p(6f, 8f));
        list.Add(cc.p(7f, 8f));
        list.Add(cc.p(8f, 8f));
        list.Add(cc.p(9f, 8f));
        // Last row, second coordinate 9, covers indices 342 to 360. The final entry (9, 9) is
        // index 360, giving a Count of 361.
        list.Add(cc.p(-9f, 9f));
        list.Add(cc.p(-8f, 9f));
        list.Add(cc.p(-7f, 9f));
        list.Add(cc.p(-6f, 9f));
        list.Add(cc.p(-5f, 9f));
        list.Add(cc.p(-4f, 9f));
        list.Add(cc.p(-3f, 9f));
        list.Add(cc.p(-2f, 9f));
        list.Add(cc.p(-1f, 9f));
        list.Add(cc.p(0f, 9f));
        list.Add(cc.p(1f, 9f));
        list.Add(cc.p(2f, 9f));
        list.Add(cc.p(3f, 9f));
        list.Add(cc.p(4f, 9f));
        list.Add(cc.p(5f, 9f));
        list.Add(cc.p(6f, 9f));
        list.Add(cc.p(7f, 9f));
        list.Add(cc.p(8f, 9f));
        list.Add(cc.p(9f, 9f));
        // Adding or removing a pair shifts every later index, so the (y + 9) * 19 + (x + 9)
        // position rule only holds while the grid stays complete and in this order.
        return list;
    }

    /// <summary>
    /// Returns a new list of 19 Color32 entries built from six distinct cc.color argument triples,
    /// laid out in runs of 7, 4, 2, 2, 2 and 2. Changing a run length changes both the total and
    /// the index of every later entry.
    /// </summary>
    public override List<Color32> getPieces()
    {
        List<Color32> list = new List<Color32>();
        // Indices 0 to 6 share the triple (255, 104, 97); byte.MaxValue is 255.
        list.Add(cc.color(byte.MaxValue, 104, 97));
        list.Add(cc.color(byte.MaxValue, 104, 97));
        list.Add(cc.color(byte.MaxValue, 104, 97));
        list.Add(cc.color(byte.MaxValue, 104, 97));
        list.Add(cc.color(byte.MaxValue, 104, 97));
        list.Add(cc.color(byte.MaxValue, 104, 97));
        list.Add(cc.color(byte.MaxValue, 104, 97));
        // Indices 7 to 10 share the triple (254, 188, 136).
        list.Add(cc.color(254, 188, 136));
        list.Add(cc.color(254, 188, 136));
        list.Add(cc.color(254, 188, 136));
        list.Add(cc.color(254, 188, 136));
        // Indices 11 and 12; indices 13 and 14 that follow have all three values at 255.
        list.Add(cc.color(237, byte.MaxValue, 241));
        list.Add(cc.color(237, byte.MaxValue, 241));
        list.Add(cc.color(byte.MaxValue, byte.MaxValue, byte.MaxValue));
        list.Add(cc.color(byte.MaxValue, byte.MaxValue, byte.MaxValue));
        // Indices 15 to 18 close the list with two runs of two. The getPieces of the other three
        // boss classes also return 19 entries.
        list.Add(cc.color(146, 55, 51));
        list.Add(cc.color(146, 55, 51));
        list.Add(cc.color(242, 30, 3));
        list.Add(cc.color(242, 30, 3));
        return list;
    }

    /// <summary>
    /// Empty override: info is neither read nor changed, and the monster's fields stay as they
    /// were.
    /// </summary>
    public override void setMutant(JsonData info)
    {
    }
}
