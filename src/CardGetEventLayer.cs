/*
 * Runs the card-reward popup. It has the same flow as the attribute popup: typed prompt, tap to
 * skip, then rolled cards. The cards come from CM.randomBattleRewardNew, driven by the player's
 * class, card pool and the exp given to initLayer. The chosen card goes into the deck through
 * SM.addCard. Then the map is told to refresh and continue.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class CardGetEventLayer : MonoBehaviour {

	public GameObject cardNode;
	public Text _label;
	public Card[] _cards;
	public Text _cardNum;

	/// <summary>
	/// Stored by initLayer and used only when showCard rolls the reward.
	/// </summary>
	private int _exp;
	private string _str;
	private string _clickFunc;

	private JsonData _randomCards;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		if (_clickFunc == "showfin") {
			if (_time > 0.05f) {
				_label.text = _str.Substring (0, _label.text.Length + 1);

				if (_label.text.Length == _str.Length) {
					_clickFunc = "next";

					showCard ();
				}
				_time = 0;
			}
			_time += Time.deltaTime;
		}
	}

	private float _time;
	public void initLayer(int exp) {
		// The exp must be stored before showCard runs, because the roll reads it later from Update
		// or tap.
		_exp = exp;
		_str = L.getText("cardget_word");
		_label.text = "";
		_time = 0.05f;
		_clickFunc = "showfin";
		cardNode.SetActive (false);
		this.gameObject.SetActive (true);
	}

	public void tap() {
		if (_clickFunc == "showfin") {
			_label.text = _str;
			_clickFunc = "next";
			showCard ();
		}
	}
		

	public void showCard() {
		cardNode.SetActive (true);

		_randomCards = CM.randomBattleRewardNew(SM.getStatus()["class"].ToString(),0,SM.getStatus()["cardPool"],_exp);

		// Shows the deck size before the pick is added; it is not updated after selectCard.
		_cardNum.text = "" + SM.getCards ().Count;

		for (int i = 0; i < _randomCards.Count; i++) {
			_cards [i].transform.localScale = new Vector3 (1, 1, 1);
			_cards [i].gameObject.SetActive (true);
			_cards [i].init (_randomCards [i]);
			_cards [i].setIndex (i);
			_cards [i].setCanTouch (true);
			_cards [i].setCanSelect (true);
			_cards [i].transform.localPosition = new Vector3 (0, 0, 0);

			// Lays the cards out 150 apart from -150. Three cards land at -150, 0 and 150. There
			// is one _cards entry per rolled card.
			int showX = -150 + 150 * i;
			_cards [i].transform.DOLocalMoveX (showX, 0.3f).SetDelay (0.1f);
		}
	}

	public void selectCard(int carNum) {
		Tool.playSE ("se_card");

		// Only the picked index is added to the deck. It shrinks to 0.2 scale while flying toward
		// (-360,-105). The others slide off to x 1000.
		for (int i = 0; i < _cards.Length; i++) {
			Card card = _cards [i];
			if (i != carNum) {
				card.transform.DOLocalMoveX (1000, 0.2f);
			} else {
				SM.addCard (_randomCards [i],false);
				card.transform.DOLocalMove (new Vector3 (-360,-105,0), 0.4f);
				card.transform.DOScale (new Vector3 (0.2f, 0.2f, 0.2f), 0.4f);
			}
			// Detail popups are closed and touch is turned off for every card, so nothing can be
			// picked again during the 0.4 s before exit.
			card.showHideDetail (false);
			card.setCanTouch (false);
		}

		this.gameObject.SendMessageUpwards ("updateMapUI");

		this.scheduleOnce (() => {
			exit ();
		}, 0.4f);
	}

	public void exit() {
		this.gameObject.SetActive (false);
		this.gameObject.SendMessageUpwards ("updateMapUI");
		this.gameObject.SendMessageUpwards ("continueMap");
	}
}
