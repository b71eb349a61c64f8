/*
 * Draws and updates a 9x9 isometric board of Tile objects and the overlays on it: attack ranges,
 * movement paths, a hover border, a step leaf effect and a shadow sprite. initTiles must run
 * first, because it builds the grid that every other method indexes as _tilesArr[i][j]. Most
 * methods take the stage's JsonData tile grid in the same [i][j] layout. They read flags such as
 * drop, nextdrop and changeColor from it, play the matching Tile animation, then write the flag
 * back. The game data and the visuals therefore stay in step only while callers use these methods
 * instead of changing either one alone.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;

/// <summary>
/// 负责处理地板相关的所有逻辑。 
/// </summary>
public class GameTilesLayer : MonoBehaviour {
	/// <summary>
	/// Row i and column j both run from 0 to 8 after initTiles, matching the JsonData tiles grid
	/// cell for cell.
	/// </summary>
	private List<List<Tile>> _tilesArr; //存储所有的砖块对象。

	public SpriteRenderer
		_shadow; //阴影的位置和样式。地板的随机性会导致怪物所在的位置可能是不同的，所以需要根据所在位置和地板样式来进行阴影的处理。

	public GameObject _mouseBorder; //效果是当鼠标移动到某一个位置时，显示当前位置的边框效果。
	public GameObject _attackAreaNode; //attack area的容器。
	public GameObject _pathNode; //路径的容器。
	public GameObject _attackArea; //攻击范围中，可攻击的区域。
	public GameObject _attackAreaMonster; //怪物的攻击范围中，可攻击的区域
	public GameObject _path; //路径中的一块
	/// <summary>
	/// Needs at least three entries; showTileStep picks one with a 1-based color index.
	/// </summary>
	public SpriteRenderer[] _steps; //砖块绿叶

	private void Start() {
	}

	private void Update() {
	}

	/// <summary>
	/// Builds the grid under this transform. Each cell gets the sort value 100 - j*10 + i, which is
	/// distinct for every cell: (0,0) gives 100, (0,8) gives 20 and (8,0) gives 108.
	/// </summary>
	public void initTiles() {
		_tilesArr = new List<List<Tile>>();
		var i = 0;
		var j = 0;
		var tilePrefab = Resources.Load("Prefabs/Tile") as GameObject;
		for (i = 0; i < 9; i++) {
			var tilesLine = new List<Tile>();
			for (j = 0; j < 9; j++) {
				var tileObj = (GameObject) Instantiate(
					tilePrefab, //对象名称
					transform
				);
				tileObj.transform.localPosition = getScreenPosition(i, j);
				tileObj.GetComponent<Tile>().setLocalZOrder(100 - j * 10 + i);
				tilesLine.Add(tileObj.GetComponent<Tile>());
			}

			_tilesArr.Add(tilesLine);
		}
	}

	//加载关卡
	public void loadStage(JsonData tiles, int background) {
		// Expects tiles to cover at least the 9x9 grid, because it is indexed with _tilesArr's
		// bounds.
		for (var i = 0; i < _tilesArr.Count; i++)
		for (var j = 0; j < _tilesArr[i].Count; j++)
			_tilesArr[i][j].setTile(tiles[i][j], background);

		//去获取tiles信息，为地板的位置和阴影的位置进行比较，添加阴影的处理。
		var randomShadowIndex = tiles[1][3]["type"].ToInt(); //这个类型就是地板的随机性。
		// The shadow sprite depends only on the type of cell (1,3). A grass type selects
		// tile_shadow1; any other type selects tile_shadow2.
		if (randomShadowIndex != (int) ConObjType.grass) {
			var tile = Resources.Load("Image/tiles/tile_shadow2", typeof(Sprite)) as Sprite;
			_shadow.sprite = tile;
		}
		else {
			var tile = Resources.Load("Image/tiles/tile_shadow1", typeof(Sprite)) as Sprite;
			_shadow.sprite = tile;
		}

		if (background == 2)
			_shadow.color = cc.color(30, 30, 30);
		else
			_shadow.color = cc.color(0, 0, 0);
	}

	//获取真实的世界坐标。
	private Vector3 getScreenPosition(float x, float y) {
		// Maps a grid cell to a local position. Raising i moves the cell right and down, and
		// raising j moves it right and up. For example, (0,0) gives (-7.644, -1.778), while (1,0)
		// gives (-6.411, -2.5).
		return new Vector3(
			-7.6444f + (x + y) * 111 / 90.0f,
			-1.7778f + (y - x) * 65 / 90.0f,
			0
		);
	}

	//添加一个攻击范围，分为玩家的攻击范围和怪物的攻击范围，怪物的攻击范围设计的会深一些。
	public void addAttackArea(JsonData areas, int x, int y, bool isBigBoss, bool isHealer, bool isHero) {
		// areas is a grid of booleans in board coordinates. Overlays are added on top of the
		// existing ones, and the caller's own cell is never marked.
		var i = 0;
		var j = 0;
		for (i = 0; i < areas.Count; i++)
		for (j = 0; j < areas[i].Count; j++)
			if (areas[i][j].Equals(true)) {
				var createFlag = true;
				if (i == x && j == y)
					createFlag = false;
				else if (isBigBoss)
					if (i == x + 1 && j == y || i == x && j == y + 1 || i == x + 1 && j == y + 1)
						createFlag = false;

				//检查该格是否可视 可视则添加
				if (createFlag && _tilesArr[i][j].canSee())
					showOneAttackArea(i, j, isHealer, isHero, cc.color(252, 237, 58));
			}
	}

	//在制定的空间上显示一个攻击范围。
	private void showOneAttackArea(float x, float y, bool isHealer, bool isHero, Color32 color) {
		// Names encode the cell as 100 + 10*x + y, so (2,3) becomes "A123" for a hero or "B123"
		// for a monster. Find skips a cell that is already drawn, so hero and monster overlays can
		// share a cell without duplicates of either.
		if (isHero) {
			var id = 100 + 10 * x + y;
			if (!_attackAreaNode.transform.Find("A" + id)) {
				var areaObj = (GameObject) Instantiate(
					_attackArea, //对象名称
					_attackAreaNode.transform
				);
				areaObj.transform.localPosition = getScreenPosition(x, y);
				areaObj.GetComponent<SpriteRenderer>().color = color;
				areaObj.gameObject.name = "A" + id;
			}
		}
		else if (!_attackAreaNode.transform.Find("B" + (100 + 10 * x + y))) {
			var areaObj = (GameObject) Instantiate(
				_attackAreaMonster, //对象名称
				_attackAreaNode.transform
			);
			areaObj.transform.localPosition = getScreenPosition(x, y);
			areaObj.gameObject.name = "B" + (100 + 10 * x + y);
			// On monster overlays the colour argument is ignored. Healers are drawn green and
			// every other monster red.
			if (isHealer)
				areaObj.GetComponent<SpriteRenderer>().color = cc.color(50, 192, 34);
			else
				areaObj.GetComponent<SpriteRenderer>().color = cc.color(167, 84, 76);
		}
	}

	//清空当前的攻击范围显示。
	public void clearAttackArea() {
		_attackAreaNode.removeAllChildren();
	}

	//显示当前角色的攻击范围
	public void showAttackArea(JsonData areas, int x, int y, bool isBigBoss, bool isHealer, bool isHero) {
		// Clears the node first, so only this actor's range is shown. addAttackArea alone would
		// add to the existing overlays.
		clearAttackArea();
		addAttackArea(areas, x, y, isBigBoss, isHealer, isHero);
	}

	//当鼠标移动到某一个位置时，显示当前的鼠标所在的位置。
	public void showMouseBorder(float x, float y) {
		_mouseBorder.SetActive(true);
		_mouseBorder.transform.localPosition = getScreenPosition(x, y);
	}

	//隐藏掉鼠标移动后的显示位置。
	public void hideMouseBorder() {
		_mouseBorder.SetActive(false);
	}

	//显示当前人物的可移动路径。
	//path是实际的数据，介绍了，每个坐标点，是否可移动等等信息。
	public void showPath(List<PathPoint> path) {
		// For each step this draws a point on the new cell, a line piece on the previous cell
		// facing the new one, and a piece on the new cell facing back. A move from (2,2) to (3,3)
		// has the delta (1,1), so it places "right" on (2,2) and "left" on (3,3).
		clearPath();
		for (var i = 0; i < path.Count; i++) {
			var point = path[i].point;
			var pointcolor = path[i].pointcolor;
			var linecolor = path[i].linecolor;

			addPath(point.x, point.y, "point", pointcolor);
			if (i > 0) {
				var pos = point - path[i - 1].point;
				var xdir = (int) pos.x;
				var ydir = (int) pos.y;
				// A fly or flash step can cover several cells, so the stored unit direction
				// replaces the raw difference. getPathPart only knows deltas of -1, 0 or 1.
				if (path[i].isFly || path[i].isFlash) {
					xdir = (int) path[i].direction.x;
					ydir = (int) path[i].direction.y;
				}

				addPath(path[i - 1].point.x, path[i - 1].point.y, getPathPart(xdir, ydir), linecolor);
				addPath(point.x, point.y, getPathPart(0 - xdir, 0 - ydir), linecolor);
			}
		}
	}

	//清空路径。
	public void clearPath() {
		_pathNode.removeAllChildren();
	}

	//添加路径中的某一块，point的样式在图片资源中已经根据方向做好了处理。
	private void addPath(float x, float y, string part, string color) {
		var pathObj = (GameObject) Instantiate(
			_path,
			_pathNode.transform
		);
		var sprite = Resources.Load("Image/tiles/path_" + part, typeof(Sprite)) as Sprite;
		pathObj.GetComponent<SpriteRenderer>().sprite = sprite;
		pathObj.GetComponent<SpriteRenderer>().color = GC.pathColor[color];
		pathObj.transform.localPosition = getScreenPosition(x, y);
	}

	//路径样式的判断。
	private string getPathPart(int x, int y) {
		if (x == -1 && y == 0)
			return "leftup";
		if (x == -1 && y == 1)
			return "up";
		if (x == 0 && y == 1)
			return "rightup";
		if (x == 1 && y == 1)
			return "right";
		if (x == 1 && y == 0)
			return "rightdown";
		if (x == 1 && y == -1)
			return "down";
		if (x == 0 && y == -1)
			return "leftdown";
		if (x == -1 && y == -1)
			return "left";
		return null;
	}

	//显示砖块绿叶
	public void showTileStep(float x, float y, int color) {
		// All three leaves are hidden first, so only one shows at a time. color must be 1 to 3.
		_steps[0].gameObject.SetActive(false);
		_steps[1].gameObject.SetActive(false);
		_steps[2].gameObject.SetActive(false);
		var step = _steps[color - 1];
		// The alpha is reset to full because the previous DOFade left this renderer transparent.
		step.color = new Color32(255, 255, 255, 255);
		step.gameObject.SetActive(true);
		step.transform.localPosition = getScreenPosition(x, y) + new Vector3(0, 24.8f / 36, 0);
		step.transform.localScale = new Vector3(2, 2, 1);
		// Over one second the leaf shrinks from double size to normal and fades out.
		step.transform.DOScale(new Vector3(1, 1, 1), 1).SetEase(Ease.InCubic);
		step.DOFade(0, 1).SetEase(Ease.InCubic);
	}

	//撤销当前的路径显示和攻击范围的显示。
	public void undo() {
		clearPath();
		clearAttackArea();
	}

	//显示角色移动的路径。
	public void showMovingPath(List<PathPoint> path) {
		// Sets the colours on the caller's PathPoint objects themselves. Only points that are not
		// yet moved are drawn.
		var tempArr = new List<PathPoint>();
		for (var i = 0; i < path.Count; i++)
			if (path[i].moved == false) {
				path[i].pointcolor = "yellow";
				path[i].linecolor = "yellow";
				tempArr.Add(path[i]);
			}

		showPath(tempArr);
	}

	//角色移动到下一个点
	public void heroMove2NextPoint(List<PathPoint> p, JsonData tiles) {
		//处理一些地图数据，主要是为了执行之前通过 nextdrop 标记的下坠处理。
		if (SM.isSkin("monkey", "monkey2") && SM.getStatus()["skinParam"].isTrue("hasSmallMonkey"))
			for (var i = 0; i < p.Count; i++)
				if (p[i].moved == false) {
					for (var i1 = 0; i1 < tiles.Count; i1++)
					for (var j = 0; j < tiles[i1].Count; j++)
						if (tiles[i1][j].isTrue("nextdrop")) {
							if (!tiles[i1][j].isTrue("drop")) {
								_tilesArr[i1][j].drop();
								tiles[i1][j]["drop"] = true;
							}

							tiles[i1][j]["nextdrop"] = false;
						}

					break;
				}

		// Finds the first unmoved point and acts on the cell just before it. The monkey case only
		// marks that cell for the next sweep; other skins drop it at once. This reads p[i-1], so
		// point 0 must already be moved.
		for (var i = 0; i < p.Count; i++)
			if (p[i].moved == false) {
				if (SM.isSkin("monkey", "monkey2") && SM.getStatus()["skinParam"].isTrue("hasSmallMonkey")) {
					tiles[(int) p[i - 1].point.x][(int) p[i - 1].point.y]["nextdrop"] = true;
				}
				else {
					// For the gunner skins, nothing drops when index 1 is the first unmoved point.
					if (SM.isSkin("gunner", "gunner2") && i == 1)
						break;

					_tilesArr[(int) p[i - 1].point.x][(int) p[i - 1].point.y].drop();
					tiles[(int) p[i - 1].point.x][(int) p[i - 1].point.y]["drop"] = true;
				}

				break;
			}
			else {
				// If a moved point with repeatTimes above zero comes before any unmoved one, the
				// method stops without dropping anything.
				if (p[i].repeatTimes > 0) break;
			}
	}

	//格子被点亮
	public void tileArrive(int x, int y) {
		_tilesArr[x][y].arrive();
	}

	//瞬间转色个棋盘颜色
	public void changeColorByMonster(JsonData monster, JsonData tiles, int color) {
		// Turns the monster's cell into a plain normal tile of the new colour. It clears the
		// monster, gold and potions, then plays arrive and redraws from the updated data. A big
		// boss repeats this on its three other cells.
		tiles[monster["x"].ToInt()][monster["y"].ToInt()]["color"] = color;
		tiles[monster["x"].ToInt()][monster["y"].ToInt()]["type"] = (int) ConObjType.normal;
		tiles[monster["x"].ToInt()][monster["y"].ToInt()]["monster"] = null;
		tiles[monster["x"].ToInt()][monster["y"].ToInt()]["gold"] = 0;
		tiles[monster["x"].ToInt()][monster["y"].ToInt()]["hppotion"] = false;
		tiles[monster["x"].ToInt()][monster["y"].ToInt()]["mppotion"] = false;

		_tilesArr[monster["x"].ToInt()][monster["y"].ToInt()].arrive();
		_tilesArr[monster["x"].ToInt()][monster["y"].ToInt()].changeColor(tiles[monster["x"].ToInt()][monster["y"].ToInt()]);

		if (monster.isTrue("isBigBoss")) {
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt()]["color"] = color;
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt()]["type"] = (int) ConObjType.normal;
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt()]["monster"] = null;
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt()]["gold"] = 0;
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt()]["hppotion"] = false;
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt()]["mppotion"] = false;
			_tilesArr[monster["x"].ToInt() + 1][monster["y"].ToInt()].arrive();
			_tilesArr[monster["x"].ToInt() + 1][monster["y"].ToInt()].changeColor(tiles[monster["x"].ToInt() + 1][monster["y"].ToInt()]);

			tiles[monster["x"].ToInt()][monster["y"].ToInt() + 1]["color"] = color;
			tiles[monster["x"].ToInt()][monster["y"].ToInt() + 1]["type"] = (int) ConObjType.normal;
			tiles[monster["x"].ToInt()][monster["y"].ToInt() + 1]["monster"] = null;
			tiles[monster["x"].ToInt()][monster["y"].ToInt() + 1]["gold"] = 0;
			tiles[monster["x"].ToInt()][monster["y"].ToInt() + 1]["hppotion"] = false;
			tiles[monster["x"].ToInt()][monster["y"].ToInt() + 1]["mppotion"] = false;
			_tilesArr[monster["x"].ToInt()][monster["y"].ToInt() + 1].arrive();
			_tilesArr[monster["x"].ToInt()][monster["y"].ToInt() + 1]
				.changeColor(tiles[monster["x"].ToInt()][monster["y"].ToInt() + 1]);

			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt() + 1]["color"] = color;
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt() + 1]["type"] = (int) ConObjType.normal;
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt() + 1]["monster"] = null;
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt() + 1]["gold"] = 0;
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt() + 1]["hppotion"] = false;
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt() + 1]["mppotion"] = false;
			_tilesArr[monster["x"].ToInt() + 1][monster["y"].ToInt() + 1].arrive();
			_tilesArr[monster["x"].ToInt() + 1][monster["y"].ToInt() + 1]
				.changeColor(tiles[monster["x"].ToInt() + 1][monster["y"].ToInt() + 1]);
		}
	}

	//根据怪物掉落
	public void tileDropByMonster(JsonData monster, JsonData tiles) {
		// Sets each Tile drop and the matching drop flag together, so tilesUp can raise them
		// later.
		_tilesArr[monster["x"].ToInt()][monster["y"].ToInt()].drop();
		tiles[monster["x"].ToInt()][monster["y"].ToInt()]["drop"] = true;

		if (monster.isTrue("isBigBoss")) {
			_tilesArr[monster["x"].ToInt() + 1][monster["y"].ToInt()].drop();
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt()]["drop"] = true;

			_tilesArr[monster["x"].ToInt()][monster["y"].ToInt() + 1].drop();
			tiles[monster["x"].ToInt()][monster["y"].ToInt() + 1]["drop"] = true;

			_tilesArr[monster["x"].ToInt() + 1][monster["y"].ToInt() + 1].drop();
			tiles[monster["x"].ToInt() + 1][monster["y"].ToInt() + 1]["drop"] = true;
		}
	}

	//处理格子掉落。
	public void tileDropByPosition(int x, int y, JsonData tiles) {
		_tilesArr[x][y].drop();
		tiles[x][y]["drop"] = true;
		// Clearing nextdrop stops the monkey sweep in heroMove2NextPoint from handling this cell
		// again.
		if (SM.isSkin("monkey", "monkey2")) tiles[x][y]["nextdrop"] = false;
	}

	//每回合地砖的上升处理。
	public void tilesUp(JsonData tiles) {
		// Dropped tiles rise using their current data. Because of the else, a tile that was
		// dropped keeps its changeColor flag for a later pass.
		for (var i = 0; i < tiles.Count; i++)
		for (var j = 0; j < tiles[i].Count; j++)
			if (tiles[i][j].isTrue("drop")) {
				_tilesArr[i][j].up(tiles[i][j]);
				tiles[i][j]["drop"] = false;
			}
			else if (tiles[i][j].isTrue("changeColor")) {
				_tilesArr[i][j].changeColor(tiles[i][j]);
				tiles[i][j]["changeColor"] = false;
			}
	}

	//技能使用后的颜色改变和地图上升处理
	public void changeColorsBySkill(JsonData tiles) {
		// Same as changeColors, but plays arrive before each recolour.
		for (var i = 0; i < tiles.Count; i++)
		for (var j = 0; j < tiles[i].Count; j++)
			if (tiles[i][j].isTrue("changeColor")) {
				_tilesArr[i][j].arrive();
				_tilesArr[i][j].changeColor(tiles[i][j]);
				tiles[i][j]["changeColor"] = false;
			}
	}

//改变棋盘的方块颜色
	public void changeColors(JsonData tiles) {
		for (var i = 0; i < tiles.Count; i++)
		for (var j = 0; j < tiles[i].Count; j++)
			if (tiles[i][j].isTrue("changeColor")) {
				_tilesArr[i][j].changeColor(tiles[i][j]);
				tiles[i][j]["changeColor"] = false;
			}
	}

	//boss技能，波浪式从boss坐标慢慢扩散开。
	public void bossSkill(JsonData tiles, JsonData boss) {
		// The +0.5 puts the centre between cells, so the boss cell and its +1 neighbours share
		// delay 0. A big boss's whole 2x2 block therefore starts together.
		var bossX = boss["x"].ToInt() + 0.5f;
		var bossY = boss["y"].ToInt() + 0.5f;
		for (var i = 0; i < _tilesArr.Count; i++)
		for (var j = 0; j < _tilesArr[i].Count; j++) {
			// The delay is 0.05 s per ring of Chebyshev distance. With the boss at (3,4), cell
			// (0,0) gets floor(max(3.5, 4.5)) * 0.05 = 0.2 s, then a second arrive at 0.4 s.
			var delay = Mathf.Floor(Mathf.Max(Mathf.Abs(i - bossX), Mathf.Abs(j - bossY))) * 0.05f;
			tileDelayArrive(i, j, delay);
			tileDelayArrive(i, j, 0.2f + delay);
		}
	}

	//因为格子是更新颜色还是升起是条件，delay表示的是是异步执行的效果。
	private void tileDelayArrive(int x, int y, float delay) {
		// x and y are captured by the closure, so the scheduled call reads _tilesArr when it runs,
		// not when it is scheduled.
		this.scheduleOnce(() => { _tilesArr[x][y].arrive(); }, delay);
	}
}
