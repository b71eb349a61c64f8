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

	/// <summary>
	/// Fills one icon/label slot per stoneDestory key, in key order, so there must be no more keys
	/// than requireIcons and requireLabels slots.
	/// </summary>
	public void showStoneInfo(JsonData tile)
	{
		int num = 0;
		bool flag = true;
		JsonData option = DB.getOption();
		foreach (string item in tile["stoneDestory"].Keys)
		{
			requireIcons[num].gameObject.SetActive(true);
			requireLabels[num].gameObject.SetActive(true);
			Sprite sprite = Resources.Load("Image/icon/icon_" + item, typeof(Sprite)) as Sprite;
			requireIcons[num].sprite = sprite;
			// Shows owned/required; e.g. 3 stars owned against 5 needed reads "3/5" in red and
			// disables goButton.
			requireLabels[num].text = option["stars"][item][0].ToString() + "/" + tile["stoneDestory"][item];
			if (tile["stoneDestory"][item].ToInt() > option["stars"][item][0].ToInt())
			{
				requireLabels[num].color = new Color32(230, 141, 144, byte.MaxValue);
				flag = false;
			}
			else
			{
				requireLabels[num].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
			}
			num++;
		}
		if (tile.isTrue("canRemove"))
		{
			goButton.gameObject.SetActive(true);
			hint.SetActive(true);
			goButton.interactable = flag;
		}
		else
		{
			goButton.gameObject.SetActive(false);
			hint.SetActive(false);
		}
		// Hides slots left over from a previously shown tile with more requirements.
		if (num < requireIcons.Length)
		{
			for (int i = num; i < requireIcons.Length; i++)
			{
				requireIcons[i].gameObject.SetActive(false);
				requireLabels[i].gameObject.SetActive(false);
			}
		}
		gameObject.SetActive(true);
		// Starts fully transparent so the 0.3 s fade-in always runs from zero.
		base.transform.setOpacity(0);
		base.transform.DOFadeWithChildren(1f, 0.3f);
	}
}
