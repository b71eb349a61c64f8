/*
 * Shows a short result label. setText fills its text and colour. show then parks the object far
 * off-screen until the delegate scheduled with delayTime runs, which pops it in with a scale
 * bounce, raises it and fades it. The object is destroyed at delayTime + 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EventResult : MonoBehaviour {
	public Text _text;
    // Use this for initialization
    void Start () {}
	
	// Update is called once per frame
	void Update () {}

    public void setText(string text, Color32 color) {
    	_text.text = text;
    	_text.color = color;
    }

    public void show(float delayTime) {
    	// Far off-screen, so nothing is visible before the delayed animation starts.
    	transform.localPosition = new Vector3(9999, 9999, 9999);
    	this.scheduleOnce(delegate {
			transform.localPosition = new Vector3(0, 0, 0);
			var seq = DOTween.Sequence();
			seq.Append(gameObject.transform.DOScale(new Vector3(1.1f,1.1f,1.1f),0.1f));
			seq.Append(gameObject.transform.DOScale(new Vector3(1,1,1),0.25f));

			var seq2 = DOTween.Sequence();
			seq2.Append(gameObject.transform.DOLocalMoveY(50,1.5f));
			seq2.Append(gameObject.GetComponent<Image>().DOFade(0,0.5f));
			
			_text.DOFade(0,0.5f).SetDelay(1.5f);
    	},delayTime);

		// The extra 2 seconds cover the 1.5 s rise plus the 0.5 s fade that follow the delay.
		Destroy(gameObject,delayTime+2);
    	
    }

    public void FadeOutWithDelay(float duration, float delayTime) {
		_text.DOFade(0,duration).SetDelay(delayTime);
		gameObject.GetComponent<Image>().DOFade(0,duration).SetDelay(delayTime);
    }

}
