/*
 * One node on a level-up grid. init stores its grid position, info and available points, then
 * shows an attribute icon with a signed value, an unknown mark, or for skill nodes a skill icon. A
 * node counts as selectable when canselect is true and point is above 0. That test gates the
 * spinning ring, the highlighted colours, press forwarding to ButtonEvent and the click that sends
 * clickPoint upward with the position as JSON.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class LvlPoint : MonoBehaviour {
	public Image _icon;
	public Text _value;
	public Image _unknown;
	public GameObject _light;
	public GameObject _border;
	public GameObject _round;
	public Image _buttonImg;
	private JsonData _pos;
	private JsonData _info;
	private int _roundspeed = 300;
	private ButtonEvent _button;
	private int _point;

	// Use this for initialization
	void Start () {
		_button = this.GetComponent<ButtonEvent>();

	}
	
	// Update is called once per frame
	void Update () {
		_round.transform.Rotate(Vector3.back, Time.deltaTime * _roundspeed);
	}

	public void init (int x,int y, JsonData info, int point) {
		// Nodes at x 14 spin their ring at 10 degrees per second instead of 300.
		if (x == 14) {
			_roundspeed = 10;
		}
		_pos = cc.p(x,y);
		_info = info;
		_point = point;
		if(info["type"].ToString() != "skill") {
			if(info.isTrue("show") || info.isTrue("isselected")) {
				_icon.gameObject.SetActive(true);
				_value.gameObject.SetActive(true);
				_unknown.gameObject.SetActive(false);
				// Selected or selectable nodes get the full-colour icon; others get the _disabled
				// sprite and grey value text.
				if(info.isTrue("isselected") || (info.isTrue("canselect")&&_point>0)) {
					Sprite icon = Resources.Load("Image/icon/attr_" + info["type"], typeof(Sprite)) as Sprite;
					_icon.sprite = icon;
					if(ExtensionMethods.ToInt(info["value"])>0) {
						_value.color = Color.white;
						// Positive values get an explicit plus, so 5 becomes +5. Zero and negative
						// values print as stored, in a red tint.
						_value.text = '+' + info["value"].ToString();
					} else {
						_value.color = new Color32(230, 141, 144, 255);
						_value.text = info["value"].ToString();
					}
				} else {
					Sprite icon = Resources.Load("Image/icon/attr_" + info["type"] + "_disabled", typeof(Sprite)) as Sprite;
					_icon.sprite = icon;
					_value.color = new Color32(150, 150, 150, 255);
					if(ExtensionMethods.ToInt(info["value"])>0) {
						_value.text = '+' + info["value"].ToString();
					} else {
						_value.text = info["value"].ToString();
					}
				}

			} else {
				_icon.gameObject.SetActive(false);
				_value.gameObject.SetActive(false);
				_unknown.gameObject.SetActive(true);
				if(info.isTrue("canselect") && _point>0) {
					_unknown.color = Color.white;
				} else {
					_unknown.color = new Color32(150, 150, 150, 255);
				}

			}
			if(info.isTrue("isselected") || (info.isTrue("canselect")&&_point>0)) {
				_buttonImg.color = Color.white;
			} else {
				_buttonImg.color = new Color32(150, 150, 150, 255);
			}
		} else {
			if(info.isTrue("isselected")) {
				_icon.gameObject.SetActive(true);
				_unknown.gameObject.SetActive(false);
				Sprite icon = Resources.Load("Image/win32/lvlskill_" + info["value"], typeof(Sprite)) as Sprite;
				_icon.sprite = icon;
			} else {
				_icon.gameObject.SetActive(false);
				_unknown.gameObject.SetActive(true);
			}
		}

		// Selected nodes keep their light even when they can no longer be chosen.
		_light.SetActive(info.isTrue("isselected"));
		_round.SetActive(info.isTrue("canselect") && _point>0);

	}

	public void MouseDown () {
		if(_info.isTrue("canselect") && _point>0) {
			_button.MouseDown();
		}
	}

	public void MouseUp () {
		if(_info.isTrue("canselect") && _point>0) {
			_button.MouseUp();
		}
	}

	public void onClick () {
		if(_info.isTrue("canselect") && _point>0) {
			SendMessageUpwards("clickPoint",_pos.ToJson());
		}
	}
}
