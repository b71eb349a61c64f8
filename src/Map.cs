/*
 * Loads the map JSON once into a static field that getMap returns, and fills the public stoneList
 * with six fixed strings; Init must run first, or both stay null.
 */
using UnityEngine;
using LitJson;

public class Map {
    static bool ready;
	
    static JsonData mapArray;
    public static string[] stoneList;
    // 初始化
    public static void Init() {
        string filename = "Map";
        mapArray = JsonMapper.ToObject(Resources.Load<TextAsset>("Json/" + filename).text);
		
		stoneList = new string[]{"x15-y35","x23-y30","x23-y46","x33-y36","x34-y13","x14-y13"};
       ready = true;
    }
    // 取得地图
    public static JsonData getMap() {
        return mapArray;
    }
}
