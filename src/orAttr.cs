using UnityEngine;
using LitJson;

public class orAttr:iEventOption {
  public orAttr(GameObject obj) : base(obj) { }

  /// <summary>
  /// Same text rule as orBattleItem: the percent prefix below 100, the label, and green, red or no
  /// colour from isGood.
  /// </summary>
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

  /// <summary>
  /// Each attr entry {type, value} changes the run's status for good, the way an attribute boost
  /// does (AttributeGetEventLayer): hp and mp move the current value, the max and attrMax; armor
  /// moves maxarmor and attrMax; any other type (mov, gold, gem) moves that status number. A
  /// negative value is a loss.
  /// </summary>
  public override JsonData doEffect(JsonData param, int showIndex) {
    string result = "";
    result = result + " " + L.getText(param["label"].ToString()) + " ";
    JsonData status = SM.getStatus();
    for (int i = 0; i < param["attr"].Count; i++) {
      string type = param["attr"][i]["type"].ToString();
      int value = param["attr"][i]["value"].ToInt();
      if (type == "hp" || type == "mp") {
        status[type] = status[type].ToInt() + value;
        status["max" + type] = status["max" + type].ToInt() + value;
        status["attrMax"][type] = status["attrMax"][type].ToInt() + value;
      }
      else if (type == "armor") {
        status["maxarmor"] = status["maxarmor"].ToInt() + value;
        status["attrMax"]["armor"] = status["attrMax"]["armor"].ToInt() + value;
      }
      else {
        status[type] = status[type].ToInt() + value;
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
  /// <summary>
  /// A loss is offered only when the number it lowers stays at 0 or more, and hp above 0: 30 gold
  /// cannot pay 50, and hp 5 cannot lose 5.
  /// </summary>
  public override bool isEnabled(JsonData param) {
    bool enabled = true;
    for (int i = 0; i < param["attr"].Count; i++) {
      string type = param["attr"][i]["type"].ToString();
      int value = param["attr"][i]["value"].ToInt();
      if (type == "armor") {
        type = "maxarmor";
      }
      int left = SM.getStatus()[type].ToInt() + value;
      if (value < 0 && (left < 0 || (type == "hp" && left == 0))) {
        enabled = false;
      }
    }
    return enabled;
  }
}
