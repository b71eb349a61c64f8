/*
 * Describes and applies an option that adds each listed card by name. Each card is built fresh
 * through CM.getOneNewCard, flagged forceToUse and handed to SM.addCard. getDesc and doEffect
 * build the same text, adding "+" to upgraded cards and wrapping each name in 「」. doEffect's
 * colour is always white.
 */
using UnityEngine;
using LitJson;

public class orBattleCard:iEventOption {
  public orBattleCard(GameObject obj) : base(obj) { }
  public override string getDesc(JsonData param) {
    string str = "";
    if (param.isNotNull("percent") && param["percent"].ToInt() < 100) {
      str = (param["percent"]) + "% :";
    }
    str = str + " " + L.getText("event_forceToUse");
    for (int i = 0; i < param["card"].Count; i++) {
      string cardStr = L.getText(param["card"][i]["name"].ToString());
      if (param["card"][i].isTrue("hasup")) {
        cardStr += "+";
      }
      str = str + "「" + cardStr + "」";
    }
    str += " ";

    return str;
  }
  
  public override JsonData doEffect(JsonData param, int showIndex) {
    string result = "";
    result += L.getText("event_forceToUse");
    for (int i = 0; i < param["card"].Count; i++) {
      string cardStr = L.getText(param["card"][i]["name"].ToString());
      if (param["card"][i].isTrue("hasup")) {
        cardStr += "+";
      }
      result = result + "「" + cardStr + "」";

      // The card is rebuilt from only its name and hasup flag, so other fields of the param entry
      // are not carried over; forceToUse is the only field set here.
      JsonData cardData = CM.getOneNewCard(param["card"][i]["name"].ToString(), param["card"][i].isTrue("hasup"));
      cardData["forceToUse"] = true;
      SM.addCard(cardData, true);
    }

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
    return true;
  }
}
