/*
 * Builds the path a piece follows across a tile grid while the player drags. tileOnTouch starts a
 * drag at the start tile or at a point already on the path, cutting the path back to it. Each drag
 * step then calls pathMoveTo, which copies the committed path into a working copy and lets
 * pathMove2 try to extend or shorten it; confirmPathMove makes that copy the committed path.
 * pathMove2 also handles special steps (mirrored fly jumps, flash and charge), and on ice tiles it
 * keeps sliding by calling itself. A separate JSON array holds passive entries in push order.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class GamePath
{
    /// <summary>
    /// The committed path, replaced only by tileOnTouch, confirmPathMove and clearPath.
    /// </summary>
    private List<PathPoint> _currentPath;
    private List<PathPoint> _oldPath;
    /// <summary>
    /// Non-null only while a drag resumed from an interior point of the path; it then holds the
    /// path as cut back to that point.
    /// </summary>
    private List<PathPoint> _showingPath;
    /// <summary>
    /// Working copy rebuilt by each pathMoveTo call. It is null until then and after clearTempPath,
    /// so confirmPathMove needs a pathMoveTo first.
    /// </summary>
    private List<PathPoint> _tempPath;
    private Vector3 _start;
    private Vector3 _touchBeginTile;
    private JsonData _movearea;
    /// <summary>
    /// Starts out null, so clearPassive must run before pushPassive or getLastPassive.
    /// </summary>
    private JsonData _passive;
    public GamePath()
    {
        _currentPath = new List<PathPoint>();
        _oldPath = new List<PathPoint>();
    }

    public void setStart(int x, int y)
    {
        _start = cc.point(x, y);
    }

    /// <summary>
    /// Returns whether a drag may start at (x, y). At the start tile the path restarts as that
    /// single point. Otherwise the first non-ice point at (x, y) is chosen and every point after it
    /// is dropped, so points of an ice slide cannot be picked.
    /// </summary>
    public bool tileOnTouch(int x, int y)
    {        
        if (x == (int)_start.x && y == (int)_start.y)
        {
            _touchBeginTile = cc.point(x, y);
            _oldPath = copyArray(_currentPath);
            PathPoint start = new PathPoint(_start, "yellow", "yellow");
            _currentPath = new List<PathPoint>();
            _currentPath.Add(start);
            _showingPath = null;
            return true;
        }
        if (_currentPath.Count > 0)
        {
            for (int i = 0; i < _currentPath.Count; i++)
            {
                if (x == (int)_currentPath[i].point.x && y == (int)_currentPath[i].point.y && !_currentPath[i].isIce)
                {
                    _touchBeginTile = cc.point(x, y);
                    _oldPath = copyArray(_currentPath);
                    // For a five-point path touched at index 2, RemoveRange(3, 2) leaves three
                    // points. Since index 2 is neither the first nor the last point, the touch
                    // also sets _showingPath to those three.
                    _currentPath.RemoveRange(i + 1, _currentPath.Count - 1 - i);
                    if (i != 0 && i != _oldPath.Count - 1)
                    {
                        _showingPath = copyArray(_currentPath);
                    }
                    else
                    {
                        _showingPath = null;
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Clones each point, so the working path can change without altering the committed one.
    /// </summary>
    private List<PathPoint> copyArray(List<PathPoint> array)
    {
        List<PathPoint> copyed = new List<PathPoint>();
        for (int i = 0; i < array.Count; i++)
        {
            copyed.Add(array[i].clone());
        }
        return copyed;
    }

    public List<PathPoint> getPath()
    {
        return _currentPath;
    }

    public void setMoveArea(JsonData movearea)
    {
        _movearea = movearea;
    }

    /// <summary>
    /// An empty or null path falls back to the value of SM.getStartpoint().
    /// </summary>
    public Vector3 getLastPoint()
    {
        if (_currentPath != null && _currentPath.Count > 0)
        {
            return _currentPath[_currentPath.Count - 1].point;
        }
        return SM.getStartpoint();        
    }

    public Vector3 getTempLastPoint()
    {
        if (_tempPath != null && _tempPath.Count > 0)
        {
            return _tempPath[_tempPath.Count - 1].point;
        }
        // (-1, -1, -1) marks that no working path exists or that it is empty.
        return new Vector3(-1, -1, -1);
    }

    public JsonData getLastPassive()
    {
        JsonData root = null;
        // An empty list gives null; otherwise this is the most recently pushed entry.
        if (_passive.Count > 0)
        {
            root = _passive[_passive.Count - 1];
        }
        return root;
    }

    public void clearPassive()
    {
        _passive = JsonMapper.ToObject("[]");
    }

    public void pushPassive(JsonData param)
    {
        _passive.Add(param);
    }

    public List<PathPoint> getTempPath()
    {
        return _tempPath;
    }

    public JsonData getMoveArea()
    {
        return _movearea;
    }

    public void clearTempPath()
    {
        _tempPath = null;
    }

    public bool pathMoveTo(int x, int y, int tileType, JsonData tiles)
    {
        return pathMoveTo(x, y, tileType, tiles, SPECIALSTEP.NULL);
    }

    /// <summary>
    /// Each call starts from a fresh copy of the committed path, so an unconfirmed step is
    /// discarded by the next call. _currentPath must hold at least one point, as after a successful
    /// tileOnTouch, because pathMove2 reads its last point.
    /// </summary>
    public bool pathMoveTo(int x, int y, int tileType, JsonData tiles, SPECIALSTEP special)
    {
        _tempPath = copyArray(_currentPath);
        return pathMove2(x, y, tileType, tiles, special);
    }

    /// <summary>
    /// Gives the sign of num as -1, 0 or 1, used to turn a distance into a one-tile step.
    /// </summary>
    public int getOneNumber(float num)
    {
        if (num.CompareTo(0) == 0)
        {
            return 0;
        }
        else if (num.CompareTo(0) > 0)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// 移动，绘制路线
    /// </summary>
    public bool pathMove2(int x, int y, int tileType, JsonData tiles, SPECIALSTEP special)
    {
        // After an ice slide step, the last point here is the tile just slid onto.
        PathPoint lastpoint = _tempPath[_tempPath.Count - 1];
        if (x == (int)lastpoint.point.x && y == (int)lastpoint.point.y)
        {
            return false;
        }
        Vector3 newpoint = cc.point(x, y);
        if (special == SPECIALSTEP.Fly)
        {
            // A fly step ignores the touched tile and jumps to the point mirrored through (4, 4):
            // from (2, 3) it lands on (6, 5).
            newpoint = cc.point(8 - lastpoint.point.x, 8 - lastpoint.point.y);
        }
        bool isflytile = false;
        int index = -1;
        // Finds the latest non-ice point before the last one, skipping ice points: in A, B(ice),
        // C(ice), D it stops at A, index 0. If every earlier point is ice, index ends at 0; with
        // fewer than two points it stays -1.
        for (int i = _currentPath.Count - 2; i >= 0; i--)
        {
            index = i;
            if (!_currentPath[i].isIce)
            {
                break;
            }
        }
        if (special == SPECIALSTEP.Fly)
        {
            // Touching within one tile of the fly point that follows index undoes that fly jump.
            if (index >= 0 && _currentPath[index + 1].isFly)
            {
                if (Mathf.Abs(x - _currentPath[index + 1].point.x).CompareTo(1) <= 0)
                {
                    if (Mathf.Abs(y - _currentPath[index + 1].point.y).CompareTo(1) <= 0)
                    {
                        isflytile = true;
                    }
                }
            }
        }
        else
        {
            // Stepping onto the second-to-last committed point counts as backing up. Any other
            // tile already on the path rejects the move.
            for (int i = _currentPath.Count - 1; i >= 0; i--)
            {
                if (_currentPath[i].point.x.CompareTo(newpoint.x) == 0 && _currentPath[i].point.y.CompareTo(newpoint.y) == 0)
                {
                    if (i == _currentPath.Count - 2)
                    {
                        isflytile = true;
                    }
                    else
                        return false;
                }
            }
        }
        // A move is taken when it backs up, lands on one of the eight neighbours of the last point
        // (diagonals included), or is a flash or charge, which may reach any distance.
        if (isflytile || (Mathf.Abs(x - lastpoint.point.x).CompareTo(1) <= 0 && Mathf.Abs(y - lastpoint.point.y).CompareTo(1) <= 0) || special == SPECIALSTEP.Flash || special == SPECIALSTEP.Charge)
        {
            if (isflytile)
            {
                // Backing up drops every point after index, so a whole ice slide is undone at
                // once: in the A, B, C, D example only A is left.
                for (int i = _currentPath.Count - 1; i > index; i--)
                {
                    _tempPath.RemoveAt(i);
                }
            }
            else
            {
                PathPoint newtempPoint = new PathPoint(newpoint, "yellow", "yellow");
                if (special == SPECIALSTEP.Fly)
                {
                    newtempPoint.isFly = true;
                    newtempPoint.isFlyTile = true;
                    // The direction is the raw drag offset to the touched tile, not to the
                    // mirrored landing tile.
                    newtempPoint.direction = cc.point(x - lastpoint.point.x, y - lastpoint.point.y);
                }
                else if (special == SPECIALSTEP.Flash)
                {
                    // Flash keeps the far tile as the point but rewrites x and y to the single
                    // tile stepped over. From (2, 2) toward (2, 5), x and y become (2, 3), the
                    // direction is (0, 1) and passTile is (2, 3).
                    x = (int)lastpoint.point.x + getOneNumber(newpoint.x - lastpoint.point.x);
                    y = (int)lastpoint.point.y + getOneNumber(newpoint.y - lastpoint.point.y);
                    newtempPoint.isFlash = true;
                    newtempPoint.direction = cc.point(x - lastpoint.point.x, y - lastpoint.point.y);
                    newtempPoint.passTile = cc.point(x, y);
                }
                else if (special == SPECIALSTEP.FlyIce)
                {
                    newtempPoint.isFlyTile = true;
                }
                else if (special == SPECIALSTEP.Charge)
                {
                    newtempPoint.isBarserkarCharge = true;
                    int directX = getOneNumber(newpoint.x - lastpoint.point.x);
                    int directY = getOneNumber(newpoint.y - lastpoint.point.y);
                    newtempPoint.direction = cc.point(directX, directY);
                    newtempPoint.chargeRoute = JsonMapper.ToObject("[]");
                    // Lists up to eight tiles from the last point along the step direction,
                    // stopping at the target and aiming at the tile just past it. From (1, 1) to
                    // (1, 4) the route is (1, 2), (1, 3), (1, 4) and chargeTarget is (1, 5). A
                    // target off that line gives all eight tiles and leaves chargeTarget at (-99,
                    // -99, -99).
                    for (int i = 1; i < 9; i++)
                    {
                        newtempPoint.chargeRoute.Add(cc.p((int)lastpoint.point.x + directX * i, (int)lastpoint.point.y + directY * i));
                        if (newpoint.x.CompareTo(lastpoint.point.x + directX * i) == 0 && newpoint.y.CompareTo(lastpoint.point.y + directY * i) == 0)
                        {
                            newtempPoint.chargeTarget = cc.point((int)lastpoint.point.x + directX * (i + 1), (int)lastpoint.point.y + directY * (i + 1));
                            break;
                        }
                    }
                }
                _tempPath.Add(newtempPoint);
                //冰块寒冰
                if (tiles[(int)newpoint.x][(int)newpoint.y]["type"].ToInt() == (int)TILETYPE.TRAP && tiles[(int)newpoint.x][(int)newpoint.y]["trap"]["name"].ToString().Equals("ice")
                    && !newtempPoint.isBarserkarCharge 
                    && !SM.isNewPassive("panbingzhe", (int)newpoint.x, (int)newpoint.y)
                    && !SM.isNewPassive("panbingzhe2", (int)newpoint.x, (int)newpoint.y)
                    && !SM.isNewPassive("panbingzhe3", (int)newpoint.x, (int)newpoint.y)
                    )
                {
                    // Reached when the new tile is an ice trap, the point is not a charge and none
                    // of the three isNewPassive checks holds. The next tile repeats the last
                    // offset, using x and y as Flash left them: moving from (3, 3) onto ice at (3,
                    // 4), the slide goes on to (3, 5).
                    int nextx = (int)newpoint.x + (x - (int)lastpoint.point.x);
                    int nexty = (int)newpoint.y + (y - (int)lastpoint.point.y);
                    // The index form of isNotNull stops the slide at the grid edge. The tile must
                    // be empty (type 0), normal, or a trap whose canMove is true.
                    if (tiles.isNotNull(nextx) && tiles[nextx].isNotNull(nexty))
                    {
                        int type = tiles[nextx][nexty]["type"].ToInt();
                        if (type == 0 || type == (int)TILETYPE.NORMAL || (type == (int)TILETYPE.TRAP && tiles[nextx][nexty]["trap"].isTrue("canMove")))
                        {
                            bool repeat = false;
                            // Checks only the committed path, not points added during this move,
                            // so a slide will not enter a tile already on the path.
                            for (int i = _currentPath.Count - 1; i >= 0; i--)
                            {
                                if ((int)_currentPath[i].point.x == nextx && (int)_currentPath[i].point.y == nexty)
                                {
                                    repeat = true;
                                }
                            }
                            if (!repeat)
                            {
                                // The recursive call reads this point as its last one, so sliding
                                // goes on tile by tile until a stop condition holds. A fly landing
                                // passes FlyIce so slid points keep isFlyTile; the recursive
                                // result is not checked.
                                newtempPoint.isIce = true;
                                SPECIALSTEP step = SPECIALSTEP.NULL;
                                if (newtempPoint.isFlyTile)
                                {
                                    step = SPECIALSTEP.FlyIce;
                                }
                                pathMove2(nextx, nexty, type, tiles, step);
                            }
                        }
                    }
                }
            }
            // True once the first step is taken, however far any slide went.
            return true;
        }
        return false;
    }

    public void confirmPathMove()
    {
        // Commits a copy, so later edits to _tempPath leave the committed path alone.
        _currentPath = copyArray(_tempPath);
    }
    //清除操作，回退
    public void clearPath()
    {
        // With no points left, only the start tile can begin a drag in tileOnTouch.
        _currentPath = new List<PathPoint>();
        _showingPath = null;
    }
    public List<PathPoint> getShowingPath()
    {
        return _showingPath;
    }
}

/// <summary>
/// One tile of a path, with flags for how it was reached. direction, passTile and chargeTarget use
/// (-99, -99, -99) to mean unset.
/// </summary>
public class PathPoint
{
    public Vector3 point;
    public string pointcolor;
    public string linecolor;
    public bool isFlyTile;
    public bool isIce;
    public bool isFly;
    public Vector3 direction;
    public Vector3 passTile;
    public bool isFlash;
    public int repeatTimes;
    public bool showSkill;
    public bool moved;
    public bool isRepeat;
    public bool isBarserkarCharge;
    public bool cannonFire;
    public JsonData chargeRoute;
    public Vector3 chargeTarget;
    public bool cowboyFire;
    public PathPoint(Vector3 Point, string Pointcolor, string Linecolor, bool IsFlyTile, bool IsIce, bool IsFly, Vector3 Direction, Vector3 PassTile, bool IsFlash)
    {
        point = Point;
        pointcolor = Pointcolor;
        linecolor = Linecolor;
        isFlyTile = IsFlyTile;
        isIce = IsIce;
        isFly = IsFly;
        direction = Direction;
        passTile = PassTile;
        isFlash = IsFlash;
        repeatTimes = 0;
        showSkill = false;
        moved = false;
        isRepeat = false;
        isBarserkarCharge = false;
        cannonFire = false;
        chargeRoute = null;
        chargeTarget = new Vector3(-99, -99, -99);
        cowboyFire = false;
    }
    /// <summary>
    /// All flags false and all three vectors at (-99, -99, -99).
    /// </summary>
    public PathPoint(Vector3 Point, string Pointcolor, string Linecolor) : this(Point, Pointcolor, Linecolor, false, false, false, new Vector3(-99, -99, -99), new Vector3(-99, -99, -99), false)
    { }
    public PathPoint clone()
    {
        // Copies every field into a new point. A non-null chargeRoute is passed through
        // Tool.copyJson rather than assigned as is.
        return new PathPoint(point, pointcolor, linecolor, isFlyTile, isIce, isFly, direction, passTile, isFlash)
        {
            repeatTimes = repeatTimes,
            showSkill = showSkill,
            moved = moved,
            isRepeat = isRepeat,
            isBarserkarCharge = isBarserkarCharge,
            cannonFire = cannonFire,
            chargeRoute = chargeRoute == null ? null : Tool.copyJson(chargeRoute),
            chargeTarget = chargeTarget,
            cowboyFire = cowboyFire
        };
    }
}
