/*
 * Shows the end-of-run summary for a win or a loss. initLayer fills and reveals the career stat
 * rows in a staggered order, adds the run's gem reward to the status, saves history and game, and
 * plays a sound. It also brings in the continue button after 2.8 s. closeLayer sends the stored
 * result upward as lostFinish.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class LostLayer : MonoBehaviour {

	public LostNode[] _nodes;

	public Image _line;
	public Text _title;

	public GameObject _goButton;
	public Text _goButtonLabel;

	/// <summary>
	/// Saved here so closeLayer can report the same result later.
	/// </summary>
	private bool _isWin;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void initLayer(bool isWin) {
		this.gameObject.SetActive (true);
		_isWin = isWin;

		JsonData career = SM.getCareer ();
		string title = L.getText ("lost_title");
		if (isWin) {
			title = L.getText ("win_title");
		}
		_title.text = title;
		_title.DOFade (1, 1);
		_title.transform.DOBlendableLocalMoveBy (new Vector3(0,-50,0), 1);

		// Rows reveal 0.3 s apart, from 1 s to 2.2 s. The divider line and point total come at 2.5
		// s, and the gem row at 2.8 s.
		_nodes [0].setValue ("" + career["stageclear"]);
		_nodes [0].show (1);
		_nodes [1].setValue ("" + career["normalmonsterkill"]);
		_nodes [1].show (1.3f);
		_nodes [2].setValue ("" + career["elitemonsterkill"]);
		_nodes [2].show (1.6f);
		_nodes [3].setValue ("" + career["bosskill"]);
		_nodes [3].show (1.9f);
		_nodes [4].setValue ("" + career["taskcomplete"]);
		_nodes [4].show (2.2f);
		_line.DOFade (1, 0.3f).SetDelay (2.5f);
		_nodes [5].setValue ("" + SM.getGamePoint());
		_nodes [5].show (2.5f);

		// The gem gain is added to the status before SM.saveHistory and SM.saveGame are called.
		int gain = SM.getLostGem();
		SM.getStatus()["gem"] = (SM.getStatus()["gem"].ToInt() + gain);
		_nodes [6].setValue ("+" + gain);
		this.scheduleOnce (() => {
			_nodes [6].gameObject.SetActive(true);
		}, 2.8f);

		// The button starts transparent and 50 units left, then slides right and fades in at 2.8
		// s, after the last row.
		_goButton.transform.setOpacity (0);
		_goButton.transform.localPosition = _goButton.transform.localPosition - new Vector3 (50, 0, 0);
		this.scheduleOnce (() => {
			_goButton.SetActive (true);
			_goButton.transform.DOBlendableLocalMoveBy(new Vector3 (50, 0, 0), 0.3f);
			_goButton.transform.DOFadeWithChildren (1, 0.3f);
		}, 2.8f);

		SM.saveHistory (isWin);
		SM.saveGame (PROGRESSSTATE.GameOver);

		if (isWin) {
			// The label is optional, so its text is set only when a Text is assigned.
			if (_goButtonLabel) {
				_goButtonLabel.text = L.getText ("safebox_name");
			}
			Tool.playSE ("se_win");
		} else {
			if (_goButtonLabel) {
				_goButtonLabel.text = L.getText ("leave_abyss");
			}
			Tool.playSE ("se_lost");
		}

		SteamAchieve.checkGames ();
		SteamAchieve.checkCards ();

	}
	//===================

	public void closeLayer() {
		this.SendMessageUpwards ("lostFinish",_isWin);
	}
}
