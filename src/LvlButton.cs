/*
 * Shows the level, the experience text and an experience bar from a status JSON, tinting the icon
 * green with a light while attribute points remain. setInfo applies the values at once and hides
 * the button at level 1 with 0 exp. increase always shows the button and tweens the bar over 0.2
 * s.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class LvlButton : MonoBehaviour {
	public Text _lvltext;
	public Text _exptext;
	public Transform _expbar;
	public Image _icon;
	public GameObject _light;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {}

	public void setInfo (JsonData status) {
		if(ExtensionMethods.ToInt(status["attrbutepoint"])>0) {
			_icon.color = new Color32(141, 239, 118, 255);
			_light.SetActive(true);
		} else {
			_icon.color = Color.white;
			_light.SetActive(false);
		}

		// The bar width is the fill ratio; for example, 30 of 120 exp gives an x scale of 0.25. A
		// newmaxexp of 0 yields an infinite or NaN scale.
		float value = ExtensionMethods.ToFloat(status["newexp"])/ExtensionMethods.ToFloat(status["newmaxexp"]);
		_expbar.localScale = new Vector3(value,1,1);

		string level = status["newlvl"].ToString();
		// Level 6 is treated as the cap: the label shows "Max" and the exp text shows "max".
		if(ExtensionMethods.ToInt(status["newlvl"]) == 6) {
			level = "Max";
			_exptext.text = "max";

		} else {
			_exptext.text = status["newexp"].ToString() + "/" + status["newmaxexp"].ToString();
		}

		_lvltext.text = L.getText("lvl", level);

		if(ExtensionMethods.ToInt(status["newlvl"]) == 1 && ExtensionMethods.ToInt(status["newexp"]) == 0) {
			this.gameObject.SetActive(false);
		} else {
			this.gameObject.SetActive(true);
		}

	}

	public void increase (JsonData status) {
		this.gameObject.SetActive(true);

		if(ExtensionMethods.ToInt(status["attrbutepoint"])>0) {
			_icon.color = new Color32(141, 239, 118, 255);
			_light.SetActive(true);
		} else {
			_icon.color = Color.white;
			_light.SetActive(false);
		}


		float value = ExtensionMethods.ToFloat(status["newexp"])/ExtensionMethods.ToFloat(status["newmaxexp"]);

		_expbar.DOScaleX(value,.2f);
		string level = status["newlvl"].ToString();
		if(ExtensionMethods.ToInt(status["newlvl"]) == 6) {
			level = "Max";
			_exptext.text = "max";
		} else {
			_exptext.text = status["newexp"].ToString() + "/" + status["newmaxexp"].ToString();
		}

		_lvltext.text = L.getText("lvl", level);
		
	}
}
