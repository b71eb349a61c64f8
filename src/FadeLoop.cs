using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the Image to transparent over _time, snaps back to opaque and repeats forever. _time is
/// read once in Start.
/// </summary>
public class FadeLoop : MonoBehaviour {

    public float _time;
	// Use this for initialization
	void Start () {


        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(GetComponent<Image>().DOFade(0f, _time));
        mySequence.Append(GetComponent<Image>().DOFade(1f, 0));

        mySequence.SetLoops(-1);
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
