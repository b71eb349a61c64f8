/*
 * Binds one JSON card record to a card prefab and then answers pointer calls. It writes element
 * art, title, rank, type, attack, defense, icons and descriptions into child objects found by
 * name. init has to run first, because showHideDetail, reverse and INFO-mode clicks read the
 * stored record and the suit and skill flags it sets. Hovering enlarges the card, raises it above
 * its siblings and shows the highlight and side panels. A left-button release sends a message up
 * the hierarchy carrying either the index or the record as JSON text, and reverse flips the card
 * with a scale tween.
 */
using System;
using LitJson;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour {
    /// <summary>
    /// Highlight shown while hovered; init also tints its Image by the card's element.
    /// </summary>
    public GameObject _light;

    // 卡牌数据
    JsonData cardInfo;

    public bool canSelect = true;

    public AudioClip mouseInSe; // hover到卡片上
    public AudioClip mousedownSe; // 点击卡片时

    /// <summary>
    /// Chooses what MouseClick sends; setIndex switches it to INDEX, so setClickType(INFO) must be
    /// called afterwards to send the record again.
    /// </summary>
    CardClickType _clickType = CardClickType.INFO;

    private int _index;
    /// <summary>
    /// Name of the method SendMessageUpwards invokes on this object and its ancestors when the card
    /// is clicked.
    /// </summary>
    string _callFunc = "selectCard";

    private bool _isSelected = false;
    /// <summary>
    /// True while noSoundForSeconds is in effect; it mutes the hover and click sounds.
    /// </summary>
    private bool _isNoSound = false;
    /// <summary>
    /// When false, MouseEnter and MouseExit do nothing; see setCanTouch.
    /// </summary>
    bool _canTouch = true;

    /// <summary>
    /// Set by init from whether the suit and skill texts are non-empty; they gate every later show,
    /// hide and placement of the two panels.
    /// </summary>
    bool _hasSuit = false;
    bool _hasSkill = false;

    /// <summary>
    /// True while the card is face down; init sets it false and reverse toggles it.
    /// </summary>
    bool _isReverse = false;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Also switches clicks to sending this index instead of the card JSON.
    /// </summary>
    public void setIndex(int index)
    {
        _index = index;

        setClickType(CardClickType.INDEX);
    }

    public int getIndex()
    {
        return _index;
    }

    public void setClickType(CardClickType clickType)
    {
        _clickType = clickType;
    }

    public void setCallFunc(string callFunc)
    {
        _callFunc = callFunc;
    }

    public void init(JsonData info)
    {
        cardInfo = info;
        _isReverse = false;

        //背景
        {
            Transform img = transform.Find("Back");
            // The background path is built from the element, e.g. element fire gives
            // Image/card/card_fire_back.
            Sprite sp = Resources.Load("Image/card/card_" + info["element"] + "_back", typeof(Sprite)) as Sprite;
            img.GetComponent<Image>().sprite = sp;
        }
        //背景着色
        _light.GetComponent<Image>().color = GC.getElementColor(info["element"].ToString());
        //标题
        {
            string title = L.getText(info["name"].ToString());
            // An upgraded card gets a trailing plus, e.g. Slash becomes Slash+; an unobtained card
            // (noget true) shows the unkown text instead, and either way one space is added on
            // each side.
            if (info["hasup"].Equals(true))
            {
                title += "+";
            }
            if (info.ContainsKey("noget") && info["noget"].Equals(true))
            {
                title = L.getText("unkown");
            }
            title = " " + title + " ";
            Transform Title = transform.Find("Title");
            Title.GetComponent<Text>().text = title;
            Title.GetComponent<Text>().color = GC.getCardRankColor(ExtensionMethods.ToInt(info["rank"]));
        }
        //类型
        {
            string type = L.getText("cardrank_" + info["rank"]) + " " + L.getText("cardtype_" + info["type"]);
            transform.Find("Type").GetComponent<Text>().text = type;
        }
        //攻击力
        {
            // Upgraded cards show upatt instead of att; positive values get a sign, so 3 shows +3,
            // 0 shows 0 and -2 shows -2, and an unobtained card shows ? regardless.
            int att = info["hasup"].Equals(true) ? ExtensionMethods.ToInt(info["upatt"]) : ExtensionMethods.ToInt(info["att"]);
            string att_s = att.ToString();
            if (att > 0)
            {
                att_s = "+" + att_s;
            }
            if (info.ContainsKey("noget") && info["noget"].Equals(true))
            {
                att_s = "?";
            }
            transform.Find("Att_Value").GetComponent<Text>().text = att_s;
        }
        //防御力
        {
            // Same rules as attack, using updef or def.
            int def = info["hasup"].Equals(true) ? ExtensionMethods.ToInt(info["updef"]) : ExtensionMethods.ToInt(info["def"]);
            string def_s = def.ToString();
            if (def > 0)
            {
                def_s = "+" + def_s;
            }
            if (info.ContainsKey("noget") && info["noget"].Equals(true))
            {
                def_s = "?";
            }
            transform.Find("Def_Value").GetComponent<Text>().text = def_s;
        }
        //图标
        {
            Transform img = transform.Find("Icon");
            Sprite sp = Resources.Load("Image/card/" + info["png"], typeof(Sprite)) as Sprite;
            img.GetComponent<Image>().sprite = sp;
        }
        // 职业图标
        {
            // The class icon shows only when the record has a class; reverse uses the same test
            // when it flips back.
            if (info["class"] != null)
            {
                Transform img = transform.Find("ClassIcon");
                Sprite sp = Resources.Load("Image/card/card_classicon_" + info["class"], typeof(Sprite)) as Sprite;
                img.GetComponent<Image>().sprite = sp;
                img.gameObject.SetActive(true);
            }
            else
            {
                transform.Find("ClassIcon").gameObject.SetActive(false);
            }
        }
        //描述
        {
            string desc = CM.getCardDesc(info);
            transform.Find("Desc").GetComponent<Text>().text = desc;
        }

        // An empty suit or skill text hides its panel and clears its flag, so showHideDetail and
        // setDetailLeftRight leave that panel alone.
        string suitDesc = CM.getSuitDesc(info);
        Transform SuitNode = transform.Find("SuitNode");
        //羁绊描述
        {
            if (suitDesc.Length > 0)
            {
                _hasSuit = true;
                SuitNode.Find("Suit_Desc").GetComponent<Text>().text = suitDesc;
                SuitNode.gameObject.SetActive(true);
            }
            else
            {
                _hasSuit = false;
                SuitNode.gameObject.SetActive(false);
            }
        }
        string skillDesc = CM.getSkillDesc(info);
        Transform SkillNode = transform.Find("SkillNode");
        //技能描述
        {
            if (skillDesc.Length > 0)
            {
                _hasSkill = true;
                SkillNode.Find("Skill_Desc").GetComponent<Text>().text = skillDesc;
                SkillNode.gameObject.SetActive(true);
            }
            else
            {
                _hasSkill = false;
                SkillNode.gameObject.SetActive(false);
            }
        }
        //排列描述框
        if (_hasSuit && _hasSkill)
        {
            // With both panels present, suit sits at y -24.48 and skill at 51.84 so they stack;
            // with one, it sits at y 0. showHideDetail later mirrors the x of 97.2 but keeps these
            // y values.
            SuitNode.localPosition = new Vector3(97.2f, -24.48f, 0);
            SkillNode.localPosition = new Vector3(97.2f, 51.84f, 0);
        }
        else
        {
            SuitNode.localPosition = new Vector3(97.2f, 0, 0);
            SkillNode.localPosition = new Vector3(97.2f, 0, 0);
        }
        // Panels start hidden and appear only on hover.
        showHideDetail(false);
    }

    // 显示描述
    public void showHideDetail(bool isShow)
    {
        // 如果没拿到 则不显示
        if (isShow && cardInfo.isTrue("noget"))
        {
            // Unobtained cards refuse to show panels; hide requests still go through.
            return;
        }

        if (_hasSuit)
        {
            Transform SuitNode = transform.Find("SuitNode");

            SuitNode.gameObject.SetActive(isShow);

            // The side comes from world x: a card right of the origin, e.g. at x 3, puts its
            // panels at local x -97.2 so they open toward the middle; otherwise they go to 97.2.
            if (isShow)
            {
                // 如果卡片在右边 则描述框放到左边去
                if (transform.position.x > 0)
                {
                    SuitNode.localPosition = new Vector3(-97.2f, SuitNode.localPosition.y, 0);
                }
                else
                {
                    SuitNode.localPosition = new Vector3(97.2f, SuitNode.localPosition.y, 0);
                }
            }
        }

        if (_hasSkill)
        {
            Transform SkillNode = transform.Find("SkillNode");

            SkillNode.gameObject.SetActive(isShow);

            if (isShow)
            {
                // 如果卡片在右边 则描述框放到左边去
                if (transform.position.x > 0)
                {
                    SkillNode.localPosition = new Vector3(-97.2f, SkillNode.localPosition.y, 0);
                }
                else
                {
                    SkillNode.localPosition = new Vector3(97.2f, SkillNode.localPosition.y, 0);
                }
            }
        }
    }

    /// <summary>
    /// 描述框左右
    /// </summary>
    /// <param name="isLeft"></param>
    public void setDetailLeftRight(bool isLeft)
    {
        // Sets the panel side explicitly instead of from position; only panels this card has are
        // moved, and their visibility is left as it is.
        if (_hasSuit)
        {
            Transform SuitNode = transform.Find("SuitNode");

            if (isLeft)
            {
                SuitNode.localPosition = new Vector3(-97.2f, SuitNode.localPosition.y, 0);
            }
            else
            {
                SuitNode.localPosition = new Vector3(97.2f, SuitNode.localPosition.y, 0);
            }
        }

        if (_hasSkill)
        {
            Transform SkillNode = transform.Find("SkillNode");

            if (isLeft)
            {
                SkillNode.localPosition = new Vector3(-97.2f, SkillNode.localPosition.y, 0);
            }
            else
            {
                SkillNode.localPosition = new Vector3(97.2f, SkillNode.localPosition.y, 0);
            }
        }
    }

    public void MouseEnter()
    {
        if (_canTouch)
        {
            // Enlarges by 10% and moves to the last sibling index so the card draws above its
            // neighbors in the UI.
            transform.localScale = new Vector3(1.1f, 1.1f, 1f);
            transform.SetSiblingIndex(transform.parent.childCount - 1);

            if (!_isNoSound)
            {
                Tool.playSE("se_button_in");
            }

            // A face-down card still grows and plays the sound, but gets no highlight or panels.
            if (!_isReverse)
            {
                _light.SetActive(true);
                showHideDetail(true);
            }
        }
    }

    public void MouseExit()
    {
        if (_canTouch)
        { 
            // Exit resets scale, highlight and panels whether the card is face up or down.
            _light.SetActive(false);
            transform.localScale = new Vector3(1f, 1f, 1f);
            showHideDetail(false);
        }
    }

    public void MouseClick()
    {
        // Acts only when the left button is released in the frame of this call, and only while
        // canSelect holds.
        if (canSelect && Input.GetMouseButtonUp(0))
        {
            try
            {
                if (!_isNoSound)
                {
                    Tool.playSE("se_button");
                }

                switch (_clickType)
                {
                    // INDEX sends the int given to setIndex; INFO sends the whole record
                    // serialized to a JSON string.
                    case CardClickType.INDEX:
                        gameObject.SendMessageUpwards(_callFunc, _index);
                        break;
                    case CardClickType.INFO:
                        gameObject.SendMessageUpwards(_callFunc, JsonMapper.ToJson(cardInfo));
                        break;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the sound or the message dispatch are logged by message only, so
                // they do not leave the click handler.
                Debug.LogError(e.Message);
            }
        }
    }

    public bool isSelected()
    {
        return _isSelected;
    }

    public void setSelected(bool isSelected)
    {
        _isSelected = isSelected;
    }

    public void setCanSelect(bool can)
    {
        canSelect = can;
    }

    public void noSoundForSeconds(float time)
    {
        // Each call schedules its own reset by method name after the given seconds, so with
        // overlapping calls the earliest pending reset unmutes.
        _isNoSound = true;

        Invoke("noSoundFinish", time);
    }

    void noSoundFinish()
    {
        _isNoSound = false;
    }

    /// <summary>
    /// Turning touch off also turns selecting off, but turning touch on does not restore canSelect.
    /// </summary>
    public void setCanTouch(bool canTouch)
    {
        _canTouch = canTouch;

        if (!_canTouch)
        {
            canSelect = false;
        }
    }

    public void reverse()
    {
        // The flag flips at once, so a hover during the animation already sees the new face.
        _isReverse = !_isReverse;

        Sequence mySequence = DOTween.Sequence();
        // Squeezes x to 0 over 0.25 s, with y growing to 1.1, then restores full scale over
        // another 0.25 s, 0.5 s in all.
        mySequence.Append(transform.DOScale(new Vector3(0, 1.1f, 1f), 0.25f));
        mySequence.Append(transform.DOScale(new Vector3(1f, 1f, 1f), 0.25f));

        // 在scale到0的时候 把信息都替换
        this.scheduleOnce(() =>
        {
            // Runs at 0.25 s, when the card is edge-on, so the swap is not seen. Face down, the
            // back becomes card_reverse and every face child is hidden; the suit and skill panels
            // are not touched here.
            if (_isReverse)
            {
                //背景
                {
                    Transform img = transform.Find("Back");
                    Sprite sp = Resources.Load("Image/card/card_reverse", typeof(Sprite)) as Sprite;
                    img.GetComponent<Image>().sprite = sp;
                }

                transform.Find("Title").gameObject.SetActive(false);
                transform.Find("Type").gameObject.SetActive(false);
                transform.Find("Att_Value").gameObject.SetActive(false);
                transform.Find("Def_Value").gameObject.SetActive(false);
                transform.Find("Att_Icon").gameObject.SetActive(false);
                transform.Find("Def_Icon").gameObject.SetActive(false);
                transform.Find("Icon").gameObject.SetActive(false);
                transform.Find("ClassIcon").gameObject.SetActive(false);
                transform.Find("Desc").gameObject.SetActive(false);
            }
            else
            {
                //背景
                {
                    Transform img = transform.Find("Back");
                    // Face up again, this restores the element back and the face children; the
                    // class icon returns only if the record has a class.
                    Sprite sp = Resources.Load("Image/card/card_" + cardInfo["element"] + "_back", typeof(Sprite)) as Sprite;
                    img.GetComponent<Image>().sprite = sp;
                }
                transform.Find("Title").gameObject.SetActive(true);
                transform.Find("Type").gameObject.SetActive(true);
                transform.Find("Att_Value").gameObject.SetActive(true);
                transform.Find("Def_Value").gameObject.SetActive(true);
                transform.Find("Att_Icon").gameObject.SetActive(true);
                transform.Find("Def_Icon").gameObject.SetActive(true);
                transform.Find("Icon").gameObject.SetActive(true);
                if (cardInfo["class"] != null)
                {
                    transform.Find("ClassIcon").gameObject.SetActive(true);
                }
                transform.Find("Desc").gameObject.SetActive(true);
            }
            
        }, 0.25f);
    }
}
