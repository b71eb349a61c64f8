/*
 * Describes and removes cards from SM.getCards() for an event option, using a fixed list or a
 * random selection from CM.removeRandomEventCard. As in orGetCard, prepare draws for randomfirst
 * and doEffect draws for randomafter, and each stores the result in param["card"]. doEffect then
 * removes one matching deck entry per listed card. isEnabled checks beforehand that enough cards
 * match the filters.
 */
using System; 
using UnityEngine;
using LitJson;
using System.Linq;

public class orLostCard:iEventOption {
  public orLostCard(GameObject obj):base(obj){ }
  public override string getDesc(JsonData param) {
    string str = "";
    if (param.isNotNull("percent") && param["percent"].ToInt() < 100) {
      str = (param["percent"]) + "% :";
    }
    // A label replaces the generated text. A randomafter selection is described by its quantity
    // and filters, because the cards are picked only in doEffect.
    if (param.isNotNull("label")) {
      str = str + " " + L.getText(param["label"].ToString()) + " ";
    }
    else if (Tool.isTrue(param, "random", "randomafter")) {
      str = str + " " + L.getText("event_lost");
      if (param["qty"].Count == 1) {
        str += Mathf.Abs(param["qty"][0].ToInt());
      }
      else {
        str = str + Mathf.Abs(param["qty"][0].ToInt()) + " ~ " + Mathf.Abs(param["qty"][1].ToInt()) + "";
      }
      
      string ct = L.getText("event_random");
      // Filters are appended in the order rank, type, element, each non-empty list as one
      // bracketed group joined by "/".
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
      str = str + " " + L.getText("event_lostCard");
      for (int i = 0; i < param["card"].Count; i++) {
        // Fixed entries are objects with name and hasup, so an upgraded card is shown with "+".
        string cardStr = L.getText(param["card"][i]["name"].ToString());
        if (param["card"][i].isTrue("hasup")) {
          cardStr += "+";
        }
        str = str + "「" + cardStr + "」";
      }
    }

    return str;
  }
  
  public override JsonData doEffect(JsonData param, int showIndex) {
    string result = "";
    result += L.getText("event_lostCard");
    if (Tool.isTrue(param, "random", "randomafter")) {
      randomCard(param);
    }
    for (int i = 0; i < param["card"].Count; i++) {
      JsonData ob = param["card"][i];
      string cardStr = L.getText(ob["name"].ToString());
      if (ob.isTrue("hasup")) {
        cardStr += "+";
      }
      result = result + "「" + cardStr + "」";
      // A match needs both the name and the upgrade state, so an entry with hasup true removes
      // only an upgraded copy. The break removes at most one copy per listed entry, and a card not
      // found in the deck is still named in the result.
      for (int j = 0; j < SM.getCards().Count; j++) {
        if (SM.getCards()[j]["name"].ToString() == ob["name"].ToString() &&
          SM.getCards()[j].isTrue("hasup") == ob.isTrue("hasup")) {
          SM.removeCard(j);
          break;
        }
      }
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
    bool enabled = true;
    // The check uses the second qty value, so qty [1,3] needs three eligible cards even though
    // doEffect may draw only one.
    int num = param["qty"][0].ToInt();
    if (param["qty"].Count > 1) {
      num = param["qty"][1].ToInt();
    }
    // The option is disabled when fewer cards come back than num. Only the count of this call's
    // result is used.
    if (CM.removeRandomEventCard(SM.getCards(), param.get("card"), num, param.get("type"), param.get("element"), param.get("rank")).Count < num) {
      enabled = false;
    }
    return enabled;
  }

  private void randomCard(JsonData param) {
    JsonData newCards = LitJson.JsonMapper.ToObject("[]");
    int num = param["qty"][0].ToInt();
    if (param["qty"].Count > 1) {
      int min = Mathf.Min(param["qty"][0].ToInt(), param["qty"][1].ToInt());
      int max = Mathf.Max(param["qty"][0].ToInt(), param["qty"][1].ToInt());
      num = UnityEngine.Random.Range(min, max+1);
    }
    param["card"] = CM.removeRandomEventCard(SM.getCards(), param.get("card"), num, param.get("type"), param.get("element"), param.get("rank"));
  }
}
