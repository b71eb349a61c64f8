/*
 * Runs a card-summon screen on the map. initLayer deals random cards with picking locked;
 * turnOverCard flips them, shuffles their order, animates them, and unlocks picking after timed
 * delays. Each selectCard adds the picked card to SM's cards, takes its cost from gold, and
 * reprices the remaining cards against the gold left. _buyTimes starts at 0 when the cards are
 * turned, so the first pick is free and later picks cost 75, 125, then 200. exit hides the layer
 * and notifies parents through upward messages.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class MapSummonLayer : MonoBehaviour {
	
	public Card[] _cards;
	public GameObject[] _costs;
	public Text[] _costlabels;
	public GameObject _goButton;
	public GameObject _goonButton;
	public Text _hintLabel;
	public Text _goButtonLabel;
	public Text _cardLabel;
	
	private JsonData _randomCards;
	private JsonData _getCards;
	private bool _toSelect;
	private int _buyTimes;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void initLayer() {
		_toSelect = false;
		_hintLabel.text = L.getText("summon_title_1");
		_cardLabel.text = "" + SM.getCards().Count;
		_goButtonLabel.text = L.getText ("skip");
		_goButton.SetActive (false);
		_goonButton.SetActive (true);
		for (int i = 0; i < _costs.Length; i++) {
			_costs[i].SetActive(false);
		}
		randomCard ();
		gameObject.SetActive (true);
	}

	/// <summary>
	/// Each entry i goes to _cards[i], so _randomCards must have no more entries than _cards.
	/// </summary>
	private void randomCard() {
		_randomCards = CM.randomSummonCardsNew (SM.getStatus ()["class"].ToString(), SM.getStatus ()["cardPool"]);
		for (int i = 0; i < _randomCards.Count; i++) {
			_cards[i].init(_randomCards[i]);
			_cards[i].setIndex(i);
			_cards[i].setCanSelect(false);
			_cards[i].setSelected(false);
			_cards[i].gameObject.SetActive(true);
		}
	}

	public void selectCard(int cardnum) {
		if (_toSelect) {
			for (int i = 0; i < _cards.Length; i++) {
				// Cards are matched by their stored index, not by array position, because
				// randomCardSequence reorders _cards. _randomCards[cardnum] still refers to the
				// order in which the cards were dealt.
				if (cardnum == _cards [i].getIndex ()) {
					_cards [i].reverse ();
					_cards [i].setSelected (true);
					_cards [i].setCanSelect (false);
					_costs[i].SetActive(false);
					// This reads _buyTimes before it is incremented below, so the first purchase
					// uses case 0 and costs nothing.
					int cost = getCost();
					SM.getStatus()["gold"] = SM.getStatus()["gold"].ToInt() - cost;
					SM.addCard (_randomCards[cardnum], false);
					Tool.playSE ("se_cash");
					_cardLabel.text = "" + SM.getCards().Count;
					break;
				}
			}
			// For example, after the first pick _buyTimes is 1, so each unbought card shows 75.
			// With 60 gold, those cards turn red and cannot be picked.
			_buyTimes++;
			int gold = getCost();
			for (int i = 0; i < _cards.Length; i++) {
				if (!_cards[i].isSelected()) {
					_costlabels[i].text = "" + gold;
					if (gold > SM.getStatus()["gold"].ToInt()) {
						_costlabels[i].color = new Color32(230, 141, 144, 255);
						_cards[i].setCanSelect(false);
					} else {
						_costlabels[i].color = new Color32(255, 255, 255, 255);
						_cards[i].setCanSelect(true);
					}
				}
			}
			this.gameObject.SendMessageUpwards("updateMapUI");
			_hintLabel.text = L.getText("summon_title_3");
			_goButtonLabel.text = L.getText ("button_forward");
		}
	}

	private int getCost() {
		int cost = 0;
		// Counts with no case, including 0, fall through and return a cost of 0.
		switch (_buyTimes) {
		case 1:
			cost = 75;
			break;
		case 2:
			cost = 125;
			break;
		case 3:
			cost = 200;
			break;
		}
		return cost;
	}

	public void turnOverCard() {

		playCardSE();

		for (int i = 0; i < _cards.Length; i++) {
			_cards[i].reverse();
		}
		randomCardSequence();

		_goonButton.SetActive (false);
		_buyTimes = 0;
	}

	private void randomCardSequence() {
		// Draws without replacement from the indices 0 to 3 to build a random permutation, which
		// assumes _cards holds exactly four cards.
		JsonData data = JsonMapper.ToObject ("[0,1,2,3]");
		Card[] cards = new Card[4];
		for (int i = 0; i < 4; i++) {
			int j = UnityEngine.Random.Range (0, data.Count);
			int index = data [j].ToInt ();
			cards [i] = _cards [index];
			cards [i].setCanTouch (false);
			data.RemoveAt (j);
		}
		_cards = cards;
		this.scheduleOnce (() => {

			playCardSE();
			
			for (int i = 0; i < _cards.Length; i++) {
				GameObject gameObject = _cards[i].gameObject;
				Sequence mySequence = DOTween.Sequence();
				// Each card first gathers at x -195, then spreads out 130 apart; the card at
				// position 2 ends at 65.
				mySequence.Append(gameObject.transform.DOLocalMoveX(-195, 0.4f));
				mySequence.Append(gameObject.transform.DOLocalMoveX(-195 + i * 130, 0.4f).SetDelay(0.5f));
			}
		}, 0.6f);
		
		this.scheduleOnce (() => {
			playCardSE();
		}, 1.5f);
		
		// At 1.9 seconds the 0.6-second moves have finished, so selection is unlocked only after
		// the cards settle.
		this.scheduleOnce (() => {
			_hintLabel.text = L.getText("summon_title_2");
			_toSelect = true;
			for (int i = 0; i < _cards.Length; i++) {
				_costlabels[i].text = L.getText("free");
				_costlabels[i].color = new Color32(255, 255, 255, 255);
				_costs[i].SetActive(true);
				_cards[i].setCanTouch(true);
				_cards[i].setCanSelect(true);
			}
			_goButton.SetActive(true);
		}, 1.9f);
	}

	private void playCardSE() {
		Tool.playSE ("se_card");
	}

	public void exit() {
		gameObject.SetActive (false);
		this.gameObject.SendMessageUpwards ("expIncrease");
		this.gameObject.SendMessageUpwards ("continueMap");
	}
}
