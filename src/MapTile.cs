/*
 * Builds and animates one map tile from JSON. setInfo dresses either a stone/bridge tile or a
 * normal tile with random top and board sprites, colour, shadows, a mission icon with stars, a
 * torch and path pieces. setLocalZOrder offsets the child sprites' sorting orders. Smaller methods
 * later bounce or drop in the tile, grey or recolour the mission, reveal the stone icon, hide
 * shadows, add paths or light the fire.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
using DG.Tweening;

public class MapTile : MonoBehaviour {
	public GameObject top;
	public GameObject bottom;
	public GameObject leftShadow;
	public GameObject rightShadow;
	public GameObject[] paths;
	public GameObject mission;
	public GameObject board;
	public GameObject starNode;
	public GameObject[] stars;
	public GameObject starback;
	public GameObject torchNode;
	public GameObject fire;
	public GameObject topNode;
	public GameObject torch;
	public GameObject tileNode;
	public GameObject stoneIcon;
	public GameObject stoneIconNode;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {}

	public void changeTileShadowColor(int background) {
		Color32 shadowColor = new Color32(0,0,0,255);
		// Background 2 uses a light grey shadow; every other background uses black.
		if(background==2) {
			shadowColor = new Color32(180,180,180,255);
		}
		rightShadow.GetComponent<SpriteRenderer>().color = shadowColor;
		leftShadow.GetComponent<SpriteRenderer>().color = shadowColor;
	}

	/// <summary>
	/// Adds z to each sprite's existing order rather than replacing it, so a torch at order 3 with
	/// z 100 ends at 103 and a second call adds z again. bottom and the two shadows are not offset.
	/// </summary>
	public void setLocalZOrder(int z) {
		top.GetComponent<SpriteRenderer>().sortingOrder = z + top.GetComponent<SpriteRenderer>().sortingOrder;
		board.GetComponent<SpriteRenderer>().sortingOrder = z + board.GetComponent<SpriteRenderer>().sortingOrder;
		mission.GetComponent<SpriteRenderer>().sortingOrder = z + mission.GetComponent<SpriteRenderer>().sortingOrder;
		starback.GetComponent<SpriteRenderer>().sortingOrder = z + starback.GetComponent<SpriteRenderer>().sortingOrder;
		fire.GetComponent<SpriteRenderer>().sortingOrder = z + fire.GetComponent<SpriteRenderer>().sortingOrder;
		torch.GetComponent<SpriteRenderer>().sortingOrder = z + torch.GetComponent<SpriteRenderer>().sortingOrder;
		stoneIcon.GetComponent<SpriteRenderer>().sortingOrder = z + stoneIcon.GetComponent<SpriteRenderer>().sortingOrder;

		for(int i=0; i<paths.Length; i++) {
			paths[i].GetComponent<SpriteRenderer>().sortingOrder = z + paths[i].GetComponent<SpriteRenderer>().sortingOrder;
		}
		for(int i=0; i<stars.Length; i++) {
			stars[i].GetComponent<SpriteRenderer>().sortingOrder = z + stars[i].GetComponent<SpriteRenderer>().sortingOrder;
		}
	}

	public void setInfo (int background, JsonData info) {
		// Because of ContainsKey plus Equals(true), an absent or non-true isStone counts as a
		// normal tile.
		if(info.ContainsKey("isStone") && info["isStone"].Equals(true)) {
			bottom.SetActive(false);
			board.SetActive(false);
			leftShadow.SetActive(false);
			rightShadow.SetActive(false);
			if(info.ContainsKey("stoneRemoved") && info["stoneRemoved"].Equals(true)) {
				// Removed stones show the plain bridge sprite, mirrored on x for rightup or
				// leftdown exits; only the first next entry is read.
				Sprite top_icon = Resources.Load("Image/tiles/tile_bridge", typeof(Sprite)) as Sprite;
				top.GetComponent<SpriteRenderer>().sprite = top_icon;
				if(info["next"][0].Equals("rightup") || info["next"][0].Equals("leftdown")) {
					top.transform.localScale = new Vector3(-1,1,1);
				}
			} else {
				// Uncleared stones pick the right or left bridge sprite by whether the first exit
				// goes up, mirrored for rightup and leftdown.
				if(info["next"][0].Equals("rightup") || info["next"][0].Equals("leftup")) {
					Sprite top_icon = Resources.Load("Image/tiles/tile_bridge_right", typeof(Sprite)) as Sprite;
					top.GetComponent<SpriteRenderer>().sprite = top_icon;
					if(info["next"][0].Equals("rightup")) {
						top.transform.localScale = new Vector3(-1,1,1);
					}
				} else {
					Sprite top_icon = Resources.Load("Image/tiles/tile_bridge_left", typeof(Sprite)) as Sprite;
					top.GetComponent<SpriteRenderer>().sprite = top_icon;
					if(info["next"][0].Equals("leftdown")) {
						top.transform.localScale = new Vector3(-1,1,1);
					}
				}


				if(info.isTrue("canRemove")) {
					stoneIconNode.SetActive(true);
				}
			}
		} else {
			// Integer Random.Range excludes its maximum, so r is 1 to 4, bnum is 0 or 1 and bnum2
			// is 0 to 4, giving one of ten board sprites.
			int r = UnityEngine.Random.Range(1,5);
			Sprite top = Resources.Load("Image/tiles/tile_top" + r, typeof(Sprite)) as Sprite;
			this.top.GetComponent<SpriteRenderer>().sprite = top;
			// The local top sprite hides the field of the same name, hence this.top here.
			this.top.GetComponent<SpriteRenderer>().color = GC.color[info["color"].ToString()];

			int bnum = UnityEngine.Random.Range(0,2);
			int bnum2 = UnityEngine.Random.Range(0,5);
			Sprite board = Resources.Load("Image/tiles/tile_board_" + bnum + "_" + bnum2, typeof(Sprite)) as Sprite;
			this.board.GetComponent<SpriteRenderer>().sprite = board;

			Sprite bottom = Resources.Load(GC.getTileBottom(background), typeof(Sprite)) as Sprite;
			this.bottom.GetComponent<SpriteRenderer>().sprite = bottom;

			// shadow holds two flags, left then right; a false entry hides that shadow.
			if(info["shadow"][0].Equals(false)) {
				leftShadow.SetActive(false);
			}
			if(info["shadow"][1].Equals(false)) {
				rightShadow.SetActive(false);
			}

			if(info.ContainsKey("missionIcon")) {
				Sprite mission = Resources.Load("Image/tiles/" + info["missionIcon"], typeof(Sprite)) as Sprite;
				this.mission.GetComponent<SpriteRenderer>().sprite = mission;
				this.mission.SetActive(true);

				if(info.ContainsKey("missionCanPlay") && info["missionCanPlay"].Equals(true)) {
					this.mission.GetComponent<SpriteRenderer>().color =  GC.getMissionColor(info["missionIcon"].ToString());
				}

				if(info.ContainsKey("missionStar")) {
					starNode.SetActive(true);
					// Boss missions lift the star row to y 2.089.
					if(info["missionIcon"].Equals("tile_mission_boss")) {
						starNode.transform.localPosition =  new Vector3(0, 2.089f, 0);
					}

					// Reads one missionStar entry per star object, so the array needs at least
					// stars.Length entries.
					for(int i=0;i<stars.Length;i++) {
						Sprite star = Resources.Load("Image/icon/" + info["missionStar"][i] , typeof(Sprite)) as Sprite;
						stars[i].GetComponent<SpriteRenderer>().sprite = star;
					}

					
				}
			}

			if(info.ContainsKey("isTorch") && info["isTorch"].Equals(true)) {
				torchNode.SetActive(true);
				// The fire shows only when the torch is on; fireOn can light it later.
				if(info.ContainsKey("isOn") && info["isOn"].Equals(true)) {
					fire.SetActive(true);
				}

			}
			if(info.ContainsKey("path")) {
				for(int i=0; i<info["path"].Count; i++) {
					getPath(info["path"][i].ToString()).SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Maps path names to paths indices 0 to 4; any unknown name falls back to index 0, the point
	/// piece.
	/// </summary>
	GameObject getPath (string name) {
		int n = 0;
		if(name == "point") {
			n = 0;
		} else if (name == "leftdown") {
			n = 1;
		} else if (name == "leftup") {
			n = 2;
		} else if (name == "rightdown") {
			n = 3;
		} else if (name == "rightup") {
			n = 4;
		}
		return paths[n];
	}

	public void touch() {
	    // Dips 0.2222 down, rises to 0.1333, then settles at 0, taking 0.2 s in total.
	    var seq = DOTween.Sequence();
		seq.Append(tileNode.transform.DOLocalMoveY(-0.2222f,0.05f));
		seq.Append(tileNode.transform.DOLocalMoveY(0.1333f,0.1f));
		seq.Append(tileNode.transform.DOLocalMoveY(0f,0.05f));
	}

	public void disableMission() {
		mission.GetComponent<SpriteRenderer>().color = new Color32(150,150,150,255);
	}

	public void drop() {
		// Starts one unit below and transparent, then rises back to its original y while fading in
		// over 0.8 s.
		var pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x,pos.y - 1.0f,pos.z);
		transform.DOLocalMoveY(pos.y ,0.8f);
		transform.setOpacity(0);
		transform.DOFadeWithChildren(1 ,0.8f);
	}

	public void enableMission(string type) {
		// The colour is looked up with the tile_mission_ prefix, the same key form missionIcon
		// uses in setInfo.
		mission.GetComponent<SpriteRenderer>().color = GC.getMissionColor("tile_mission_" + type);
	}

	public void showStoneIcon(){
		stoneIconNode.SetActive(true);
		// x and y start at 0, so the icon pops to full size over 0.3 s.
		stoneIconNode.transform.localScale = new Vector3(0,0,1);
		stoneIconNode.transform.DOScale(new Vector3(1,1,1),.3f);
	}
	public void removeShadow (TileShadow leftRight) {
		// Any other TileShadow value changes nothing.
		if(leftRight == TileShadow.LEFT) {
			leftShadow.SetActive(false);
		} else if(leftRight == TileShadow.RIGHT) {
			rightShadow.SetActive(false);
		}
	}

	public void addPath(string path) {
		getPath(path).SetActive(true);
	}

	public void fireOn() {
		fire.SetActive(true);
	}
}
