/*
 * Runs a two-stage treasure reward screen. showLayer resets it to the first stage and calls
 * initLayer, which pops in the closed box and the rotating light; openTreasurebox then either
 * deals cards to pick from (first stage) or hands out three goods (second stage). Picking a card
 * through selectCard adds it, and 0.4 seconds later toSecondTreasure sets _isSecond and replays
 * initLayer so the box can be opened again. The goods draws write straight into the objects
 * returned by SM.getStatus() and DB.getOption(), and exit hides the layer before sending
 * updateMapUI and continueMap up the hierarchy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class MissionTreasureBoxLayer : MonoBehaviour
{
    public GameObject _light;
    public GameObject _rewardbuttonNode;
    public GameObject _cardButtonNode;
    public GameObject _treasureBox;
    public Goods _change;
    public Goods _pieces;
    public Goods _pet;
    public Goods[] _gems;
    public Card[] _cards;
    public Text _title;
    public Text _cardnumLabel;

    /// <summary>
    /// Chooses what openTreasurebox does: false deals cards, true hands out goods; showLayer clears
    /// it and toSecondTreasure sets it.
    /// </summary>
    private bool _isSecond;
    /// <summary>
    /// Value given to showLayer; it is passed on to CM.randomBossRewardNew, and in randomPet a
    /// value below 2 uses the three-pet pool with a 30 percent chance instead of five pets at 40
    /// percent.
    /// </summary>
    private int _index;

    /// <summary>
    /// Cards dealt by showCard; selectCard reads the chosen entry back by the same index used for
    /// _cards, so the two must stay aligned.
    /// </summary>
    private JsonData _randomCards;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Turns the light about the z axis at 3 degrees per second, whatever the frame rate.
        this._light.transform.Rotate(Vector3.forward, Time.deltaTime * 3);
    }

    public void showLayer(int index)
    {
        this._isSecond = false;
        this._index = index;
        this.gameObject.SetActive(true);

        this.initLayer();
    }
    private void initLayer()
    {
        // Both button groups start hidden so nothing can be pressed until the box is opened and
        // the chosen stage shows its own buttons.
        this._rewardbuttonNode.SetActive(false);
        this._cardButtonNode.SetActive(false);
        this._title.text = L.getText("treasurebox_title");

        this._treasureBox.SetActive(true);
        // The closed sprite and full opacity are restored because openTreasurebox swaps the sprite
        // and fades it out; without this the second stage would start already open and invisible.
        Sprite icon = Resources.Load("Image/icon/treasurebox", typeof(Sprite)) as Sprite;
        this._treasureBox.GetComponent<Image>().sprite = icon;
        this._treasureBox.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        // Scaling from zero to one over 0.2 seconds makes the box and light pop in each time
        // initLayer runs.
        this._treasureBox.transform.localScale = new Vector3(0, 0, 0);
        this._treasureBox.transform.DOScale(new Vector3(1, 1, 1), 0.2f);

        this._light.SetActive(true);
        this._light.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        this._light.transform.localScale = new Vector3(0, 0, 0);
        this._light.transform.DOScale(new Vector3(1, 1, 1), 0.2f);
    }

    public void openTreasurebox()
    {

        Tool.playSE("se_treasurebox");

        Sprite icon = Resources.Load("Image/icon/treasurebox_open", typeof(Sprite)) as Sprite;
        this._treasureBox.GetComponent<Image>().sprite = icon;

        // Both fades wait 0.3 seconds so the open sprite is seen briefly before the box and light
        // vanish behind the cards or goods.
        this._treasureBox.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.3f);
        this._light.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.3f);
        if (!this._isSecond)
        {
            this.showCard();
        }
        else
        {
            this.showReward();
        }

    }

    private void showReward()
    {
        this._rewardbuttonNode.SetActive(true);
        // Every goods slot is hidden first; the getters below reactivate only the ones drawn this
        // time, and setCanTouch(false) leaves them display-only.
        this.showHideAllGoods(false);

        List<string> goodList = new List<string>();

        // The first slot gives a change while cardChangeNum is under 6, and getChange raises it by
        // one, so after six change rewards this slot becomes gems from _gems[0]; at 5 one more
        // change is given and the next reward shows gems.
        if (SM.getStatus()["cardChangeNum"].ToInt() < 6)
        {
            goodList.Add("change");
        }
        else
        {
            goodList.Add("gem");
        }

        // Order matters: pet is drawn before piece, so while firstboss is still true randomPet
        // grants nothing and only then does getPiece clear firstboss.
        goodList.Add("pet");
        goodList.Add("piece");

        for (int i = 0; i < goodList.Count; i++)
        {
            Goods showObj = null;

            if (goodList[i] == "change")
                showObj = this.getChange();
            else if (goodList[i] == "piece")
                showObj = this.getPiece();
            else if (goodList[i] == "gem")
                showObj = this.getGem(0);
            else if (goodList[i] == "pet")
                showObj = this.getPet();

            //更新顯示位置
            showObj.transform.localPosition = new Vector3(0, -20, 0);
            // Each good starts at scale zero in the centre and jumps to x = -150 + 150 * i, so the
            // three land at -150, 0 and 150.
            showObj.transform.localScale = new Vector3(0, 0, 0);
            showObj.transform.DOScale(new Vector3(1, 1, 1), 0.3f);
            showObj.transform.DOLocalJump(new Vector3((-150 + 150 * i), -20, 0), 75, 1, 0.3f);
        }

        // Sent after status counts have changed so the parent map UI can refresh them.
        this.gameObject.SendMessageUpwards("updateMapUI");
    }

    private Goods getPet()
    {
        string randomPet = this.randomPet();
        // A null name means no pet was granted; gem slot _gems[2] is used instead so the pet
        // position still shows a reward.
        if (randomPet != null)
        {
            this._pet.gameObject.SetActive(true);
            this._pet.getDesc().text = I.PET[randomPet].getShowName();
            this._pet.getDetail().text = L.getText("reward_pet_detail");
            Sprite icon = Resources.Load("Image/object/monster/" + I.PET[randomPet].getPng(), typeof(Sprite)) as Sprite;
            this._pet.getIcon().sprite = icon;
            return this._pet;
        }
        else
        {
            return this.getGem(2);
        }
    }

    /// <summary>
    /// Returns a pet name that has just been marked as owned and saved, or null. Nothing is given
    /// while firstboss is true. After that, blackcat is given outright if not yet owned; otherwise
    /// an unowned pet from the pool is granted with a 30 percent chance (index below 2, three pets)
    /// or 40 percent (five pets). With index 3 and only lion unowned, a roll under 40 grants lion.
    /// </summary>
    private string randomPet()
    {
        string freePetName = null;

        JsonData options = DB.getOption();

        if (!options.isTrue("firstboss"))
        {
            if (!options["petget"].isTrue("blackcat"))
            {
                freePetName = "blackcat";
            }
            else
            {
                string[] petList = null;
                int weight = 0;
                if (this._index < 2)
                {
                    petList = new string[] { "fox", "pangrin", "panda" };
                    weight = 30;
                }
                else
                {
                    petList = new string[] { "fox", "pangrin", "panda", "lion", "bear" };
                    weight = 40;
                }

                List<string> freePetList = new List<string>();
                for (int i = 0; i < petList.Length; i++)
                {
                    if (!options["petget"].isTrue(petList[i]))
                    {
                        freePetList.Add(petList[i]);
                    }
                }

                // Random.Range(0, 100) yields 0 to 99, so "< weight" is a weight-in-100 chance; an
                // empty list skips the roll entirely.
                if (freePetList.Count > 0 && UnityEngine.Random.Range(0, 100) < weight)
                {
                    int randomIndex = UnityEngine.Random.Range(0, freePetList.Count);
                    freePetName = freePetList[randomIndex];
                }
            }
        }


        if (freePetName != null)
        {
            // Marking ownership here removes this pet from later draws, and the option is saved
            // before returning.
            options["petget"][freePetName] = true;
            DB.saveOption(options);
            SteamAchieve.checkHeros();
        }
        return freePetName;
    }

    /// <summary>
    /// index picks which gem slot is shown: 0 in place of a change, 1 when no piece is available, 2
    /// when no pet is granted.
    /// </summary>
    private Goods getGem(int index)
    {
        this._gems[index].gameObject.SetActive(true);
        // Integer Random.Range excludes the upper bound, so 10 to 19 gems are added to status.
        int qty = UnityEngine.Random.Range(10, 20);
        this._gems[index].getQty().text = "" + qty;
        SM.getStatus()["gem"] = SM.getStatus()["gem"].ToInt() + qty;
        return this._gems[index];
    }

    private Goods getPiece()
    {
        // A null result means every listed piece has skinrank 3 or more; _gems[1] is then shown in
        // its place.
        JsonData randomPiece = this.randomHeroPiece();
        if (randomPiece != null)
        {
            this._pieces.gameObject.SetActive(true);
            this._pieces.getQty().text = "" + randomPiece["qty"];
            this._pieces.getDesc().text = L.getText("piece_name", I.HERO[randomPiece["class"].ToString()].getSkinName(randomPiece["skin"].ToInt()));
            this._pieces.getDetail().text = L.getText("piece_desc", I.HERO[randomPiece["class"].ToString()].getSkinName(randomPiece["skin"].ToInt()));
            Sprite icon = Resources.Load("Image/object/" + I.HERO[randomPiece["class"].ToString()].getPng(randomPiece["skin"].ToInt()), typeof(Sprite)) as Sprite;
            this._pieces.getIcon().sprite = icon;
            return this._pieces;
        }
        else
        {
            return this.getGem(1);
        }
    }

    /// <summary>
    /// Picks a hero skin piece, adds its quantity to options["piece"] and saves, or returns null.
    /// Pieces matching the current class and skin get +100 weight, others of the same class +40;
    /// only skins with skinrank below 3 remain, their weights turned into running totals. Playing
    /// monk skin 0 with the first three available gives thresholds 160, 165, 173, and a roll of 162
    /// picks monk skin 1.
    /// </summary>
    private JsonData randomHeroPiece()
    {
        JsonData allPieceList = JsonMapper.ToObject(@"[
            { ""class"":""monk"",""skin"":0,""weight"":60},
            { ""class"":""monk"",""skin"":1,""weight"":5},
            { ""class"":""monk"",""skin"":2,""weight"":8},
            { ""class"":""monk"",""skin"":4,""weight"":12},
            { ""class"":""monk"",""skin"":5,""weight"":6},
            { ""class"":""mage"",""skin"":0,""weight"":30},
            { ""class"":""mage"",""skin"":1,""weight"":15},
            { ""class"":""mage"",""skin"":2,""weight"":6},
            { ""class"":""mage"",""skin"":3,""weight"":10},
            { ""class"":""mage"",""skin"":4,""weight"":4},
            { ""class"":""archer"",""skin"":0,""weight"":20},
            { ""class"":""archer"",""skin"":1,""weight"":13},
            { ""class"":""archer"",""skin"":2,""weight"":7},
            { ""class"":""archer"",""skin"":3,""weight"":9},
            { ""class"":""archer"",""skin"":5,""weight"":5}]");

        JsonData pieceList = JsonMapper.ToObject(@"[]");

        JsonData status = SM.getStatus();
        for (int i = 0; i < allPieceList.Count; i++)
        {
            if (allPieceList[i]["class"].ToString() == status["class"].ToString() && allPieceList[i]["skin"].ToInt() == status["skin"].ToInt())
            {//本職
                allPieceList[i]["weight"] = allPieceList[i]["weight"].ToInt() + 100;
            }
            else if (allPieceList[i]["class"].ToString() == status["class"].ToString())
            {//同職業
                allPieceList[i]["weight"] = allPieceList[i]["weight"].ToInt() + 40;
            }
            pieceList.Add(allPieceList[i]);
        }

        //將卡片不足三的碎片納入考慮範圍
        JsonData availableList = JsonMapper.ToObject(@"[]");
        JsonData options = DB.getOption();
        int totalWeight = 0;
        for (int i = 0; i < pieceList.Count; i++)
        {
            // Indexes options["skinrank"] by class name then skin number, so every class and skin
            // listed above must exist there.
            if (options["skinrank"][pieceList[i]["class"].ToString()][pieceList[i]["skin"].ToInt()].ToInt() < 3)
            {
                JsonData availablePiece = Tool.copyJson(pieceList[i]);
                // Stores the running total rather than the piece's own weight so the loop below
                // can stop at the first threshold above the roll.
                availablePiece["weight"] = availablePiece["weight"].ToInt() + totalWeight;

                totalWeight = availablePiece["weight"].ToInt();

                availableList.Add(availablePiece);
            }
        }

        if (availableList.Count > 0)
        {
            JsonData result = null;
            // While firstboss is set, the roll is skipped and a fixed 50 pieces of mage skin 0 are
            // given; clearing the flag here, saved below, lets randomPet start granting pets on
            // later rewards.
            if (options.isTrue("firstboss"))
            {
                result = JsonMapper.ToObject(@"{ ""class"":""mage"",""skin"":0,""qty"":50}");
                options["firstboss"] = false;
            }
            else
            {
                // The roll runs 0 to totalWeight - 1 and the last threshold equals totalWeight, so
                // the loop always finds a match; the quantity runs 5 to 10.
                int roll = UnityEngine.Random.Range(0, totalWeight);
                int pieceQty = UnityEngine.Random.Range(5, 11);


                for (int i = 0; i < availableList.Count; i++)
                {

                    if (roll < availableList[i]["weight"].ToInt())
                    {
                        result = availableList[i];
                        result["qty"] = pieceQty;
                        break;
                    }
                }
            }

            // Adds the drawn qty to the stored piece count for that class and skin.
            options["piece"][result["class"].ToString()][result["skin"].ToInt()] = options["piece"][result["class"].ToString()][result["skin"].ToInt()].ToInt() + result["qty"].ToInt();
            DB.saveOption(options);

            return result;
        }
        else
        {
            return null;
        }
    }

    private Goods getChange()
    {
        // Counted in status so showReward stops offering change once it reaches 6.
        SM.getStatus()["cardChangeNum"] = SM.getStatus()["cardChangeNum"].ToInt() + 1;
        this._change.gameObject.SetActive(true);
        return this._change;
    }
    private void showHideAllGoods(bool isShow)
    {
        this._change.gameObject.SetActive(isShow);
        this._change.setCanTouch(false);

        this._pieces.gameObject.SetActive(isShow);
        this._pieces.setCanTouch(false);

        this._pet.gameObject.SetActive(isShow);
        this._pet.setCanTouch(false);

        for (int i = 0; i < this._gems.Length; i++)
        {
            this._gems[i].gameObject.SetActive(isShow);
            this._gems[i].setCanTouch(false);
        }
    }

    private void showCard()
    {
        this._title.text = L.getText("cardget_title");
        // The dealt list depends on the status class, _index and the status cardPool; its length
        // sets how many _cards are filled, so _cards needs at least that many entries.
        this._randomCards = CM.randomBossRewardNew(SM.getStatus()["class"].ToString(), this._index, SM.getStatus()["cardPool"]);

        //更新卡片資訊
        for (int i = 0; i < this._randomCards.Count; i++)
        {
            this._cards[i].init(this._randomCards[i]);
            this._cards[i].setIndex(i);
            this._cards[i].setCanTouch(false);
            // Same pop and jump as the goods: card i lands at x = -150 + 150 * i.
            this._cards[i].transform.localPosition = new Vector3(0, -20, 0);
            this._cards[i].transform.localScale = new Vector3(0, 0, 0);

            this._cards[i].transform.DOScale(new Vector3(1, 1, 1), 0.3f);
            this._cards[i].transform.DOLocalJump(new Vector3((-150 + 150 * i), -20, 0), 75, 1, 0.3f);
        }



        this._cardButtonNode.SetActive(true);
        // Shows the count of SM.getCards() beside the card buttons.
        this._cardnumLabel.text = "" + SM.getCards().Count;
        // Touch and selection are enabled only after the 0.3 second deal animation so no card is
        // picked mid-flight; this loop covers every card slot, not just the dealt ones.
        this.scheduleOnce(() =>
        {
            for (int i = 0; i < this._cards.Length; i++)
            {
                this._cards[i].setCanTouch(true);
                this._cards[i].setCanSelect(true);
            }
        }, 0.3f);
    }

    /// <summary>
    /// cardNum is the index set by setIndex in showCard. The chosen card is added via SM.addCard
    /// and shrinks toward (-360, -185) while the others slide off to x = 1000; all are locked so no
    /// second pick happens, and after 0.4 seconds the second stage starts.
    /// </summary>
    public void selectCard(int cardNum)
    {
        Tool.playSE("se_card_mp3");
        for (int i = 0; i < this._cards.Length; i++)
        {
            Card card = this._cards[i];
            if (i != cardNum)
            {
                card.transform.DOLocalMoveX(1000, 0.2f);
            }
            else
            {
                SM.addCard(this._randomCards[i]);
                card.transform.DOLocalMove(new Vector3(-360, -185, 0), 0.4f);
                card.transform.DOScale(new Vector3(0.2f, 0.2f, 0.2f), 0.4f);
            }
            card.showHideDetail(false);
            card.setCanTouch(false);
            card.setCanSelect(false);
        }

        this.scheduleOnce(() =>
        {
            this.toSecondTreasure();
        }, 0.4f);
    }

    public void toSecondTreasure()
    {
        this._isSecond = true;
        this.initLayer();
    }

    /// <summary>
    /// The layer is hidden before the parents are told to refresh and continue.
    /// </summary>
    public void exit()
    {
        this.gameObject.SetActive(false);
        this.gameObject.SendMessageUpwards("updateMapUI");
        this.gameObject.SendMessageUpwards("continueMap");
    }


}
