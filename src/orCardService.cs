/*
 * Maps an option's numeric type 0 to 3 to one of the text keys event_removecard, event_copycard,
 * event_upgradecard and event_changecard. doEffect does no card work itself: it sends
 * showServiceLayerByEvent up the GameObject hierarchy and returns an empty, white result.
 * isEnabled blocks type 0 or type 2 when SM.canDeleteCard or SM.canUpgradeCard returns false.
 */
using UnityEngine;
using LitJson;

public class orCardService:iEventOption {
  public orCardService(GameObject obj):base(obj){ }
  public override string getDesc(JsonData param) {
    string str = "";
    if (param.isNotNull("percent") && param["percent"].ToInt() < 100) {
      str = (param["percent"]) + "% :";
    }
    // Any other type matches no case and adds no label, leaving only the percent prefix.
    switch (param["type"].ToInt()) {
      case 0:
        str = str + " " + L.getText("event_removecard") + " ";
        break;
      case 1:
        str = str + " " + L.getText("event_copycard") + " ";
        break;
      case 2:
        str = str + " " + L.getText("event_upgradecard") + " ";
        break;
      case 3:
        str = str + " " + L.getText("event_changecard") + " ";
        break;
    }
    return str;
  }
  public override JsonData doEffect(JsonData param, int showIndex) {
    string result = "";
    // 去费用0就表示自由调用，发生削除、强化之类的
    string cValue = "{\"cost\":0,\"index\":" + param["type"] + "}";
    _obj.SendMessageUpwards("showServiceLayerByEvent", cValue);

    JsonData cResult = cc.color(255, 255, 255).toJsonObject();

    return new LitJson.JsonData() {
      ["str"] = result,
      ["index"] = showIndex,
      ["color"] = cResult,
    };
  }
  public override void prepare(JsonData param) {
    
  }
  public override bool isEnabled(JsonData param) {
    bool enabled = true;
    if (param["type"].ToInt() == 0) {
      if (SM.canDeleteCard() == false) {
        enabled = false;
      }
    }
    else if (param["type"].ToInt() == 2) {
      if (SM.canUpgradeCard() == false) {
        enabled = false;
      }
    }
    return enabled;
  }
}
