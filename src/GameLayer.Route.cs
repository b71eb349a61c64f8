/*
 * Works out, for the hero's path being drawn on a 9x9 board, which tiles can be stepped to next
 * and which attack areas to preview, and starts or cancels a move. getMoveArea reads the tile
 * grid, the status step value and skin checks, then builds a tag grid and stores it with
 * setMoveArea. Its fairy and barserkar branches repeat the conditions that showFlyPos and
 * showChargePos use to drive markers on _lObject. cancel clears the stored path, redraws the board
 * and then re-runs the skin markers against that cleared path. go refreshes the layers, switches
 * _state to GAMESTATE.Action and hands off to startMove, while cowboyAction either schedules
 * attackFinish or calls move2NextPoint.
 */
using LitJson;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// Game layer, main game layer
/// </summary>
public partial class GameLayer : MonoBehaviour
{
	/// <summary>
	/// Get the hero's move area.
	/// </summary>
	/// <returns>The move area.</returns>
	/// <param name="path">Move path</param>
	private JsonData getMoveArea(List<PathPoint> path)
	{
		// The tile grid is indexed [x][y]; each entry carries a "type" and, for traps, a "trap"
		// object whose canMove flag makes it walkable.
		JsonData tiles = SM.getTiles();
		Vector3 startPoint = SM.getStartpoint();
		// step is the allowance before the path is counted; the loop below reduces it by one for
		// each counted path point.
		int step=SM.getStatus()["charsAttr"]["step"].ToInt();
		List<Vector3> passedByPoints = new List<Vector3>();
		if (path.Count > 0)
		{
			//Start point has moved, move area is centered at the point.
			startPoint = path[path.Count - 1].point;

			//Remove the tiles can't move
			int nogo = 0;
			// noCut lets the qixi passive exempt only the first path point it applies to; later
			// qixi points are counted normally.
			bool noCut=true;
			// Index 0 is the start, so only points from index 1 can cost a step, but every index
			// can feed passedByPoints.
			for (int i = 0; i < path.Count; i++)
			{
				// Ice points, smoke-buffed points, fly points and charge points never cost a step.
				if (i > 0&&path[i].isIce==false && SM.hasBuff("Smoke", cc.p(path[i].point.x,path[i].point.y)) == 0 && path[i].isFlyTile == false&& path[i].isBarserkarCharge == false)
				{
					bool isFourRequirement = true;
					int pathPointX = (int)path[i].point.x;
					int pathPointY = (int)path[i].point.y;
					// A walkable trap with any of the listed passives at that tile is free as
					// well.
					if((int)tiles[pathPointX][pathPointY]["type"]==(int)TILETYPE.TRAP && tiles[pathPointX][pathPointY]["trap"].isTrue("canMove")){
						if ((SM.isNewPassive("tahuoxingxue",pathPointX,pathPointY))||(SM.isNewPassive("tahuoxingxue2",pathPointX,pathPointY))||(SM.isNewPassive("tahuoxingxue3",pathPointX,pathPointY))||
							(SM.isNewPassive("panbingzhe",pathPointX,pathPointY))||(SM.isNewPassive("panbingzhe2",pathPointX,pathPointY))||(SM.isNewPassive("panbingzhe3",pathPointX,pathPointY))||
							(SM.isNewPassive("handizhanxue",pathPointX,pathPointY))||(SM.isNewPassive("handizhanxue2",pathPointX,pathPointY))||(SM.isNewPassive("handizhanxue3",pathPointX,pathPointY))){
							isFourRequirement = false;
						}
					}
					if (SM.isNewPassive("qixi", pathPointX, pathPointY)){
						if(noCut){
							isFourRequirement = false;
							noCut = false;
						}
					}
					// Example: step 3 and a path of the start plus three plain points give nogo 3,
					// so step becomes 0.
					if(isFourRequirement){
						nogo++;
					}
				}
				// The last two points, the current tile and the one before it, are left out so
				// they are not skipped as already passed; the one before is tagged -1 at the end
				// instead.
				if (i < path.Count - 2)
				{
					passedByPoints.Add(path[i].point);
				}
			}

			step -= nogo;
			// Clamped so that a path longer than the allowance leaves step at 0 rather than
			// negative; the checks below only compare step with 0.
			if (step < 0)
			{
				step = 0;
			}
		}


		// Tag grid with one cell per board tile and -99 where nothing is set. Values written
		// below: 1 for an adjacent step, 2 for a ninja hop landing, 3 for the fairy mirror tile, 4
		// for a barserkar charge end and -1 for the previous path point.
		JsonData tilesTags = Tool.createIntArray(9, 9, -99);
		List<Vector3> directions = new List<Vector3> {
			cc.point(0, 1),
			cc.point(1, 1),
			cc.point(1, 0),
			cc.point(1, -1),
			cc.point(0, -1),
			cc.point(-1, -1),
			cc.point(-1, 0),
			cc.point(-1, 1)
		};
		// Set when any in-bounds neighbour has type 4; only the fairy branch reads it.
		bool isMine = false;
		foreach (Vector3 direction in directions)
		{
			int pointX = (int)(startPoint.x + direction.x);
			int pointY = (int)(startPoint.y + direction.y);
			// Neighbours off the board are skipped entirely.
			if (!noRightTile(pointX, pointY))
			{
				int type = (int)tiles[pointX][pointY]["type"];
				// Every walkable neighbour ends in this block with continue, whether it is tagged
				// or not, so the ninja and type 4 checks below only see the other types.
				if (type == 0 || type == (int)TILETYPE.NORMAL || (type == (int)TILETYPE.TRAP && tiles[pointX][pointY]["trap"].isTrue("canMove")))
				{
					if (isContainPoint(passedByPoints, cc.point(pointX, pointY)))
					{
						continue;
					}
					// With steps left, any walkable neighbour is open; at 0 steps only a
					// smoke-buffed tile or a walkable trap with one of the listed passives still
					// is, matching the free cases in the cost loop above.
					if (step > 0)
					{
						tilesTags[pointX][pointY] = 1;
						continue;
					}
					else if (SM.hasBuff("Smoke", cc.p(pointX, pointY)) != 0)
					{
						tilesTags[pointX][pointY] = 1;
						continue;
					}
					else if (((int)tiles[pointX][pointY]["type"] == (int)TILETYPE.TRAP)
							 && tiles[pointX][pointY]["trap"].isTrue("canMove")
							 && (SM.isNewPassive("tahuoxingxue", pointX, pointY)
								 || SM.isNewPassive("tahuoxingxue2", pointX, pointY)
								 || SM.isNewPassive("tahuoxingxue3", pointX, pointY)
								 || SM.isNewPassive("panbingzhe", pointX, pointY)
								 || SM.isNewPassive("panbingzhe2", pointX, pointY)
								 || SM.isNewPassive("panbingzhe3", pointX, pointY)
								 || SM.isNewPassive("handizhanxue", pointX, pointY)
								 || SM.isNewPassive("handizhanxue2", pointX, pointY)
								 || SM.isNewPassive("handizhanxue3", pointX, pointY)
							)
					   )
					{
						tilesTags[pointX][pointY] = 1;
						continue;
					}
					continue;
				}
				// Ninja skins can hop over a monster, a type 5 tile or a non-walkable trap to the
				// tile one further in the same direction.
				if (SM.isSkin("ninja", "ninja2"))
				{
					if ((type == (int)TILETYPE.MONSTER)
						||(type == 5)
						|| ((type == (int)TILETYPE.TRAP) && !tiles[pointX][pointY]["trap"].isTrue("canMove")))
					{
						float jumpX = pointX + direction.x;
						float jumpY = pointY + direction.y;
						if (type == (int)TILETYPE.MONSTER || type == 5)
						{
							//Jump boss
							if (tiles[pointX][pointY]["monster"].isTrue("isBigBoss"))
							{
								JsonData monster = tiles[pointX][pointY]["monster"];
								float mon_x = monster["x"].ToInt() + 0.5f;
								float mon_y = monster["y"].ToInt() + 0.5f;

								// A big boss spans four tiles from its x,y, so its centre is
								// x+0.5,y+0.5; if the landing tile is inside that block, the hop
								// goes one tile further. Example: hero at (2,3) facing right with
								// a boss at (3,3) gives landing x 4 and centre 3.5, a difference
								// of 0.5, so the landing moves to (5,3).
								if (Mathf.Abs(jumpX - mon_x) <= 0.5f && Mathf.Abs(jumpY - mon_y) <= 0.5f)
								{
									jumpX += direction.x;
									jumpY += direction.y;
								}
							}
						}
						pointX = (int)jumpX;
						pointY = (int)jumpY;
						// Bounds are checked only after the hop, since the landing tile may be off
						// the board.
						if (noRightTile(pointX, pointY))
						{
							continue;
						}
						
						type = (int)tiles[pointX][pointY]["type"];
						if (type == 0 || type == (int)TILETYPE.NORMAL || (type == (int)TILETYPE.TRAP && tiles[pointX][pointY]["trap"].isTrue("canMove")))
						{
							// At 0 steps the landing tile is tagged only when this smoke check
							// returns exactly 1.
							if (step <= 0 && SM.hasBuff("Smoke",cc.p(pointX,pointY)) != 1)
							{
								continue;
							}
							tilesTags[pointX][pointY] = 2;
						}
						continue;
					}
				}
				if (type == 4)
				{
					isMine = true;
				}
			}
		}

		// Fairy flight targets the tile mirrored through the board centre, e.g. start (2,3) gives
		// (6,5). It needs a type 4 neighbour, a NORMAL or walkable-trap mirror tile, fewer isFly
		// points than the skin's flytime, and a mirror tile not already on the path.
		if (isMine && SM.isSkin("fairy", "fairy2"))
		{
			bool canMove = true;
			bool isWay = false;
			int flytime = 0;
			Vector3 start = cc.point(8 - startPoint.x, 8 - startPoint.y);
			int startType = (int)tiles[(int)start.x][(int)start.y]["type"];
			if (startType == (int)TILETYPE.NORMAL || (startType == (int)TILETYPE.TRAP && tiles[(int)start.x][(int)start.y]["trap"].isTrue("canMove")))
			{
				// Counting from index 1 skips the start point.
				for (int i = 1; i < path.Count; i++)
				{
					if (path[i].isFly)
					{
						flytime++;
					}
					if (path[i].point.x.CompareTo(start.x) == 0 && path[i].point.y.CompareTo(start.y) == 0)
					{
						isWay = true;
					}
				}

				if (flytime >= SM.getStatus()["skinParam"]["flytime"].ToInt())
				{
					canMove = false;
				}

				if (canMove && !isWay)
				{
					tilesTags[(int)start.x][(int)start.y] = 3;
				}
			}
		}

		// Barserkar charge scans each of four straight directions for up to eight tiles, stopping
		// at the board edge, at a tile that is neither NORMAL nor a walkable trap, or at a tile
		// already on the path.
		if (SM.isSkin("barserkar", "barserkar2"))
		{
			//check conditions
			bool canMove = true;
			int flytime = 0;
			for (int i = 1; i < path.Count; i++)
			{
				if (path[i].isBarserkarCharge == true)
				{
					flytime++;
				}
			}
			// Charges already used, counted from isBarserkarCharge points, must be fewer than the
			// skin's chargetime.
			if (flytime >= SM.getStatus()["skinParam"]["chargetime"].ToInt())
			{
				canMove = false;
			}
			if (canMove)
			{
				Vector2Int[] directions2 = new Vector2Int[]{
					new Vector2Int(-1, 0),
					new Vector2Int(0, 1),
					new Vector2Int(1, 0),
					new Vector2Int(0, -1)
				};
				for (int index = 0; index < directions2.Length; index++)
				{
					JsonData destinations = JsonMapper.ToObject("[]");
					Vector3 destination = startPoint;
					for (int a = 1; a < 9; a++)
					{
						Vector2Int direction = directions2[index];
						int pointX = (int)startPoint.x + direction.x * a;
						int pointY = (int)startPoint.y + direction.y * a;
						if (noRightTile(pointX, pointY))
						{
							break;
						}
						int type = (int)tiles[pointX][pointY]["type"];
						bool isChargeOver = false;
						if (type == (int)TILETYPE.NORMAL || (type == (int)TILETYPE.TRAP && tiles[pointX][pointY]["trap"].isTrue("canMove")))
						{
							isChargeOver = true;
							for (int a2 = 0; a2 < path.Count; a2++)
							{
								if ((int)path[a2].point.x == pointX && (int)path[a2].point.y == pointY)
								{
									isChargeOver = false;
								}
							}
						}
						if (isChargeOver == false)
						{
							break;
						}
						
						destinations.Add(cc.p(pointX, pointY));
						destination = cc.point(pointX, pointY);
					}
					// A charge needs at least two tiles, and only the farthest tile reached is
					// tagged. Example: going right from (4,4) with (5,4) and (6,4) normal and
					// (7,4) not walkable puts tag 4 at (6,4).
					if (destinations.Count > 1)
					{
						tilesTags[(int)destination.x][(int)destination.y] = 4;
					}
				}
			}
		}

		// Written last so the previous path point always ends as -1, overriding any tag set above.
		if (path.Count > 1)
		{
			Vector3 lastPoint = path[path.Count - 2].point;
			tilesTags[(int)lastPoint.x][(int)lastPoint.y] = -1;
		}

		// The same grid is stored on the path object and also returned.
		SM.getPath().setMoveArea(tilesTags);
		return tilesTags;
	}

	//judge the area is not right or not
	private bool noRightTile(float x, float y)
	{
		// Valid coordinates are 0 to 8 on both axes; fractional values inside that range also
		// count as on the board.
		if (x >= 0 && x < 9 && y >= 0 && y < 9)
		{
			return false;
		}
		return true;
	}

	//Judge this point exits in the point list or not
	private bool isContainPoint(List<Vector3> array, Vector3 point)
	{
		for (int i = 0; i < array.Count; i++)
		{
			// Only x and y are compared; z is ignored.
			if (array[i].x.CompareTo(point.x) == 0 && array[i].y.CompareTo(point.y) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Get the monkey hero attack area.
	/// </summary>
	/// <returns>The monkey attack area.</returns>
	/// <param name="showingPath">Path.</param>
	/// <param name="attackareas">The attack area.</param>
	private JsonData getMonkeyAttackArea(List<PathPoint> showingPath, JsonData attackareas)
	{
		JsonData tiles = SM.getTiles();
		//show monkeys's attack area
		if (showingPath.Count > 1)
		{
			// The attack area is taken from the second-to-last path point, using that tile's color
			// and whether the Release buff is active for that color.
			Vector3 lastPoint = showingPath[showingPath.Count - 2].point;
			JsonData aa = SM.getHero().getAttackArea((int)lastPoint.x, (int)lastPoint.y, (int)tiles[(int)lastPoint.x][(int)lastPoint.y]["color"], SM.hasBuff("Release", tiles[(int)lastPoint.x][(int)lastPoint.y]["color"]));
			// The hero's area is OR-ed into attackareas in place, so cells already true stay true;
			// both grids are walked with the same indices.
			for (int m = 0; m < attackareas.Count; m++)
			{
				for (int n = 0; n < attackareas[m].Count; n++)
				{
					if (aa[m][n].Equals(true))
					{
						attackareas[m][n] = true;
					}
				}
			}
			// The tile the attack is made from is never shown as a target.
			attackareas[(int)lastPoint.x][(int)lastPoint.y] = false;
		}
		return attackareas;
	}

	/// <summary>
	/// Get the barserkar hero attack area.
	/// </summary>
	/// <returns>The barserkar attack area.</returns>
	/// <param name="showingPath">Path.</param>
	/// <param name="attackareas">The attack area.</param>
	private JsonData getBarserkarAttackArea(List<PathPoint> showingPath, JsonData attackareas)
	{
		if (showingPath.Count > 1)
		{
			PathPoint lastPoint = showingPath[showingPath.Count - 1];
			JsonData tiles = SM.getTiles();
			// Only a path ending on a charge point changes the area; otherwise the input is
			// returned unchanged.
			if (lastPoint.isBarserkarCharge)
			{
				// A fresh blank area replaces the input, so the charge shows a single target and
				// nothing else.
				attackareas = SM.getHero().getBlankAttackArea();
				// The target is marked only if it is on the board, holds a monster and that
				// monster is not dead.
				if (!noRightTile(lastPoint.chargeTarget.x, lastPoint.chargeTarget.y))
				{
					if (tiles[(int)lastPoint.chargeTarget.x][(int)lastPoint.chargeTarget.y].isNotNull("monster"))
					{
						if (!tiles[(int)lastPoint.chargeTarget.x][(int)lastPoint.chargeTarget.y]["monster"].isTrue("isdead"))
						{
							attackareas[(int)lastPoint.chargeTarget.x][(int)lastPoint.chargeTarget.y] = true;
						}
					}
				}
			}
		}
		return attackareas;
	}

	/// <summary>
	/// Get the attack area of the target skill.
	/// </summary>
	/// <returns>The target attack area.</returns>
	/// <param name="attackareas">The attack area.</param>
	/// <param name="color">The color.</param>
	private JsonData getTargetAttackArea(JsonData attackareas, int color)
	{
		JsonData tiles = SM.getBuff("Target");
		bool isShowAttack = false;
		// Color 1 always shows the target attacks, color 2 only at level 3 and color 3 from level
		// 2; any other color shows none.
		switch (color)
		{
			case 1:
				isShowAttack = true;
				break;
			case 2:
				if (tiles["lv"].ToInt() == 3)
				{
					isShowAttack = true;
				}
				break;
			case 3:
				if (tiles["lv"].ToInt() >= 2)
				{
					isShowAttack = true;
				}
				break;
		}

		//show attack towward monsters
		if (isShowAttack)
		{
			// Each listed index refers into the monsters list, and dead monsters are skipped.
			for (int m = 0; m < tiles["index"].Count; m++)
			{
				JsonData monster = SM.getMonsters()[tiles["index"][m].ToInt()];
				if (!monster.isTrue("isdead"))
				{
					attackareas[monster["x"].ToInt()][monster["y"].ToInt()] = true;
					// A big boss also fills the three tiles at x+1, y+1 and both, covering its 2x2
					// block.
					if(monster.isTrue("isBigBoss")){
						attackareas[monster["x"].ToInt()+1][monster["y"].ToInt()] = true;
						attackareas[monster["x"].ToInt()][monster["y"].ToInt()+1] = true;
						attackareas[monster["x"].ToInt()+1][monster["y"].ToInt()+1] = true;
					}
				}
			}
		}

		return attackareas;
	}

	/// <summary>
	/// Sets the barserkar charge pos.
	/// </summary>
	/// <param name="path">Path.</param>
	private void showChargePos(List<PathPoint> path)
	{
		// With no path, or only the start, the scan runs from the start point.
		Vector3 lastPoint = SM.getStartpoint();
		if (path != null && path.Count > 1)
		{
			lastPoint = path[path.Count - 1].point;
		}
		JsonData tiles = SM.getTiles();
		//check conditions
		bool canMove = true;
		List<Vector3> directionList = new List<Vector3>();
		int flytime = 0;
		// Same limit as in getMoveArea: charges used must be fewer than the skin's chargetime.
		for (int i = 1; i < path.Count; i++)
		{
			if (path[i].isBarserkarCharge == true)
			{
				flytime++;
			}
		}
		if (flytime >= SM.getStatus()["skinParam"]["chargetime"].ToInt())
		{
			canMove = false;
		}
		if (canMove)
		{

			Vector2Int[] directions = new Vector2Int[]{
				new Vector2Int(-1,0),
				new Vector2Int(0,1),
				new Vector2Int(1,0),
				new Vector2Int(0,-1)
			};
			// Same straight-line scan as in getMoveArea, but each qualifying end tile is collected
			// for display instead of tagged.
			for (int index = 0; index < directions.Length; index++)
			{
				JsonData destinations = JsonMapper.ToObject("[]");
				Vector3 destination = lastPoint;
				for (int a = 1; a < 9; a++)
				{
					Vector2Int direction = directions[index];
					int pointX = (int)lastPoint.x + direction.x * a;
					int pointY = (int)lastPoint.y + direction.y * a;
					if (noRightTile(pointX, pointY))
					{
						break;
					}
					int type = (int)tiles[pointX][pointY]["type"];
					bool isChargeOver = false;
					if (type == (int)TILETYPE.NORMAL || (type == (int)TILETYPE.TRAP && tiles[pointX][pointY]["trap"].isTrue("canMove")))
					{
						isChargeOver = true;
						for (int a2 = 0; a2 < path.Count; a2++)
						{
							if ((int)path[a2].point.x == pointX && (int)path[a2].point.y == pointY)
							{
								isChargeOver = false;
							}
						}
					}
					if (isChargeOver == false)
					{
						break;
					}
						
					destinations.Add(cc.p(pointX, pointY));
					destination = cc.point(pointX, pointY);
				}
				if (destinations.Count > 1)
				{
					directionList.Add(destination);
				}
			}
			
		}
		// Markers are shown when at least one direction allows a charge; otherwise they are
		// hidden, so stale ones disappear.
		if (directionList.Count > 0)
		{
			_lObject.showChargePos(directionList);
		}
		else
		{
			_lObject.hideChargePos();
		}
	}

	/// <summary>
	/// Sets the fly pos.
	/// </summary>
	/// <param name="path">Path.</param>
	private void showFlyPos(List<PathPoint> path)
	{
		Vector3 lastPoint = SM.getStartpoint();
		if (path != null && path.Count > 1)
		{
			lastPoint = path[path.Count - 1].point;
		}
		//check conditions
		bool canMove = true;
		bool isWay = false;

		int flytime = 0;
		// Mirror of the current point through the board centre, e.g. (1,7) gives (7,1).
		Vector3 start = cc.point(8 - lastPoint.x, 8 - lastPoint.y);
		int startType = (int)SM.getTiles()[(int)start.x][(int)start.y]["type"];
		if (startType == (int)TILETYPE.NORMAL || (startType == (int)TILETYPE.TRAP && SM.getTiles()[(int)start.x][(int)start.y]["trap"].isTrue("canMove")))
		{
			for (int i = 1; i < path.Count; i++)
			{
				if (path[i].isFly)
				{
					flytime++;
				}
				if (path[i].point.x.CompareTo(start.x) == 0 && path[i].point.y.CompareTo(start.y) == 0)
				{
					isWay = true;
				}
			}

			if (flytime >= SM.getStatus()["skinParam"]["flytime"].ToInt())
			{
				canMove = false;
			}

			if (canMove && !isWay)
			{
				JsonData tiles = SM.getTiles();
				bool can = false;
				List<Vector3> aroundPoints = new List<Vector3>
				{
					cc.point(-1, 0),
					cc.point(1, 0),
					cc.point(0, -1),
					cc.point(0, 1),
					cc.point(-1, 1),
					cc.point(1, 1),
					cc.point(-1, -1),
					cc.point(1, -1)
				};
				// Flight is shown if any neighbour of the current point is off the board or has
				// type 4. This differs from getMoveArea, which counts only in-bounds type 4
				// neighbours.
				foreach (Vector3 aroundPoint in aroundPoints)
				{
					bool n = true;
					if (!noRightTile(lastPoint.x + aroundPoint.x, lastPoint.y + aroundPoint.y) && (int)tiles[(int)lastPoint.x + (int)aroundPoint.x][(int)lastPoint.y + (int)aroundPoint.y]["type"] != 4)
					{
						n = false;
					}
					if (n)
					{
						can = true;
						break;
					}
				}
				if (can)
				{
					_lObject.showFairyFlyPos(start);
				}
				else
				{
					_lObject.hideFairyFlypos();
				}
			}
			else
			{
				// Every failed condition hides the fly marker, so a marker from an earlier state
				// does not linger.
				_lObject.hideFairyFlypos();
			}
		}
		else
		{
			_lObject.hideFairyFlypos();
		}
	}



	/// <summary>
	/// Cancel the select of the hero.
	/// </summary>
	public void cancel()
	{
		// The stored path is cleared first, so the skin markers computed at the end see only what
		// remains after clearing.
		SM.getPath().clearPath();
		_lTiles.undo();
		_lObject.clearPath();
		_lObject.hideHeroFade();
		_lObject.hideHeroFadeMid();
		_lObject.updateMonsters(SM.getMonsters());
		_lUI.updateStatus(SM.getStatus());
		_lUI.setGoEnabled(false);
		_lUI.setCancelEnabled(false);
		// Danger areas are redrawn from the current monsters and tiles once the path preview is
		// removed.
		showDangerAttackArea(SM.getMonsters(), SM.getTiles());

		if (SM.isSkin("gunner", "gunner2"))
		{
			_lObject.updateBomb(SM.getStatus()["skinParam"]["bombdmg"].ToInt());
		}

		if (SM.isSkin("fairy", "fairy2"))
		{
			showFlyPos(SM.getPath().getPath());
		}

		if (SM.isSkin("barserkar", "barserkar2"))
		{
			showChargePos(SM.getPath().getPath());
		}
	}

	/// <summary>
	/// Go the selected path for hero
	/// </summary>
	public void go()
	{
		// The skin branches are exclusive; only the first one that matches runs.
		if (SM.isSkin("ranger"))
		{
			setRangerPath();
		}
		else if (SM.isSkin("fairy", "fairy2"))
		{
			_lObject.hideFairyFlypos();
		}
		else if (SM.isSkin("gunner", "gunner2"))
		{
			_lObject.updateBomb(SM.getStatus()["skinParam"]["bombdmg"].ToInt());
		}
		_lUI.updateStatus(SM.getStatus(), true,false);
		_lTiles.clearAttackArea();
		_lObject.clearPath();
		_lTiles.showPath(SM.getPath().getPath());
		_lObject.hideHeroFade();
		_lObject.hideHeroFadeMid();
		_lObject.updateMonsters(SM.getMonsters());
		_lObject.updateAllTraps(SM.getTiles());
		_lUI.setButtonsEnabled(false);
		if (_lUI.isShowingSkill())
		{
			_lUI.hideSkillLayer();
		}

		//The hero move path
		List<PathPoint> showPath = SM.getPath().getPath();
		_lTiles.showMovingPath(showPath);

		// The state is switched before startMove, so the move runs in action state.
		_state = GAMESTATE.Action;

		GC.backAction = null;
		startMove();
	}

	/// <summary>
	/// Cowboy attack.
	/// </summary>
	/// <param name="s">Cowboy's coordinate.</param>
	private void cowboyAction(Vector3 s)
	{
		//random attack
		JsonData attackArray = JsonMapper.ToObject("[]");
		JsonData monsters = SM.getMonsters();
		JsonData monstersArray = JsonMapper.ToObject("[]");
		for (int i = 0; i < monsters.Count; i++)
		{
			if (!monsters[i].isTrue("isdead"))
			{
				// Monster positions are tile indices; a big boss is measured from the centre of
				// its 2x2 block.
				float x = monsters[i]["x"].ToInt();
				float y = monsters[i]["y"].ToInt();
				if (monsters[i].isTrue("isBigBoss"))
				{
					x += 0.5f;
					y += 0.5f;
				}
				// A monster is in range when both axis distances, rounded down, are at most 2.
				// Example: cowboy at (3,3) and boss at (5,5) give centre 5.5 and distance 2.5,
				// which floors to 2, so the boss is hit.
				if ((Mathf.Floor(Mathf.Abs(s.x - x)).CompareTo(2) <= 0) && (Mathf.Floor(Mathf.Abs(s.y - y)).CompareTo(2) <= 0))
				{
					monstersArray.Add(i);
				}
			}
		}
		if (monstersArray.Count > 0)
		{
			//random attack
			int attackCount = 6;
			if (SM.isSkin("cowboy2"))
			{
				attackCount = 12;
			}
			// Targets are drawn with repetition, so one monster can receive several of the 6 shots
			// (12 for cowboy2).
			for (int i = 0; i < attackCount; i++)
			{
				int rand = Random.Range(0, monstersArray.Count);
				JsonData monster = monsters[monstersArray[rand].ToInt()];
				float x1 = monster["x"].ToInt();
				float y1 = monster["y"].ToInt();
				//Boss
				if (monster.isTrue("isBigBoss"))
				{
					x1 += 0.5f;
					y1 += 0.5f;
				}
				// Each entry holds the target's monster index, the start and end points, and a
				// color taken from the cowboy's tile.
				attackArray.Add(JsonMapper.ToObject("{ \"target\":" + monstersArray[rand].ToString() + ",\"s\":" + cc.p(s).ToJson() + ",\"e\":" + cc.p(x1, y1).ToJson() + ",\"c\":" + GC.attackColor[(int)SM.getTiles()[(int)s.x][(int)s.y]["color"]].ToJsonString() + ",\"d\":1,\"v\":false,\"isblock\":false}"));
			}
			_lEffect.showCowboyAttack(attackArray);
			_lEffect.showHeroSkill(s.x, s.y, L.getText("cowboy_skill_label"));
		}

		if (attackArray.Count > 0)
		{
			// The finish runs after a delay of count/9 + 0.2, e.g. about 0.87 for 6 shots and
			// about 1.53 for 12.
			ExtensionMethods.scheduleOnce(this, () =>
			{
				// Marks the first path point as moved, then hands the attacks to attackFinish with
				// step number 0 and no hero attacks.
				SM.getPath().getPath()[0].moved = true;
				JsonData json = new JsonData
				{
					["attacks"] = attackArray
				};
				JsonData nextParam = new JsonData
				{
					["currentStepNum"] = 0,
					["passiveAction"] = null,
					["heroAttacks"] = JsonMapper.ToObject("[]")
				};
				json["nextParam"] = nextParam;
				attackFinish(json);
			}, attackArray.Count / 9f + 0.2f);
		}
		else
		{
			// With no monster in range, the move continues straight to the next point.
			move2NextPoint(false);
		}
	}

	/// <summary>
	/// Start moving
	/// </summary>
	private void startMove()
	{
		//The hero move path
		List<PathPoint> showPath = SM.getPath().getPath();
		// Marks the start point as moved; both layers then get the same path and tiles to animate
		// the next step.
		showPath[0].moved = true;
		_lTiles.heroMove2NextPoint(showPath, SM.getTiles());

		_lObject.heroMove2NextPoint(showPath, SM.getTiles());
	}
}
