/*
 * Plays the ending scroll on start. The story node moves up over 26 s, and the skip button fades
 * in after 4.5 s. Two delayed callbacks fade the layer out at 36 s and hand over to showEndWords
 * at 38 s. skip sets _isSkip so those callbacks do nothing, which stops showEndWords from being
 * sent a second time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
public class EndingLayer : MonoBehaviour {

	public Text[] _labels;
	public GameObject _storyNode;
	public Text _skipButton;
	bool _isSkip;
	
	
	void Start() {
		showEnding();
    }
	
	
	void Update() {
	}

	void showEnding(){
		_storyNode.transform.DOLocalMoveY(1020,26f);
		_isSkip = false;
		_skipButton.DOFade(1,1f).SetDelay(4.5f);
		this.scheduleOnce(()=>{
			if(!_isSkip){
				transform.DOFadeWithChildren(0,2f);
			}
		},36);
		this.scheduleOnce(()=>{
			if(!_isSkip){
	    	    SendMessageUpwards("showEndWords");
	    	    gameObject.SetActive(false);
			}
    	},38);
	}
	public void skip(){
		_isSkip = true;
		SendMessageUpwards("showEndWords");
	    gameObject.SetActive(false);
	}
	
}
