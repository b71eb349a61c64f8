/*
 * Fills the map screen's heads-up display from the status in SM.getStatus() and the stars in
 * DB.getOption(), and opens or closes the mission and stone detail panels. updateInfo does a full
 * refresh, including the class icon, scroll icons and hints. updateUI rewrites only the values
 * that change during play. Both end by showing exactly one of the two level buttons. Both panels
 * close through one hide routine, so opening either panel first closes whichever is open.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class MapUILayer : MonoBehaviour
{
    public Image classIcon = null;
    public Text classLabel = null;
    public HintSpr classHint = null;
    public Text hpLabel = null;
    public Text armorLabel = null;
    public Text mpLabel = null;
    public Text stepLabel = null;
    public Text goldLabel = null;
    public Text gemLabel = null;
    /// <summary>
    /// scrolls, scrollLabels and scrollHints are read with the same index, so the last two need at
    /// least as many entries as scrolls.
    /// </summary>
    public Image[] scrolls = null;
    public Text[] scrollLabels = null;
    public HintSpr[] scrollHints = null;
    public Text fireLabel = null;
    public Text waterLabel = null;
    public Text earthLabel = null;
    public Text cardNumLabel = null;
    public MissionInfo missionInfo;
    public StoneInfo stoneInfo;
    public LvlButton lvlbutton;
    public LvlSkillButton lvlskillbutton;

    void Start()
    {

    }

    void Update()
    {

    }

    public void updateInfo()
    {
        JsonData config = SM.getStatus();
        Sprite spr = Resources.Load("Image/icon/" + SM.getHero().getClassPng(), typeof(Sprite)) as Sprite;
        classIcon.GetComponent<Image>().sprite = spr;
        classLabel.text = SM.getHero().getSkinName(config["skin"].ToInt());
        // Only monk, mage and archer set a shadow colour; any other class keeps whatever colour
        // the label already had.
        if (config["class"].ToString() == "monk")
        {
            classLabel.GetComponent<Shadow>().effectColor = (Color)cc.color(184, 113, 115);
        }
        else if (config["class"].ToString() == "mage")
        {
            classLabel.GetComponent<Shadow>().effectColor = (Color)cc.color(120, 122, 180);
        }
        else if (config["class"].ToString() == "archer")
        {
            classLabel.GetComponent<Shadow>().effectColor = (Color)cc.color(98, 167, 82);
        }
        // The hint gets a null first argument and a text key built from the talent plus _desc.
        classHint.setTextName(null, SM.getStatus()["talent"] + "_desc");
        hpLabel.text = config["hp"] + "/" + config["maxhp"];
        armorLabel.text = config["maxarmor"] + "";
        mpLabel.text = config["mp"] + "/" + config["maxmp"];
        stepLabel.text = config["mov"] + "";
        goldLabel.text = config["gold"] + "";
        gemLabel.text = config["gem"] + "";
        JsonData userconfig = DB.getOption();
        // Index 1 of each stars entry is the one shown; updateTask in the mission map raises both
        // index 0 and index 1 when a task is newly finished.
        fireLabel.text = userconfig["stars"]["fire"][1] + "";
        waterLabel.text = userconfig["stars"]["water"][1] + "";
        earthLabel.text = userconfig["stars"]["earth"][1] + "";
        // Each scroll slot i takes its icon, name and hint text from charsAttr.skill[i] and its
        // count from scrolls[i] in the status.
        for (int i = 0; i < scrolls.Length; i++)
        {
            Sprite sprScroll = Resources.Load("Image/icon/" + config["charsAttr"]["skill"][i]["png"], typeof(Sprite)) as Sprite;
            scrolls[i].GetComponent<Image>().sprite = sprScroll;
            scrollLabels[i].text = config["scrolls"][i] + "";
            scrollHints[i].setTextName(config["charsAttr"]["skill"][i]["name"] + "", config["charsAttr"]["skill"][i]["name"] + " Desc 1");
        }
        cardNumLabel.text = SM.getCards().Count + "";

        // Whether lvlskill is present decides which level button is visible; the hidden one gets
        // no new info.
        if (config.isNotNull("lvlskill"))
        {
            lvlskillbutton.gameObject.SetActive(true);
            lvlbutton.gameObject.SetActive(false);
            lvlskillbutton.setInfo(config);
        }
        else
        {
            lvlbutton.gameObject.SetActive(true);
            lvlskillbutton.gameObject.SetActive(false);
            lvlbutton.setInfo(config);
        }
    }

    public void showMissionInfo(JsonData mission)
    {
        hideMissionInfo();
        missionInfo.showMissionInfo(mission);
    }

    /// <summary>
    /// Plays the sound and hides both panels only if one of them is visible, so calling it with
    /// nothing open is silent.
    /// </summary>
    public void hideMissionInfo()
    {
        if (missionInfo.gameObject.activeSelf || stoneInfo.gameObject.activeSelf)
        {
            Tool.playSE("se_attackfly");
            missionInfo.gameObject.SetActive(false);
            stoneInfo.gameObject.SetActive(false);
        }
    }

    public void showStoneInfo(JsonData tile)
    {
        hideMissionInfo();
        stoneInfo.showStoneInfo(tile);
    }

    /// <summary>
    /// Unlike updateInfo, this leaves icons, class, hints and skill data untouched and always
    /// writes exactly three scroll counts, indexes 0 to 2.
    /// </summary>
    public void updateUI()
    {
        JsonData config = SM.getStatus();
        hpLabel.text = config["hp"] + "/" + config["maxhp"];
        armorLabel.text = config["maxarmor"] + "";
		mpLabel.text = config["mp"] + "/" + config["maxmp"];
        stepLabel.text = config["mov"] + "";
        goldLabel.text = config["gold"] + "";
        gemLabel.text = config["gem"] + "";
        scrollLabels[0].text = config["scrolls"][0] + "";
        scrollLabels[1].text = config["scrolls"][1] + "";
        scrollLabels[2].text = config["scrolls"][2] + "";
        cardNumLabel.text = SM.getCards().Count + "";
        JsonData userconfig = DB.getOption();
        fireLabel.text = userconfig["stars"]["fire"][1] + "";
        waterLabel.text = userconfig["stars"]["water"][1] + "";
        earthLabel.text = userconfig["stars"]["earth"][1] + "";

        if (config.isNotNull("lvlskill"))
        {
            lvlskillbutton.gameObject.SetActive(true);
            lvlbutton.gameObject.SetActive(false);
            lvlskillbutton.setInfo(config);
        }
        else
        {
            lvlbutton.gameObject.SetActive(true);
            lvlskillbutton.gameObject.SetActive(false);
            lvlbutton.setInfo(config);
        }
    }

    /// <summary>
    /// Only passes the current status to the level button; MissionMapLayer.expIncrease changes the
    /// experience values before calling this.
    /// </summary>
    public void expIncrease()
    {
        JsonData user = SM.getStatus();
        lvlbutton.increase(user);
    }

    /// <summary>
    /// Refreshes the skill button from the current status even if it is hidden.
    /// </summary>
    public void showLvlSkill()
    {
        JsonData user = SM.getStatus();
        lvlskillbutton.setInfo(user);
    }
}
