/*
 * Keeps the game's missions in static fields. Init loads the template, and initMission must run
 * after it to build the working missions from a copy of that template. The saved per-mission
 * fields isShow, locked and task isFin are merged in, and canPlay is set only for missions listed
 * as playable. saveMission writes that playable set back into the unfinished game and stores the
 * persistent per-mission fields separately.
 */
using UnityEngine;
using LitJson;
using System;

public class MISSION {
    static bool ready;
    static JsonData originmissions;
    static JsonData missions;

    // 初始化
    public static void Init() {
        string filename = "Mission";
        originmissions = JsonMapper.ToObject(Resources.Load<TextAsset>("Json/" + filename).text);
        ready = true;
    }

    // 取得任务
    public static JsonData getMission() {
        return missions;
    }
	public static JsonData getOriginMission() {
        return originmissions;
    }

    public static void initMission() {
		// Missions to mark playable: from the saved game when one is being continued, otherwise a
		// single starting mission.
		JsonData originMission = new JsonData();
        JsonData currentMission = new JsonData();
		missions = Tool.copyJson(originmissions);
		
		JsonData currentDB = DB.getCurrent();
		if(!currentDB.ToJson().Equals("") && currentDB["gamestate"].ToInt()!=2){	//存在currentgame且继续游戏时
			originMission = currentDB["mission"];
		}else{		//不存在
			// A mapStart value outside 0 to 3 leaves no mission playable.
			int num = SM.getStatus()["mapStart"].ToInt();
			switch(num){
			case 0:	//如果开始地图为A,开始任务为A-1
				originMission["A-1"] = JsonMapper.ToObject("{ \"canPlay\":true}"); break;
			case 1:	//如果开始地图为G,开始任务为G-1
				originMission["G-1"] = JsonMapper.ToObject("{\"canPlay\":true}"); break;
			case 2:	//如果开始地图为F,开始任务为F-1
				originMission["F-1"] = JsonMapper.ToObject("{\"canPlay\":true}"); break;
			case 3:	//如果开始地图为D,开始任务为D-1
				originMission["D-1"] = JsonMapper.ToObject("{\"canPlay\":true}"); break;
			}
		}
		
        // Saved isShow, locked and task state; if none is stored, no fields are merged.
        JsonData currentMissionDB = DB.getMission();
        if(!currentMissionDB.ToJson().Equals("")){
            currentMission = currentMissionDB;
        }
        foreach(string key in missions.Keys) {
            if(currentMission.ContainsKey(key)){
                missions[key]["isShow"] = currentMission[key]["isShow"];
                missions[key]["locked"] = currentMission[key]["locked"];
                if(missions[key].ContainsKey("task")){
                    // Copies task state by position, so saved tasks must line up with the
                    // template's task order.
                    for (int i = 0; i < missions[key]["task"].Count; i++) {
                        if(currentMission[key].ContainsKey("task")){
                            missions[key]["task"][i]["isFin"] = currentMission[key]["task"][i]["isFin"];
                        }
                    }
                }
            }
            if(originMission.ContainsKey(key) && originMission[key].isTrue("canPlay")){
                missions[key]["canPlay"] = true;
            }else {
                missions[key]["canPlay"] = false;
            }
        }
    }
    
    public static void saveMission() {
    	JsonData current = DB.getCurrent();
    	// Only an unfinished game (gamestate other than 2) records which missions are playable.
    	if(!current.isNull() && current["gamestate"].ToInt()!=2){	//存在currentgame且继续游戏时
    		JsonData cache = JsonMapper.ToObject("{}");
        	foreach(string key in missions.Keys) {
	            if(missions[key].isTrue("canPlay")){
	                cache[key] = JsonMapper.ToObject("{\"canPlay\":true}");
	            }
	        }
    		current["mission"] = cache;
    		DB.saveCurrent(current);
    	}
    	
        JsonData mission = new JsonData();
        
        foreach(string key in missions.Keys) {
            mission[key] = new JsonData();
            mission[key]["isShow"] = missions[key]["isShow"];
            // Stored as a bool, so a missing "locked" is saved as false.
            mission[key]["locked"] = missions[key].isTrue("locked");
            if(missions[key].ContainsKey("task")){
                mission[key]["task"] = JsonMapper.ToObject("[]");
                for (var i = 0; i < missions[key]["task"].Count; i++) {
                    mission[key]["task"].Add(JsonMapper.ToObject("{ \"isFin\":"+missions[key]["task"][i].isTrue("isFin").ToLowerString()+"}"));
                }
            }
        }
        DB.saveMission(mission);
    }
    
}
