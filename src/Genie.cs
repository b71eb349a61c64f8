/*
 * Displays a floating two-sided genie card built from JSON. init loads the front and back sprites
 * by type, picks the visible side with faceTo and sets whether the card can talk. Update bobs both
 * sprites around the position saved in Start. Hovering shows a fading cloud and, for talking
 * cards, borders. Clicking a talking card sends showCardServiceLayer upward with the stored info
 * as JSON.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
using DG.Tweening;

public class Genie : MonoBehaviour {
	public SpriteRenderer _front;
	public SpriteRenderer _back;
	public GameObject _cloud;
	public Text _cloudtext;
	public GameObject _frontlight;
	public GameObject _frontborder;
	public GameObject _backlight;
	public GameObject _backborder;
	private Vector3 oldPos;
	private bool _cantalk;
	private JsonData _info;
	/// <summary>
	/// radian starts at pi/2, so the cosine is 0 and the bob begins exactly at the rest position.
	/// </summary>
	private float radian = Mathf.PI / 2;
	private float perRadian = 2f;
	private float radius = 0.08f;
	
	// Use this for initialization
	void Start () {
		oldPos = _front.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		//浮動效果
		radian += perRadian * Time.deltaTime;
		// The offset swings between -0.08 and +0.08 with period 2π/perRadian, about 3.1 s.
		float addY = Mathf.Cos(radian) * radius;
		_front.transform.localPosition = oldPos + new Vector3(0,addY,0);
		_back.transform.localPosition = oldPos + new Vector3(0,addY,0);



	}

	public void init(JsonData info) {
		Sprite f = Resources.Load("Image/win32/geniecard_" + info["type"], typeof(Sprite)) as Sprite;
		_front.sprite = f;
		Sprite b = Resources.Load("Image/win32/geniecard_" + info["type"] + "_back", typeof(Sprite)) as Sprite;
		_back.sprite = b;
		faceTo(info["faceto"]);
		_cantalk = info.isTrue("cantalk");
		_frontlight.SetActive(_cantalk);
		_backlight.SetActive(_cantalk);
		_cloudtext.text = L.getText("cardgettype_" + info["type"]);
		_info = info;

	}

	public void setCantalk(bool cantalk) {
		_cantalk = cantalk;
		_frontlight.SetActive(_cantalk);
		_backlight.SetActive(_cantalk);
	}
	public void faceTo(JsonData p) {
		// Values are compared against doubles. (0,1), (1,1), (0,-1) and (-1,-1) show the front,
		// and (1,0), (1,-1), (-1,0) and (-1,1) show the back. Any other pair leaves both sides as
		// they were.
		if(p["x"].Equals(0d) && p["y"].Equals(1d)) {
			_front.gameObject.SetActive(true);
			_back.gameObject.SetActive(false);
		} else if (p["x"].Equals(1d) && p["y"].Equals(1d)) {
			_front.gameObject.SetActive(true);
			_back.gameObject.SetActive(false);
		} else if(p["x"].Equals(1d) && p["y"].Equals(0d)) {
			_front.gameObject.SetActive(false);
			_back.gameObject.SetActive(true);
		} else if(p["x"].Equals(1d) && p["y"].Equals(-1d)) {
			_front.gameObject.SetActive(false);
			_back.gameObject.SetActive(true);
		} else if(p["x"].Equals(0d) && p["y"].Equals(-1d)) {
			_front.gameObject.SetActive(true);
			_back.gameObject.SetActive(false);
		} else if(p["x"].Equals(-1d) && p["y"].Equals(-1d)) {
			_front.gameObject.SetActive(true);
			_back.gameObject.SetActive(false);
		} else if(p["x"].Equals(-1d) && p["y"].Equals(0d)) {
			_front.gameObject.SetActive(false);
			_back.gameObject.SetActive(true);
		} else if (p["x"].Equals(-1d) && p["y"].Equals(1d)) {
			_front.gameObject.SetActive(false);
			_back.gameObject.SetActive(true);
		}


	}
	public void onMouseIn () {

		_cloud.gameObject.SetActive(true);
		// Starts fully transparent, so the cloud fades in over 0.5 s on each hover.
		_cloud.transform.setOpacity(0);
		_cloud.transform.DOFadeWithChildren(1, 0.5f);
		if(_cantalk) {
			_frontborder.SetActive(true);
			_backborder.SetActive(true);
		}

	}
	public void onMouseOut () {
		_cloud.gameObject.SetActive(false);
		if(_cantalk) {
			_frontborder.SetActive(false);
			_backborder.SetActive(false);
		}
	}

	public void onClick() {
		if(_cantalk) {
			SendMessageUpwards("showCardServiceLayer",_info.ToJson());
		}
	}
}
