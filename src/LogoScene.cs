using UnityEngine;
using DG.Tweening;

public class LogoScene : MonoBehaviour {

	private float _time = 0;
	private bool count = true;

	// Use this for initialization
	void Start () {
		// Fades the logo in over one second.
		this.GetComponent<SpriteRenderer> ().DOFade (1, 1);
	}
	
	// Update is called once per frame
	void Update () {
		// After just over two seconds, loads HomeScene once. Clearing count stops repeated loads.
		if (count) {
			if (_time > 2f) {
				Scenes.load ("HomeScene");
				count = false;
			}
			_time += Time.deltaTime;
		}
	}
}
