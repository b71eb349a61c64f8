/*
 * Describes and applies an event option that upgrades cards already in SM.getCards(), from a fixed
 * list or from CM.upgradeRandomEventCard. prepare draws for randomfirst and doEffect draws for
 * randomafter, and both write param["card"]. doEffect then marks the first non-upgraded deck card
 * of each listed name as hasup. Both the description and the result text get the same green colour
 * tag, while the returned color field stays white.
 */
using System; 
using UnityEngine;
using LitJson;
using System.Linq;

public class orUpCard:iEventOption {
  public orUpCard(GameObject obj):base(obj){ }
  public override string getDesc(JsonData param) {
    string str = "";
    if (param.isNotNull("percent") && param["percent"].ToInt() < 100) {
      str = (param["percent"]) + "% :";
    }
    // A label takes precedence over generated text. A randomafter option is described by its
    // quantity and filters because the cards are chosen later.
    if (param.isNotNull("label")) {
      str = str + " " + L.getText(param["label"].ToString()) + " ";
    }
    else if (Tool.isTrue(param, "random", "randomafter")) {
      str = str + " " + L.getText("event_up");
      if (param["qty"].Count == 1) {
        str += Mathf.Abs(param["qty"][0].ToInt());
      }
      else {
        str = str + Mathf.Abs(param["qty"][0].ToInt()) + " ~ " + Mathf.Abs(param["qty"][1].ToInt()) + "";
      }

      string ct = L.getText("event_random");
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
      str = str + " " + L.getText("event_upCard");
      for (int i = 0; i < param["card"].Count; i++) {
        string cardStr = L.getText(param["card"][i]["name"].ToString());
        str = str + "「" + cardStr + "」";
      }
    }

    // The whole description is always green; there is no isGood check here.
    return "<color=#8ee94cff>" + str + "</color>";
  }
  
  public override JsonData doEffect(JsonData param, int showIndex) {
    string result = "";
    result += L.getText("event_upCard");
    if (Tool.isTrue(param, "random", "randomafter")) {
      randomCard(param);
    }
    for (int i = 0; i < param["card"].Count; i++) {
      JsonData ob = param["card"][i];
      string cardStr = L.getText(ob["name"].ToString());
      // Only a copy that is not yet upgraded qualifies, and the break limits the upgrade to one
      // copy per entry. A name with no such copy is left out of the result text, unlike
      // orLostCard, which names every entry.
      for (int j = 0; j < SM.getCards().Count; j++) {
        if (SM.getCards()[j]["name"].ToString() == ob["name"].ToString() &&
          !SM.getCards()[j].isTrue("hasup")) {
          result = result + "「" + cardStr + "」";
          SM.getCards()[j]["hasup"] = true;
          break;
        }
      }
    }

    JsonData cResult = cc.color(255, 255, 255).toJsonObject();

    return new LitJson.JsonData() {
      ["str"] = "<color=#8ee94cff>" + result + "</color>",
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
    // The check runs only when isNotNull("random") holds; fixed lists are always enabled.
    if (param.isNotNull("random")) {
      int num = param["qty"][0].ToInt();
      if (param["qty"].Count > 1) {
        // The second qty value is the requirement, so qty [1,2] needs two upgradable matches.
        num = param["qty"][1].ToInt();
      }
      // The option is disabled when fewer cards come back than num. Only the count of this call's
      // result is used.
      if (CM.upgradeRandomEventCard(SM.getCards(), param.get("card"), num, param.get("type"), param.get("element"), param.get("rank")).Count < num) {
        enabled = false;
      }
    }
    return enabled;
  }

  private void randomCard(JsonData param) {
    JsonData newCards = LitJson.JsonMapper.ToObject("[]");
    int num = param["qty"][0].ToInt();
    if (param["qty"].Count > 1) {
      int min = Mathf.Min(param["qty"][0].ToInt(), param["qty"][1].ToInt());
      int max = Mathf.Max(param["qty"][0].ToInt(), param["qty"][1].ToInt());
      // qty [2,1] is reordered to 1..2, and Range(1, 3) gives 1 or 2 because the int overload
      // excludes its upper bound.
      num = UnityEngine.Random.Range(min, max+1);
    }
    param["card"] = CM.upgradeRandomEventCard(SM.getCards(), param.get("card"), num, param.get("type"), param.get("element"), param.get("rank"));
  }
}
