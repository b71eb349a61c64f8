/*
 * Animates a smoke sprite around a stored anchor. setPosition records the anchor and places the
 * sprite one offset above it. show slides it down onto the anchor while scaling to 1 and fading
 * in. hide continues downward past the anchor while doubling in size, fading out, and destroying
 * itself.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Smoke : MonoBehaviour
{
	private Vector3 _pos;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void setLocalZOrder(int z)
	{
		GetComponent<SpriteRenderer>().sortingOrder = z;
	}

	public void setPosition(Vector3 location)
	{
		_pos = location;
		// The 0.722 offset is the same distance hide travels below the anchor, so the smoke drifts
		// downward through both animations.
		base.transform.localPosition = location + new Vector3(0f, 0.7222222f, 0f);
	}

	public void show()
	{
		base.transform.DOLocalMove(_pos, 0.8f);
		base.transform.DOScale(Vector3.one, 0.8f);
		GetComponent<SpriteRenderer>().DOFade(1f, 0.8f);
	}

	public void hide()
	{
		base.transform.DOLocalMove(_pos - new Vector3(0f, 0.7222222f, 0f), 0.8f);
		base.transform.DOScale(new Vector3(2f, 2f, 1f), 0.8f);
		GetComponent<SpriteRenderer>().DOFade(0f, 0.8f);
		// The 0.8s destroy delay equals the tween duration, so the object is removed as the fade
		// ends.
		UnityEngine.Object.Destroy(base.gameObject, 0.8f);
	}
}
