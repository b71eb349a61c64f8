/*
 * Shows a hit sprite loaded by name. It resets running tweens and colour, places and sizes the
 * sprite by boss size, then grows it to twice its starting scale while fading it out over 0.5 s.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class Hurt : MonoBehaviour {

    public SpriteRenderer _hurt;
    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void setHurt(string png, bool isBigBoss, bool isShow){
        // Killing both the transform and colour tweens lets a new hit restart from full opacity.
        _hurt.transform.DOKill();
        _hurt.DOKill();
        Sprite sprite = Resources.Load("Image/object/" + png, typeof(Sprite)) as Sprite;
        _hurt.sprite = sprite;
        _hurt.color = Color.white;
        float scale = 2;
        if(isBigBoss){
            _hurt.transform.localPosition = new Vector3(0, 2, 0);
            _hurt.transform.localScale = new Vector3(2, 2, 2);
            scale = 4;
        } else {
			_hurt.transform.localPosition = new Vector3(0, 1, 0);
			_hurt.transform.localScale = new Vector3(1, 1, 1);
		}

        _hurt.gameObject.SetActive(isShow);
        // Normal hits grow from 1 to 2 and big-boss hits from 2 to 4.
        _hurt.transform.DOScale(new Vector3(scale, scale, scale), 0.5f);
        _hurt.DOFade(0, 0.5f);
    }
}
