/*
 * Describes and applies a change to one of three scroll counters in SM.getStatus()["scrolls"],
 * chosen by param["scroll"] or at random. The sign of the first qty value sets the wording and
 * colour: a negative value is a loss in red, zero or more is a gain in green. randomScroll runs in
 * prepare for randomfirst or in doEffect for randomafter. _lastRandom lets one pick carry over to
 * the next draw.
 */
using System; 
using UnityEngine;
using LitJson;
using System.Linq;

public class orScroll:iEventOption {
  public orScroll(GameObject obj):base(obj){ }
  /// <summary>
  /// Holds a pick saved for reuse when sameWithNext is set; -1 means no pick is pending.
  /// </summary>
  private int _lastRandom = -1;
  
  public override string getDesc(JsonData param) {
    string str = "";
    if (param.isNotNull("percent") && param["percent"].ToInt() < 100) {
      str = (param["percent"]) + "% :";
    }
    bool isGood = true;
    if (param["qty"][0].ToInt() < 0) {
      isGood = false;
      str = str + " " + L.getText("event_lost");
    }
    else {
      str = str + " " + L.getText("event_get");
    }
    if (param["qty"].Count == 1) {
      str += Mathf.Abs(param["qty"][0].ToInt());
    }
    else {
      str = str + Mathf.Abs(param["qty"][0].ToInt()) + " ~ " + Mathf.Abs(param["qty"][1].ToInt()) + "";
    }
    string vs = "";
    if (Tool.isTrue(param, "scroll", "randomafter")) {
      vs = L.getText("event_random");
    }
    else {
      // For a fixed scroll, the name comes from the charsAttr skill entry at the same index as the
      // counter.
      vs = "「" + L.getText(SM.getStatus()["charsAttr"]["skill"][param["scroll"].ToInt()]["name"]) + "」";
    }
    str += L.getText("event_scrolls", vs);

    string strColor = str;
    if (isGood) {
      strColor = "<color=#8ee94cff>" + str + "</color>";
    }
    else {
      strColor = "<color=#f6667fff>" + str + "</color>";
    }

    return strColor;
  }
  
  public override JsonData doEffect(JsonData param, int showIndex) {
    bool isGood = true;
    string result = "";
    if (param["qty"][0].ToInt() < 0) {
      isGood = false;
      result += L.getText("event_lost");
    }
    else {
      result += L.getText("event_get");
    }
    int num = 0;
    if (param["qty"].Count == 1) {
      num = param["qty"][0].ToInt();
    }
    else {
      int min = Mathf.Min(param["qty"][0].ToInt(), param["qty"][1].ToInt());
      int max = Mathf.Max(param["qty"][0].ToInt(), param["qty"][1].ToInt());
      // With qty [-3,-1] the ordered range is -3..-1, and Range(-3, 0) yields -3, -2 or -1.
      num = UnityEngine.Random.Range(min, max+1);
    }
    result += Mathf.Abs(num);
    if (Tool.isTrue(param, "scroll", "randomafter")) {
      randomScroll(param);
    }
    result += L.getText("event_scrolls", "「" + L.getText(SM.getStatus()["charsAttr"]["skill"][param["scroll"].ToInt()]["name"].ToString()) + "」");
    // The counter is raised by num and then floored at 0, so a counter of 2 with num -3 ends at 0
    // rather than -1.
    SM.getStatus()["scrolls"][param["scroll"].ToInt()] = SM.getStatus()["scrolls"][param["scroll"].ToInt()].ToInt() + num;
    if (SM.getStatus()["scrolls"][param["scroll"].ToInt()].ToInt() < 0) {
      SM.getStatus()["scrolls"][param["scroll"].ToInt()] = 0;
    }

    string sResult = result;
    JsonData cResult = cc.color(255, 255, 255).toJsonObject();
    if (isGood) {
      cResult = cc.color(142, 233, 76).toJsonObject();
    }
    else {
      cResult = cc.color(246, 102, 127).toJsonObject();
    }

    return new LitJson.JsonData() {
      ["str"] = sResult,
      ["index"] = showIndex,
      ["color"] = cResult,
    };
  }

  private void randomScroll(JsonData param) {
    int rand;
    // A saved pick is used once and cleared, so the next draw is random again unless this param
    // also sets sameWithNext.
    if (_lastRandom != -1) {
      rand = _lastRandom;
      _lastRandom = -1;
    }
    else {
      JsonData goodScroll = LitJson.JsonMapper.ToObject("[]");
      int num = param["qty"][0].ToInt();
      if (param["qty"].Count > 1) {
        num = param["qty"][1].ToInt();
      }
      // Only the first three counters are considered, and one qualifies if it stays at 0 or above
      // after adding num. For example, counters [0,2,1] with qty [-2] allow only index 1.
      for (int i = 0; i < 3; i++) {
        if (SM.getStatus()["scrolls"][i].ToInt() + num >= 0) {
          goodScroll.Add(i);
        }
      }
      if (goodScroll.Count > 0) {
        rand = goodScroll[UnityEngine.Random.Range(0, goodScroll.Count)].ToInt();
      }
      else {
        // When no counter qualifies, any of the three is picked anyway.
        rand = UnityEngine.Random.Range(0, 3);
      }
    }
    param["scroll"] = rand;
    if (param.isTrue("sameWithNext")) {
      _lastRandom = rand;
    }
  }

  public override void prepare(JsonData param) {
    if (Tool.isTrue(param, "scroll", "randomfirst")) {
      randomScroll(param);
    }
  }

  public override bool isEnabled(JsonData param) {
    bool enabled = true;
    int num = param["qty"][0].ToInt();
    if (param["qty"].Count > 1) {
      num = param["qty"][1].ToInt();
    }
    // For randomafter the option is enabled if at least one of the three counters can absorb num.
    // For a fixed scroll, only that scroll's counter is checked.
    if (Tool.isTrue(param, "scroll", "randomafter")) {
      enabled = false;
      for (int i = 0; i < 3; i++) {
        if (SM.getStatus()["scrolls"][i].ToInt() + num >= 0) {
          enabled = true;
        }
      }
    }
    else {
      if (SM.getStatus()["scrolls"][param["scroll"].ToInt()].ToInt() + num < 0) {
        enabled = false;
      }
    }
    return enabled;
  }
}
