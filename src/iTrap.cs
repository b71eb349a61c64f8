/*
 * Base for board traps: each subclass reports a JSON status, attack offsets per form, damage and a
 * list of Color32 pieces. getAttackArea turns the offsets into a 9 by 9 grid of hit cells.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public abstract class iTrap
{
    protected string _tName;
    protected JsonData _tTrapPngs;
    public abstract JsonData  getStatus();
    public abstract List<JsonData>  getAttackArray(int form);
    public abstract int getDamage();
    public abstract List<Color32> getPieces(JsonData info);
   
    public JsonData getAttackArea(int x, int y, int form)
    {
        JsonData array = Tool.createIntArray(9, 9, false);
        List<JsonData>  listDec = getAttackArray(form);
        for (int i = 0; i < listDec.Count; i++)
        {
            int ax = x +listDec[i]["x"].ToInt();
            int ay = y +listDec[i]["y"].ToInt();
            // Offsets that land off the board are dropped.
            if (ax >= 0 && ax < 9 && ay >= 0 && ay < 9)
            {
                array[ax][ay] = true;
            }
        }
        return array;
    }
  
}
