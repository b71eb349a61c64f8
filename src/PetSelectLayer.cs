/*
 * Runs the pet picker panel. It slides in, lists every key of I.PET, lets the player step through
 * them with wraparound, shows each pet's bonuses as icon-and-text rows, and unlocks pets for gems.
 * Choosing or unlocking a pet updates the status and then calls updateStatus and updatePet through
 * SendMessageUpwards, so the info panel follows. showLayer must run before updateInfo, updateDesc
 * or changePet, because it builds petList and petIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;

public class PetSelectLayer : MonoBehaviour
{
	public Transform top;
	public Transform bottom;

	public GameObject petleftButton;
	public GameObject petrightButton;

	public Text gemLabel;
	public Text petName;
	public GameObject descNode;

	public GameObject unlockNode;
	public GameObject confirmButton;
	public GameObject unlockButton;
	public Text costLabel;
	public GameObject bossGet;
	public GameObject costNode;

	/// <summary>
	/// petIndex indexes petList. Both are rebuilt by showLayer.
	/// </summary>
	int petIndex = 0;
	List<string> petList;
	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	public void showLayer()
	{
		gameObject.SetActive(true);

		// The top and bottom bars start offset by 63 and -103 and slide to 0 over 0.2 s.
		// closeLayer moves them back to the same offsets.
		top.localPosition = new Vector3(0, 63, 0);
		top.DOLocalMoveY(0, 0.2f);
		bottom.localPosition = new Vector3(0, -103, 0);
		bottom.DOLocalMoveY(0, 0.2f);

		// Both arrows start transparent at x -55, then fade in while spreading to -125 and 15 over
		// one second. Their click sound is muted for the first half second.
		petleftButton.GetComponent<ButtonEvent>().noSoundForSeconds(0.5f);
		petleftButton.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
		petleftButton.GetComponent<Image>().DOFade(1.0f, 1.0f);
		petleftButton.transform.localPosition = new Vector3(-55, -60, 0);
		petleftButton.transform.DOLocalMoveX(-125, 1.0f);

		petrightButton.GetComponent<ButtonEvent>().noSoundForSeconds(0.5f);
		petrightButton.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
		petrightButton.GetComponent<Image>().DOFade(1.0f, 1.0f);
		petrightButton.transform.localPosition = new Vector3(-55, -60, 0);
		petrightButton.transform.DOLocalMoveX(15, 1.0f);

		petList = new List<string>();
		// petIndex is set to the position of the status pet in key order. If no key matches, it
		// keeps its previous value.
		foreach (string key in I.PET.Keys)
		{
			petList.Add(key);
			if (key == SM.getStatus()["pet"].ToString())
			{
				petIndex = petList.Count - 1;
			}
		}

		updateInfo();
	}

	public void updateInfo()
	{
		petName.text = I.PET[petList[petIndex]].getShowName();
		JsonData js = DB.getOption();
		gemLabel.text = SM.getStatus()["gem"] + "";

		JsonData status = SM.getPet().getStatus();

		// The lock state follows the pet stored in the status, which changePet keeps equal to
		// petList[petIndex]. An unowned pet with a positive cost shows its price, tinted red with
		// unlock disabled when the status gems fall short. A cost of 0 or less shows bossGet
		// instead and keeps unlock disabled.
		if (!js["petget"][SM.getStatus()["pet"].ToString()].Equals(true))
		{
			unlockNode.SetActive(true);
			confirmButton.SetActive(false);
			if (status["cost"].ToInt() > 0)
			{
				costNode.SetActive(true);
				bossGet.SetActive(false);
				costLabel.text = status["cost"] + "";
				if (SM.getStatus()["gem"].ToInt() < status["cost"].ToInt())
				{
					costLabel.color = new Color32(230, 141, 144, 255);
					unlockButton.GetComponent<Button>().interactable = false;
				}
				else
				{
					costLabel.color = new Color32(255, 255, 255, 255);
					unlockButton.GetComponent<Button>().interactable = true;
				}
			}
			else
			{
				costNode.SetActive(false);
				bossGet.SetActive(true);
				unlockButton.GetComponent<Button>().interactable = false;
			}
		}
		else
		{
			unlockNode.SetActive(false);
			confirmButton.SetActive(true);
		}

		updateDesc();
	}

	public void updateDesc()
	{
		// Destroy takes effect at the end of the frame, so childCount stays fixed during this loop
		// and every old row is removed.
		for (int i = 0; i < descNode.transform.childCount; i++)
		{
			Destroy(descNode.transform.GetChild(i).gameObject);
		}
		JsonData status = I.PET[petList[petIndex]].getStatus();

		// Holds one entry per positive attribute. Each entry is a small JSON object with an icon
		// name and the text from L.getText, with the value passed as its argument.
		List<JsonData> list = new List<JsonData>();
		if (status["hp"].ToInt() > 0)
		{
			list.Add(JsonMapper.ToObject("{ \"png\":\"attr_hp\",\"string\":\"" + L.getText("pet_attr_hp", status["hp"].ToString()) + "\"}"));
		}
		if (status["mp"].ToInt() > 0)
		{
			list.Add(JsonMapper.ToObject("{ \"png\":\"attr_mp\",\"string\":\"" + L.getText("pet_attr_mp", status["mp"].ToString()) + "\"}"));
		}
		if (status["step"].ToInt() > 0)
		{
			list.Add(JsonMapper.ToObject("{ \"png\":\"attr_mov\",\"string\":\"" + L.getText("pet_attr_mov", status["step"].ToString()) + "\"}"));
		}
		if (status["fire"]["att"].ToInt() > 0)
		{
			list.Add(JsonMapper.ToObject("{ \"png\":\"icon_fire\",\"string\":\"" + L.getText("pet_attr_fire_att", status["fire"]["att"].ToString()) + "\"}"));
		}
		if (status["fire"]["def"].ToInt() > 0)
		{
			list.Add(JsonMapper.ToObject("{ \"png\":\"icon_fire\",\"string\":\"" + L.getText("pet_attr_fire_def", status["fire"]["def"].ToString()) + "\"}"));
		}
		if (status["water"]["att"].ToInt() > 0)
		{
			list.Add(JsonMapper.ToObject("{ \"png\":\"icon_water\",\"string\":\"" + L.getText("pet_attr_water_att", status["water"]["att"].ToString()) + "\"}"));
		}
		if (status["water"]["def"].ToInt() > 0)
		{
			list.Add(JsonMapper.ToObject("{ \"png\":\"icon_water\",\"string\":\"" + L.getText("pet_attr_water_def", status["water"]["def"].ToString()) + "\"}"));
		}
		if (status["earth"]["att"].ToInt() > 0)
		{
			list.Add(JsonMapper.ToObject("{ \"png\":\"icon_earth\",\"string\":\"" + L.getText("pet_attr_earth_att", status["earth"]["att"].ToString()) + "\"}"));
		}
		if (status["earth"]["def"].ToInt() > 0)
		{
			list.Add(JsonMapper.ToObject("{ \"png\":\"icon_earth\",\"string\":\"" + L.getText("pet_attr_earth_def", status["earth"]["def"].ToString()) + "\"}"));
		}


		for (int i = 0; i < list.Count; i++)
		{
			GameObject node = GameObject.Instantiate((GameObject)Resources.Load("Prefabs/AttrRichText"), descNode.transform);
			// Rows stack 20 units apart starting at -165, so the third row sits at -205.
			node.transform.localPosition = new Vector3(0, -165 - (20 * i), 0);
			Transform ImageSprite = node.transform.Find("Image");
			Sprite spr = (Resources.Load("Image/icon/" + list[i]["png"], typeof(Sprite)) as Sprite);
			ImageSprite.GetComponent<Image>().sprite = spr;

			node.transform.Find("Text").GetComponent<Text>().text = list[i]["string"] + "";
		}
	}

	public void changePet(int ii)
	{
		// Steps by ii and wraps at both ends. From index 0 with ii -1 it moves to the last pet,
		// and stepping past the last returns to 0.
		petIndex += ii;
		if (petIndex >= petList.Count)
		{
			petIndex = 0;
		}
		if (petIndex < 0)
		{
			petIndex = petList.Count - 1;
		}
		SM.getStatus()["pet"] = petList[petIndex];
		SM.updateStatus();
		updateInfo();
		// SendMessageUpwards reaches components on this object and its ancestors, so any of them
		// with updateStatus or updatePet refreshes from the new choice.
		gameObject.SendMessageUpwards("updateStatus");
		gameObject.SendMessageUpwards("updatePet");
	}

	public void closeLayer()
	{
		top.DOLocalMoveY(63, 0.2f);
		bottom.DOLocalMoveY(-103, 0.2f);
		petleftButton.GetComponent<Image>().DOFade(0.0f, 0.2f);
		petrightButton.GetComponent<Image>().DOFade(0.0f, 0.2f);
		// Deactivation waits 0.2 s, the length of the slide-out tweens.
		Invoke("hide", 0.2f);
	}

	public void hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Marks the status pet as owned, subtracts its cost from the status gems, copies that total
	/// into the option gems and saves. It then refreshes this panel and the ancestors the same way
	/// changePet does. Whether the player can afford the pet is decided by updateInfo, through the
	/// unlock button's interactable state.
	/// </summary>
	public void unlockPet()
	{
		JsonData status = SM.getPet().getStatus();
		JsonData optJS = DB.getOption();
		optJS["petget"][SM.getStatus()["pet"].ToString()] = true;
		SM.getStatus()["gem"] = SM.getStatus()["gem"].ToInt() - status["cost"].ToInt();
		optJS["gem"] = SM.getStatus()["gem"];
		DB.saveOption(optJS);
		SM.updateStatus();
		updateInfo();
		gameObject.SendMessageUpwards("updateStatus");
		gameObject.SendMessageUpwards("updatePet");
		SteamAchieve.checkHeros();
	}
}
