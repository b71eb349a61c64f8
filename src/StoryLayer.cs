/*
 * Scrolls the story node up to y 720 over 24 seconds, starts a 2-second fade-out at 22 seconds and
 * deactivates the layer at 24 seconds, when both end.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class StoryLayer : MonoBehaviour
{
	public Text[] _labels;

	public GameObject _storyNode;

	private void Start()
	{
		showStory();
	}

	private void Update()
	{
	}

	private void showStory()
	{
		DG.Tweening.ShortcutExtensions.DOLocalMoveY(_storyNode.transform, 720f, 24f);
		this.scheduleOnce(delegate
		{
			base.transform.DOFadeWithChildren(0f, 2f);
		}, 22f);
		this.scheduleOnce(delegate
		{
			gameObject.SetActive(false);
		}, 24f);
	}
}
