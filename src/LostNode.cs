using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LostNode : MonoBehaviour {

	public Text _text, _name;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public void setValue(string text) {
		_text.text = text;
	}

	/// <summary>
	/// Drops 10 units and fades both texts to full opacity after the delay. This assumes they start
	/// transparent.
	/// </summary>
	public void show(float delay) {
		this.transform.DOBlendableLocalMoveBy (new Vector3 (0, -10, 0), 0.3f).SetDelay (delay);
		_text.DOFade (1, 0.3f).SetDelay (delay);
		_name.DOFade (1, 0.3f).SetDelay (delay);
	}
}
