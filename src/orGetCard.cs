/*
 * Describes and grants cards for an event option, either from a fixed list in param["card"] or
 * from a random draw. Drawing runs in prepare for the randomfirst case or inside doEffect for
 * randomafter. Both paths overwrite param["card"] with the result of CM.getRandomEventCard, which
 * doEffect then reads. Each name goes through CM.getOneNewCard with the shared isUp flag and then
 * to SM.addCard with false.
 */
using System; 
using UnityEngine;
using LitJson;
using System.Linq;

public class orGetCard:iEventOption {
  public orGetCard(GameObject obj):base(obj){ }
  public override string getDesc(JsonData param) {
    string str = "";
    if (param.isNotNull("percent") && param["percent"].ToInt() < 100) {
      str = (param["percent"]) + "% :";
    }
    // A label overrides all generated text. Without one, a randomafter draw is described by its
    // quantity and filters, because the cards are not yet chosen.
    if (param.isNotNull("label")) {
      str = str + " " + L.getText(param["label"].ToString()) + " ";
    }
    else if (Tool.isTrue(param, "random", "randomafter")) {
      str = str + " " + L.getText("event_get");
      if (param["qty"].Count == 1) {
        str += Mathf.Abs(param["qty"][0].ToInt());
      }
      else {
        // Signs are dropped for display, so qty [-2,3] reads "2 ~ 3".
        str = str + Mathf.Abs(param["qty"][0].ToInt()) + " ~ " + Mathf.Abs(param["qty"][1].ToInt()) + "";
      }

      string ct = L.getText("event_random");
      // Each non-empty filter list appends one bracketed group whose entries are joined by "/", in
      // the order rank, type, element.
      if (param.isNotNull("rank") && param["rank"].Count > 0) {
        string rankStr = "";
        for (int i = 0; i < param["rank"].Count; i++) {
          if (i > 0) {
            rankStr += "/";
          }
          rankStr += L.getText("cardrank_" + param["rank"][i]);
        }
        rankStr = "(" + rankStr + ")";
        ct += rankStr;
      }
      if (param.isNotNull("type") && param["type"].Count > 0) {
        string typeStr = "";
        for (int i = 0; i < param["type"].Count; i++) {
          if (i > 0) {
            typeStr += "/";
          }
          typeStr += L.getText("cardtypesimple_" + param["type"][i]);
        }
        typeStr = "(" + typeStr + ")";
        ct += typeStr;
      }
      if (param.isNotNull("element") && param["element"].Count > 0) {
        string eStr = "";
        for (int i = 0; i < param["element"].Count; i++) {
          if (i > 0) {
            eStr += "/";
          }
          eStr += L.getText(param["element"][i] + "_simple");
        }
        eStr = "(" + eStr + L.getText("event_element") + ")";
        ct += eStr;
      }
      str = str + L.getText("event_cards", ct) + " ";
    }
    else {
      str = str + " " + L.getText("event_getCard");
      for (int i = 0; i < param["card"].Count; i++) {
        // Here param["card"] holds plain names, unlike orLostCard and orUpCard, where each entry
        // is an object with a name field.
        string cardStr = L.getText(param["card"][i]);
        if (param.isTrue("isUp")) {
          cardStr += "+";
        }
        str = str + "「" + cardStr + "」";
      }
    }

    return str;
  }
  
  public override JsonData doEffect(JsonData param, int showIndex) {
    string result = "";
    result += L.getText("event_getCard");
    // The draw happens before the loop, so the freshly chosen cards are both named in the result
    // and added.
    if (Tool.isTrue(param, "random", "randomafter")) {
      randomCard(param);
    }
    for (int i = 0; i < param["card"].Count; i++) {
      string cardStr = L.getText(param["card"][i].ToString());
      if (param.isTrue("isUp")) {
        cardStr += "+";
      }
      result = result + "「" + cardStr + "」";
      SM.addCard(CM.getOneNewCard(param["card"][i].ToString(), param.isTrue("isUp")), false);
    }

    JsonData cResult = cc.color(255, 255, 255).toJsonObject();

    return new LitJson.JsonData() {
      ["str"] = result,
      ["index"] = showIndex,
      ["color"] = cResult,
    };
  }
  public override void prepare(JsonData param) {
    if (Tool.isTrue(param, "random", "randomfirst")) {
      randomCard(param);
    }
  }
  public override bool isEnabled(JsonData param) {
    return true;
  }
  private void randomCard(JsonData param) {
    JsonData newCards = LitJson.JsonMapper.ToObject("[]");
    // With qty [3,1] the range is reordered to 1..3, and Range(1, 4) returns 1, 2 or 3 because the
    // int overload excludes its upper bound.
    int num = param["qty"][0].ToInt();
    if (param["qty"].Count > 1) {
      int min = Mathf.Min(param["qty"][0].ToInt(), param["qty"][1].ToInt());
      int max = Mathf.Max(param["qty"][0].ToInt(), param["qty"][1].ToInt());
      num = UnityEngine.Random.Range(min, max+1);
    }
    param["card"] = CM.getRandomEventCard(SM.getStatus()["cardPool"], param.get("card"), num, param.get("type"), param.get("element"), param.get("rank"));
  }
}
