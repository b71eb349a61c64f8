/*
 * Runs the attribute-reward popup. initLayer resets the prompt and shows the layer. Update then
 * types the prompt out one character per tick, and tap can skip to the full text. Either path
 * changes _clickFunc from "showfin" to "next" and calls showCard once, which rolls one or two
 * attribute cards. selectCard applies the chosen card to the shared SM status, flies the cards
 * off, and calls exit after 0.4 seconds. exit hides the layer and asks ancestors to refresh the
 * map UI and continue the map.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class AttributeGetEventLayer : MonoBehaviour {

	public GameObject cardNode;
	public Text _label;
	public Goods[] _goods;

	private string _str;
	/// <summary>
	/// Acts as a state flag: "showfin" while the text is still typing, "next" once the cards are
	/// shown, so showCard cannot run twice.
	/// </summary>
	private string _clickFunc;

	private JsonData _randomCards;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		// Typewriter effect: each time more than 0.05 s has built up, the label grows by one
		// character of _str.
		if (_clickFunc == "showfin") {
			if (_time > 0.05f) {
				_label.text = _str.Substring (0, _label.text.Length + 1);

				// When the label reaches full length, the state changes and the cards appear, as
				// they would after a tap.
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
	public void initLayer() {
		_str = L.getText("attributeget_word");
		_label.text = "";
		// Starting at the 0.05 threshold means the first character appears right after the next
		// frame's deltaTime is added, without a full empty interval.
		_time = 0.05f;
		_clickFunc = "showfin";
		cardNode.SetActive (false);
		this.gameObject.SetActive (true);
	}

	public void tap() {
		// Only works while typing; after that, taps are ignored so the roll is not repeated.
		if (_clickFunc == "showfin") {
			_label.text = _str;
			_clickFunc = "next";
			showCard ();
		}
	}


	public void showCard() {
		cardNode.SetActive (true);

		_randomCards = SM.randomAttrUp ();

		// Both slots are hidden first, so with one roll the second slot from an earlier showing
		// stays hidden. There is one slot per rolled card, so the roll can have at most
		// _goods.Length entries.
		_goods [0].gameObject.SetActive(false);
		_goods [1].gameObject.SetActive(false);
		for (int i = 0; i < _randomCards.Count; i++) {
			_goods [i].transform.localScale = new Vector3 (1, 1, 1);
			_goods [i].gameObject.SetActive (true);
			_goods [i].init (_randomCards [i]);
			_goods [i].setIndex (i);
			_goods [i].setCanTouch (true);
			_goods [i].setCanSelect (true);
			_goods [i].transform.localPosition = new Vector3 (0, 0, 0);

			// One card stays centred at x 0. Two cards slide apart: i=0 goes to -120 and i=1 to
			// +120.
			if (_randomCards.Count > 1) {
				int showX = -120 + 240 * i;
				_goods [i].transform.DOLocalMoveX (showX, 0.3f).SetDelay (0.1f);
			}
		}
	}

	public void selectCard(int carNum) {
		Tool.playSE ("se_card");

		// Loops over every slot, hidden ones too. All are made untouchable so no second pick can
		// happen during the exit animation.
		for (int i = 0; i < _goods.Length; i++) {
			Goods goods = _goods [i];
			if (i != carNum) {
				goods.transform.DOLocalMoveX (1000, 0.2f);
			} else {
				Vector3 tarPos = Vector3.zero;
				// The type picks which status fields rise by "value" and where the card flies. hp
				// and mp raise both the current and max values plus attrMax. armor raises maxarmor
				// and attrMax. mov raises only mov. Each type also takes one from its attrup
				// counter. Any other type changes nothing and flies to the origin.
				if (_randomCards [i] ["type"].ToString () == "hp") {
					SM.getStatus () ["hp"] = SM.getStatus () ["hp"].ToInt () + _randomCards [i] ["value"].ToInt ();

					SM.getStatus () ["maxhp"] = SM.getStatus () ["maxhp"].ToInt () + _randomCards [i] ["value"].ToInt ();
					SM.getStatus () ["attrMax"] ["hp"] = SM.getStatus () ["attrMax"] ["hp"].ToInt () + _randomCards [i] ["value"].ToInt ();
					SM.getStatus () ["attrup"] ["hp"] = SM.getStatus () ["attrup"] ["hp"].ToInt () - 1;
					tarPos = new Vector3 (-264f, 206.5f, 0);
				} else if (_randomCards [i] ["type"].ToString () == "mp") {
					SM.getStatus () ["mp"] = SM.getStatus () ["mp"].ToInt () + _randomCards [i] ["value"].ToInt ();

					SM.getStatus () ["maxmp"] = SM.getStatus () ["maxmp"].ToInt () + _randomCards [i] ["value"].ToInt ();
					SM.getStatus () ["attrMax"] ["mp"] = SM.getStatus () ["attrMax"] ["mp"].ToInt () + _randomCards [i] ["value"].ToInt ();
					SM.getStatus () ["attrup"] ["mp"] = SM.getStatus () ["attrup"] ["mp"].ToInt () - 1;
					tarPos = new Vector3 (-84f, 206.5f, 0);
				} else if (_randomCards [i] ["type"].ToString () == "armor") {
					SM.getStatus () ["maxarmor"] = SM.getStatus () ["maxarmor"].ToInt () + _randomCards [i] ["value"].ToInt ();
					SM.getStatus () ["attrMax"] ["armor"] = SM.getStatus () ["attrMax"] ["armor"].ToInt () + _randomCards [i] ["value"].ToInt ();
					SM.getStatus () ["attrup"] ["armor"] = SM.getStatus () ["attrup"] ["armor"].ToInt () - 1;
					tarPos = new Vector3 (-174f, 206.5f, 0);
				} else if (_randomCards [i] ["type"].ToString () == "mov") {
					SM.getStatus () ["mov"] = SM.getStatus () ["mov"].ToInt () + _randomCards [i] ["value"].ToInt ();
					SM.getStatus () ["attrup"] ["mov"] = SM.getStatus () ["attrup"] ["mov"].ToInt () - 1;
					tarPos = new Vector3 (6f, 206.5f, 0);
				}
				// The card flies toward its stat's spot at y 206.5 and shrinks to nothing over 0.4
				// s.
				goods.transform.DOLocalMove (tarPos, 0.4f);
				goods.transform.DOScale (new Vector3 (0f, 0f, 0f), 0.4f);
			}
			goods.setCanTouch (false);
		}

		this.gameObject.SendMessageUpwards ("updateMapUI");


		// The 0.4 s delay matches the fly and shrink tweens, so the layer closes when they end.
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
