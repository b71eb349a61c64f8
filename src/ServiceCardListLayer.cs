/*
 * Shows the card list as a grid and applies one card service: remove, copy, upgrade or change
 * (type 0 to 3). initLayer reads index, cost and isskill from the info object, builds candidates
 * with getCardList and lays out card prefabs; selectCard opens a confirm panel previewing the
 * choice, and confirmSelect applies it, deducts any cost from status gold and sends the stored
 * callback name upward. initByGenie runs the same flow at no cost with genieFinish as the
 * callback, and closeLayer ends a genie session through genieEnd. Candidates may be copies
 * carrying cardIndex, their position in SM.getCards(), which is why removal and upgrade sometimes
 * read that field instead of the grid index.
 */
using System;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class ServiceCardListLayer : MonoBehaviour
{
    public Text _hintLable;
    public GameObject _confirmNode;

    public GameObject _costNode;
    public Text _costLabel;

    public GameObject _context;
    public GameObject _confirmContext;

    public GameObject _arrow;
    public GameObject _confirmButtonNode;
    public GameObject _closeButton;
    public GameObject _skipButton;
    public GameObject _backButton;
    /// <summary>
    /// Service code: 0 remove, 1 copy, 2 upgrade, 3 change; it drives the hint, the candidate list,
    /// the preview and the action in confirmSelect.
    /// </summary>
    private int _type;
    /// <summary>
    /// Gold deducted in confirmSelect; zero or less hides the cost display and charges nothing.
    /// </summary>
    private int _cost;
    /// <summary>
    /// Limits candidates to a small marked subset; see getCardList.
    /// </summary>
    private bool _isSkill;
    /// <summary>
    /// Method name sent upward after confirming; initLayer overwrites this default on every call.
    /// </summary>
    private string _callFunc = "updateMapUI";

    private JsonData _cardList;
    /// <summary>
    /// Grid index of the chosen card within _cardList, which is not always its position in
    /// SM.getCards().
    /// </summary>
    private int _selectedIndex;
    private Card _currentCard;
    private Card _newCard;

    private JsonData _genieInfo;
    /// <summary>
    /// Set only by initByGenie; closeLayer uses it to run genieEnd once, and genieEnd clears it.
    /// </summary>
    private bool _isGenie;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void initLayer(JsonData info, string callFunc)
    {
        this._callFunc = callFunc;
        this._type = info["index"].ToInt();
        this._cost = info["cost"].ToInt();
        this._isSkill = info.isTrue("isskill");
        this._cardList = this.getCardList(this._type, this._isSkill);
        this._confirmNode.SetActive(false);
        // Content height fits six cards per row at 160 each plus 20 padding; 13 cards need ceil(13
        // / 6) = 3 rows, giving 500.
        this._context.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Mathf.Ceil(this._cardList.Count / 6f) * 160 + 20);

        GameObject card_prefab = (GameObject)Resources.Load("Prefabs/Card1");
        for (int i = 0; i < this._cardList.Count; i++)
        {
            GameObject cardObject = GameObject.Instantiate(card_prefab, this._context.transform);
            cardObject.GetComponent<Card>().init(this._cardList[i]);
            cardObject.GetComponent<Card>().setIndex(i);
            // Column is i % 6 and row i / 6; card 7 lands in column 1, row 1, so x = 101 + 103.6 =
            // 204.6 and y = -85.6 - 160 = -245.6.
            cardObject.transform.localPosition = new Vector3(101 + (i % 6) * (103.6f), -85.6f - 160 * Mathf.Floor(i / 6), 0);
        }

        //設定費用
        if (this._cost > 0)
        {
            this._costNode.SetActive(true);
            this._costLabel.text = "" + this._cost;
        }
        else
        {
            this._costNode.SetActive(false);
        }

        //設定提示
        string hint = "";
        // Types outside 0 to 3 leave the hint empty.
        if (this._type == 0)
            hint = L.getText("select_remove");
        else if (this._type == 1)
            hint = L.getText("select_copy");
        else if (this._type == 2)
            hint = L.getText("select_upgrade");
        else if (this._type == 3)
            hint = L.getText("select_change");

        this._hintLable.text = hint;

        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Without isSkill, upgrade gets copies of cards lacking hasup, each tagged with cardIndex, and
    /// other types get SM.getCards() itself, so their grid index equals the card's real position.
    /// With isSkill, candidates are capped at 5 for remove and upgrade and 8 for copy and change,
    /// and always tagged with cardIndex.
    /// </summary>
    private JsonData getCardList(int type, bool isSkill)
    {
        if (isSkill)
        {
            int maxQty = 5;
            switch (type)
            {
                case 0:
                    maxQty = 5;
                    break;
                case 1:
                    maxQty = 8;
                    break;
                case 2:
                    maxQty = 5;
                    break;
                case 3:
                    maxQty = 8;
                    break;
            }

            JsonData allCards = SM.getCards();
            JsonData newList = JsonMapper.ToObject(@"[]");
            for (int i = 0; i < allCards.Count; i++)
            {
                // For upgrade, cards already upgraded are dropped; other types keep every card.
                if (type != 2 || !allCards[i].isTrue("hasup"))
                {
                    JsonData data = Tool.copyJson(allCards[i]);
                    data["cardIndex"] = i;
                    newList.Add(data);
                }
            }
            allCards = newList;
            // The cap never exceeds the number of eligible cards, so the random draw below cannot
            // run out.
            maxQty = Mathf.Min(maxQty, allCards.Count);

            JsonData list = JsonMapper.ToObject(@"[]");
            for (int i = 0; i < allCards.Count; i++)
            {
                // Cards marked on an earlier visit are offered again, so reopening shows the same
                // set as long as some marked card is still eligible.
                if (allCards[i].isTrue("skillmark") && list.Count < maxQty)
                {
                    JsonData markedCard = allCards[i];
                    list.Add(markedCard);
                }
            }

            if (list.Count == 0)
            {
                // With no marked cards, maxQty distinct cards are drawn, each removed from the
                // pool so none repeats; the mark is written onto the real entry via cardIndex and
                // the game saved so the set persists.
                for (int i = 0; i < maxQty; i++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, allCards.Count);
                    JsonData cardInfo = allCards[randomIndex];
                    list.Add(cardInfo);
                    allCards.RemoveAt(randomIndex);
                    SM.getCards()[cardInfo["cardIndex"].ToInt()]["skillmark"] = true;
                }
                this.SendMessageUpwards("saveGame");
            }

            return list;
        }
        else
        {
            if (type == 2)
            {
                JsonData allCards = SM.getCards();
                JsonData newList = JsonMapper.ToObject(@"[]");
                for (int i = 0; i < allCards.Count; i++)
                {
                    if (!allCards[i].isTrue("hasup"))
                    {
                        JsonData data = Tool.copyJson(allCards[i]);
                        data["cardIndex"] = i;
                        newList.Add(data);
                    }
                }
                return newList;
            }

            return SM.getCards();
        }
    }

    /// <summary>
    /// genieEnd runs first during a genie session; then grid and preview cards are destroyed and
    /// the content position reset so the next initLayer starts from the top.
    /// </summary>
    public void closeLayer()
    {
        if (this._isGenie)
        {
            this.genieEnd();
        }
        this._confirmContext.transform.removeAllChildren();
        this._context.transform.removeAllChildren();
        this._context.transform.localPosition = new Vector3(0, 0, 0);

        this.gameObject.SetActive(false);
    }

    public void closeConfirmNode()
    {
        this._confirmContext.transform.removeAllChildren();
        this._confirmNode.SetActive(false);
    }

    /// <summary>
    /// cardNum comes from setIndex in initLayer. The confirm panel always shows the current card
    /// enlarged; upgrade adds a preview with hasup set beyond an arrow, and copy prepares a hidden
    /// duplicate that confirmSelect reveals.
    /// </summary>
    public void selectCard(int cardNum)
    {
        this._selectedIndex = cardNum;
        GameObject card_prefab = (GameObject)Resources.Load("Prefabs/Card1");
        this._confirmButtonNode.SetActive(true);
        this._closeButton.SetActive(false);
        this._arrow.SetActive(false);

        //当前
        GameObject currentCardObject = GameObject.Instantiate(card_prefab, this._confirmContext.transform);
        this._currentCard = currentCardObject.GetComponent<Card>();
        this._currentCard.init(this._cardList[cardNum]);
        this._currentCard.setCanTouch(false);
        this._currentCard.showHideDetail(true);
        this._currentCard.transform.localPosition = new Vector3(0, 0, 0);
        this._currentCard.transform.localScale = new Vector3(1.38f, 1.38f, 1.38f);

        //进化
        if (this._type == 2)
        {
            // Works on a copy so the hasup preview leaves the listed entry unchanged until
            // confirmation.
            JsonData card = Tool.copyJson(this._cardList[cardNum]);
            card["hasup"] = true;

            this._currentCard.transform.localPosition = new Vector3(-120, 0, 0);
            this._currentCard.showHideDetail(true);

            this._arrow.SetActive(true);
            this._arrow.GetComponent<Image>().color = new Color32(255, 255, 255, 255);

            GameObject newCardObject = GameObject.Instantiate(card_prefab, this._confirmContext.transform);
            this._newCard = newCardObject.GetComponent<Card>();
            this._newCard.init(card);
            this._newCard.setCanTouch(false);
            this._newCard.transform.localPosition = new Vector3(120, 0, 0);
            this._newCard.showHideDetail(true);
            this._newCard.transform.localScale = new Vector3(1.38f, 1.38f, 1.38f);

            this._currentCard.transform.localPosition = new Vector3(120, 0, 0);
            this._currentCard.showHideDetail(true);

            this._newCard.transform.localPosition = new Vector3(-120, 0, 0);
            this._newCard.showHideDetail(true);

            // The final positions put the current card at -120 and the upgraded preview at 120,
            // either side of the arrow.
            this._currentCard.transform.localPosition = new Vector3(-120, 0, 0);
            this._newCard.transform.localPosition = new Vector3(120, 0, 0);

        }
        else if (this._type == 1)//複製
        {
            JsonData cardInfo = Tool.copyJson(this._cardList[cardNum]);
            GameObject newCardObject = GameObject.Instantiate(card_prefab, this._confirmContext.transform);
            this._newCard = newCardObject.GetComponent<Card>();
            this._newCard.init(cardInfo);
            this._newCard.setCanTouch(false);
            this._newCard.transform.localPosition = new Vector3(0, 0, 0);
            this._newCard.transform.localScale = new Vector3(1.38f, 1.38f, 1.38f);
            this._newCard.gameObject.SetActive(false);

        }

        this._confirmNode.SetActive(true);

    }

    /// <summary>
    /// Each branch plays its animation and changes the card list. Remove closes itself after its
    /// 1.2 second fade; the other services reveal the close button once their animation ends.
    /// </summary>
    public void confirmSelect()
    {
        this._confirmButtonNode.SetActive(false);
        if (this._type == 0)
        {
            this._currentCard.showHideDetail(false);
            this._currentCard.transform.DOFadeWithChildren(0, 1);

            // Skill lists hold copies, so the real position comes from cardIndex; otherwise the
            // grid index already is that position.
            if (this._isSkill)
            {
                SM.removeCard(this._cardList[this._selectedIndex]["cardIndex"].ToInt());
            }
            else
            {
                SM.removeCard(this._selectedIndex);
            }

            this.scheduleOnce(() =>
            {
                this.closeLayer();
            }, 1.2f);
        }
        else if (this._type == 1)
        {
            this._currentCard.showHideDetail(false);
            this._currentCard.transform.DOLocalMoveX(-100, 1).SetEase(Ease.InSine);
            this._newCard.gameObject.SetActive(true);
            this._newCard.transform.DOLocalMoveX(100, 1).SetEase(Ease.InSine);
            // A fresh copy is added so the new entry shares no data with the original.
            SM.addCard(Tool.copyJson(this._cardList[this._selectedIndex]), true);


            this.scheduleOnce(() =>
            {
                this._closeButton.SetActive(true);
            }, 1.2f);
        }
        else if (this._type == 2)
        {
            this._currentCard.showHideDetail(false);
            this._newCard.showHideDetail(false);

            // Both upgrade lists carry cardIndex, so this works with or without isSkill.
            SM.upCard(this._cardList[this._selectedIndex]["cardIndex"].ToInt());

            this._newCard.transform.DOLocalMoveX(0, 1);
            this._currentCard.transform.DOFadeWithChildren(0, 1);
            this._arrow.transform.DOFadeWithChildren(0, 1);
            this.scheduleOnce(() =>
            {
                this._closeButton.SetActive(true);
            }, 1.6f);
        }
        else if (this._type == 3)
        {
            // The replacement is drawn from the status cardPool before the old card is removed,
            // then added.
            JsonData newCard = CM.randomChangeCard(SM.getStatus()["cardPool"], this._cardList[this._selectedIndex]);
            if (this._isSkill)
            {
                SM.removeCard(this._cardList[this._selectedIndex]["cardIndex"].ToInt());
            }
            else
            {
                SM.removeCard(this._selectedIndex);
            }
            SM.addCard(newCard);
            //抽新卡
            GameObject card_prefab = (GameObject)Resources.Load("Prefabs/Card1");
            GameObject newCardObject = GameObject.Instantiate(card_prefab, this._confirmContext.transform);
            this._newCard = newCardObject.GetComponent<Card>();
            this._newCard.init(newCard);
            this._newCard.setCanTouch(false);
            this._newCard.showHideDetail(true);
            this._newCard.transform.localPosition = new Vector3(0, 0, 0);
            this._newCard.transform.localScale = new Vector3(1.38f, 1.38f, 1.38f);
            // Starts transparent and fades in while the old card fades out, a one second
            // crossfade.
            this._newCard.transform.setOpacity(0);
            this._newCard.transform.DOFadeWithChildren(1, 1);

            this._currentCard.transform.DOFadeWithChildren(0, 1);

            this.scheduleOnce(() =>
            {
                this._closeButton.SetActive(true);
            }, 1f);
        }

        if (this._cost > 0)
        {
            JsonData status = SM.getStatus();
            // Charged once per confirm, after the service has been applied.
            status["gold"] = status["gold"].ToInt() - this._cost;
            Tool.playSE("se_cash");
        }
        else
        {
            Tool.playSE("se_card");
        }

        // SendMessageUpwards also reaches this object, so with genieFinish as the callback this
        // component's own genieFinish runs.
        this.gameObject.SendMessageUpwards(this._callFunc);
    }

    ///------service start ------///
    public void initByGenie(JsonData genieInfo)
    {
        this._isGenie = true;
        this._skipButton.SetActive(true);
        this._backButton.SetActive(false);
        this._genieInfo = genieInfo;
        int type = 0;
        // Any other type string stays 0, the remove service.
        if (genieInfo["type"].ToString() == "upgrade")
        {
            type = 2;
        }
        else if (genieInfo["type"].ToString() == "remove")
        {
            type = 0;
        }
        else if (genieInfo["type"].ToString() == "copy")
        {
            type = 1;
        }
        // The genie service is free and uses genieFinish as the callback so confirming records the
        // card get.
        JsonData conf = JsonMapper.ToObject("{\"index\":" + type + ",\"cost\":0}");
        this.initLayer(conf, "genieFinish");
    }
    public void genieFinish()
    {
        // Clears nextcardget and counts one more cardget in career; genieSkip calls this too, so
        // skipping counts the same as confirming.
        SM.getStatus()["nextcardget"] = JsonMapper.ToObject(@"[]");
        SM.getCareer()["cardget"] = SM.getCareer()["cardget"].ToInt() + 1;
        this.gameObject.SendMessageUpwards("removeAllGenie");
    }

    public void genieEnd()
    {
        this._skipButton.SetActive(false);
        this._backButton.SetActive(true);
        // Another genie is requested for the same tile only while career cardget is under 18.
        if (SM.getCareer()["cardget"].ToInt() < 18)
        {
            this.gameObject.SendMessageUpwards("randomNextGenie", this._genieInfo["tile"].ToString());
        }
        this.gameObject.SendMessageUpwards("updateMapUI");
        this.gameObject.SendMessageUpwards("continueMap");
        this._isGenie = false;
    }

    /// <summary>
    /// Records the genie as finished without any card change, then closes, which runs genieEnd
    /// because _isGenie is still set.
    /// </summary>
    public void genieSkip()
    {
        this.genieFinish();
        this.closeLayer();
    }
    ///------service end ------///
}
