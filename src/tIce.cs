/*
 * Ice trap that never attacks: no attack offsets for any form, no pieces and zero damage. Its
 * status has one image, totalform 0, no hp, a null drop and canMove true.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class tIce : iTrap
{
    public tIce()
    {
        _tName = "ice";
        _tTrapPngs = JsonMapper.ToObject("[\"trap_ice\"]");
    }
    public override List<JsonData>  getAttackArray(int form)
    {
        return new List<JsonData>();
    }
    public override List<Color32> getPieces(JsonData info)
    {
        return new List<Color32>();
    }
    /// <summary>
    /// Each call parses a new status object.
    /// </summary>
    public override JsonData getStatus()
    {
        return JsonMapper.ToObject(
        "{\"name\":" + _tName.ToJsonString() +
        ",\"trapPng\":" + _tTrapPngs.ToJson() +
        ",\"form\":0" +
        ",\"totalform\":0" +
        ",\"hp\":0" +
        ",\"maxhp\":0" +
        ",\"drop\":null" +
        ",\"canMove\":true}");
    }
    public override int getDamage()
    {
        return 0;
    }
}
