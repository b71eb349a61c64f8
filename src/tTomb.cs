/*
 * Tomb obstacle with 5 hp that never attacks and deals no damage. Its status adds wait and
 * maxwait, both 3, has an empty-string drop and reports canMove false.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class tTomb : iTrap
{
    public tTomb()
    {
        _tName = "tomb";
        _tTrapPngs = JsonMapper.ToObject("[\"trap_tomb\"]");
    }
    public override List<JsonData>  getAttackArray(int form)
    {
        return new List<JsonData>();
    }
    public override List<Color32> getPieces(JsonData info)
    {
        // Pieces ignore info: four entries of one color followed by two other colors, six in all.
        List<Color32> list = new List<Color32>();
        list.Add(cc.color(121, 136, 143));
        list.Add(cc.color(121, 136, 143));
        list.Add(cc.color(121, 136, 143));
        list.Add(cc.color(121, 136, 143));
        list.Add(cc.color(56, 57, 68));
        list.Add(cc.color(75, 93, 66));
        return list;
    }
    public override JsonData getStatus()
    {
        int hp = 5;
        return JsonMapper.ToObject(
        "{\"name\":" + _tName.ToJsonString() +
        ",\"trapPng\":" + _tTrapPngs.ToJson() +
        ",\"form\":0" +
        ",\"totalform\":0" +
        ",\"hp\":" + hp +
        ",\"maxhp\":" + hp +
        ",\"drop\":\"\"" +
        ",\"canMove\":false,\"wait\":3,\"maxwait\":3}");
    }
    public override int getDamage()
    {
        return 0;
    }
}
