/*
 * Builds the reward screen shown after a stage and applies the rewards to the saved state at the
 * same time. initLayer always grants gold and one skill scroll, adds a second scroll or a max-stat
 * boost depending on the stage type, and may add a hero skin piece. randomHeroPiece picks that
 * piece by weighted roll. Each granted reward activates one Goods card, which is laid out in a
 * centred row and scaled in with a stagger. The go button then slides and fades in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class GameRewardLayer : MonoBehaviour {
    // Use this for initialization

    public GameObject _goButton;
    public GameObject _cardNode;
    /// <summary>
    /// Reward cards, one per possible reward type; initLayer shows only the ones granted this time.
    /// </summary>
    public Goods _gold;
    public Goods _scroll1;
    public Goods _scroll2;
    public Goods _attr;
    public Goods _piece;
    void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void initLayer()
    {
        gameObject.SetActive(true);
        // Gold and the first scroll are always granted, so the card count starts at two and can
        // reach four.
        int qty = 2;
        // Row layouts indexed by card count minus two: x is the first card's position and i is the
        // spacing, so two cards sit at -120 and 120, three at -150, 0 and 150, and four at -210,
        // -70, 70 and 210.
        JsonData gotoPos = JsonMapper.ToObject("[{ \"x\":-120,\"i\":240},{ \"x\":-150,\"i\":150},{ \"x\":-210,\"i\":140}]");

        bool random = false;
        JsonData heroPiece = randomHeroPiece();
        // Skill slots not yet given as scrolls; removing each pick keeps the second scroll
        // different from the first.
        List<int> range = new List<int>() { 0, 1, 2 };
        if (SM.getStatus()["stageType"].ToInt() == 1 || SM.getStatus()["stageType"].ToInt() == 2)
        {
            qty++;
        }
        // The piece is rolled first but granted only on a 25% chance, and it is written to the
        // option store before any card is drawn.
        if (heroPiece != null && UnityEngine.Random.Range(0, 100) < 25)
        {
            random = true;
            JsonData option = DB.getOption();
            option["piece"][heroPiece["class"].ToString()][heroPiece["skin"].ToInt()] = option["piece"][heroPiece["class"].ToString()][heroPiece["skin"].ToInt()].ToInt() + heroPiece["qty"].ToInt();
            DB.saveOption(option);
            qty++;
        }
        // qty is between 2 and 4 here, so the index stays within the three layouts.
        JsonData pos = gotoPos[qty - 2];
        for (int i = 0; i < qty; i++)
        {
            Transform node = null;
            if (i == 0)
            {// gold
                // Range with ints excludes the maximum, so gold is 15 to 25, or 30 to 50 after
                // doubling.
                int gold = UnityEngine.Random.Range(15, 26);
                if (SM.getStatus()["stageType"].ToInt() == 1)
                {
                    gold *= 2;
                }
                SM.getStatus()["gold"] = SM.getStatus()["gold"].ToInt() + gold;
                node = _gold.transform;
                _gold.getQty().text = gold + "";
            }
            else if (i == 1)
            { // skill1
                int index = UnityEngine.Random.Range(0, range.Count);
                int attr = range[index];
                range.RemoveAt(index);
                JsonData skill = SM.getStatus()["charsAttr"]["skill"][attr];
                int count = 1;
                SM.getStatus()["scrolls"][attr] = SM.getStatus()["scrolls"][attr].ToInt() + count;
                node = _scroll1.transform;
                _scroll1.getQty().text = count + "";
                _scroll1.getDesc().text = L.getText("scroll_name", L.getText(skill["name"].ToString()));
                _scroll1.getDetail().text = L.getText("scroll_desc", L.getText(skill["name"].ToString()));
                Sprite icon = Resources.Load("Image/icon/" + skill["png"], typeof(Sprite)) as Sprite;
                _scroll1.getIcon().sprite = icon;
            }
            else if (SM.getStatus()["stageType"].ToInt() == 1 && i == 2)
            { // skill2
                int index = UnityEngine.Random.Range(0, range.Count);
                int attr = range[index];
                range.RemoveAt(index);
                JsonData skill = SM.getStatus()["charsAttr"]["skill"][attr];
                int count = 1;
                SM.getStatus()["scrolls"][attr] = SM.getStatus()["scrolls"][attr].ToInt() + count;
                node = _scroll2.transform;
                _scroll2.getQty().text = count + "";
                _scroll2.getDesc().text = L.getText("scroll_name", L.getText(skill["name"].ToString()));
                _scroll2.getDetail().text = L.getText("scroll_desc", L.getText(skill["name"].ToString()));
                Sprite icon = Resources.Load("Image/icon/" + skill["png"], typeof(Sprite)) as Sprite;
                _scroll2.getIcon().sprite = icon;
            }
            else if(SM.getStatus()["stageType"].ToInt() == 2 && i == 2)
            {
                // The three outcomes are equally likely: max HP +3, max MP +2, or max armor +1. HP
                // and MP raise both the current and the max value, while armor raises only the
                // max.
                int attr = UnityEngine.Random.Range(0, 3);
                node = _attr.transform;
                string title = "";
                string desc = "";
                string icon_name = "";
                switch (attr)
                {
                    case 0:
                        title = L.getText("max_hp_name");
                        desc = "+3";
                        icon_name = "card_icon_hp";
                        SM.getStatus()["hp"] = SM.getStatus()["hp"].ToInt() + 3;
                        SM.getStatus()["maxhp"] = SM.getStatus()["maxhp"].ToInt() + 3;
                        SM.getStatus()["attrMax"]["hp"] = SM.getStatus()["attrMax"]["hp"].ToInt() + 3;
                        break;
                    case 1:
                        title = L.getText("max_mp_name");
                        desc = "+2";
                        icon_name = "card_icon_mp";
                        SM.getStatus()["mp"] = SM.getStatus()["mp"].ToInt() + 2;
                        SM.getStatus()["maxmp"] = SM.getStatus()["maxmp"].ToInt() + 2;
                        SM.getStatus()["attrMax"]["mp"] = SM.getStatus()["attrMax"]["mp"].ToInt() + 2;
                        break;
                    case 2:
                        title = L.getText("max_armor_name");
                        desc = "+1";
                        icon_name = "card_icon_armor";
                        SM.getStatus()["maxarmor"] = SM.getStatus()["maxarmor"].ToInt() + 1;
                        SM.getStatus()["attrMax"]["armor"] = SM.getStatus()["attrMax"]["armor"].ToInt() + 1;
                        break;
                }
                _attr.getDesc().text = title;
                _attr.getDetail().text = desc;
                Sprite icon = Resources.Load("Image/card/" + icon_name, typeof(Sprite)) as Sprite;
                _attr.getIcon().sprite = icon;
            }
            else if (random)
            {
                node = _piece.transform;
                _piece.getQty().text = heroPiece["qty"].ToString();
                _piece.getDesc().text = L.getText("piece_name", I.HERO[heroPiece["class"].ToString()].getSkinName(heroPiece["skin"].ToInt()));
                _piece.getDetail().text = L.getText("piece_desc", I.HERO[heroPiece["class"].ToString()].getSkinName(heroPiece["skin"].ToInt()));
                Sprite icon = Resources.Load("Image/object/" + I.HERO[heroPiece["class"].ToString()].getPng(heroPiece["skin"].ToInt()), typeof(Sprite)) as Sprite;
                _piece.getIcon().sprite = icon;
            }
            node.gameObject.SetActive(true);
            node.gameObject.GetComponent<Goods>().setCanTouch(false);
            // Each card starts at zero scale and grows to full size in 0.15s, delayed by 0.1s per
            // index so the cards pop in left to right.
            node.localScale = Vector3.zero;
            node.localPosition = new Vector3(pos["x"].ToInt()+i*pos["i"].ToInt(),0,0);
            var delay = 0.1f * i;
            node.DOScale(Vector3.one, 0.15f).SetDelay(delay);
        }
        // The go button is hidden and moved 50 units left, then after the 0.2s delay it slides
        // back to its original place while fading in over 0.3s.
        _goButton.transform.setOpacity(0);
        _goButton.transform.localPosition = _goButton.transform.localPosition - new Vector3(50, 0);
        this.scheduleOnce(() =>
        {
            _goButton.SetActive(true);
            _goButton.transform.DOBlendableLocalMoveBy(new Vector3(50, 0), 0.3f);
            _goButton.transform.DOFadeWithChildren(1, 0.3f);
        }, 0.2f);
    }
    /// <summary>
    /// Returns one skin entry with a qty of 2 or 3, or null when every skin already has a skinrank
    /// of 3 or more.
    /// </summary>
    JsonData randomHeroPiece()
    {
        JsonData analysis = JsonMapper.ToObject("[{ \"class\":\"monk\",\"skin\":0,\"weight\":60},{ \"class\":\"monk\",\"skin\":1,\"weight\":5},{ \"class\":\"monk\",\"skin\":2,\"weight\":8},{ \"class\":\"monk\",\"skin\":4,\"weight\":12},{ \"class\":\"monk\",\"skin\":5,\"weight\":6},{ \"class\":\"mage\",\"skin\":0,\"weight\":30},{ \"class\":\"mage\",\"skin\":1,\"weight\":15},{ \"class\":\"mage\",\"skin\":2,\"weight\":6},{ \"class\":\"mage\",\"skin\":3,\"weight\":10},{ \"class\":\"mage\",\"skin\":4,\"weight\":4},{ \"class\":\"archer\",\"skin\":0,\"weight\":20},{ \"class\":\"archer\",\"skin\":1,\"weight\":13},{ \"class\":\"archer\",\"skin\":2,\"weight\":7},{ \"class\":\"archer\",\"skin\":3,\"weight\":9},{ \"class\":\"archer\",\"skin\":5,\"weight\":5}]");
        JsonData set = JsonMapper.ToObject("[]");
        JsonData user = SM.getStatus();
        for (int i = 0; i < analysis.Count; i++)
        {
            // Skins of the player's current class are favoured: the exact current skin gets +100
            // weight and the class's other skins get +40.
            if (analysis[i]["class"].ToString() == user["class"].ToString() && analysis[i]["skin"].ToInt() == user["skin"].ToInt())
            {
                analysis[i]["weight"] = analysis[i]["weight"].ToInt() + 100;
            }
            else if (analysis[i]["class"].ToString() == user["class"].ToString())
            {
                analysis[i]["weight"] = analysis[i]["weight"].ToInt() + 40;
            }
            set.Add(analysis[i]);
        }

        JsonData pool = JsonMapper.ToObject("[]");
        JsonData piece = DB.getOption();
        int total = 0;
        for(int i=0;i<set.Count;i++)
        {
            // Only skins with a skinrank below 3 can drop.
            if (piece["skinrank"][set[i]["class"].ToString()][set[i]["skin"].ToInt()].ToInt() < 3)
            {
                JsonData heroSkinId = Tool.copyJson(set[i]);
                // Weights are turned into running totals. For example, eligible weights 60, 5 and
                // 8 become 60, 65 and 73, with a total of 73.
                heroSkinId["weight"] = heroSkinId["weight"].ToInt() + total;
                total = heroSkinId["weight"].ToInt();
                pool.Add(heroSkinId);
            } 
        }
        if (pool.Count > 0)
        {

            // The roll is 0 to total minus 1, and the first entry whose running total exceeds it
            // wins. With totals 60, 65 and 73, a roll of 62 picks the second entry.
            int roll = UnityEngine.Random.Range(0, total);
            JsonData result = null;
            for (int i = 0; i < pool.Count; i++)
            {
                if (roll < pool[i]["weight"].ToInt())
                {
                    result = pool[i];
                    break;
                }
            }
            // Gives 2 or 3, because the upper bound is exclusive.
            int qty = UnityEngine.Random.Range(2, 4);
            result["qty"] = qty;

            return result;
        }
        return null;
    }

}
