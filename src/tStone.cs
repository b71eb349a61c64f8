/*
 * Blocking obstacle that rolls a random kind and drop on every getStatus call; getPieces picks its
 * colors from the stoneType stored in that status. It never attacks, deals no damage and reports
 * canMove false.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class tStone : iTrap
{
    public tStone()
    {
        _tName = "stone";
    }
    public override List<JsonData>  getAttackArray(int form)
    {
        return new List<JsonData>();
    }
    public override List<Color32> getPieces(JsonData info)
    {
        // stoneType 0 gives six identical Color32 entries; types 1 and 2 both get the mixed
        // three-color list.
        if (info["stoneType"].ToInt() == 0)
        {
            List<Color32> list = new List<Color32>();
            list.Add(cc.color(172, 159, 140));
            list.Add(cc.color(172, 159, 140));
            list.Add(cc.color(172, 159, 140));
            list.Add(cc.color(172, 159, 140));
            list.Add(cc.color(172, 159, 140));
            list.Add(cc.color(172, 159, 140));
            return list;
        }
        else
        {
            List<Color32> list = new List<Color32>();
            list.Add(cc.color(120, 255, 135));
            list.Add(cc.color(120, 255, 135));
            list.Add(cc.color(76, 215, 88));
            list.Add(cc.color(76, 215, 88));
            list.Add(cc.color(154, 95, 54));
            list.Add(cc.color(154, 95, 54));
            return list;
        }
    }
    public override JsonData getStatus()
    {
        string[] drops = new string[] { "\"\"", "\"\"", "\"\"", "\"hppotion\"", "\"mppotion\"" };
        // Integer Random.Range excludes the upper bound, so each of the five entries is equally
        // likely: no drop 3 times in 5, "hppotion" 1 in 5, "mppotion" 1 in 5.
        string drop = drops[UnityEngine.Random.Range(0, drops.Length)];
        int[] statusdemo = new int[] { 0, 0, 1, 2 };
        // Rolls type 0 half the time and types 1 and 2 a quarter each; type 0 keeps 6 hp and the
        // stone image, while the others get 4 hp and a tree image.
        int status = statusdemo[UnityEngine.Random.Range(0, statusdemo.Length)];
        int hp = 6;
        // The image field is rewritten on every call, so it holds the image of the most recent
        // roll.
        _tTrapPngs = JsonMapper.ToObject("[\"trap_stone\"]");
        if (status > 0)
        {
            hp = 4;
            if (status == 1)
            {
                _tTrapPngs = JsonMapper.ToObject("[\"trap_tree\"]");
            }
            else
            {
                _tTrapPngs = JsonMapper.ToObject("[\"trap_tree2\"]");
            }
        }
        return JsonMapper.ToObject(
        "{\"name\":" + _tName.ToJsonString() +
        ",\"trapPng\":" + _tTrapPngs.ToJson() +
        ",\"form\":0" +
        ",\"totalform\":0" +
        ",\"hp\":" + hp +
        ",\"maxhp\":" + hp +
        ",\"drop\":" + drop +
        ",\"canMove\":false" +
        ",\"stoneType\":" + status +
        "}");
    }
    public override int getDamage()
    {
        return 0;
    }
}
