/*
 * Makes a sprite twinkle repeatedly. The first Update hides it and schedules flash after 0 to 0.4
 * s. Each flash grows, fades in, shrinks and fades out at a random spot, then schedules itself
 * again.
 */
using UnityEngine;
using DG.Tweening;

public class Flash : MonoBehaviour {
	private bool isFlashing = false;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(!isFlashing){
			GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
			float d = Random.Range(0f, 0.4f);
			Invoke("flash",d);
			// Set once, so Update does not start a second flash chain.
			isFlashing = true;
		}
	}

	private void flash () {
		transform.localScale = Vector3.zero;
		GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);

		float scale = Random.Range(2f, 3f);

		transform.DOScale(scale,.8f);
		transform.DOScale(0f,.5f).SetDelay(.8f);
		GetComponent<SpriteRenderer>().DOFade(1f,.8f);
		GetComponent<SpriteRenderer>().DOFade(0f,.5f).SetDelay(.8f);
		float x = Random.Range(-.6f, .6f);
		float y = Random.Range(-.9f, .9f);
		transform.localPosition = new Vector3(x,y,0);

		float d = Random.Range(0f, 0.4f);
		// The 1.3 s matches the 0.8 s grow plus the 0.5 s shrink, so cycles do not overlap.
		Invoke("flash",1.3f + d);

	}
	void OnDestroy () {
		transform.DOKill();
		GetComponent<SpriteRenderer>().DOKill();
	}
}
