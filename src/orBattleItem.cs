/*
 * Describes and applies an option that changes named status values listed in param["item"]. It
 * uses the same percent prefix and isGood colouring as the other battle options. doEffect walks
 * each item, records the current value under attrMax, and then either adds value to it or
 * overwrites it.
 */
using UnityEngine;
using LitJson;

public class orBattleItem:iEventOption {
  public orBattleItem(GameObject obj) : base(obj) { }

  public override string getDesc(JsonData param) {
    string str = "";
    if (param.isNotNull("percent") && param["percent"].ToInt() < 100) {
      str = (param["percent"]) + "% :";
    }
    str = str + " " + L.getText(param["label"].ToString()) + " ";

    string strColor = str;
    if (param.isTrue("isGood")) {
      strColor = "<color=#8ee94cff>" + str + "</color>";
    }
    else if (param.ContainsKey("isGood")) {
      strColor = "<color=#f6667fff>" + str + "</color>";
    }

    return strColor;
  }

  public override JsonData doEffect(JsonData param, int showIndex) {
    string result = "";
    result = result + " " + L.getText(param["label"].ToString()) + " ";
    for (int i = 0; i < param["item"].Count; i++) {
      JsonData ob = param["item"][i];
      // The old value is stored in attrMax before the change, so attrMax keeps the value each
      // named entry had before this event.
      SM.getStatus()["attrMax"][ob["name"].ToString()] = SM.getStatus()[ob["name"].ToString()];
      // With isadd, a current 5 and value 3 give 8; without it, the value 3 replaces the 5
      // outright.
      if (ob.isTrue("isadd")) {
        SM.getStatus()[ob["name"].ToString()] = SM.getStatus()[ob["name"].ToString()].ToInt() + ob["value"].ToInt();
      }
      else {
        SM.getStatus()[ob["name"].ToString()] = ob["value"];
      }
    }

    string sResult = result;
    JsonData cResult = cc.color(255, 255, 255).toJsonObject();
    if (param.isTrue("isGood")) {
      cResult = cc.color(142, 233, 76).toJsonObject();
    }
    else if (param.ContainsKey("isGood")) {
      cResult = cc.color(246, 102, 127).toJsonObject();
    }

    return new LitJson.JsonData() {
      ["str"] = sResult,
      ["index"] = showIndex,
      ["color"] = cResult,
    };
  }
  public override void prepare(JsonData param) {
    
  }
  public override bool isEnabled(JsonData param) {
    return true;
  }

}
