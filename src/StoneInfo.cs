/*
 * Fills a panel with a tile's stoneDestory requirements: each key gets an icon and a
 * "current/required" label, red when short. The go button appears only for tiles with canRemove
 * and is interactable only when every requirement is met. Unused slots are hidden, and the panel
 * fades in over 0.3s.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class StoneInfo : MonoBehaviour
{
	public Image[] requireIcons;

	public Text[] requireLabels;

	public Button goButton;

	public GameObject hint;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void showStoneInfo(JsonData tile)
	{
		int slot = 0;
		bool hasEnoughStars = true;
		JsonData option = DB.getOption();
		// Each key uses the next slot, so a tile must have no more keys than requireIcons and
		// requireLabels have entries.
		foreach (string element in tile["stoneDestory"].Keys)
		{
			requireIcons[slot].gameObject.SetActive(true);
			requireLabels[slot].gameObject.SetActive(true);
			Sprite sprite = Resources.Load("Image/icon/icon_" + element, typeof(Sprite)) as Sprite;
			requireIcons[slot].sprite = sprite;
			// Compares the first value under the option's stars for that key against the tile's
			// requirement. A label of 3/5 turns red because 5 > 3.
			requireLabels[slot].text = option["stars"][element][0].ToString() + "/" + tile["stoneDestory"][element];
			if (tile["stoneDestory"][element].ToInt() > option["stars"][element][0].ToInt())
			{
				requireLabels[slot].color = new Color32(230, 141, 144, byte.MaxValue);
				hasEnoughStars = false;
			}
			else
			{
				requireLabels[slot].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
			}
			slot++;
		}
		if (tile.isTrue("canRemove"))
		{
			goButton.gameObject.SetActive(true);
			hint.SetActive(true);
			goButton.interactable = hasEnoughStars;
		}
		else
		{
			goButton.gameObject.SetActive(false);
			hint.SetActive(false);
		}
		if (slot < requireIcons.Length)
		{
			for (int i = slot; i < requireIcons.Length; i++)
			{
				requireIcons[i].gameObject.SetActive(false);
				requireLabels[i].gameObject.SetActive(false);
			}
		}
		gameObject.SetActive(true);
		// Opacity is reset to 0 so that every call fades in from transparent.
		base.transform.setOpacity(0);
		base.transform.DOFadeWithChildren(1f, 0.3f);
	}
}
