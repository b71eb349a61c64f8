/*
 * Starts an endless bobbing animation on the arrow, then hides the arrow's parent so the area
 * begins invisible until something activates it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MoveAreaArrow : MonoBehaviour
{
	private void Start()
	{
		Sequence sequence = DOTween.Sequence();
		// Each cycle rises to local y 0.333 in 0.2s, then sinks back to 0 over 0.9s; SetLoops(-1)
		// repeats it forever.
		sequence.Append(base.transform.DOLocalMoveY(0.33333334f, 0.2f));
		sequence.Append(base.transform.DOLocalMoveY(0f, 0.9f));
		sequence.SetLoops(-1);
		base.transform.parent.gameObject.SetActive(false);
	}

	private void Update()
	{
	}
}
