/*
 * Fills the character-select info panel from the status object returned by SM.getStatus() and the
 * option data from DB.getOption(), and handles the start, back and difficulty controls. Start
 * calls SM.createStage before the first updateStatus. updateStatus fills every label and both
 * portraits, then calls updateStars and updateGem. updateHero and updatePet each redraw one
 * portrait plus its lock overlay. startGame copies the current choices into the option data, saves
 * it, sets scene flags and then loads MapScene.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;

public class InfoLayer : MonoBehaviour
{
	public Text gemLabel;
	public Text hpLabel;
	public Text armorLabel;
	public Text mpLabel;
	public Text stepLabel;
	public Text fire_att;
	public Text fire_def;
	public Text water_att;
	public Text water_def;
	public Text earth_att;
	public Text earth_def;
	public Text skillLabel;
	public Image[] starts;

	public GameObject Hero;
	public GameObject HeroBorder;
	public GameObject HeroLock;
	public GameObject Pet;
	public GameObject PetBorder;
	public GameObject PetLock;
	public Toggle _diffcult;
	public GameObject _nightmarehint;

	// Start is called before the first frame update
	void Start()
	{
		// Called before updateStatus, which reads SM.getStatus(), SM.getHero() and SM.getPet()
		// straight away.
		SM.createStage();
		updateStatus();
		Tool.playBGM("Bgm/bgm_beginning");
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void updateStatus()
	{
		JsonData js = SM.getStatus();
		hpLabel.text = L.getText("hp_title") + js["hp"] + "/" + js["maxhp"];
		armorLabel.text = L.getText("armor_title") + js["maxarmor"];
		mpLabel.text = L.getText("mp_title") + js["mp"] + "/" + js["maxmp"];
		stepLabel.text = L.getText("mov_title") + js["charsAttr"]["step"];

		fire_att.text = js["charsAttr"]["fire"]["att"] + "";
		fire_def.text = js["charsAttr"]["fire"]["def"] + "";
		water_att.text = js["charsAttr"]["water"]["att"] + "";
		water_def.text = js["charsAttr"]["water"]["def"] + "";
		earth_att.text = js["charsAttr"]["earth"]["att"] + "";
		earth_def.text = js["charsAttr"]["earth"]["def"] + "";

		// The difficulty toggle is shown only while the difficultunlock option is true, but its
		// checked state is still set from the status difficult field either way.
		if (DB.getOption().isTrue("difficultunlock"))
        {
			_diffcult.gameObject.SetActive(true);
        }
		else
        {
			_diffcult.gameObject.SetActive(false);
		}

		_diffcult.isOn = js["difficult"].ToInt() > 0;
		string skillDesc = "";
		// Lists each skill that is unlocked and has a positive scroll count at the same index,
		// joined by " , ". For example, two such skills give "A x 2 , B x 1", and none give the
		// text for "none".
		for (int i = 0; i < js["charsAttr"]["skill"].Count; i++)
		{
			if (js["charsAttr"]["skill"][i]["unlock"].Equals(true) && js["scrolls"][i].ToInt() > 0)
			{
				if (skillDesc.Length > 0)
				{
					skillDesc += " , ";
				}
				skillDesc += L.getText(js["charsAttr"]["skill"][i]["name"].ToString()) + " x " + js["scrolls"][i];
			}
		}

		if (skillDesc.Length == 0)
			skillDesc = L.getText("none");

		skillLabel.text = skillDesc;

		// The skin index from the status picks both the hero portrait and its border image.
		Sprite spr = Resources.Load("Image/object/" + SM.getHero().getPng(js["skin"].ToInt()), typeof(Sprite)) as Sprite;
		Hero.GetComponent<Image>().sprite = spr;
		Sprite spr2 = Resources.Load("Image/win32/hero/" + SM.getHero().getBorder(js["skin"].ToInt()), typeof(Sprite)) as Sprite;
		HeroBorder.GetComponent<Image>().sprite = spr2;

		spr = Resources.Load("Image/object/monster/" + SM.getPet().getPng(), typeof(Sprite)) as Sprite;
		Pet.GetComponent<Image>().sprite = spr;
		spr2 = Resources.Load("Image/win32/" + SM.getPet().getBorderPng(), typeof(Sprite)) as Sprite;
		PetBorder.GetComponent<Image>().sprite = spr2;
		updateStars();
		updateGem();
	}

	/// <summary>
	/// Bound to the difficulty toggle. It writes 1 or 0 into the status difficult field, which
	/// startGame later copies into lastdifficult, and shows the nightmare hint only when the toggle
	/// is on.
	/// </summary>
	public void diffcultChange(bool value)
    {
		JsonData status = SM.getStatus();
		if (value)
		{
			status["difficult"] = 1;
			_nightmarehint.SetActive(true);
		}
        else
        {
			status["difficult"] = 0;
			_nightmarehint.SetActive(false);
		}
	}

	public void updateStars()
	{
		JsonData status = SM.getStatus();
		int currSkin = status["skin"].ToInt();
		// Rank n fills the first n star images. For example, rank 2 with three stars gives two
		// filled stars and one blank.
		int rank = (int)SM.getHero().getSkinRank(currSkin);
		for (int i = 0; i < starts.Length; i++)
		{
			if (i < rank)
			{
				Sprite spr = (Resources.Load("Image/icon/icon_star", typeof(Sprite)) as Sprite);
				starts[i].GetComponent<Image>().sprite = spr;
			}
			else
			{
				Sprite spr = (Resources.Load("Image/icon/icon_star_blank", typeof(Sprite)) as Sprite);
				starts[i].GetComponent<Image>().sprite = spr;
			}
		}
	}

	public void updateGem()
	{
		JsonData optJS = DB.getOption();
		gemLabel.text = optJS["gem"] + "";
	}

	public void backToHome()
	{
		Scenes.load("HomeScene");
	}


	public void startGame()
	{
		JsonData option = DB.getOption();
		// The last played class and skin are stored only when the skinget entry for that class
		// marks the current skin as owned. Pet, background, difficulty and the play counter are
		// stored on every start.
		if (option["skinget"][SM.getStatus()["class"].ToString()].isTrue(SM.getStatus()["skin"].ToInt()))
		{
			option["lastplaychar"] = SM.getStatus()["class"].ToString();
			option["lastplayskin"] = SM.getStatus()["skin"].ToInt();
		}
		option["lastplaypet"] = SM.getStatus()["pet"].ToString();
		option["lastbackground"] = SM.getStatus()["background"].ToInt();
		option["playTimes"] = option["playTimes"].ToInt() + 1;
		option["lastdifficult"] = SM.getStatus()["difficult"].ToInt();
		DB.saveOption(option);

		SM.randomAttrMap();

		// These flags are set before Scenes.load is called. They mark the run as new, with no
		// start-point selection and no return to the map.
		Tool.SceneParam["isSelectStartPoint"] = false;
		Tool.SceneParam["isNew"] = true;
		Tool.SceneParam["backToMap"] = false;

		Scenes.load("MapScene", "", 0);
	}

	public void updateHero()
	{
		Sprite spr = Resources.Load("Image/object/" + SM.getHero().getPng(SM.getStatus()["skin"].ToInt()), typeof(Sprite)) as Sprite;
		Hero.GetComponent<Image>().sprite = spr;
		Sprite spr2 = Resources.Load("Image/win32/hero/" + SM.getHero().getBorder(SM.getStatus()["skin"].ToInt()), typeof(Sprite)) as Sprite;
		HeroBorder.GetComponent<Image>().sprite = spr2;

		// Owned skins show in full colour with HeroLock hidden; others are dimmed to grey
		// 100,100,100 and show the lock. updatePet does the same using the petget entry.
		if (DB.getOption()["skinget"][SM.getStatus()["class"].ToString()][SM.getStatus()["skin"].ToInt()].Equals(true))
		{
			Hero.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
			HeroLock.SetActive(false);
			
		}
		else
		{
			Hero.GetComponent<Image>().color = new Color32(100, 100, 100, 255);
			HeroLock.SetActive(true);
		}
	}

	public void updatePet()
	{
		Sprite spr = Resources.Load("Image/object/monster/" + SM.getPet().getPng(), typeof(Sprite)) as Sprite;
		Pet.GetComponent<Image>().sprite = spr;
		Sprite spr2 = Resources.Load("Image/win32/" + SM.getPet().getBorderPng(), typeof(Sprite)) as Sprite;
		PetBorder.GetComponent<Image>().sprite = spr2;

		if (DB.getOption()["petget"][SM.getStatus()["pet"].ToString()].Equals(true))
		{
			Pet.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
			PetLock.SetActive(false);
		}
		else
		{
			Pet.GetComponent<Image>().color = new Color32(100, 100, 100, 255);
			PetLock.SetActive(true);
		}
	}
}
