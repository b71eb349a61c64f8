/*
 * Lava trap that deals 4 damage through a single attack entry while its form is 1 or lower.
 * getStatus reports totalform 3 with a three-entry image list and starts at form 0.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class tLava : iTrap
{
    public tLava()
    {
        _tName = "lava";
        _tTrapPngs = JsonMapper.ToObject("[\"trap_lava2\",\"trap_lava2\",\"trap_lava0\"]");
    }
    public override List<JsonData>  getAttackArray(int form)
    {
        // Forms 0 and 1, and any lower value, attack; form 2 and above attack nothing.
        if (form <= 1)
        {
            List<JsonData>  list = new List<JsonData> ();
            list.Add(cc.p(0, 0));
            return list;
        }
        return new List<JsonData>();
    }
    public override List<Color32> getPieces(JsonData info)
    {
        return new List<Color32>();
    }
    public override JsonData getStatus()
    {
        return JsonMapper.ToObject(
        "{\"name\":" + _tName.ToJsonString() +
        ",\"trapPng\":" + _tTrapPngs.ToJson() +
        ",\"form\":0" +
        ",\"totalform\":3" +
        ",\"hp\":0" +
        ",\"maxhp\":0" +
        ",\"drop\":null" +
        ",\"canMove\":true}");
    }
    public override int getDamage()
    {
        return 4;
    }
}
