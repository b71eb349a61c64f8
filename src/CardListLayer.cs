/*
 * Shows a deck list: the scroll view of cards plus a total count and a grid of counts by element
 * and card type.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class CardListLayer : MonoBehaviour {

	public CardScrollView scrollView;
	public Text _totalLabel;
	public Text[] _fireNums;
	public Text[] _waterNums;
	public Text[] _earthNums;

	void Start () {
	}
	
	void Update () {
	}

	//=======================

	public void showLayer(JsonData cardArray) {
		// Suit checking is turned on only around scrollView.init and cleared right after, so it
		// affects how the list is built and nothing else.
		CM.checkSuits (cardArray);
		scrollView.init (cardArray);
		CM.clearCheckSuits ();
		this.gameObject.SetActive (true);

		_totalLabel.text = L.getText ("card_name") + " （ <i><color=#FFFF00FF>" + cardArray.Count + "</color></i> ） :";

		int[] fire = new int[]{ 0,0,0 };
		int[] water = new int[]{ 0,0,0 };
		int[] earth = new int[]{ 0,0,0 };
		for (int i = 0; i < cardArray.Count; i++) {
			// Maps normal to 0, magic to 1 and special to 2. Any other type stays 0 and so counts
			// as normal. For example, a magic water card adds one to water[1].
			int type = 0;
			if (cardArray [i] ["type"].ToString () == "normal") {
				type = 0;
			} else if (cardArray [i] ["type"].ToString () == "magic") {
				type = 1;
			} else if (cardArray [i] ["type"].ToString () == "special") {
				type = 2;
			}

			// Cards with an element other than fire, water or earth are in the total but in none
			// of the grid counts.
			if (cardArray [i] ["element"].ToString () == "fire") {
				fire [type]++;
			} else if (cardArray [i] ["element"].ToString () == "water") {
				water [type]++;
			} else if (cardArray [i] ["element"].ToString () == "earth") {
				earth [type]++;
			}
		}

		// Each of the three Text arrays needs at least three entries, one for each type column.
		for (int i = 0; i < 3; i++) {
			_fireNums [i].text = "" + fire [i];
			_waterNums [i].text = "" + water [i];
			_earthNums [i].text = "" + earth [i];
		}

	}

	//========================
	//关闭画面
	public void closeLayer() {
		// Clears the scroll view's content before hiding, so the next showLayer starts empty.
		scrollView.clearContext ();
		this.gameObject.SetActive (false);
	}

	public void selectCard(string info) {
	}

}
