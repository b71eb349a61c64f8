/*
 * Shows a potion pickup: it picks the sprite, layers its renderers, and plays a float-up-and-fade
 * animation when collected before destroying itself.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Potion : MonoBehaviour
{
	public GameObject _shadow;

	public SpriteRenderer _png;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void setInfo(string potion)
	{
		// Only "mppotion" replaces the sprite; any other value keeps whatever sprite the prefab
		// already has.
		if (potion == "mppotion")
		{
			Sprite sprite = (Resources.Load("Image/object/item_mppotion", typeof(Sprite)) as Sprite);
			_png.GetComponent<SpriteRenderer>().sprite = sprite;
		}
	}

	public void setLocalZOrder(int z)
	{
		SpriteRenderer[] componentsInChildren = base.transform.GetComponentsInChildren<SpriteRenderer>();
		if (componentsInChildren != null && componentsInChildren.Length > 0)
		{
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				// Adds z to each child's existing order instead of overwriting it, so calling this
				// twice shifts the renderers by 2z.
				componentsInChildren[i].sortingOrder = z + componentsInChildren[i].sortingOrder;
			}
		}
	}

	public void get()
	{
		_shadow.SetActive(false);
		_png.transform.DOBlendableLocalMoveBy(new Vector3(0f, 1.5f, 0f), 0.6f);
		_png.DOFade(0f, 0.4f).SetDelay(0.2f);
		// The 0.6s destroy delay matches the rise, which lasts 0.6s, and the fade, which runs from
		// 0.2s to 0.6s, so the object disappears exactly as both finish.
		UnityEngine.Object.Destroy(base.gameObject, 0.6f);
	}
}
