using UnityEngine;
using LitJson;

public partial class GameLayer : MonoBehaviour {
	public GameTaskWinLayer _lTaskWin;
	public GameRewardLayer _lReward;
	public LostLayer _lostLayer;
	public AchieveLayer _achieveLayer;
	public TutorialLayer _tutorLayer;
	private GAMESTATE _state;

	/// <summary>
	/// isstatic marks a battle in progress. missionGO clears it before a new battle, which gets a
	/// new map; the board made here is saved with it, so a resumed battle rebuilds the same map
	/// (mapindex) with the same rolled obstacle and trap counts.
	/// </summary>
	void Start() {
		JsonData status = SM.getStatus();
		if(status.isTrue("isstatic")) {
			SM.newStage();
		} else {
			status["mapindex"] = null;
			SM.nextStage();
			status["isstatic"] = true;
			SM.saveGame(PROGRESSSTATE.Playing);
		}
		_lTiles.initTiles();
		_lTiles.loadStage(SM.getTiles(), status["background"].ToInt());
		_lObject.loadStage(SM.getTiles(), status);
		_lUI.loadStage(status);
		_lObject.showHero();
		_lObject.loadMoveArrow(SM.getStartpoint().x, SM.getStartpoint().y);
		showDangerAttackArea(SM.getMonsters(), SM.getTiles());
		setPrepare();
		showPartTutor();
	}

	/// <summary>
	/// A touch on tile (x, y), given as {"x":..,"y":..} like tileDropByMonkey. In the prepare state
	/// a touched route point cuts the route there; any other tile is a step when the move area
	/// allows it. The route is then previewed, and go and cancel follow its length.
	/// </summary>
	public void tileOnTouch(string json) {
		if(_state != GAMESTATE.Prepare) {
			return;
		}
		JsonData para = JsonMapper.ToObject(json);
		int x = para["x"].ToInt();
		int y = para["y"].ToInt();
		GamePath gamePath = SM.getPath();
		// A route always begins on the start tile.
		if(gamePath.getPath().Count == 0) {
			gamePath.tileOnTouch((int)SM.getStartpoint().x, (int)SM.getStartpoint().y);
		}
		if(!gamePath.tileOnTouch(x, y)) {
			JsonData tiles = SM.getTiles();
			Vector3 last = gamePath.getLastPoint();
			JsonData moveArea = getMoveArea(gamePath.getPath());
			int tileType = 4;
			if(!noRightTile(x, y)) {
				tileType = tiles[x][y]["type"].ToInt();
			}
			// The move area tags: 1 step, -1 step back, 2 ninja jump, 4 charge end, and 3 on the
			// tile a fairy flies to when the void or the edge next to her is touched.
			SPECIALSTEP special = SPECIALSTEP.NULL;
			if(tileType == 4 && moveArea[8 - (int)last.x][8 - (int)last.y].ToInt() == 3) {
				special = SPECIALSTEP.Fly;
			} else if(noRightTile(x, y) || moveArea[x][y].ToInt() == -99) {
				return;
			} else if(moveArea[x][y].ToInt() == 2) {
				special = SPECIALSTEP.Flash;
			} else if(moveArea[x][y].ToInt() == 4) {
				special = SPECIALSTEP.Charge;
			}
			if(!gamePath.pathMoveTo(x, y, tileType, tiles, special)) {
				return;
			}
			gamePath.confirmPathMove();
		}
		// A route cut back to the start shows no hero attack area.
		_lTiles.clearAttackArea();
		updateStatusAfterChange();
		_lUI.setGoEnabled(gamePath.getPath().Count > 1);
		_lUI.setCancelEnabled(gamePath.getPath().Count > 1);
	}

	/// <summary>
	/// The hero says a line of this type at tile (x, y).
	/// </summary>
	private void getWords(float x, float y, string type) {
		_lEffect.showHeroSkill(x, y, SM.getWords(type));
	}

	/// <summary>
	/// Plays the hero's attacks of one step together, shows the passive that fired, and settles
	/// them 0.2 s later in attackFinish. That comes back here with no attacks left, and the hero
	/// moves on.
	/// </summary>
	private void showAttacks(JsonData param) {
		JsonData heroAttacks = param["heroAttacks"];
		if(heroAttacks.Count == 0) {
			move2NextPoint(false);
			return;
		}
		if(param["passiveAction"] != null) {
			_lObject.showPassiveAction(param["passiveAction"].ToString());
		}
		_lEffect.showAttacks(heroAttacks);
		JsonData json = new JsonData();
		json["attacks"] = heroAttacks;
		JsonData nextParam = new JsonData();
		nextParam["currentStepNum"] = param["currentStepNum"];
		nextParam["passiveAction"] = null;
		nextParam["heroAttacks"] = JsonMapper.ToObject("[]");
		json["nextParam"] = nextParam;
		this.scheduleOnce(() => {
			attackFinish(json);
		}, 0.2f);
	}

	/// <summary>
	/// Adds the attack areas of the monsters that act next round (alive, wait 0; healers in green)
	/// and of every trap to the tiles. Nothing is cleared, so a hero area shown before stays.
	/// </summary>
	private void showDangerAttackArea(JsonData monsters, JsonData tiles) {
		for(int i = 0; i < monsters.Count; i++) {
			if(!monsters[i].isTrue("isdead") && monsters[i]["wait"].ToInt() == 0) {
				int x = monsters[i]["x"].ToInt();
				int y = monsters[i]["y"].ToInt();
				JsonData area = I.MONSTERS[monsters[i]["name"].ToString()].getAttackArea(x, y, monsters[i]);
				_lTiles.addAttackArea(area, x, y, monsters[i].isTrue("isBigBoss"), monsters[i].isTrue("isHealer"), false);
			}
		}
		for(int i = 0; i < tiles.Count; i++) {
			for(int j = 0; j < tiles[i].Count; j++) {
				if(tiles[i][j]["type"].ToInt() == (int)TILETYPE.TRAP) {
					JsonData area = I.TRAP[tiles[i][j]["trap"]["name"].ToString()].getAttackArea(i, j, tiles[i][j]["trap"]["form"].ToInt());
					_lTiles.addAttackArea(area, i, j, false, false, false);
				}
			}
		}
	}
}
