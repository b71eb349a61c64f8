/*
 * Describes and applies an event option that passes every card in param["card"] to SM.addCard,
 * flagged tempToUse and not upgraded. getDesc and doEffect use the same colouring rule: isGood
 * true gives green, isGood present but not true gives red. With no isGood key, getDesc leaves the
 * text uncoloured and doEffect returns white.
 */
using UnityEngine;
using LitJson;

public class orBattleAttr:iEventOption {
  public orBattleAttr(GameObject obj) : base(obj) { }

  public override string getDesc(JsonData param) {
    string str = "";
    // A percent prefix appears only below 100, so 60 gives "60% :" while 100 or more shows none.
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
    for (int i = 0; i < param["card"].Count; i++) {
      JsonData cardData = param["card"][i];
      cardData["tempToUse"] = true;
      cardData["hasup"] = false;
      SM.addCard(cardData, true);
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
