/*
 * Advances the hero one point along the planned path and settles what that step costs and
 * triggers. arriveNextPoint takes the first path point not yet flagged moved, marks it and its
 * board tile as moved, then applies step effects to the shared state held by SM: skin skills,
 * passive bookkeeping, trap damage, stat bonuses and step counts. Ice points hand control to
 * move2NextPoint and charge points to barserkarCharge, ending the call early. Otherwise it packs
 * the step index, projected hero status and monster status into a param object for arriveAfter,
 * delaying that call when the step dealt damage, or schedules gamelost if hp fell to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using System;

public partial class GameLayer : MonoBehaviour
{
  //抵达下一个坐标点
  public void arriveNextPoint(){
    // Once the game is over, further arrivals are ignored so no state changes after the loss.
    if(_state == GAMESTATE.GameOver){
      return;
    }
    List<PathPoint> path = SM.getPath().getPath();
    JsonData status = SM.getStatus();
    _lTiles.showMovingPath(path);//显示路径
     bool isChased = false;//被追逐情况
    int currentStepNum = -1;
    bool isRepeat = false;
    int x = -1,y = -1;

     // Each call consumes exactly one point: the first one without the moved flag. Moved points
     // are skipped, so repeated calls walk the path in order.
     for(int i=0;i<path.Count;i++){//获取当前步数
      if(path[i].moved){
        continue;
      }
      // The flag is set before any effect runs, so an early return below still counts this point
      // as consumed.
      path[i].moved = true;

      if(path[i].isRepeat){
        isRepeat = true;
      }
      currentStepNum = i;
      x = (int)path[i].point.x;
      y = (int)path[i].point.y;

      SM.getTiles()[x][y]["moved"] = true;
      
      // A flash point jumps over passTile, so a living monster on that tile loses defence as it is
      // passed.
      if(path[i].isFlash && SM.isSkin("ninja","ninja2")){//过闪现点
        Vector3 vt = path[i].passTile;
        // Tile types MONSTER and 5 are both treated as carrying a monster record here and in the
        // neighbour check below.
        if(SM.getTiles()[(int)vt.x][(int)vt.y]["type"].ToInt() == (int)TILETYPE.MONSTER || SM.getTiles()[(int)vt.x][(int)vt.y]["type"].ToInt() == 5){
          JsonData monster = SM.getTiles()[(int)vt.x][(int)vt.y]["monster"];
          if(!monster.isTrue("isdead")){
            int ninjaDefLost = 2;
            if(SM.isSkin("ninja2")){
              ninjaDefLost = 3;
            }
            // Current def is clamped at 0, but origindef is lowered without a clamp. Example: def
            // 1 with ninja2 gives 1-3=-2, stored as 0.
            monster["def"] = monster["def"].ToInt() - ninjaDefLost;
            if(monster["def"].ToInt() < 0){
              monster["def"] = 0;
            }
            monster["origindef"] = monster["origindef"].ToInt() - ninjaDefLost;
            // ninjadown accumulates the total defence taken by flashes, starting from 0 on first
            // use.
            if(!monster.isNotNull("ninjadown")){
              monster["ninjadown"] = 0;
            }
            monster["ninjadown"] = monster["ninjadown"].ToInt() + ninjaDefLost;
          }
        }
        _lEffect.showHeroSkill(x,y,L.getText("ninja_skill_label"));
      }
      
      // A charge hands the rest of the step to barserkarCharge, so nothing below runs for this
      // point.
      if(path[i].isBarserkarCharge && SM.isSkin("barserkar","barserkar2")){//冲锋
        barserkarCharge(currentStepNum);
        return;
      }

      // Passive lists get one entry per new step. Repeated points add nothing, so list positions
      // follow the non-repeated steps.
      if(!isRepeat){
        if(SM.hasNewPassive("jinjijiebei","earth")){//进击的杰贝
          int advance = 0;
          // The advance counts only when the point is not ice, the passive applies at this tile
          // and armor is 0 or below. A 0 is still appended otherwise.
          if(!path[i].isIce && SM.isNewPassive("jinjijiebei",x,y) && SM.getStatus()["armor"].ToInt() <= 0){
            advance = 1;
            _lObject.showPassiveAction("jinjijiebei");
          }
          SM.getStatus()["passiveParam"]["jinjijiebei"].Add(advance);
        }
        if(SM.hasNewPassive("baibuchuanyang","earth") || SM.hasNewPassive("baibuchuanyang2","earth")){//天生信徒
          int btcy = 0;
          bool isBTCY=SM.isNewPassive("baibuchuanyang",x,y);
          if(!isBTCY){
             isBTCY=SM.isNewPassive("baibuchuanyang2",x,y);
          }
          if(isBTCY){//周围一格内无固定陷阱且无活着的怪物
            // Default is the eight surrounding tiles. Owning baibuchuanyang2 narrows the check to
            // the four orthogonal ones.
            List<Vector2Int> dirList = new List<Vector2Int>(){new Vector2Int(-1,0),new Vector2Int(1,0),new Vector2Int(0,-1),
              new Vector2Int(0,1),new Vector2Int(-1,1),new Vector2Int(1,1),new Vector2Int(-1,-1),new Vector2Int(1,-1)};
            if(SM.hasNewPassive("baibuchuanyang2","earth")){
              dirList = new List<Vector2Int>(){new Vector2Int(-1,0),new Vector2Int(1,0),new Vector2Int(0,-1),
                new Vector2Int(0,1)};
            }
            // Stays true only if no neighbour holds a fixed trap (canMove not true) or a living
            // monster. Neighbours rejected by noRightTile are not checked.
            bool noRightPlace = true;
            for(int j=0;j<dirList.Count;j++){
              if(!noRightTile(x+dirList[j].x,y+dirList[j].y)){
                JsonData tileData = SM.getTiles()[x+dirList[j].x][y+dirList[j].y];
                if(tileData["type"].ToInt() == (int)TILETYPE.TRAP && !tileData["trap"].isTrue("canMove")){
                  noRightPlace = false;
                }else if(tileData["type"].ToInt() == (int)TILETYPE.MONSTER || tileData["type"].ToInt() == 5){
                  if(!tileData["monster"].isTrue("isdead")){
                    noRightPlace = false;
                  }
                }
              }
            }
            // Ice points never earn the bonus, even with clear surroundings.
            if(!path[i].isIce && noRightPlace){
              btcy = 1;
              _lObject.showPassiveAction("baibuchuanyang");
            }
          }
          SM.getStatus()["passiveParam"]["baibuchuanyang"].Add(btcy);
        }
      }
      
      // On ice the hero keeps sliding. move2NextPoint takes over and the rest of this arrival is
      // skipped.
      if(path[i].isIce){
        move2NextPoint(true);
        return;
      }
      // Only the first unmoved point is processed per call.
      break;
    }
    if(!isRepeat){
      TASK.move(SM.getTiles()[x][y]);
    }
    // For gothic skins, each living monster flagged isExciting is reset: the flag is cleared and
    // origindef raised by 1, or by 2 at skin rank 3 or higher.
    if(SM.isSkin("gothic","gothic2")){
      JsonData monsters = SM.getMonsters();
      int recoverHp = 1;
      if(SM.getSkinRank() >= 3){
        recoverHp = 2;
      }
      for(int i=0;i<monsters.Count;i++){
        if(!monsters[i].isTrue("isdead") && monsters[i].isTrue("isExciting")){
          monsters[i]["isExciting"]=false;
          SM.getMonsters()[i]["origindef"] = SM.getMonsters()[i]["origindef"].ToInt() + recoverHp;
          // def is restored to the new origindef, then clamped at 0 in case origindef was
          // negative.
          SM.getMonsters()[i]["def"] = SM.getMonsters()[i]["origindef"];
          if(SM.getMonsters()[i]["def"].ToInt() < 0){
            SM.getMonsters()[i]["def"] = 0;
          }
        }
      }
    }

    // istatus and monsterStatus are the projected states at currentStepNum. Bonuses below are
    // written into istatus, not into the live status.
    JsonData istatus = getStatusOnPath(SM.getStatus(),path,SM.getTiles(),currentStepNum);//新的hero状态
    JsonData monsterStatus = getMonsterStatusOnPath(path,SM.getMonsters(),currentStepNum);//新的怪兽状态

    int acrossDamage = 0;//经过伤害                                           

    JsonData tiles = SM.getTiles();
    
    if(!isRepeat){
      //判断游侠
      if(SM.isSkin("ranger") && path[currentStepNum].showSkill){
        _lEffect.showHeroSkill(x,y,L.getText("ranger_skill_label"));
      }
      // When the boss flags bosshit at this step, passing costs one extra damage.
      if(SM.hasBoss("darkknight") && monsterStatus[SM.getBossNumber()].isTrue("bosshit")){//黑暗骑士boss增加
        acrossDamage ++;
        JsonData boss = SM.getBoss();
        _lEffect.showBossSkill(boss["x"].ToInt()+0.5f,boss["y"].ToInt()+0.5f,L.getText("darkknight_skill_label"),true);
      }
      
      
      // Every trap on the board is checked: if its attack area for its position and form covers
      // the arrival tile, its damage is added.
      for(int i=0;i<tiles.Count;i++){
        for(int j=0;j< tiles[i].Count;j++){
          if(tiles[i][j]["type"].ToInt() == (int)TILETYPE.TRAP){
            if(I.TRAP[tiles[i][j]["trap"]["name"].ToString()].getAttackArea(
              i,j,tiles[i][j]["trap"]["form"].ToInt()
            )[x][y].Equals(true)){
              // Despite its name, canPass true means the damage applies. Any of these terrain
              // passives active at this tile cancels trap damage.
              bool canPass = true;
              if(
                SM.isNewPassive("tahuoxingxue",x,y)||
                SM.isNewPassive("tahuoxingxue2",x,y)||
                SM.isNewPassive("tahuoxingxue3",x,y) ||
                SM.isNewPassive("panbingzhe",x,y) ||
                SM.isNewPassive("panbingzhe2",x,y) ||
                SM.isNewPassive("panbingzhe3",x,y) ||
                SM.isNewPassive("handizhanxue",x,y) ||
                SM.isNewPassive("handizhanxue2",x,y) ||
                SM.isNewPassive("handizhanxue3",x,y)
              ){
                canPass = false;
              }
              if(canPass){
                int atk = I.TRAP[tiles[i][j]["trap"]["name"].ToString()].getDamage();
                acrossDamage+=atk;
                TASK.hurt(JsonMapper.ToObject("{ \"d\":"+atk.ToString()+",\"isblock\":false}"),tiles[i][j]["trap"]);//触发陷阱的损伤
              }              
            }
            // Every trap's display is refreshed, whether or not it hit.
            _lObject.updateTrap(tiles[i][j]["trap"]);
          }
        }
      }
    }

    // Only the final point of the path grants zhagen's +4 earth defence, but its effect is shown
    // only on non-repeat steps.
    if(SM.isNewPassive("zhagen",x,y) && currentStepNum==path.Count-1){
      istatus["charsAttr"]["earth"]["def"] = istatus["charsAttr"]["earth"]["def"].ToInt() + 4;
      if(!isRepeat){
        _lObject.showPassiveAction("zhagen");
      }
    }
    
    // A step costs one energy unless one of the cases below clears this flag.
    bool pathLoseEnergy = true;
    // Standing in Smoke (hasBuff returns 1) makes a non-repeated step free.
    if(!isRepeat && SM.hasBuff("Smoke",cc.p(x,y)) == 1){
      pathLoseEnergy = false;
    }
    // A hero with a matching terrain passive on a movable trap tile moves there for free. Level 2
    // gives +2 att, level 3 gives +2 att and +2 def, and the base level only shows the effect.
    if(tiles[x][y]["type"].ToInt() == (int)TILETYPE.TRAP && tiles[x][y]["trap"].isTrue("canMove")){//在移动陷阱上面
      if(
        SM.isNewPassive("tahuoxingxue",x,y)||
        SM.isNewPassive("tahuoxingxue2",x,y)||
        SM.isNewPassive("tahuoxingxue3",x,y) ||
        SM.isNewPassive("panbingzhe",x,y) ||
        SM.isNewPassive("panbingzhe2",x,y) ||
        SM.isNewPassive("panbingzhe3",x,y)   ||
        SM.isNewPassive("handizhanxue",x,y) || 
        SM.isNewPassive("handizhanxue2",x,y) ||
        SM.isNewPassive("handizhanxue3",x,y)
      ){
        if(SM.isNewPassive("tahuoxingxue",x,y)||SM.isNewPassive("tahuoxingxue2",x,y)||SM.isNewPassive("tahuoxingxue3",x,y)){
          if(SM.isNewPassive("tahuoxingxue2",x,y)){
            istatus["charsAttr"]["fire"]["att"] = istatus["charsAttr"]["fire"]["att"].ToInt() + 2;
          }else if(SM.isNewPassive("tahuoxingxue3",x,y)){
            istatus["charsAttr"]["fire"]["att"] = istatus["charsAttr"]["fire"]["att"].ToInt() + 2;
            istatus["charsAttr"]["fire"]["def"] = istatus["charsAttr"]["fire"]["def"].ToInt() + 2;
          }
          _lObject.showPassiveAction("tahuoxingxue");
        }
        if(SM.isNewPassive("panbingzhe",x,y)||SM.isNewPassive("panbingzhe2",x,y)||SM.isNewPassive("panbingzhe3",x,y)){
          if(SM.isNewPassive("panbingzhe2",x,y)){
            istatus["charsAttr"]["water"]["att"] = istatus["charsAttr"]["water"]["att"].ToInt() + 2;
          }else if(SM.isNewPassive("panbingzhe3",x,y)){
            istatus["charsAttr"]["water"]["att"] = istatus["charsAttr"]["water"]["att"].ToInt() + 2;
            istatus["charsAttr"]["water"]["def"] = istatus["charsAttr"]["water"]["def"].ToInt() + 2;
          }
          _lObject.showPassiveAction("panbingzhe");
        }
        if(SM.isNewPassive("handizhanxue",x,y)|| SM.isNewPassive("handizhanxue2",x,y)|| SM.isNewPassive("handizhanxue3",x,y)){
          if(SM.isNewPassive("handizhanxue2",x,y)){
            istatus["charsAttr"]["earth"]["att"] = istatus["charsAttr"]["earth"]["att"].ToInt() + 2;
          }else if(SM.isNewPassive("handizhanxue3",x,y)){
            istatus["charsAttr"]["earth"]["att"] = istatus["charsAttr"]["earth"]["att"].ToInt() + 2;
            istatus["charsAttr"]["earth"]["def"] = istatus["charsAttr"]["earth"]["def"].ToInt() + 2;
          }
          _lObject.showPassiveAction("handizhanxue");
        }
        pathLoseEnergy = false;
      }
    }

    // Fly tiles never cost energy. Fairy skins also show their skill when the point is marked
    // isFly.
    if(path[currentStepNum].isFlyTile){
      pathLoseEnergy = false;
      if(SM.isSkin("fairy","fairy2") && path[currentStepNum].isFly){
         _lEffect.showHeroSkill(x,y,L.getText("fairy_skill_label"));
      }
    }
    
    // qixi makes only the first such step free: isFirstFire is cleared on use.
    if(SM.isNewPassive("qixi",x,y) && status["passiveParam"].isTrue("isFirstFire")){
      pathLoseEnergy = false;
      status["passiveParam"]["isFirstFire"] = false;
      _lObject.showPassiveAction("qixi");
    }

    if(isRepeat){
      pathLoseEnergy = false;
    }

    if(pathLoseEnergy){
      SM.getStatus()["charsAttr"]["step"] = SM.getStatus()["charsAttr"]["step"].ToInt() - 1;
    }
    // maxstep drops on every arrival, even when step does not. Both are then copied into istatus
    // so the projected status shows the live counts.
    SM.getStatus()["charsAttr"]["maxstep"] = SM.getStatus()["charsAttr"]["maxstep"].ToInt() - 1;
    istatus["charsAttr"]["step"] = SM.getStatus()["charsAttr"]["step"].ToInt();
    istatus["charsAttr"]["maxstep"] = SM.getStatus()["charsAttr"]["maxstep"].ToInt();

    JsonData param = new JsonData();
    param["currentStepNum"] = currentStepNum;
    param["istatus"] = istatus;
    param["monsters"] = monsterStatus;
    param["passiveAction"] = null;

    if(acrossDamage > 0){
      // Monk with armor caps trap damage at 2 and shows the skill. Example: 5 incoming damage
      // becomes 2.
      if(SM.isSkin("monk") && status["armor"].ToInt() > 0 && acrossDamage > 2){//巨力王者
        acrossDamage = 2;
        _lEffect.showHeroSkill(x,y,L.getText("monk_skill_label"));
      }
      _lTiles.tileArrive(x,y);
      // heroHurt lowers status in place and reports whether the armor broke.
      bool isBroken = heroHurt(status,acrossDamage);
      
      if(status["hp"].ToInt() > 0){
        // A low combined hp plus armor (5 or less) shows the behurt line in preference to the
        // armor-broken line.
        if(status["hp"].ToInt()+status["armor"].ToInt() <= 5){//狂暴状态
          getWords(x,y,"behurt");
        }else if(isBroken){//破盾
          getWords(x,y,"armorbroken");
        }
      }
      
      // On death, gamelost runs after 1 second. Otherwise arriveAfter runs after 0.3 seconds with
      // false, leaving time for the damage display.
      if(status["hp"].ToInt() <= 0){
        this.scheduleOnce(()=>{
          gamelost();
        },1.0f);
      }else{
        this.scheduleOnce(()=>{
          arriveAfter(param,false);        
        },0.3f);
      }
     
      // istatus is refreshed with the post-damage hp and armor, since it was computed before the
      // hurt.
      istatus["hp"] = status["hp"].ToInt();
      istatus["armor"] = status["armor"].ToInt();
      _lObject.heroHurtByStep(acrossDamage,status["hp"].ToInt(),x,y);//移动过陷阱，陷阱上的损伤  

      _lEffect.showDamages(JsonMapper.ToObject("[{ \"d\":"+acrossDamage.ToString()+",\"x\":"+x.ToString()+",\"y\":"+y.ToString()+"}]"));      
    
      _lUI.updateHP(status["hp"].ToInt(),  status["maxhp"].ToInt());
      _lUI.updateArmor(status["armor"].ToInt(),status["maxarmor"].ToInt());
      
    }else if(!isChased ){
      // Without damage, arriveAfter runs at once. The flag is true only for non-repeated steps.
      arriveAfter(param,!isRepeat);//移动后的还有多少步骤，同时用处为对位置的延后处理，防止一直煞了
    }
    
    // The UI and monsters are updated from the projected states on every path that reaches here.
    _lUI.updateStatus(istatus,true,false);
    _lObject.updateMonsters(monsterStatus);//monster更新状态
  }

}
