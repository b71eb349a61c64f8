/*
 * Deals a random hand of equipped cards before a mission and lets the player swap single cards for
 * candidates drawn from the unequipped pool, up to a limit read from the player status. When
 * unlocked "refresh" achievements grant shuffles, the player may first redeal the whole hand.
 * initLayer either restores a saved preparation (swap count plus deal) or makes a fresh deal, and
 * randomCard must follow it because it builds the hand from _randomResult. Every change to the
 * hand is written back through savePrepare, and missionGo clears that record before sending the
 * equipped list upward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using LitJson;

public class MissionPrepareLayer : MonoBehaviour {

    public Text _noEquipCardNum;
    public Text _hintLabel;
    public Text _valueLabel;
    public GameObject _cardNode;
    public Text _changeLabel;
    public Button _changeButton;
    public List<Image> _cardPositions;
    public List<Text> _cardHints;
    public GameObject _changeLayer;
    public RectTransform _changePanel;
    public GameObject _changeCardNode;
    public GameObject _changeConfirmButton;
    public TutorialLayer _tutorLayer;
    public GameObject _shuffleNode;
    public GameObject _goButton;
    public Text _shuffleText;

    /// <summary>
    /// Swaps already used; no new card can be selected for swapping once this reaches _maxNum.
    /// </summary>
    private int _changedNum;
    private int _maxNum;
    private int _equipNum;
    /// <summary>
    /// Hand cards in slot order; index i always matches _randomResult["equip"][i].
    /// </summary>
    private List<Card> _cards;  

    /// <summary>
    /// Shared deal state with "equip" and "noequip" arrays; replaced on every shuffle and swap.
    /// </summary>
    private JsonData _randomResult;
    private List<Card> _changeCards;
    /// <summary>
    /// Indices into _randomResult["noequip"], parallel to _changeCards, for the candidates
    /// currently offered.
    /// </summary>
    private JsonData _changeList;

    /// <summary>
    /// Shuffles left; nonzero only on a fresh deal.
    /// </summary>
    private int _shuffleTime;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void initLayer(JsonData prepare) {
        // Reset first, so a restored preparation never offers shuffles.
        this._shuffleTime = 0;
        if (prepare != null) {
            _changedNum = prepare["changedNum"].ToInt();
        } else {
            // The shuffle count is the largest name value among unlocked "refresh" achievements,
            // not their sum: unlocked names "1" and "3" give 3 shuffles.
            JsonData achieves = DB.getAchieve();
            for (int i = 0; i < achieves.Count; i ++) {
                if (achieves[i].isTrue("unlock") && achieves[i]["type"].ToString() == "refresh") {
                    int refreshTime = int.Parse(achieves[i]["name"].ToString());
                    if (refreshTime > this._shuffleTime) {
                        this._shuffleTime = refreshTime;
                    }
                }
            }
            _changedNum = 0;
        }
        
        _maxNum = SM.getStatus()["cardChangeNum"].ToInt();
        _equipNum = SM.getCardEquipNum();
        if (prepare != null) {
            _randomResult = prepare["randomResult"];
        } else {
            _randomResult = CM.randomEquipCard(SM.getCards(), _equipNum);
        }
        _noEquipCardNum.text = "" + _randomResult["noequip"].Count;
        // Shuffle mode hides the go button and the swap counter until confirmShuffle leaves it.
        if (this._shuffleTime > 0) {
            this._valueLabel.text = "";
            this._hintLabel.text = L.getText("shuffle_hint");
            this._hintLabel.fontSize = 30;
            this._goButton.SetActive(false);
            this._shuffleNode.SetActive(true);
            this._shuffleText.text = L.getText("button_shuffle", this._shuffleTime.ToString());
        } else { 
            // With no swaps left, the prompt switches straight to starting the battle.
            if (_changedNum >= _maxNum) {
                this._valueLabel.text = "";                
                _hintLabel.text = L.getText("start_battle");
                this._hintLabel.fontSize = 30;
            } else {
                _hintLabel.text = L.getText("prepare_title_1");
                this._valueLabel.text = "（" + _changedNum + "/" + _maxNum + "）";
                this._hintLabel.fontSize = 20;
            }
        }

        // Six slots: those below _equipNum show a translucent empty frame, the rest a locked
        // frame. Only slots 3 to 5 have hint labels, at index i - 3.
        for (int i = 0; i < 6; i ++) {
            if (i < _equipNum) {
                Sprite card = Resources.Load("Image/card/card_position", typeof(Sprite)) as Sprite;
                this._cardPositions[i].sprite = card;
                this._cardPositions[i].color = new Color32(255, 255, 255, 50);
                if (i >= 3) {
                    this._cardHints[i - 3].gameObject.SetActive(false);
                }
            } else {
                Sprite card = Resources.Load("Image/card/card_position_lock", typeof(Sprite)) as Sprite;
                this._cardPositions[i].sprite = card;
                this._cardPositions[i].color = new Color32(255, 255, 255, 255);
                if (i >= 3) {
                    // Value passed to the hint is (i - 2) * 8 + 6, so slots 3, 4 and 5 get 14, 22
                    // and 30.
                    this._cardHints[i - 3].text = L.getText("equip_require", (i - 2) * 8 + 6);
                    this._cardHints[i - 3].gameObject.SetActive(true);
                }
            }
        }

        this.gameObject.SetActive(true);

        // Tutorial shows only on the first play with no stage cleared.
        if (DB.getOption()["playTimes"].ToInt() == 1 && SM.getCareer()["stageclear"].ToInt() == 0) {
            this._tutorLayer.showLayer();
        }
    }

    public void randomCard() {
        this._changeButton.gameObject.SetActive(false);
        // Only the list is reset here; shuffle empties _cardNode before calling this.
        _cards = new List<Card> ();

        // Every hand card is initialised between checkSuits and clearCheckSuits on the equip list;
        // changeCard keeps the same bracket.
        CM.checkSuits(_randomResult["equip"]);

        GameObject card1 = (GameObject)Resources.Load("Prefabs/Card1");
        for (int i = 0; i < _randomResult["equip"].Count; i ++) {
            GameObject go = GameObject.Instantiate(card1, _cardNode.transform);
            go.GetComponent<Card>().init(_randomResult["equip"][i]);
            go.GetComponent<Card>().setIndex(i);
            // Slot x is -284 + 113.6 * i, so slot 0 sits at -284 and slot 5 at 284.
            Vector3 aimPos = new Vector3(-284 + 113.6f * i, -20, 0);

            // Each card grows from the deal point at (-360, 152), staggered 0.2 s per card, and
            // its sound plays as its move ends, at 0.2 * (i + 1) s.
            go.transform.localPosition = new Vector3(-360f, 152f, 0);
            go.transform.localScale = new Vector3(0, 0, 0);
            go.transform.DOLocalMove(aimPos, 0.2f).SetDelay(0.2f * i);
            go.transform.DOScale(new Vector3(1, 1, 1), 0.2f).SetDelay(0.2f * i);
            this.Invoke("playCardSE", 0.2f * (i + 1));
            // While shuffles remain the hand can't be picked for swapping until confirmShuffle.
            if (this._shuffleTime > 0) {
                go.GetComponent<Card>().setCanSelect(false);
            }

            _cards.Add(go.GetComponent<Card>());
        }

        CM.clearCheckSuits();

        // Saved right away so a reload restores the same hand.
        savePrepare(false);  
    }

    public void shuffle() { 
        // The count drops before the redeal; on reaching zero the layer leaves shuffle mode by
        // itself. _changedNum is untouched by shuffles.
        this._shuffleTime -= 1;
        this._randomResult = CM.randomEquipCard(SM.getCards(), this._equipNum);
        this._cardNode.removeAllChildren();
        this.randomCard();
        if (this._shuffleTime == 0) {
            this.confirmShuffle();
        } else {
            this._shuffleText.text = L.getText("button_shuffle", this._shuffleTime.ToString());
        }
    }

    /// <summary>
    /// Leaves shuffle mode: shows the swap counter, makes every hand card selectable and brings
    /// back the go button.
    /// </summary>
    public void confirmShuffle() {                    
        _hintLabel.text = L.getText("prepare_title_1");
        this._valueLabel.text = "（" + this._changedNum + "/" + this._maxNum + "）";
        this._hintLabel.fontSize = 20;
        for (int i = 0; i < this._cards.Count; i ++) {
            this._cards[i].setCanSelect(true);
        }
        this._goButton.SetActive(true);
        this._shuffleNode.SetActive(false);
    }

    private void savePrepare(bool isClear) {
        JsonData current = DB.getCurrent();
        if (isClear) {
            current["prepare"] = null;
        } else {
            // Built as text in the same shape initLayer reads back: changedNum and randomResult.
            current["prepare"] = LitJson.JsonMapper.ToObject("{ \"changedNum\":" + _changedNum + ",\"randomResult\":" + _randomResult.ToJson() + "}");
        }
        DB.saveCurrent(current);  
    }

    /// <summary>
    /// Tapping a card lowers and deselects every other card; tapping the selected one deselects it,
    /// and the change button is hidden when swaps remain.
    /// </summary>
    public void selectCard(int cardNum) {
        bool isSelect = false;
        for (int i = 0; i < _cards.Count; i ++) {
            Card card = _cards[i];
            if (i == cardNum) {
                if (!card.isSelected()) {
                    if (_changedNum < _maxNum) {
                        isSelect = true;
                    }
                } else {
                    card.transform.DOLocalMoveY(-20, 0.1f);
                    card.setSelected(false);
                }
            } else {
                card.transform.DOLocalMoveY(-20, 0.1f);
                card.setSelected(false);
            }
        }

        if (_changedNum < _maxNum) {
            if (isSelect) {
                Card card = _cards[cardNum];               

                // Cards flagged forceToUse can't be swapped; the button is disabled and the card
                // shakes.
                if ((bool)_randomResult["equip"][cardNum].isTrue("forceToUse")) { //敌方强制技能牌
                    this._changeButton.interactable = false;
                    this._changeLabel.text = L.getText("button_change_disabled");
                    showError(card);
                    return;
                }

                // Drawn here only to test for an empty candidate set; newChangeCard draws again
                // and shows that second result.
                if (CM.randomChangeCards(_randomResult["noequip"], cardNum, _randomResult["equip"]).Count == 0) {
                    this._changeButton.interactable = false;
                    this._changeLabel.text = L.getText("button_change_disabled");
                    showError(card);
                    return;
                }

                this._changeButton.interactable = true;
                this._changeLabel.text = L.getText("button_change");

                card.transform.DOLocalMoveY(0, 0.1f);
                card.setSelected(true);

                // newChangeCard finds the slot by its selected flag, so setSelected(true) must
                // come first.
                newChangeCard();
            } else {
                this._changeButton.gameObject.SetActive(false);
            }
        }
    }

    private void showError(Card card) {
        Tool.playSE("se_error");
        // Shake of -3, +6, -6, +6, -6, +3 px nets zero over 0.3 s; blendable moves let it stack
        // with other tweens.
        Sequence s = DOTween.Sequence();
        s.Append(card.transform.DOBlendableLocalMoveBy(new Vector3(-3, 0, 0), 0.03f));
        s.Append(card.transform.DOBlendableLocalMoveBy(new Vector3(6, 0, 0), 0.06f));
        s.Append(card.transform.DOBlendableLocalMoveBy(new Vector3(-6, 0, 0), 0.06f));
        s.Append(card.transform.DOBlendableLocalMoveBy(new Vector3(6, 0, 0), 0.06f));
        s.Append(card.transform.DOBlendableLocalMoveBy(new Vector3(-6, 0, 0), 0.06f));
        s.Append(card.transform.DOBlendableLocalMoveBy(new Vector3(3, 0, 0), 0.03f));
    }


    public void newChangeCard() {
        // Falls back to slot 0 when nothing is selected.
        int cardNum = 0;
        for (int i = 0; i < _cards.Count; i ++) {
            if (_cards[i].isSelected()) {
                cardNum = i;
                break;
            }
        }
        JsonData changeCards = CM.randomChangeCards(_randomResult["noequip"], cardNum, _randomResult["equip"]);
        showChangeLayer(changeCards);
        // The swap is counted and saved when the candidates open, before one is chosen.
        _changedNum ++;

        savePrepare(false);        
    }

    public void showChangeLayer(JsonData changelist) {
        this._changeList = changelist;
        this._changeCards = new List<Card>();
        int pos = 0;
        int space = 0;
        // Centred layouts: 2 cards at -75 and 75, 3 at -150, 0 and 150, 4 at -180, -60, 60 and
        // 180. Any other count leaves pos and space at 0, stacking all cards at x = 0.
        if (changelist.Count == 2) {
            pos = -75;
            space = 150;
        } else if (changelist.Count == 3) {
            pos = -150;
            space = 150;
        } else if (changelist.Count == 4) {
            pos = -180;
            space = 120;
        }

        GameObject card1 = (GameObject)Resources.Load("Prefabs/Card1");
        for (int i = 0; i < changelist.Count; i ++) {
            GameObject go = GameObject.Instantiate(card1, _changeCardNode.transform);
            go.GetComponent<Card>().init(_randomResult["noequip"][changelist[i].ToInt()]);
            go.GetComponent<Card>().setIndex(i);
            // Routes taps on candidates to selectChangeCard instead of selectCard.
            go.GetComponent<Card>().setCallFunc("selectChangeCard");
            Vector3 aimPos = new Vector3(pos + space * i, -20, 0);

            go.transform.localPosition = new Vector3(0f, -20, 0);
            go.transform.DOLocalMove(aimPos, 0.2f).SetDelay(0.1f);

            this._changeCards.Add(go.GetComponent<Card>());
        }

        // The confirm button stays hidden because picking a candidate applies the swap at once.
        this._changeConfirmButton.SetActive(false);
        this._changeLayer.SetActive(true);
    }

    public void changeCardButtonIn() {
        // Shrinks the change panel to 100 x 100 over 0.2 s; changeCardButtonOut restores 1600 x
        // 900.
        this._changePanel.DOSizeDelta(new Vector2(100, 100), 0.2f);
    }

    public void changeCardButtonOut() {
        this._changePanel.DOSizeDelta(new Vector2(1600, 900), 0.2f);
    }

    //选择更换卡片弹出层的卡片
    public void selectChangeCard(int cardNum) {
        bool isSelect = false;
        for (int i = 0; i < this._changeCards.Count; i ++) {
            Card card = this._changeCards[i];
            // Unity's object test skips entries whose objects are destroyed.
            if(card) {
                if (i == cardNum) {
                    if (!card.isSelected()) {
                        card.transform.DOLocalMoveY(0, 0.1f);
                        card.setSelected(true);
                        isSelect = true;
                    } else {
                        card.transform.DOLocalMoveY(-20, 0.1f);
                        card.setSelected(false);
                    }
                } else {
                    card.transform.DOLocalMoveY(-20, 0.1f);
                    card.setSelected(false);
                }
            }
        }
        // Picking a candidate swaps immediately; deselecting one does nothing further.
        if (isSelect) {
            this.changeCard();
        }
    }

    public void changeCard() {
        int cardNum = 0;
        for (int i = 0; i < _cards.Count; i ++) {
            if (_cards[i].isSelected()) {
                cardNum = i;
                break;
            }
        }
        int changeCardNum = 0;
        for (int i = 0; i < this._changeCards.Count; i ++) {
            if(this._changeCards[i].isSelected()) {
                changeCardNum = i;
                break;
            }
        }

        // CM.selectChangeCard returns the whole new deal, replacing _randomResult.
        this._randomResult = CM.selectChangeCard(_randomResult["noequip"], cardNum, _changeList[changeCardNum].ToInt(), _randomResult["equip"]);
        cardNum = 0;

        CM.checkSuits(_randomResult["equip"]);

        GameObject card1 = (GameObject)Resources.Load("Prefabs/Card1");
        // Every hand card is destroyed and rebuilt from the new equip data; only the swapped slot
        // replays the deal animation, the rest appear in place. Reading isSelected after Destroy
        // works because Unity destroys at frame end.
        for (int i = 0; i < _cards.Count; i ++) {
            Card card = _cards[i];
            card.showHideDetail(false);
            Destroy(card.gameObject);
            if (card.isSelected()) {
                GameObject go = GameObject.Instantiate(card1, _cardNode.transform);
                go.GetComponent<Card>().init(_randomResult["equip"][i]);
                go.GetComponent<Card>().setIndex(i);
                this.Invoke("playCardSE", 0.2f);
                Vector3 aimPos = new Vector3(-284 + 113.6f * i, -20, 0);

                go.transform.localPosition = new Vector3(-360f, 152f, 0);
                go.transform.localScale = new Vector3(0, 0, 0);
                go.transform.DOLocalMove(aimPos, 0.2f);
                go.transform.DOScale(new Vector3(1, 1, 1), 0.2f);

                this._cards[i] = go.GetComponent<Card>();
                cardNum ++;
            } else {
                GameObject go = GameObject.Instantiate(card1, _cardNode.transform);
                go.GetComponent<Card>().init(_randomResult["equip"][i]);
                go.GetComponent<Card>().setIndex(i);
                Vector3 aimPos = new Vector3(-284 + 113.6f * i, -20, 0);

                go.transform.localPosition = aimPos;

                this._cards[i] = go.GetComponent<Card>();
            }
        }

        CM.clearCheckSuits();

        this._changeButton.gameObject.SetActive(false);
        // Destroy is deferred, so childCount stays fixed while this loop runs.
        for (int i = 0; i < _changeCardNode.transform.childCount; i ++) {
            Destroy(_changeCardNode.transform.GetChild(i).gameObject);
        }
            
        _changeLayer.SetActive(false);
        // The counter is shown first and replaced by the battle prompt once the limit is reached.
        this._valueLabel.text = "（" + this._changedNum + "/" + this._maxNum + "）";
        this._noEquipCardNum.text = "" + this._randomResult["noequip"].Count;
        if (this._changedNum >= this._maxNum) {
            this._valueLabel.text = "";
            _hintLabel.text = L.getText("start_battle");
            this._hintLabel.fontSize = 30;
        }
        savePrepare(false);
    }

    private void playCardSE() {
        Tool.playSE("se_card");
    }

    public void showNoEquipCardList() {
        // Sends the unequipped pool as JSON up the hierarchy to a showCardListByJson handler.
        this.gameObject.SendMessageUpwards("showCardListByJson", _randomResult["noequip"].ToJson());
    }

    public void missionGo() {
        // The saved preparation is cleared before leaving, so the next initLayer makes a fresh
        // deal.
        savePrepare(true);
        this.gameObject.SendMessageUpwards("missionGO", _randomResult["equip"].ToJson());
    }
}
