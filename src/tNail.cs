/*
 * Nail trap that deals 5 damage and attacks only while its form is 1. getStatus reports two images
 * and totalform 2 and starts at form 0, so a fresh nail does not attack.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class tNail : iTrap
{
    public tNail()
    {
        _tName = "nail";
        _tTrapPngs = JsonMapper.ToObject("[\"trap_nail0\",\"trap_nail1\"]");
    }
    public override List<JsonData>  getAttackArray(int form)
    {
        // Form 0 and every value other than 1 give an empty list, so getAttackArea marks no cell.
        if (form == 1)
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
        ",\"totalform\":2" +
        ",\"hp\":0" +
        ",\"maxhp\":0" +
        ",\"drop\":null" +
        ",\"canMove\":true}");
    }
    public override int getDamage()
    {
        return 5;
    }
}
