/*
 * Shows the level skill button from a status JSON. Both the normal and disabled sprites are loaded
 * for the lvlskill name, and lvlskillnum above 0 decides which one shows and whether the Button
 * responds.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class LvlSkillButton : MonoBehaviour {
	public GameObject _light;
	public Image _icon;
	public Image _disabled;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void setInfo (JsonData status) {
		Sprite icon = Resources.Load("Image/win32/lvlskill_" + status["lvlskill"] , typeof(Sprite)) as Sprite;
		_icon.sprite = icon;
		icon = Resources.Load("Image/win32/lvlskill_" + status["lvlskill"] + "_disabled" , typeof(Sprite)) as Sprite;
		_disabled.sprite = icon;

		// Zero or negative counts leave the button non-interactable.
		if(ExtensionMethods.ToInt(status["lvlskillnum"]) > 0) {
			_icon.gameObject.SetActive(true);
			_light.SetActive(true);
			_disabled.gameObject.SetActive(false);
			this.GetComponent<Button>().interactable = true;
		} else {
			_icon.gameObject.SetActive(false);
			_light.SetActive(false);
			_disabled.gameObject.SetActive(true);
			this.GetComponent<Button>().interactable = false;
		}
	}
}
