/*
 * This partial of GameLayer resolves two hero skills on the board's tile grid held in SM.
 * castStoneAfter strikes the nearest living monster along each of 4 or 8 rays from the start
 * point, applies damage and the side effects of each kill, then adjusts the hero's mp and armor,
 * shows the hurt list, drops in new monsters and schedules a status refresh. castFrost finds the
 * living monsters inside the frost skill's area, plays a cast effect toward each, and schedules
 * castFrostAfter. Both read and write the JsonData returned by SM in place, so every change made
 * here lands in shared game state.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;
public partial class GameLayer : MonoBehaviour {

    /// <summary>
    /// Resolves the skill in slot 2 of the hero's skill list; its "desc" value is used as the base
    /// damage per target.
    /// </summary>
    void castStoneAfter(){
        JsonData myStatus = SM.getStatus();
        JsonData monsters = SM.getMonsters();
        JsonData skill = myStatus["charsAttr"]["skill"][2];
        int val = skill["desc"].ToInt();
        bool hasKilledBigBoss = false;
        
        // By default the rays go in the four orthogonal directions; at skilllv 2 or above the four
        // diagonals are added, giving eight rays.
        Vector2Int[] offsetArROund = new Vector2Int[]{ new Vector2Int(-1, 0),
                                                        new Vector2Int(0 , 1),
                                                        new Vector2Int(1 , 0),
                                                        new Vector2Int(0, -1) };
        if(skill["skilllv"].ToInt() >= 2){
            offsetArROund = new Vector2Int[]{   new Vector2Int(-1,-1), new Vector2Int(-1, 0), new Vector2Int(-1, 1), new Vector2Int(0 , 1), new Vector2Int(1, 1), new Vector2Int(1, 0), new Vector2Int(1, -1), new Vector2Int(0, -1) };
        }
        // monsterQty collects the damage entries for the normal hurt display, appears collects the
        // elitetype of each elite killed, and newMons collects the slimes spawned during this
        // cast.
        JsonData monsterQty = JsonMapper.ToObject("[]");
        JsonData appears = JsonMapper.ToObject("[]");
        JsonData newMons = JsonMapper.ToObject("[]");

        int dmgQty = 0;

        bool bigBossKilled = false;

        int killQty = 0;

        int killYmsMutantOrcMageNum = 0;

        Vector3 startPoint = SM.getStartpoint();

        //找出所有周遭怪物的数量
        for(int i = 0; i < offsetArROund.Length; i++){
            // Walks outward up to 8 steps; the bounds test keeps x and y in 0..8, and the break on
            // the first living monster means only the nearest monster per ray is hit.
            for(int j = 1; j < 9; j++){
                int x = (int)startPoint.x + offsetArROund[i].x * j;
                int y = (int)startPoint.y + offsetArROund[i].y * j;
                if(x < 9 && x >= 0 && y < 9 && y >= 0 && SM.getTiles()[x][y].isNotNull("monster") && !SM.getTiles()[x][y]["monster"].isTrue("isdead")){
                    // A big boss spans a 2x2 block, as the +0.5 centring and castFrost's x+1/y+1
                    // checks show, so several rays can reach it; after the first hit, any later
                    // ray that meets it stops and counts nothing.
                    if(SM.getTiles()[x][y]["monster"].isTrue("isBigBoss") && hasKilledBigBoss){
                        break;
                    }
                    if(SM.getTiles()[x][y]["monster"].isTrue("isBigBoss")){
                        hasKilledBigBoss = true;
                    }
                    dmgQty ++;
                    break;
                }
            }
        }
        // Reset so the damage pass applies the same once-per-boss rule as the counting pass.
        hasKilledBigBoss = false;
        for(int i = 0; i < offsetArROund.Length; i++){
            for(int j = 1; j < 9; j++){
                int x = (int)startPoint.x + offsetArROund[i].x * j;
                int y = (int)startPoint.y + offsetArROund[i].y * j;
                if(x < 9 && x >= 0 && y < 9 && y >= 0 && SM.getTiles()[x][y].isNotNull("monster") && !SM.getTiles()[x][y]["monster"].isTrue("isdead")){
                    JsonData m = SM.getTiles()[x][y]["monster"];
                    bool showInHurtList = true;

                    if(m.isTrue("isBigBoss") && hasKilledBigBoss){
                        break;
                    }
                    if(m.isTrue("isBigBoss")){
                        hasKilledBigBoss = true;
                    }
                    int dmg = val;

                    // "fensuidadi" doubles damage only when exactly one target was found, e.g.
                    // base 10 against a lone monster deals 20; the two "suits" variants add a flat
                    // 5 or 9 regardless of target count.
                    if(skill["plus"].ToString() == "fensuidadi" && dmgQty == 1){
                        dmg *= 2;
                    }else if(skill["plus"].ToString() == "suits shikonglingzhu 1"){
                        dmg += 5;
                    }else if(skill["plus"].ToString() == "suits shikonglingzhu 2"){
                        dmg += 9;
                    }

                    m["hp"] = m["hp"].ToInt() - dmg;

                    // While tartarus is in a form below 4, its hp cannot drop below that form's
                    // threshold: with formhp[1] = 50, hp 60 and 20 damage, hp goes to 40 and is
                    // reset to 50, so it does not die here.
                    if(m["name"].ToString() == "tartarus" && m["form"].ToInt() < 4 && m["hp"].ToInt() < m["formhp"][m["form"].ToInt()].ToInt()){
                        m["hp"] = m["formhp"][m["form"].ToInt()].ToInt();
                    }

                    // Damage numbers for a big boss are placed at the centre of its 2x2 block.
                    float mx = m["x"].ToFloat();
                    float my = m["y"].ToFloat();
                    if(m.isTrue("isBigBoss")){
                        mx += 0.5f;
                        my += 0.5f;
                    }
                    
                    // Death is recorded on the monster before the kill hooks run, so later checks
                    // in this cast treat it as dead.
                    if(m["hp"].ToInt() <= 0){
                        m["hp"] = 0;
                        m["isdead"] = true;
                        SM.killMonster(m);

                        checkBoss(m);

                        // Cleared for slime king and tartarus, which suppresses the normal tile
                        // drop for those kills.
                        bool isNotPlusColor = true;

                        killQty ++;
                        if(SM.isMutant(m, "orcmage")){
                            killYmsMutantOrcMageNum ++;
                        }
                        if(m.isTrue("isBigBoss")){
                            bigBossKilled = true;
                        }

                        TASK.killMons(m, "green");

                        //如果是史莱姆国王，则分身
                        if(m["name"].ToString() == "slimeking"){
                            isNotPlusColor = false;
                            JsonData s1 = SM.getNewMonster("slimeblue");
                            JsonData s2 = SM.getNewMonster("slimegreen");
                            JsonData s3 = SM.getNewMonster("slimeblue");
                            JsonData s4 = SM.getNewMonster("slimegreen");

                            // On any difficulty above 0 the spawned slimes are turned into mutants
                            // through their monster definitions.
                            if(SM.getStatus()["difficult"].ToInt() > 0){
                                I.MONSTERS["slimeblue"].setMutant(s1);
                                I.MONSTERS["slimegreen"].setMutant(s2);
                                I.MONSTERS["slimeblue"].setMutant(s3);
                                I.MONSTERS["slimegreen"].setMutant(s4);
                            }
                            

                            s1["x"] = m["x"];
                            s1["y"] = m["y"].ToInt();

                            s2["x"] = m["x"].ToInt() + 1;
                            s2["y"] = m["y"].ToInt();

                            s3["x"] = m["x"].ToInt() + 1;
                            s3["y"] = m["y"].ToInt() + 1;

                            s4["x"] = m["x"].ToInt();
                            s4["y"] = m["y"].ToInt() + 1;

                            s1["isFromBoss"] = true;
                            s2["isFromBoss"] = true;
                            s3["isFromBoss"] = true;
                            s4["isFromBoss"] = true;

                            newMons.Add(s1);
                            newMons.Add(s2);
                            newMons.Add(s3);
                            newMons.Add(s4);

                            JsonData t = SM.getTiles();

                            // Each new slime is written into its tile as a monster so later board
                            // scans see it at once.
                            t[s1["x"].ToInt()][s1["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
                            t[s1["x"].ToInt()][s1["y"].ToInt()]["monster"] = s1;

                            t[s2["x"].ToInt()][s2["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
                            t[s2["x"].ToInt()][s2["y"].ToInt()]["monster"] = s2;

                            t[s3["x"].ToInt()][s3["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
                            t[s3["x"].ToInt()][s3["y"].ToInt()]["monster"] = s3;

                            t[s4["x"].ToInt()][s4["y"].ToInt()]["type"] = (int)TILETYPE.MONSTER;
                            t[s4["x"].ToInt()][s4["y"].ToInt()]["monster"] = s4;

                            // The slime king's damage number is shown by its own showDamages call,
                            // so it is kept out of monsterQty to avoid showing it twice.
                            showInHurtList = false;

                            // Built with the same fields as an ordinary hurt entry so
                            // killSlimeKing and showDamages can use it; hp here is already 0.
                            JsonData item = JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" + dmg + ",\"ad\":" + 0 +",\"x\":" + mx + ",\"y\":" + my + ",\"hp\":" + m["hp"].ToString() + ",\"c\":\"green\",\"att\":" + m["att"].ToString() + ",\"def\":" + m["def"].ToString() + ",\"isblock\":false}");
                            _lObject.killSlimeKing(item, new JsonData[]{s1, s2, s3, s4});

                            _lEffect.showDamages(JsonMapper.ToObject("[" + item.ToJson() + "]"));
                            _lEffect.showBossSkill(m["x"].ToInt() + 0.5f, m["y"].ToInt() + 0.5f, L.getText("slimeking_skill_label"), true);
                        }

                        if(m["name"].ToString() == "tartarus"){
                            showInHurtList = false;
                            isNotPlusColor = false;

                            JsonData item = JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" + dmg + ",\"ad\":" + 0 +",\"x\":" + mx + ",\"y\":" + my + ",\"hp\":" + m["hp"].ToString() + ",\"c\":\"green\",\"att\":" + m["att"].ToString() + ",\"def\":" + m["def"].ToString() + ",\"isblock\":false}");
                            _lObject.killTartarus(item);
                            _lEffect.showDamages(JsonMapper.ToObject("[" + item.ToJson() + "]"));

                            // Shakes the layer with a small back-and-forth tween whose three moves
                            // cancel out, repeated 45 times.
                            Sequence s = DOTween.Sequence();
                            s.Append(transform.DOBlendableMoveBy(cc.point(0.044444446f, -0.08888889f), 0.03f));
                            s.Append(transform.DOBlendableMoveBy(cc.point(-0.08888889f, 0.17777778f), 0.06f));
                            s.Append(transform.DOBlendableMoveBy(cc.point(0.044444446f, -0.08888889f), 0.03f));
                            s.SetLoops(45);

                            _lEffect.showBossWords(L.getText("tartarus_word5"));
                        }

                        // Kills are only added to the hero's killQty when stageType is 1.
                        if(myStatus["stageType"].ToInt() == 1){
                            myStatus["killQty"] = myStatus["killQty"].ToInt() + 1;
                        }

                        //死掉才可能有掉落
                        if(isNotPlusColor){
                            _lTiles.tileDropByMonster(m, SM.getTiles());
                        }

                        // Each elite kill is recorded here and later weakens every surviving
                        // monster.
                        if(m["elitetype"].ToInt() != ELITETYPE.normal){
                            appears.Add(m["elitetype"].ToInt());
                        }
                    }

                    // Slime king and tartarus kills end this ray without a normal hurt entry.
                    if(!showInHurtList){
                        break;
                    }

                    monsterQty.Add(JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" + dmg + ",\"ad\":" + 0 +",\"x\":" + mx + ",\"y\":" + my + ",\"hp\":" + m["hp"].ToString() + ",\"c\":\"green\",\"att\":" + m["att"].ToString() + ",\"def\":" + m["def"].ToString() + ",\"isblock\":false}"));

                    // Stop after the first living monster on this ray, whether it was killed or
                    // not.
                    break;
                }
            }
        }

        // Per elite killed, every living monster loses 1 att unless the elite was of the defence
        // type and 1 def unless it was of the attack type; att and def are floored at 0, while
        // origindef is only decremented.
        if(appears.Count > 0){
            for(int k = 0; k < appears.Count; k ++){
                for(int l = 0; l < monsters.Count; l ++){
                    if(!monsters[l].isTrue("isdead")){
                        if(appears[k].ToInt() != ELITETYPE.defence){
                            monsters[l]["att"] = monsters[l]["att"].ToInt() - 1;
                            if(monsters[l]["att"].ToInt() < 0){
                                monsters[l]["att"] = 0;
                            }
                        }
                        if(appears[k].ToInt() != ELITETYPE.attack){
                            monsters[l]["def"] = monsters[l]["def"].ToInt() - 1;
                            if(monsters[l]["def"].ToInt() < 0){
                                monsters[l]["def"] = 0;
                            }
                            monsters[l]["origindef"] = monsters[l]["origindef"].ToInt() - 1;
                        }
                    }
                }
            }
        }

        // Each living mutant orcfighter gains att equal to the number of kills made by this cast,
        // e.g. 3 kills give +3.
        if(killQty > 0){
            for(int l = 0; l < monsters.Count; l ++){
                if(!monsters[l].isTrue("isdead") && SM.isMutant(monsters[l], "orcfighter")){
                    monsters[l]["att"] = monsters[l]["att"].ToInt() + killQty;
                }
            }
        }

        // After 0.4 seconds every living monster heals 10 hp per mutant orcmage killed, capped at
        // maxhp; healVal is negative, so subtracting it raises hp, e.g. 2 such kills turn hp 30
        // into 50.
        if(killYmsMutantOrcMageNum > 0){
            this.scheduleOnce(()=>{
                JsonData items = JsonMapper.ToObject("[]");
                for(int lm = 0; lm < monsters.Count; lm ++){
                    if(!monsters[lm].isTrue("isdead")){

                        int healVal = -killYmsMutantOrcMageNum*10;

                        monsters[lm]["hp"] = monsters[lm]["hp"].ToInt() - healVal;

                        if(monsters[lm]["hp"].ToInt() > monsters[lm]["maxhp"].ToInt()){
                            monsters[lm]["hp"] = monsters[lm]["maxhp"].ToInt();
                        }

                        items.Add(JsonMapper.ToObject("{ \"t\":\"m\",\"d\":" + healVal + ",\"ad\":" + 0 +",\"x\":" + monsters[lm]["x"].ToString() + ",\"y\":" + monsters[lm]["y"].ToString() + ",\"hp\":" + monsters[lm]["hp"].ToString() + ",\"c\":\"heal\",\"att\":" + 0+ ",\"def\":" + 0 + ",\"isblock\":false}"));
                        
                    }
                }
                _lObject.showHurt(items);
                _lEffect.showDamages(items);
                _lObject.updateMonstersAttAndDef(monsters);
            }, 0.4f);
        }

        // Each spawned slime gains att and def from living elites using the same type rules as the
        // debuff above, and is then appended to the shared monster list.
        if(newMons.Count > 0){
            for(int l = 0; l < newMons.Count; l ++){
                for(int k = 0; k < monsters.Count; k ++){
                    if(l != k && !monsters[k].isTrue("isdead")){
                        if(monsters[k]["elitetype"].ToInt() != ELITETYPE.normal){
                            if(monsters[k]["elitetype"].ToInt() != ELITETYPE.defence){
                                newMons[l]["att"] = newMons[l]["att"].ToInt() + 1;
                            }
                            if(monsters[k]["elitetype"].ToInt() != ELITETYPE.attack){
                                newMons[l]["def"] = newMons[l]["def"].ToInt() + 1;
                            }
                        }
                    }
                }

                monsters.Add(newMons[l]);
            }
        }

        // A big boss kill takes priority over the multi-kill line, which needs at least two kills.
        if(bigBossKilled){
            getWords(SM.getStartpoint().x, SM.getStartpoint().y, "killboss");
        }else if(killQty >= 2){
            getWords(SM.getStartpoint().x, SM.getStartpoint().y, "skill2monsters");
        }

        // "dadizhinu" refunds the skill's mp cost when two or more targets were hit, capped at
        // maxmp.
        if(skill["plus"].ToString() == "dadizhinu" && dmgQty >= 2){
            myStatus["mp"] = myStatus["mp"].ToInt() + skill["cost"].ToInt();
            if(myStatus["mp"].ToInt() > myStatus["maxmp"].ToInt()){
                myStatus["mp"] = myStatus["maxmp"].ToInt();
            }
        }

        // The "guruojintang" variants grant armor per target hit, 2 or 3 each, e.g. 3 targets with
        // the second variant give +9, capped at maxarmor.
        if(skill["plus"].ToString() == "guruojintang" || skill["plus"].ToString() == "guruojintang2"){
            if(dmgQty > 0){
                if(skill["plus"].ToString() == "guruojintang"){
                    myStatus["armor"] = myStatus["armor"].ToInt() + dmgQty * 2;
                }else if(skill["plus"].ToString() == "guruojintang2"){
                    myStatus["armor"] = myStatus["armor"].ToInt() + dmgQty * 3;
                }
                
                if(myStatus["armor"].ToInt() > myStatus["maxarmor"].ToInt()){
                    myStatus["armor"] = myStatus["maxarmor"].ToInt();
                }
            }
        }
        _lObject.showHurt(monsterQty);
        _lEffect.showDamages(monsterQty);

        // Any monsters SM creates now are dropped onto the board, tile colours are redrawn and the
        // path is rechecked; this runs after the slimes were placed in the tiles.
        JsonData changes = SM.createNewMonsters();
        if(changes.Count > 0){
            _lObject.DropNewMonsters(changes);
            _lTiles.changeColors(SM.getTiles());
            checkMonsterOnPath(changes);
        }

        // The status refresh runs at 0.5 seconds, after the 0.4-second orcmage heal has been
        // applied.
        this.scheduleOnce(()=>{
            this.updateStatusAfterChange();
        }, 0.5f);
    }

    /// <summary>
    /// Starts the frost skill (slot 1): it gathers the living monsters inside the skill area, plays
    /// a cast effect toward each, and defers the rest to castFrostAfter.
    /// </summary>
    void castFrost () {
        JsonData data = JsonMapper.ToObject("[]");
        JsonData monsters = SM.getMonsters();
        JsonData skill = SM.getStatus()["charsAttr"]["skill"][1];
        Vector3 startPoint = SM.getStartpoint();
        // The area is indexed as area[x][y], and a cell that holds true is inside the skill range.
        JsonData area = SM.getHero().getSkillArea((int)startPoint.x, (int)startPoint.y, skill);
        for(int i = 0; i < monsters.Count; i ++){
            if(!monsters[i].isTrue("isdead")){
                bool canCast = false;
                if(area[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt()].Equals(true)){
                    canCast = true;
                }else{
                    if(monsters[i].isTrue("isBigBoss")){
                        // A big boss counts as hit if any of the other three tiles of its 2x2
                        // block lies in the area.
                        if(area[monsters[i]["x"].ToInt() + 1][monsters[i]["y"].ToInt()].Equals(true) || area[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt() + 1].Equals(true) || area[monsters[i]["x"].ToInt() + 1][monsters[i]["y"].ToInt() + 1].Equals(true)){
                            canCast = true;
                        }
                    }
                }
                if(canCast){
                    float x = monsters[i]["x"].ToFloat();
                    float y = monsters[i]["y"].ToFloat();
                    if(monsters[i].isTrue("isBigBoss")){
                        x += 0.5f;
                        y += 0.5f;
                    }
                    // Each effect entry starts 100 units above the monster's screen position ("s")
                    // and ends at its board coordinates ("e").
                    Vector3 startV = _lEffect.getScreenPosition(x, y);
                    data.Add(JsonMapper.ToObject("{ \"s\":" + cc.p(startV.x, startV.y + 100f).ToJson() + ",\"e\":" + cc.p(x, y).ToJson() + ",\"c\":\"blue\"}"));
                }
            }
        }
        _lEffect.showCaseMagic(data);
        // castFrostAfter runs 0.4 seconds later, after the cast effect has started.
        this.scheduleOnce(()=>{
            castFrostAfter();
        }, 0.4f);
    }
}
