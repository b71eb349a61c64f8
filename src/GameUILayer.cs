/*
 * Drives the stage HUD from a status JSON object. loadStage runs initStatus once to load the class
 * icon, skill scrolls, element cards and hotkey hints, then runs updateStatus to fill the hp,
 * armor, mp, step and element readouts. Later changes go through the updateStatus overloads or the
 * narrower updateHP, updateArmor, updateMP, updateStep and updateSkill. The three element cards
 * are always moved together into one of four layouts, chosen by which of fire, water or earth is
 * shown. Opening the skill layer or the monster card pushes the cards to the hidden layout, and
 * hideMonsterInfoCard restores it. showTarot spawns a short-lived animated card.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class GameUILayer : MonoBehaviour {
    public Image _classIcon;
    public Text _classLabel;
    public HintSpr _classHint;
    public HintSpr _goHint;
    public HintSpr _cancelHint;
    public HintSpr _missionHint;
    public HintSpr _pauseHint;
    public Text _hpLabel;
    public Text _armorLabel;
    public Text _mpLabel;
    public Text _stepLabel;
    /// <summary>
    /// These are the three skill slots. _scroll and _scrollHints are indexed 0 to 2 in the same
    /// order as status charsAttr.skill.
    /// </summary>
    public Scroll[] _scroll;
    public HintSpr[] _scrollHints;
    public Image _elementIcon;
    public Text _attLabel;
    public Text _defLabel;
    /// <summary>
    /// Index 0 is the fire card, 1 is water and 2 is earth, matching the keys that initStatus and
    /// updateStatus pass to each.
    /// </summary>
    public ElementCard[] _elementInfo;
    public Button _pauseButton;
    public Button _helpButton;
    public Button _infoButton;
    public Button _goButton;
    public Button _undoButton;
    public GameObject _hintRoute;
    public ScrollLayer _scrollLayer;
    public ElementInfoLayer _lElementInfo;
    public MonsterInfoCard _monsterCard;
    /// <summary>
    /// This overlay is switched on by updateRedBlood when hp plus armor is 5 or less.
    /// </summary>
    public GameObject _redblood;

    void Start ()
    {

    }

    void Update ()
    {
    }
    
    /// <summary>
    /// initStatus must run first, because it sets up the scrolls and cards that updateStatus then
    /// fills.
    /// </summary>
    public void loadStage(JsonData status)
    {
        initStatus(status);
        updateStatus(status, false, true);
    }

    /// <summary>
    /// The element cards go to their hidden positions while the skill layer is open. hideSkillLayer
    /// here only hides the scroll layer; showElementCard is what restores the card layout.
    /// </summary>
    public void showSkillLayer(int mp, JsonData skill, int skillNum)
    {
        _scrollLayer.showSkillLayer(mp, skill, skillNum);
        _elementInfo[0].setPosition(EleCardPos.NOSHOW_0);
        _elementInfo[1].setPosition(EleCardPos.NOSHOW_1);
        _elementInfo[2].setPosition(EleCardPos.NOSHOW_2);
    }
    public void hideSkillLayer()
    {
        _scrollLayer.hideSkillLayer();
    }
    /// <summary>
    /// Rebuilds the layout from the cards' own isShow state. The first showing card, checked from 0
    /// to 2, takes SHOW_SHOW, and the other two take SHOW_0 and SHOW_1 in index order. For example,
    /// if card 1 shows, card 0 gets SHOW_0 and card 2 gets SHOW_1. With no card showing, all three
    /// go to NOSHOW.
    /// </summary>
    public void showElementCard(){
        if (_elementInfo[0].isShow()){
            _elementInfo[0].setPosition(EleCardPos.SHOW_SHOW);
            _elementInfo[1].setPosition(EleCardPos.SHOW_0);
            _elementInfo[2].setPosition(EleCardPos.SHOW_1);
        } else if (_elementInfo[1].isShow()){
            _elementInfo[0].setPosition(EleCardPos.SHOW_0);
            _elementInfo[1].setPosition(EleCardPos.SHOW_SHOW);
            _elementInfo[2].setPosition(EleCardPos.SHOW_1);
        } else if (_elementInfo[2].isShow()){
            _elementInfo[0].setPosition(EleCardPos.SHOW_0);
            _elementInfo[1].setPosition(EleCardPos.SHOW_1);
            _elementInfo[2].setPosition(EleCardPos.SHOW_SHOW);
        }else{
            _elementInfo[0].setPosition(EleCardPos.NOSHOW_0);
            _elementInfo[1].setPosition(EleCardPos.NOSHOW_1);
            _elementInfo[2].setPosition(EleCardPos.NOSHOW_2);
        }
    }
    /// <summary>
    /// True while the scroll layer's object is active; initStatus turns that object off.
    /// </summary>
    public bool isShowingSkill()
    {
        return _scrollLayer.gameObject.activeSelf;
    }
    /// <summary>
    /// Reads status.charsAttr.skill[0..2], the fire, water and earth entries under both charsAttr
    /// and passive, and class, skin and talent, so each of these must be present.
    /// </summary>
    public void initStatus(JsonData status)
    {
        // Resources.Load returns null for a missing path, which leaves the class icon with no
        // sprite.
        Sprite classIcon = Resources.Load("Image/icon/" + SM.getHero().getClassPng(), typeof(Sprite)) as Sprite;
        _classIcon.GetComponent<Image>().sprite = classIcon;

        _scroll[0].setInfo(status["charsAttr"]["skill"][0], 0);
        _scroll[1].setInfo(status["charsAttr"]["skill"][1], 1);
        _scroll[2].setInfo(status["charsAttr"]["skill"][2], 2);
        _elementInfo[0].init(status["charsAttr"]["fire"], status["passive"]["fire"]);
        _elementInfo[1].init(status["charsAttr"]["water"], status["passive"]["water"]);
        _elementInfo[2].init(status["charsAttr"]["earth"], status["passive"]["earth"]);
        // Starting with the skill layer inactive makes isShowingSkill return false right after
        // loading.
        _scrollLayer.gameObject.SetActive(false);
        _elementInfo[0].setPosition(EleCardPos.NOSHOW_0);
        _elementInfo[1].setPosition(EleCardPos.NOSHOW_1);
        _elementInfo[2].setPosition(EleCardPos.NOSHOW_2);
        _classLabel.text = I.HERO[status["class"].ToString()].getSkinName(status["skin"].ToInt());
        _classHint.setTextName(null, status["talent"] + "_desc");
        JsonData keyImf = DB.getHotkey();
        // The title reads the skill name followed by [skill hotkey][use:use hotkey]. The
        // description key is the skill name, " Desc " and its skilllv, so a level 2 skill named
        // Fireball gives the key "Fireball Desc 2".
        _scrollHints[0].setTextString(L.getText(status["charsAttr"]["skill"][0]["name"].ToString()) + "[" + Tool.getKeyName(keyImf["skill1"].ToString()) + "][" + L.getText("use") + ":" + Tool.getKeyName(keyImf["skill1use"].ToString()) + "]", L.getText(status["charsAttr"]["skill"][0]["name"] + " Desc " + status["charsAttr"]["skill"][0]["skilllv"]));
        _scrollHints[1].setTextString(L.getText(status["charsAttr"]["skill"][1]["name"].ToString()) + "[" + Tool.getKeyName(keyImf["skill2"].ToString()) + "][" + L.getText("use") + ":" + Tool.getKeyName(keyImf["skill2use"].ToString()) + "]", L.getText(status["charsAttr"]["skill"][1]["name"] + " Desc " + status["charsAttr"]["skill"][1]["skilllv"]));
        _scrollHints[2].setTextString(L.getText(status["charsAttr"]["skill"][2]["name"].ToString()) + "[" + Tool.getKeyName(keyImf["skill3"].ToString()) + "][" + L.getText("use") + ":" + Tool.getKeyName(keyImf["skill3use"].ToString()) + "]", L.getText(status["charsAttr"]["skill"][2]["name"] + " Desc " + status["charsAttr"]["skill"][2]["skilllv"]));
        _elementIcon.gameObject.SetActive(false);
        _lElementInfo.gameObject.SetActive(false);
        // With no tasks the info button is hidden, and nothing in this class shows it again.
        if (TASK.getTasks().Count == 0)
        {
            _infoButton.gameObject.SetActive(false);
        }
        _goHint.setTextString(L.getText("hintspr_gotitle") + "[" + Tool.getKeyName(keyImf["go"].ToString()) + "]", L.getText("hintspr_go"));
        // The cancel title lists the right click as well as the cancel hotkey.
        _cancelHint.setTextString(L.getText("hintspr_undotitle") + "[" + L.getText("rightclick") + "][" + Tool.getKeyName(keyImf["cancel"].ToString()) + "]", L.getText("hintspr_undo"));
        _missionHint.setTextString(L.getText("hintspr_infotitle") + "[" + Tool.getKeyName(keyImf["mission"].ToString()) + "]", L.getText("hintspr_info"));
        _pauseHint.setTextString(L.getText("hintspr_pausetitle") + "[" + Tool.getKeyName(keyImf["menu"].ToString()) + "]", L.getText("hintspr_pause"));
    }
    /// <summary>
    /// Both short overloads forward to the full one, passing false for the flags they omit.
    /// </summary>
    public void updateStatus(JsonData status)
    {
        updateStatus(status,false,false);
    }
    public void updateStatus(JsonData status, bool isMoving)
    {
        updateStatus(status, isMoving, false);
    }
    public void updateStatus(JsonData status,bool isMoving, bool isLoadStage)
    {
        // Each resource shows as current/max, for example "7/10".
        _hpLabel.text = status["hp"] + "/" + status["maxhp"];
        _armorLabel.text = status["armor"] + "/" + status["maxarmor"];
        _mpLabel.text = status["mp"] + "/" + status["maxmp"];
        // Step counts above 99 display as "-", so 100 shows "-" while 99 shows "99".
        _stepLabel.text = "" + (status["charsAttr"]["step"].ToInt() > 99?"-":status["charsAttr"]["step"]);
        // Only the first element with isshow set, checked in the order fire, water, earth, drives
        // the icon and the att/def labels. With none set, both labels show "-" and the icon is
        // hidden.
        if (status["charsAttr"]["fire"].isTrue("isshow"))
        {
            Sprite classIcon = Resources.Load("Image/icon/icon_fire", typeof(Sprite)) as Sprite;
            _elementIcon.GetComponent<Image>().sprite = classIcon;
            _elementIcon.gameObject.SetActive(true);
            _attLabel.text = status["charsAttr"]["fire"]["att"].ToString();
            _defLabel.text = status["charsAttr"]["fire"]["def"].ToString();
        }
        else if (status["charsAttr"]["water"].isTrue("isshow"))
        {
            Sprite classIcon = Resources.Load("Image/icon/icon_water", typeof(Sprite)) as Sprite;
            _elementIcon.GetComponent<Image>().sprite = classIcon;
            _elementIcon.gameObject.SetActive(true);
            _attLabel.text = status["charsAttr"]["water"]["att"].ToString();
            _defLabel.text = status["charsAttr"]["water"]["def"].ToString();
        }
        else if (status["charsAttr"]["earth"].isTrue("isshow"))
        {
            Sprite classIcon = Resources.Load("Image/icon/icon_earth", typeof(Sprite)) as Sprite;
            _elementIcon.GetComponent<Image>().sprite = classIcon;
            _elementIcon.gameObject.SetActive(true);
            _attLabel.text = status["charsAttr"]["earth"]["att"].ToString();
            _defLabel.text = status["charsAttr"]["earth"]["def"].ToString();
        }
        else
        {
            _elementIcon.gameObject.SetActive(false);
            _attLabel.text = "-";
            _defLabel.text = "-";
        }


        // Every skill scroll receives the current mp together with its own skill data.
        _scroll[0].updateSkill(status["charsAttr"]["skill"][0],status["mp"].ToInt());
        _scroll[1].updateSkill(status["charsAttr"]["skill"][1],status["mp"].ToInt());
        _scroll[2].updateSkill(status["charsAttr"]["skill"][2],status["mp"].ToInt());
        _elementInfo[0].setInfo(status["charsAttr"]["fire"], status["passive"]["fire"]);
        _elementInfo[1].setInfo(status["charsAttr"]["water"], status["passive"]["water"]);
        _elementInfo[2].setInfo(status["charsAttr"]["earth"], status["passive"]["earth"]);

        // Uses the same four layouts as showElementCard and the same fire, water, earth priority.
        // The choice comes from the status isshow flags here rather than from the cards' isShow.
        if(status["charsAttr"]["fire"].isTrue("isshow")){
            _elementInfo[0].setPosition(EleCardPos.SHOW_SHOW);
            _elementInfo[1].setPosition(EleCardPos.SHOW_0);
            _elementInfo[2].setPosition(EleCardPos.SHOW_1);
        }else if(status["charsAttr"]["water"].isTrue("isshow")){
            _elementInfo[0].setPosition(EleCardPos.SHOW_0);
            _elementInfo[1].setPosition(EleCardPos.SHOW_SHOW);
            _elementInfo[2].setPosition(EleCardPos.SHOW_1);
        }else if(status["charsAttr"]["earth"].isTrue("isshow")){
            _elementInfo[0].setPosition(EleCardPos.SHOW_0);
            _elementInfo[1].setPosition(EleCardPos.SHOW_1);
            _elementInfo[2].setPosition(EleCardPos.SHOW_SHOW);
        }else{
            _elementInfo[0].setPosition(EleCardPos.NOSHOW_0);
            _elementInfo[1].setPosition(EleCardPos.NOSHOW_1);
            _elementInfo[2].setPosition(EleCardPos.NOSHOW_2);
        }
    }
    public void showElementInfoLayer(string element, JsonData info, string charclass, JsonData passive)
    {
        _lElementInfo.init(element, info, charclass, passive);
    }
    /// <summary>
    /// Hides the element cards while the monster card is up; hideMonsterInfoCard brings them back
    /// through showElementCard.
    /// </summary>
    public void showMonsterInfoCard(JsonData monster)
    {
        _monsterCard.gameObject.SetActive(true);
        _monsterCard.updateInfo(monster);
        _elementInfo[0].setPosition(EleCardPos.NOSHOW_0);
        _elementInfo[1].setPosition(EleCardPos.NOSHOW_1);
        _elementInfo[2].setPosition(EleCardPos.NOSHOW_2);

    }
    public void hideMonsterInfoCard()
    {
        _monsterCard.gameObject.SetActive(false);
        showElementCard();
    }
    /// <summary>
    /// Toggles all five buttons and the three skill scrolls together. setGoEnabled,
    /// setCancelEnabled and setPauseEnabled each switch only a subset, with the pause switch also
    /// covering the info and help buttons.
    /// </summary>
    public void setButtonsEnabled(bool enabled)
    {
        _goButton.interactable = enabled;        
        _pauseButton.interactable = enabled;
        _infoButton.interactable = enabled;
        _helpButton.interactable = enabled;
        _undoButton.interactable = enabled;
        _scroll[0].setEnabled(enabled);
        _scroll[1].setEnabled(enabled);
        _scroll[2].setEnabled(enabled);
    }
    public void setGoEnabled(bool enabled)
    {
        _goButton.interactable = enabled;  
    }
    public void setCancelEnabled(bool enabled)
    {
        _undoButton.interactable = enabled;
    }
    public void setPauseEnabled(bool enabled)
    {
        _pauseButton.interactable = enabled;
        _infoButton.interactable = enabled;
        _helpButton.interactable = enabled;
    }
    /// <summary>
    /// updateRedBlood reads hp and armor from SM.getStatus(), not from these arguments, so that
    /// status must already hold the new values.
    /// </summary>
    public void updateHP(int hp, int maxhp)
    {
        _hpLabel.text = hp +"/"+ maxhp;
        updateRedBlood();
    }
    public void updateArmor(int armor, int maxarmor)
    {
        _armorLabel.text = armor + "/" + maxarmor;
        updateRedBlood();
    }
    /// <summary>
    /// Unlike updateStatus, this leaves the skill scrolls untouched. Call updateSkill when they
    /// need the new mp value.
    /// </summary>
    public void updateMP(int mp, int maxmp)
    {
        _mpLabel.text = mp +"/"+ maxmp;
    }
    /// <summary>
    /// Applies the same rule as updateStatus, showing any step count over 99 as "-".
    /// </summary>
    public void updateStep(JsonData status)
    {
        _stepLabel.text = "" + (status["charsAttr"]["step"].ToInt() > 99 ? "-" : status["charsAttr"]["step"].ToString());
    }

    /// <summary>
    /// For example, hp 3 and armor 2 sum to 5 and show the overlay, while hp 4 and armor 2 sum to 6
    /// and hide it.
    /// </summary>
    private void updateRedBlood()
    {
        _redblood.SetActive(SM.getStatus()["hp"].ToInt() + SM.getStatus()["armor"].ToInt() <= 5);
    }
    public void showTarot(JsonData tarot,Vector3 point)
    {
        // The card is parented to this layer, so point and the tween targets are in this layer's
        // local space.
        GameObject tarotUI = Instantiate(Resources.Load("Prefabs/Tarot") as GameObject, transform);
        tarotUI.GetComponent<Goods>().setCanTouch(false);
        tarotUI.GetComponent<Goods>().init(tarot);
		Goods info = tarotUI.GetComponent<Goods>();
		// A tarot with id 0 gets its detail text tinted red.
		if (tarot["id"].ToInt() == 0)
		{
			info.getDetail().color = new Color32(255,134,134,255);
		}
        // The card starts at 15% size; the scale sequence grows it to 1.25 and later shrinks it to
        // zero.
        tarotUI.transform.localScale = new Vector3(0.15f, 0.15f, 1);
        tarotUI.transform.localPosition = point;
        // Position path: rise 10 units, move to (100, 0), then after a 2 s delay drop to 50 units
        // below the start point.
        Sequence move = DOTween.Sequence();
        move.Append(tarotUI.transform.DOBlendableLocalMoveBy(new Vector3(0, +10, 0), 0.5f));
        move.Append(tarotUI.transform.DOLocalMove(new Vector3(100,0, 0), 0.5f));
        move.Append(tarotUI.transform.DOLocalMove(point - new Vector3(0, 50, 0), 0.4f).SetDelay(2.0f));
        Sequence scale = DOTween.Sequence();
        scale.Append(tarotUI.transform.DOScale(new Vector3(1.25f, 1.25f, 1), 0.5f).SetDelay(0.5f));
        scale.Append(tarotUI.transform.DOScale(Vector3.zero, 0.4f).SetDelay(2.0f));
        // 0.5 + 0.5 + 2 + 0.4 adds up to 3.4 s, the lifetime given to Destroy.
        Destroy(tarotUI,3.4f);
    }

    /// <summary>
    /// Refreshes only the three skill scrolls with the current mp, leaving the labels and element
    /// cards as they are.
    /// </summary>
    public void updateSkill(JsonData status)
    {
        _scroll[0].updateSkill(status["charsAttr"]["skill"][0], status["mp"].ToInt());
        _scroll[1].updateSkill(status["charsAttr"]["skill"][1], status["mp"].ToInt());
        _scroll[2].updateSkill(status["charsAttr"]["skill"][2], status["mp"].ToInt());
    }

    public void showHideHintRoute(bool isShow)
    {
       _hintRoute.SetActive(isShow);
    }
}
