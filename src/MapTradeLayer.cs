/*
 * Runs a map shop screen. initLayer turns the shopRandom values and the player's SM status into a
 * list of goods: potions, scrolls, one card service, cards, and three buttons that open
 * sub-panels. It prices each slot and greys out what the gold can't cover. selectCard charges for
 * and applies a purchase, slides a sub-panel in, or forwards a card service, then reprices the
 * slots. The safe box keeps deck cards in per-box slots that are unlocked with gems and taken back
 * for gold, and updateSafeBox redraws it from status after every change. _goodslist must be filled
 * by initLayer before selectCard, selectSafeBoxCard or updateFromService run, and go clears the
 * "newput" marks when the player leaves.
 */
using DG.Tweening;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapTradeLayer : MonoBehaviour
{
	/// <summary>
	/// The main goods panel. _scrollGood, _cardGood and _safeBox are sub-panels that tween in over
	/// it from 800 on the x axis.
	/// </summary>
	public GameObject _normalGood;
	public GameObject _scrollGood;
	public GameObject _cardGood;
	public GameObject _safeBox;
	/// <summary>
	/// _goods and _cost are parallel to _goodslist: slot j shows good j and its price text. The
	/// select checks treat slots 8 to 11 as Card components and the others as Goods components.
	/// </summary>
	public GameObject[] _goods;
	public Text[] _cost;
	/// <summary>
	/// scrolls and scrollLabels are indexed by skill: the icon and the owned count from
	/// status["scrolls"][k].
	/// </summary>
	public Image[] scrolls;
	public Text[] scrollLabels;
	public Text cardNumLabel;
	/// <summary>
	/// safeBoxButtons, safeBoxCosts and safeBoxCards are parallel by button index, with the
	/// normal/class mapping described in updateSafeBox.
	/// </summary>
	public Button[] safeBoxButtons;
	public GameObject[] safeBoxCosts;
	public Card[] safeBoxCards;
	public Text classLabel;
	public GameObject _safeboxCardListLayer;
	public GameObject _safeboxCardListContext;
	/// <summary>
	/// Built by initLayer. selectCard and updateFromService set "sellout" on its entries, and every
	/// repricing loop reads it.
	/// </summary>
	private List<JsonData> _goodslist;
	/// <summary>
	/// The button index of the slot opened in safeBoxButton. selectToSafeBox reads it to know which
	/// slot receives the chosen card.
	/// </summary>
	private int _safeBoxIndex;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Same as the three-argument overload with isEnd false, so the shop opens on the normal goods
	/// panel.
	/// </summary>
	public void initLayer(JsonData shopRandom, int level)
	{
		initLayer(shopRandom, level, false);
	}

	public void initLayer(JsonData shopRandom, int level, bool isEnd)
	{
		JsonData career = SM.getCareer();
		List<JsonData> cardServices = new List<JsonData>();
		// The copy service is always a candidate, while remove and upgrade are only offered when
		// SM allows them. Each service costs 100.
		cardServices.Add(JsonMapper.ToObject("{ \"png\":\"card/card_copy_icon\",\"pngpos\":null,\"qty\":0,\"desc\":\"" + L.getText("trade_copycard_name") + "\",\"detail\":\"" + L.getText("trade_copycard_desc") + "\",\"cost\":100,\"type\":\"cardservice\",\"index\":1}"));
		if (SM.canDeleteCard())
		{
			cardServices.Add(JsonMapper.ToObject("{ \"png\":\"card/card_remove_icon\",\"pngpos\":null,\"qty\":0,\"desc\":\"" + L.getText("trade_removecard_name") + "\",\"detail\":\"" + L.getText("trade_removecard_desc") + "\",\"cost\":100,\"type\":\"cardservice\",\"index\":0}"));
		}
		if (SM.canUpgradeCard())
		{
			cardServices.Add(JsonMapper.ToObject("{ \"png\":\"card/card_strengthen_icon\",\"pngpos\":null,\"qty\":0,\"desc\":\"" + L.getText("trade_upgradecard_name") + "\",\"detail\":\"" + L.getText("trade_upgradecard_desc") + "\",\"cost\":100,\"type\":\"cardservice\",\"index\":2}"));
		}
		_goodslist = new List<JsonData>();
		// The potion price rises by 5 for each earlier purchase counted in career hpbuy, so hpbuy
		// 2 gives 45. The detail text shows 40% of maxhp, floored, which matches the heal in
		// selectCard.
		int hpPotionPrice = 35 + career["hpbuy"].ToInt() * 5;
		_goodslist.Add(JsonMapper.ToObject("{ \"png\":\"card/card_hppotion\",\"pngpos\":null,\"qty\":0,\"desc\":\"" + L.getText("potion_hp") + "\",\"detail\":\"" + L.getText("trade_hppotion_desc", Mathf.FloorToInt(SM.getStatus()["maxhp"].ToInt() * 0.4f)) + "\",\"cost\":" + hpPotionPrice + ",\"type\":\"hppotion\"}"));
		int mpPotionPrice = 35 + career["mpbuy"].ToInt() * 5;
		_goodslist.Add(JsonMapper.ToObject("{ \"png\":\"card/card_mppotion\",\"pngpos\":null,\"qty\":0,\"desc\":\"" + L.getText("potion_mp") + "\",\"detail\":\"" + L.getText("trade_mppotion_desc", Mathf.FloorToInt(SM.getStatus()["maxmp"].ToInt() * 0.5f)) + "\",\"cost\":" + mpPotionPrice + ",\"type\":\"mppotion\"}"));
		// Slots 2 to 4 are buttons with cost 0. selectCard uses their "index" to choose the
		// sub-panel: 0 is scrolls, 1 is cards, 2 is the safe box.
		_goodslist.Add(JsonMapper.ToObject("{ \"png\":\"card/card_scroll_icon\",\"pngpos\":null,\"qty\":0,\"desc\":\"\",\"detail\":\"" + L.getText("scroll_mp") + "\",\"cost\":0,\"type\":\"button\",\"index\":0}"));
		_goodslist.Add(JsonMapper.ToObject("{ \"png\":\"card/card_card_icon\",\"pngpos\":null,\"qty\":0,\"desc\":\"\",\"detail\":\"" + L.getText("card_name") + "\",\"cost\":0,\"type\":\"button\",\"index\":1}"));
		_goodslist.Add(JsonMapper.ToObject("{ \"png\":\"card/card_icon_safebox\",\"pngpos\":null,\"qty\":0,\"desc\":\"\",\"detail\":\"" + L.getText("safebox_name") + "\",\"cost\":0,\"type\":\"button\",\"index\":2}"));
		// shopRandom[4] picks one service. It always lands in slot 5, which is the slot
		// updateFromService marks as sold.
		int serviceIndex = getRandom(shopRandom[4].ToInt(), cardServices.Count);
		_goodslist.Add(cardServices[serviceIndex]);
		List<int> skillIndexes = new List<int>();
		skillIndexes.Add(0);
		skillIndexes.Add(1);
		skillIndexes.Add(2);
		// shopRandom[0] and [2] choose the skills and [1] and [3] choose the quantities. The
		// chosen skill is removed from skillIndexes, so the two scrolls always belong to different
		// skills.
		for (int i = 0; i < 2; i++)
		{
			int pickIndex = getRandom(shopRandom[i * 2].ToInt(), skillIndexes.Count);
			int skillIndex = skillIndexes[pickIndex];
			JsonData skill = SM.getStatus()["charsAttr"]["skill"][skillIndex];
			// getRandom(..., 4) yields 0 to 3, so the quantity is 2 to 5. The unit price 7 +
			// scrollbuy*3/2 uses integer math: scrollbuy 3 gives 7 + 4 = 11, and a quantity of 3
			// costs 33.
			int scrollQty = 2 + getRandom(shopRandom[i * 2 + 1].ToInt(), 4);
			int scrollPrice = scrollQty * (7 + career["scrollbuy"].ToInt() * 3 / 2);
			_goodslist.Add(JsonMapper.ToObject("{ \"png\":\"icon/" + skill["png"] + "\",\"pngpos\":" + cc.p(0f, 50f).ToJson() + ",\"qty\":" + scrollQty + ",\"desc\":\"" + L.getText("scroll_name", L.getText(skill["name"])) + "\",\"detail\":\"" + L.getText("scroll_desc", L.getText(skill["name"])) + "\",\"cost\":" + scrollPrice + ",\"type\":\"scroll\",\"index\":" + skillIndex + "}"));
			skillIndexes.RemoveAt(pickIndex);
		}
		// CM.getRandomTradeCard receives the list built so far plus shopRandom and returns the
		// full list used from here on.
		_goodslist = CM.getRandomTradeCard(_goodslist, SM.getStatus()["cardPool"], level, shopRandom);
		// With isEnd the screen opens directly on the safe box panel instead of the goods.
		if (isEnd)
		{
			_normalGood.SetActive(false);
			_safeBox.SetActive(true);
		}
		else
		{
			_normalGood.SetActive(true);
			_safeBox.SetActive(false);
		}
		_normalGood.transform.localPosition = new Vector3(0f, 0f, 0f);
		_scrollGood.SetActive(false);
		_cardGood.SetActive(false);
		// This loop assumes _goods and _cost hold at least _goodslist.Count entries. Button goods
		// skip pricing but still get their index.
		for (int j = 0; j < _goodslist.Count; j++)
		{
			_goods[j].SetActive(true);
			if (!_goodslist[j]["type"].ToString().Equals("button"))
			{
				int price = 0;
				// Card slots are priced by rank, not by "cost". Rank 0 is 50, rank 1 is 120 and
				// any other rank is 200. With "hasup" the price is multiplied by 1.5, so rank 1
				// becomes 180 and rank 0 becomes 75.
				if (j >= 8 && j < 11)
				{
					if (_goodslist[j]["rank"].ToInt() == 0)
					{
						price = 50;
					}
					else if (_goodslist[j]["rank"].ToInt() == 1)
					{
						price = 120;
					}
					else
					{
						price = 200;
					}
					if (_goodslist[j].isTrue("hasup"))
					{
						price = (int)((float)price * 1.5f);
					}
				}
				else
				{
					price = _goodslist[j]["cost"].ToInt();
				}
				_cost[j].text = string.Concat(price);
				if (SM.getStatus()["gold"].ToInt() < price)
				{
					// The reddish text marks a good the current gold can't pay for, and that good
					// is made unselectable. The white branch re-enables it.
					_cost[j].color = new Color32(230, 141, 144, byte.MaxValue);
					if (j < 8 || j > 11)
					{
						_goods[j].GetComponent<Goods>().setCanSelect(false);
					}
					else
					{
						_goods[j].GetComponent<Card>().setCanSelect(false);
					}
				}
				else
				{
					_cost[j].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
					if (j < 8 || j > 11)
					{
						_goods[j].GetComponent<Goods>().setCanSelect(true);
					}
					else
					{
						_goods[j].GetComponent<Card>().setCanSelect(true);
					}
				}
			}
			// Only the two potion slots get their detail text set here.
			if (j < 2)
			{
				_goods[j].GetComponent<Goods>().getDetail().text = _goodslist[j]["detail"].ToString();
			}
			if (_goodslist[j]["type"].ToString().Equals("scroll") || _goodslist[j]["type"].ToString().Equals("cardservice"))
			{
				_goods[j].GetComponent<Goods>().init(_goodslist[j]);
			}
			// Non-card slots only get their index, so a click reports the slot number. Card slots
			// are also initialised with the good's data.
			if (j < 8 || j >= 11)
			{
				_goods[j].GetComponent<Goods>().setIndex(j);
				continue;
			}
			_goods[j].GetComponent<Card>().init(_goodslist[j]);
			_goods[j].GetComponent<Card>().setIndex(j);
		}
		JsonData status = SM.getStatus();
		// For each skill k, loads the skill icon from Image/icon/ and shows how many scrolls of
		// that skill are owned.
		for (int k = 0; k < scrolls.Length; k++)
		{
			Sprite sprite = Resources.Load("Image/icon/" + status["charsAttr"]["skill"][k]["png"], typeof(Sprite)) as Sprite;
			scrolls[k].GetComponent<Image>().sprite = sprite;
			scrollLabels[k].text = string.Concat(status["scrolls"][k]);
		}
		cardNumLabel.text = string.Concat((SM.getCards().Count));
		// The safe box is redrawn before the layer is shown, so it reflects the current gems and
		// gold.
		updateSafeBox();
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Redraws every safe box slot in one of three states and hides the card picker. A locked slot
	/// shows the lock sprite. A filled slot shows its card with a gold take cost, and a click calls
	/// selectSafeBoxCard. An empty slot shows a blank button that opens the picker through
	/// safeBoxButton.
	/// </summary>
	private void updateSafeBox()
	{
		JsonData status = SM.getStatus();
		JsonData safeBoxQty = status["safeboxqty"];
		JsonData storedCards = status["safeboxcards"];
		_safeboxCardListLayer.SetActive(false);
		classLabel.text = SM.getHero().getClassName();
		for (int i = 0; i < safeBoxButtons.Length; i++)
		{
			int slotIndex = i;
			string boxName = "normal";
			// Buttons 0 to 2 are the shared "normal" box and buttons 3 and up are the hero class
			// box. slotIndex is the slot within that box. safeBoxButton, selectToSafeBox and
			// selectSafeBoxCard use the same mapping.
			if (i > 2)
			{
				slotIndex = i - 3;
				boxName = status["class"].ToString();
			}
			int unlockedQty = safeBoxQty[boxName].ToInt();
			JsonData boxCards = storedCards[boxName];
			// Slots at or past the unlocked count are locked. Only the first locked slot (slotIndex ==
			// unlockedQty) can be bought with gems; the ones after it stay disabled.
			if (slotIndex >= unlockedQty)
			{
				Sprite lockSprite = Resources.Load("Image/card/card_lock", typeof(Sprite)) as Sprite;
				safeBoxButtons[i].GetComponent<Image>().sprite = lockSprite;
				safeBoxButtons[i].gameObject.SetActive(true);
				if (slotIndex == unlockedQty)
				{
					safeBoxButtons[i].interactable = true;
					safeBoxCosts[i].SetActive(true);
					// The price depends on how many slots are already unlocked. For example,
					// unlockedQty 1 costs 800 gems.
					int safeBoxUnlockCost = getSafeBoxUnlockCost(unlockedQty);
					Color32 unlockCostColor = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
					if (SM.getStatus()["gem"].ToInt() < safeBoxUnlockCost)
					{
						unlockCostColor = new Color32(230, 141, 144, byte.MaxValue);
						safeBoxButtons[i].interactable = false;
					}
					setCost(safeBoxCosts[i], "gem", safeBoxUnlockCost, unlockCostColor);
				}
				else
				{
					safeBoxButtons[i].interactable = false;
					safeBoxCosts[i].SetActive(false);
				}
				safeBoxCards[i].gameObject.SetActive(false);
			}
			else if (boxCards.isNotNull(slotIndex))
			{
				safeBoxButtons[i].gameObject.SetActive(false);
				safeBoxCards[i].gameObject.SetActive(false);
				safeBoxCards[i].gameObject.SetActive(true);
				safeBoxCards[i].init(boxCards[slotIndex]);
				safeBoxCards[i].setIndex(i);
				safeBoxCards[i].setCallFunc("selectSafeBoxCard");
				// A card put in during this visit costs 0, and setCost then hides the cost node.
				int safeBoxTakeCost = getSafeBoxTakeCost(boxCards[slotIndex]);
				Color32 takeCostColor = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
				if (SM.getStatus()["gold"].ToInt() < safeBoxTakeCost)
				{
					takeCostColor = new Color32(230, 141, 144, byte.MaxValue);
					safeBoxCards[i].setCanSelect(false);
				}
				else
				{
					safeBoxCards[i].setCanSelect(true);
				}
				setCost(safeBoxCosts[i], "coin", safeBoxTakeCost, takeCostColor);
			}
			else
			{
				// An empty, unlocked slot is a clickable blank button with no cost shown.
				Sprite blankSprite = Resources.Load("Image/card/card_blank", typeof(Sprite)) as Sprite;
				safeBoxButtons[i].GetComponent<Image>().sprite = blankSprite;
				safeBoxButtons[i].gameObject.SetActive(true);
				safeBoxButtons[i].interactable = true;
				safeBoxCosts[i].SetActive(false);
				safeBoxCards[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// For a locked slot, pays the unlock price in gems and adds one slot to that box, and nothing
	/// changes if the gems fall short. For an unlocked empty slot, opens a picker listing the deck
	/// cards that fit this box.
	/// </summary>
	public void safeBoxButton(int index)
	{
		JsonData status = SM.getStatus();
		JsonData safeBoxQty = status["safeboxqty"];
		JsonData storedCards = status["safeboxcards"];
		int slotIndex = index;
		string boxName = "normal";
		if (index > 2)
		{
			slotIndex = index - 3;
			boxName = status["class"].ToString();
		}
		int unlockedQty = safeBoxQty[boxName].ToInt();
		JsonData boxCards = storedCards[boxName];
		if (slotIndex >= unlockedQty)
		{
			int safeBoxUnlockCost = getSafeBoxUnlockCost(unlockedQty);
			if (status["gem"].ToInt() >= safeBoxUnlockCost)
			{
				status["gem"] = status["gem"].ToInt() - safeBoxUnlockCost;
				safeBoxQty[boxName] = safeBoxQty[boxName].ToInt() + 1;
				Tool.playSE("se_cash");
				updateSafeBox();
				base.gameObject.SendMessageUpwards("updateMapUI");
			}
		}
		else
		{
			_safeboxCardListLayer.SetActive(true);
			JsonData cardList = getCardList(boxName);
			// The picker is six cards per row, and each row is 160 tall plus a margin of 20. For
			// example, 7 cards make 2 rows, giving a height of 340.
			_safeboxCardListContext.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, Mathf.Ceil((float)cardList.Count / 6f) * 160f + 20f);
			GameObject cardPrefab = (GameObject)Resources.Load("Prefabs/Card1");
			for (int i = 0; i < cardList.Count; i++)
			{
				GameObject cardObject = Object.Instantiate(cardPrefab, _safeboxCardListContext.transform);
				cardObject.GetComponent<Card>().init(cardList[i]);
				cardObject.GetComponent<Card>().setIndex(cardList[i]["index"].ToInt());
				cardObject.GetComponent<Card>().setCallFunc("selectToSafeBox");
				// Grid position by column and row: card i=7 sits at column 1, row 1, which is x
				// 204.6, y -245.6.
				cardObject.transform.localPosition = new Vector3(101f + i % 6 * 103.6f, -85.6f - 160f * Mathf.Floor(i / 6), 0f);
			}
			// Remembered so that selectToSafeBox, called when a picker card is clicked, knows the
			// target slot.
			_safeBoxIndex = index;
		}
	}

	/// <summary>
	/// index is the deck position that getCardList stored on the picked copy. Setting "newput"
	/// makes taking the card back free until go clears the mark.
	/// </summary>
	public void selectToSafeBox(int index)
	{
		JsonData status = SM.getStatus();
		int slotIndex = _safeBoxIndex;
		string boxName = "normal";
		if (_safeBoxIndex > 2)
		{
			slotIndex = _safeBoxIndex - 3;
			boxName = status["class"].ToString();
		}
		JsonData card = SM.getCards()[index];
		card["newput"] = true;
		status["safeboxcards"][boxName][slotIndex] = card;
		// The picker is cleared before removeCard shifts the deck. The indexes held by the picker
		// cards refer to positions from before the removal.
		closeSafeBoxCardListLayer();
		SM.removeCard(index);
		updateSafeBox();
		cardNumLabel.text = string.Concat((SM.getCards().Count));
		base.gameObject.SendMessageUpwards("updateMapUI");
	}

	/// <summary>
	/// Takes the card out of slot cardNum, using the same button mapping as updateSafeBox, and
	/// returns it to the deck for gold. Afterwards it reprices the shop goods because gold has
	/// changed.
	/// </summary>
	public void selectSafeBoxCard(int cardNum)
	{
		JsonData status = SM.getStatus();
		int slotIndex = cardNum;
		string boxName = "normal";
		if (cardNum > 2)
		{
			slotIndex = cardNum - 3;
			boxName = status["class"].ToString();
		}
		JsonData card = status["safeboxcards"][boxName][slotIndex];
		// The third argument is true only when the card was stored before this visit.
		SM.addCard(card, true, !card.isTrue("newput"));
		// The cost is read before "newput" is cleared and before safeboxtime grows. So the
		// surcharge counts only earlier takes, and a card put in during this visit stays free.
		int cost = getSafeBoxTakeCost(card);
		if (cost > 0)
		{
			status["gold"] = status["gold"].ToInt() - cost;
			Tool.playSE("se_cash");
		}
		card["newput"] = false;
		status["safeboxcards"][boxName][slotIndex] = null;
		JsonData career = SM.getCareer();
		// Each take raises the next surcharge: after 1 take it is 20, after 2 it is 40, after 3 it
		// is 80.
		career["safeboxtime"] = career["safeboxtime"].ToInt() + 1;
		updateSafeBox();
		cardNumLabel.text = string.Concat((SM.getCards().Count));
		base.gameObject.SendMessageUpwards("updateMapUI");
		// This loop reads _goodslist[i] for every entry of _goods, so _goodslist must be at least
		// as long. Sold goods keep showing the "sellout" text.
		for (int i = 0; i < _goods.Length; i++)
		{
			if (_goodslist[i]["type"].ToString().Equals("button"))
			{
				continue;
			}
			cost = 0;
			if (i >= 8 && i < 11)
			{
				if (_goodslist[i]["rank"].ToInt() == 0)
				{
					cost = 50;
				}
				else if (_goodslist[i]["rank"].ToInt() == 1)
				{
					cost = 120;
				}
				else
				{
					cost = 200;
				}
				if (_goodslist[i].isTrue("hasup"))
				{
					cost = (int)((float)cost * 1.5f);
				}
			}
			else
			{
				cost = _goodslist[i]["cost"].ToInt();
			}
			if (_goodslist[i].isTrue("sellout"))
			{
				_cost[i].text = L.getText("sellout");
				_cost[i].color = new Color32(230, 141, 144, byte.MaxValue);
				continue;
			}
			_cost[i].text = string.Concat(cost);
			if (SM.getStatus()["gold"].ToInt() < cost)
			{
				_cost[i].color = new Color32(230, 141, 144, byte.MaxValue);
				if (i < 8 || i > 11)
				{
					_goods[i].GetComponent<Goods>().setCanSelect(false);
				}
				else
				{
					_goods[i].GetComponent<Card>().setCanSelect(false);
				}
			}
			else
			{
				_cost[i].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
				if (i < 8 || i > 11)
				{
					_goods[i].GetComponent<Goods>().setCanSelect(true);
				}
				else
				{
					_goods[i].GetComponent<Card>().setCanSelect(true);
				}
			}
		}
	}

	/// <summary>
	/// Clears the picker's card objects so the next safeBoxButton call rebuilds the list from the
	/// current deck.
	/// </summary>
	public void closeSafeBoxCardListLayer()
	{
		_safeboxCardListContext.removeAllChildren();
		_safeboxCardListLayer.SetActive(false);
	}

	/// <summary>
	/// Collects the deck cards that match a box's class; the shared "normal" box is checked against
	/// a null class. Each entry is a Tool.copyJson result tagged with "index", its deck position.
	/// </summary>
	private JsonData getCardList(string className)
	{
		JsonData cardList = JsonMapper.ToObject("[]");
		JsonData cards = SM.getCards();
		if (className == "normal")
		{
			className = null;
		}
		for (int i = 0; i < cards.Count; i++)
		{
			if (CM.ClassEquals(className, cards[i]["class"]))
			{
				JsonData card = Tool.copyJson(cards[i]);
				card["index"] = i;
				cardList.Add(card);
			}
		}
		return cardList;
	}

	/// <summary>
	/// Fills a cost node with the icon Image/icon/ui_&lt;type&gt; ("gem" or "coin"), the amount and
	/// the colour. The node is hidden when the cost is 0 or less.
	/// </summary>
	private void setCost(GameObject node, string type, int cost, Color32 textColor)
	{
		Transform iconNode = node.transform.Find("Image");
		Sprite sprite = Resources.Load("Image/icon/ui_" + type, typeof(Sprite)) as Sprite;
		iconNode.GetComponent<Image>().sprite = sprite;
		Component textNode = node.transform.Find("Text");
		textNode.GetComponent<Text>().text = string.Concat(cost);
		textNode.GetComponent<Text>().color = textColor;
		if (cost > 0)
		{
			node.SetActive(true);
		}
		else
		{
			node.SetActive(false);
		}
	}

	/// <summary>
	/// Fee for taking a card out of the safe box: a surcharge of 20 * 2^(takeCount-1) once any card
	/// has been taken before, plus a fee by rank. A card put in during this visit costs nothing at
	/// all.
	/// </summary>
	private int getSafeBoxTakeCost(JsonData cardInfo)
	{
		int rankFee = 0;
		int takeCount = SM.getCareer()["safeboxtime"].ToInt();
		int surcharge = 0;
		if (takeCount > 0)
		{
			surcharge = 20;
			for (int i = 1; i <= takeCount; i++)
			{
				if (i > 1)
				{
					surcharge *= 2;
				}
			}
		}
		JsonData status = SM.getStatus();
		if (!cardInfo.isTrue("newput"))
		{
			// The rank fee is 10, 24 or 40, and "hasup" multiplies it by 1.5. Example: takeCount 2
			// and a rank 1 card with "hasup" gives 40 + 36 = 76.
			if (cardInfo["rank"].ToInt() == 0)
			{
				rankFee = 10;
			}
			else if (cardInfo["rank"].ToInt() == 1)
			{
				rankFee = 24;
			}
			else
			{
				rankFee = 40;
			}
			if (cardInfo.isTrue("hasup"))
			{
				rankFee = (int)(rankFee * 1.5f);
			}
		}
		else
		{
			surcharge = 0;
		}
		return rankFee + surcharge;
	}

	/// <summary>
	/// Gem price of the next slot by the number of slots already unlocked: 0 costs 100, 1 costs
	/// 800, 2 costs 1600, and any other count falls back to 100.
	/// </summary>
	private int getSafeBoxUnlockCost(int qty)
	{
		int result = 100;
		if (qty == 1)
		{
			result = 800;
		}
		if (qty == 2)
		{
			result = 1600;
		}
		return result;
	}

	/// <summary>
	/// Treats randomNum as a fraction of 10000 and scales it to range, flooring the result.
	/// randomNum 5000 with range 3 gives 1, and inputs 0 to 9999 give 0 to range-1.
	/// </summary>
	private int getRandom(int randomNum, int range)
	{
		return (int)Mathf.Floor((float)range * (float)randomNum / 10000f);
	}

	/// <summary>
	/// Handles a click on goods slot cardNum. Paid goods are marked "sellout", hidden, charged at
	/// the same price initLayer showed, and applied. Buttons and card services take their own
	/// branches and skip the repricing at the end.
	/// </summary>
	public void selectCard(int cardNum)
	{
		JsonData status = SM.getStatus();
		JsonData career = SM.getCareer();
		int price = 0;
		JsonData good = _goodslist[cardNum];
		// Only paid goods reach this branch. Buttons and card services leave price at 0 and return
		// before the refresh below.
		if (!good["type"].ToString().Equals("button") && !good["type"].ToString().Equals("cardservice"))
		{
			good["sellout"] = true;
			Tool.playSE("se_cash");
			_goods[cardNum].SetActive(false);
			if (cardNum >= 8 && cardNum < 11)
			{
				if (good["rank"].ToInt() == 0)
				{
					price = 50;
				}
				else if (good["rank"].ToInt() == 1)
				{
					price = 120;
				}
				else
				{
					price = 200;
				}
				if (good.isTrue("hasup"))
				{
					price = (int)((float)price * 1.5f);
				}
			}
			else
			{
				price = good["cost"].ToInt();
			}
			status["gold"] = status["gold"].ToInt() - price;
			if (good["type"].Equals("hppotion"))
			{
				// Heals 40% of maxhp, floored, capped at maxhp; maxhp 55 heals 22. The hpbuy
				// increment raises the potion price by 5 the next time the shop is built.
				status["hp"] = status["hp"].ToInt() + Mathf.FloorToInt(status["maxhp"].ToInt() * 0.4f);
				if (status["hp"].ToInt() > status["maxhp"].ToInt())
				{
					status["hp"] = status["maxhp"];
				}
				career["hpbuy"] = career["hpbuy"].ToInt() + 1;
			}
			else if (good["type"].Equals("mppotion"))
			{
				status["mp"] = status["mp"].ToInt() + Mathf.FloorToInt(status["maxmp"].ToInt() * 0.5f);
				if (status["mp"].ToInt() > status["maxmp"].ToInt())
				{
					status["mp"] = status["maxmp"];
				}
				career["mpbuy"] = career["mpbuy"].ToInt() + 1;
			}
			else if (good["type"].Equals("scroll"))
			{
				// Adds the bought quantity to that skill's scroll count. scrollbuy grows by the
				// quantity, not by one.
				status["scrolls"][good["index"].ToInt()] = status["scrolls"][good["index"].ToInt()].ToInt() + good["qty"].ToInt();
				career["scrollbuy"] = career["scrollbuy"].ToInt() + good["qty"].ToInt();
			}
			else if (cardNum >= 8 && cardNum < 11)
			{
				// Card slots 8 to 10 are added to the deck.
				SM.addCard(good, false);
			}
		}
		else if (good["type"].Equals("button"))
		{
			// The goods panel slides from 0 to -800 while the chosen sub-panel slides in from 800
			// to 0, both over 0.2 seconds.
			_normalGood.transform.localPosition = new Vector3(0f, 0f, 0f);
			_normalGood.transform.DOLocalMoveX(-800f, 0.2f);
			GameObject subPanel = _scrollGood;
			switch (good["index"].ToInt())
			{
			case 0:
				subPanel = _scrollGood;
				break;
			case 1:
				subPanel = _cardGood;
				break;
			case 2:
				subPanel = _safeBox;
				break;
			}
			subPanel.SetActive(true);
			subPanel.transform.localPosition = new Vector3(800f, 0f, 0f);
			subPanel.transform.DOLocalMoveX(0f, 0.2f);
			// Called after the sub-panel is activated. GetComponentsInChildren skips inactive
			// objects by default, so calling it earlier would leave the sub-panel's components
			// out.
			setNoSounds(0.2f);
		}
		else if (good["type"].Equals("cardservice"))
		{
			// The service good is passed up to a parent as JSON text. updateFromService then marks
			// slot 5 as sold.
			base.gameObject.SendMessageUpwards("showServiceLayerByTrade", good.ToJson());
		}
		// Buttons, card services and goods with a zero price stop here, so the refresh below runs
		// only after a real charge.
		if (price <= 0)
		{
			return;
		}
		for (int i = 0; i < _goods.Length; i++)
		{
			if (good["type"].ToString().Equals("button") || good["type"].ToString().Equals("cardservice") || _goodslist[i]["type"].ToString().Equals("button"))
			{
				continue;
			}
			price = 0;
			if (i >= 8 && i < 11)
			{
				if (_goodslist[i]["rank"].ToInt() == 0)
				{
					price = 50;
				}
				else if (_goodslist[i]["rank"].ToInt() == 1)
				{
					price = 120;
				}
				else
				{
					price = 200;
				}
				if (_goodslist[i].isTrue("hasup"))
				{
					price = (int)((float)price * 1.5f);
				}
			}
			else
			{
				price = _goodslist[i]["cost"].ToInt();
			}
			if (_goodslist[i].isTrue("sellout"))
			{
				_cost[i].text = L.getText("sellout");
				_cost[i].color = new Color32(230, 141, 144, byte.MaxValue);
				continue;
			}
			_cost[i].text = string.Concat(price);
			if (SM.getStatus()["gold"].ToInt() < price)
			{
				_cost[i].color = new Color32(230, 141, 144, byte.MaxValue);
				if (i < 8 || i > 11)
				{
					_goods[i].GetComponent<Goods>().setCanSelect(false);
				}
				else
				{
					_goods[i].GetComponent<Card>().setCanSelect(false);
				}
			}
			else
			{
				_cost[i].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
				if (i < 8 || i > 11)
				{
					_goods[i].GetComponent<Goods>().setCanSelect(true);
				}
				else
				{
					_goods[i].GetComponent<Card>().setCanSelect(true);
				}
			}
		}
		// After a purchase, the scroll counts and deck size may have changed.
		for (int j = 0; j < scrolls.Length; j++)
		{
			scrollLabels[j].text = string.Concat(status["scrolls"][j]);
		}
		cardNumLabel.text = string.Concat((SM.getCards().Count));
		base.gameObject.SendMessageUpwards("updateMapUI");
	}

	/// <summary>
	/// The reverse of the button slide: node slides out to 800 while the goods panel returns from
	/// -800, both over 0.2 seconds.
	/// </summary>
	public void showNormalGood(GameObject node)
	{
		node.SetActive(true);
		node.transform.localPosition = new Vector3(0f, 0f, 0f);
		node.transform.DOLocalMoveX(800f, 0.2f);
		_normalGood.SetActive(true);
		_normalGood.transform.localPosition = new Vector3(-800f, 0f, 0f);
		_normalGood.transform.DOLocalMoveX(0f, 0.2f);
		setNoSounds(0.2f);
	}

	/// <summary>
	/// Silences the buttons, cards and goods under this layer for the given time during a slide.
	/// Only active children are found.
	/// </summary>
	private void setNoSounds(float time)
	{
		ButtonEvent[] buttonEvents = base.transform.GetComponentsInChildren<ButtonEvent>();
		if (buttonEvents != null && buttonEvents.Length != 0)
		{
			for (int i = 0; i < buttonEvents.Length; i++)
			{
				buttonEvents[i].noSoundForSeconds(time);
			}
		}
		TextButtonEvent[] textButtonEvents = base.transform.GetComponentsInChildren<TextButtonEvent>();
		if (textButtonEvents != null && textButtonEvents.Length != 0)
		{
			for (int j = 0; j < textButtonEvents.Length; j++)
			{
				textButtonEvents[j].noSoundForSeconds(time);
			}
		}
		Card[] cards = base.transform.GetComponentsInChildren<Card>();
		if (cards != null && cards.Length != 0)
		{
			for (int k = 0; k < cards.Length; k++)
			{
				cards[k].noSoundForSeconds(time);
			}
		}
		Goods[] goods = base.transform.GetComponentsInChildren<Goods>();
		if (goods != null && goods.Length != 0)
		{
			for (int l = 0; l < goods.Length; l++)
			{
				goods[l].noSoundForSeconds(time);
			}
		}
	}

	/// <summary>
	/// Marks card service slot 5 as sold and hides it, then reprices the other goods because the
	/// service may have changed gold or the deck.
	/// </summary>
	public void updateFromService()
	{
		_cost[5].text = L.getText("sellout");
		_cost[5].color = new Color32(230, 141, 144, byte.MaxValue);
		_goodslist[5]["sellout"] = true;
		_goods[5].SetActive(false);
		cardNumLabel.text = string.Concat((SM.getCards().Count));
		for (int i = 0; i < _goods.Length; i++)
		{
			if (_goodslist[i]["type"].ToString().Equals("button"))
			{
				continue;
			}
			int price = 0;
			if (i >= 8 && i < 11)
			{
				if (_goodslist[i]["rank"].ToInt() == 0)
				{
					price = 50;
				}
				else if (_goodslist[i]["rank"].ToInt() == 1)
				{
					price = 120;
				}
				else
				{
					price = 200;
				}
				if (_goodslist[i].isTrue("hasup"))
				{
					price = (int)((float)price * 1.5f);
				}
			}
			else
			{
				price = _goodslist[i]["cost"].ToInt();
			}
			if (_goodslist[i].isTrue("sellout"))
			{
				_cost[i].text = L.getText("sellout");
				_cost[i].color = new Color32(230, 141, 144, byte.MaxValue);
				continue;
			}
			_cost[i].text = string.Concat(price);
			if (SM.getStatus()["gold"].ToInt() < price)
			{
				_cost[i].color = new Color32(230, 141, 144, byte.MaxValue);
				if (i < 8 || i > 11)
				{
					_goods[i].GetComponent<Goods>().setCanSelect(false);
				}
				else
				{
					_goods[i].GetComponent<Card>().setCanSelect(false);
				}
			}
			else
			{
				_cost[i].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
				if (i < 8 || i > 11)
				{
					_goods[i].GetComponent<Goods>().setCanSelect(true);
				}
				else
				{
					_goods[i].GetComponent<Card>().setCanSelect(true);
				}
			}
		}
	}

	/// <summary>
	/// Clears "newput" on every stored card in every box, so cards put in during this visit cost
	/// the normal fee when taken later. It then hides the layer and sends expIncrease before
	/// continueMap.
	/// </summary>
	public void go()
	{
		JsonData storedCards = SM.getStatus()["safeboxcards"];
		foreach (string key in storedCards.Keys)
		{
			JsonData boxCards = storedCards[key];
			for (int i = 0; i < boxCards.Count; i++)
			{
				if (boxCards.isNotNull(i))
				{
					boxCards[i]["newput"] = false;
				}
			}
		}
		base.gameObject.SetActive(false);
		base.gameObject.SendMessageUpwards("expIncrease");
		base.gameObject.SendMessageUpwards("continueMap");
	}
}
