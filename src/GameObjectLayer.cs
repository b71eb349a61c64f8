/*
 * Builds and animates the visual layer of a tile grid. It turns JSON tile data into hero, monster,
 * trap, potion and marker objects placed by getScreenPosition, keeps them in the _objects grid
 * indexed [x][y], and plays moves, hits, deaths and spawns with DOTween tweens and delayed
 * scheduleOnce callbacks. loadStage must run first, because nearly every other method reads
 * _objects or the hero objects that setObject creates. Some methods also write back into the tiles
 * JsonData they are given. Step animations report their end through SendMessageUpwards with
 * "arriveNextPoint" after a step and "moveFinish" after a whole path, and hit sounds are batched
 * in _setypes between clearCharSE and playCharSE.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;

public class GameObjectLayer : MonoBehaviour
{
    /// <summary>
    /// Grid of per-tile holders, outer index x and inner index y, matching the tiles[i][j] layout
    /// that loadStage reads; each holder keeps the monster, its info bar, the trap and a hidden
    /// potion drop for one tile.
    /// </summary>
    List<List<AbyssObject>> _objects;

    /// <summary>
    /// Hero sprite that actually walks; _herofade and _herofadeMid below are copies of the same
    /// prefab that stay hidden until a move preview places them at a path's end.
    /// </summary>
    HeroSpr _hero;

    HeroSpr _herofade;

    HeroSpr _herofadeMid;

    HeroInfo _heroInfo;

    /// <summary>
    /// Path markers filled by showPath; slot 0 is never used, since showPath starts filling at
    /// index 1.
    /// </summary>
    public GameObject[] _path;

    /// <summary>
    /// Reachable-tile markers; showMoveArea hands them out in order for positive cells and keeps
    /// slot 13 for cells marked -1.
    /// </summary>
    public GameObject[] _moveArea;

    GameObject _fairyIcon;

    /// <summary>
    /// Four charge-position markers, created only for the barserkar skins; showChargePos and
    /// hideChargePos need this list to exist.
    /// </summary>
    List<GameObject> _changeIcons;

    /// <summary>
    /// Bomb object, created only for the gunner skins; it stands in for the hero at a path's start
    /// while a preview is shown.
    /// </summary>
    Bomb _bomb;

    /// <summary>
    /// Companion sprite plus two preview copies, created only for the monkey skins; the companion
    /// trails the hero by one tile during a move.
    /// </summary>
    LittleMonkey _littleMonkey;

    LittleMonkey _littleMonkeyFade;

    LittleMonkey _littleMonkeyFadeMid;

    BossHp _bossHp;

    /// <summary>
    /// Debris pieces spawned when a hero, monster or trap breaks apart; loadStage replaces the list
    /// before Piece.preSet runs.
    /// </summary>
    public List<Piece> Pieces;

    public GameObject _deadLight;

    public GameObject _blast;

    /// <summary>
    /// Smoke objects in the order of the array given to showSmoke; heroMove2NextPoint relies on
    /// this order matching the "arr" list of the Smoke buff so that hideSmoke(j) removes the right
    /// cloud.
    /// </summary>
    List<GameObject> _smokes;

    // Use this for initialization
    void Start() { }

    // Update is called once per frame
    void Update() { }


    /// <summary>
    /// Appends to Pieces; it throws if loadStage has not yet created the list.
    /// </summary>
    public void addPiece(Piece sprite)
    {
        Pieces.Add(sprite);
    }

    /// <summary>
    /// Sound flags for one batch of hits: hurtObj sets them and playCharSE plays each sound at most
    /// once, however many objects were hit in the batch.
    /// </summary>
    private class SeType
    {
        public bool onhit;
        public bool dead;
        public bool block;
        public bool heal;
        public bool invalid;
    };

    /// <summary>
    /// Replaced by a fresh instance in clearCharSE, so flags never carry over from one batch to the
    /// next.
    /// </summary>
    SeType _setypes = new SeType();

    /// <summary>
    /// 加载地图
    /// </summary>
    public void loadStage(JsonData tiles, JsonData status)
    {
        // Rebuilds the grid from scratch; objects made by an earlier call are not destroyed here.
        _objects = new List<List<AbyssObject>>();
        for (int i = 0; i < tiles.Count; i++)
        {
            List<AbyssObject> list = new List<AbyssObject>();
            _objects.Add(list);
            // The inner loop also runs to tiles.Count, so the stage is read as a square with as
            // many columns per row as there are rows.
            for (int j = 0; j < tiles.Count; j++)
            {
                list.Add(new AbyssObject());
                // The holder for (i, j) is added before setObject runs, because setObject writes
                // monster, info, trap and potion straight into _objects[x][y].
                setObject(tiles[i][j], i, j, status);
            }
        }

        //初始化碎片
        Pieces = new List<Piece>();
        // Piece.preSet runs after the grid is filled and after Pieces is recreated, so it sees the
        // empty list.
        Piece.preSet(this);
    }

    /// <summary>
    /// Creates the objects for one tile by its "type": 0 builds the hero, its two preview copies,
    /// its info bar and any skin-specific extras; MONSTER builds a monster and its info bar; TRAP
    /// builds a trap plus a hidden potion when the trap has a non-empty "drop".
    /// </summary>
    private void setObject(JsonData tileInfo, int x, int y, JsonData status)
    {
        if (tileInfo["type"].ToInt() == 0)
        {
            int skin = status["skin"].ToInt();
            //添加英雄
            var skinLable = (GameObject)Resources.Load("Prefabs/Hero");
            // The walking hero starts inactive; showHero later activates it and plays the landing.
            var go = Instantiate(skinLable, transform);
            _hero = go.GetComponent<HeroSpr>();
            _hero.gameObject.SetActive(false);
            _hero.init(SM.getHero(), false, skin, 0);
            Vector3 point = getScreenPosition(x, y);
            go.transform.localPosition = point;
            // Draw order rule used across the layer: 2000 - 100*y + 10*x plus a small offset. For
            // tile (2, 3) with offset 5 that is 2000 - 300 + 20 + 5 = 1725, so a larger y always
            // gives a smaller value and x only shifts it within the row.
            _hero.setLocalZOrder(2000 - 100 * y + 10 * x + 5);

            //英雄2
            go = Instantiate(skinLable, transform);
            _herofade = go.GetComponent<HeroSpr>();
            _herofade.init(SM.getHero(), false, skin, 0);
            go.SetActive(false);
            point = getScreenPosition(x, y);
            go.transform.localPosition = point;
            _herofade.setLocalZOrder(2000 - 100 * y + 10 * x + 5);

            // The second preview copy is the only one initialised with true as its second argument
            // to init.
            go = Instantiate(skinLable, transform);
            _herofadeMid = go.GetComponent<HeroSpr>();
            _herofadeMid.init(SM.getHero(), true, skin, 0);
            go.SetActive(false);
            point = getScreenPosition(x, y);
            go.transform.localPosition = point;
            _herofadeMid.setLocalZOrder(2000 - 100 * y + 10 * x + 5);


            //添加英雄状态
            skinLable = (GameObject)Resources.Load("Prefabs/HeroInfo");
            go = Instantiate(skinLable, transform);
            _heroInfo = go.GetComponent<HeroInfo>();
            go.SetActive(false);
            point = getScreenPosition(x, y);
            go.transform.localPosition = point;
            // A fixed 3500 keeps the hero info bar above every value the tile formula can give on
            // the grids this code builds.
            _heroInfo.setLocalZOrder(3500);

            // The skin branches exclude each other, so only one skin's extras exist; the fields of
            // the other skins stay null, and methods that use them need the matching skin.
            if (SM.isSkin("monkey", "monkey2"))
            {
                //添加小猴子的主人宠

                skinLable = (GameObject)Resources.Load("Prefabs/LittleMonkey");
                go = Instantiate(skinLable, transform);
                _littleMonkey = go.GetComponent<LittleMonkey>();
                _littleMonkey.transform.localPosition = getScreenPosition(x, y);
                _littleMonkey.gameObject.SetActive(false);
                // The companion uses a 1000 base instead of 2000, giving it lower draw values than
                // the tile objects.
                _littleMonkey.setLocalZOrder(1000 - 100 * y + 10 * x + 5);

                //动画那个小猴子
                go = Instantiate(skinLable, transform);
                _littleMonkeyFade = go.GetComponent<LittleMonkey>();
                _littleMonkeyFade.setFade();
                _littleMonkeyFade.transform.localPosition = getScreenPosition(x, y);
                _littleMonkeyFade.gameObject.SetActive(false);
                // The two preview copies use offset 6, one more than the live companion.
                _littleMonkeyFade.setLocalZOrder(1000 - 100 * y + 10 * x + 6);

                go = Instantiate(skinLable, transform);
                _littleMonkeyFadeMid = go.GetComponent<LittleMonkey>();
                _littleMonkeyFadeMid.setFade();
                _littleMonkeyFadeMid.transform.localPosition = getScreenPosition(x, y);
                _littleMonkeyFadeMid.gameObject.SetActive(false);
                _littleMonkeyFadeMid.setLocalZOrder(1000 - 100 * y + 10 * x + 6);
            }
            else if (SM.isSkin("fairy", "fairy2"))
            {
                //添加仙女的移动标示物
                skinLable = (GameObject)Resources.Load("Prefabs/fairy_fly_position");
                // Only one fly-position marker is created; showFairyFlyPos moves and shows it.
                _fairyIcon = Instantiate(skinLable, transform);
                _fairyIcon.SetActive(false);
            }
            else if (SM.isSkin("gunner", "gunner2"))
            {
                skinLable = (GameObject)Resources.Load("Prefabs/Bomb");
                go = Instantiate(skinLable, transform);
                _bomb = go.GetComponent<Bomb>();
                _bomb.gameObject.SetActive(false);
            }
            else if (SM.isSkin("barserkar", "barserkar2"))
            {
                //恐虐蓄力
                skinLable = (GameObject)Resources.Load("Prefabs/bersarker_position");
                // Exactly four markers are made, so showChargePos can show at most four positions
                // and ignores any beyond that.
                _changeIcons = new List<GameObject>();
                for (int i = 0; i < 4; i++)
                {
                    GameObject icon = Instantiate(skinLable, transform);
                    icon.SetActive(false);
                    _changeIcons.Add(icon);
                }
            }
        }
        else if (tileInfo["type"].ToInt() == (int)TILETYPE.MONSTER)
        {
            //添加一个怪物实例    
            iMonster monsterInfo = I.MONSTERS[tileInfo["monster"]["name"].ToString()];

            // A big boss is drawn one tile further along x and its info bar one tile further along
            // y, while it stays stored at _objects[x][y]; hurtObj and killTartarus add the same +1
            // on x when breaking it into pieces.
            var skinLable = (GameObject)Resources.Load("Prefabs/Monster");
            var go = Instantiate(skinLable, transform);
            go.GetComponent<Monster>().setInfo(monsterInfo, tileInfo["monster"]);
            Vector3 point = getScreenPosition(x, y);
            if (monsterInfo.isBigBoss())
            {
                point = getScreenPosition(x + 1, y);
            }

            go.transform.localPosition = point;
            go.GetComponent<Monster>().setLocalZOrder(2000 - 100 * y + 10 * x + 5);

            // Only the tile given in the data holds the monster; other tiles a big boss covers get
            // no reference.
            _objects[x][y].monster = go.GetComponent<Monster>();


            //添加一个怪物状态栏
            skinLable = (GameObject)Resources.Load("Prefabs/MonsterInfo");
            go = Instantiate(skinLable, transform);
            go.GetComponent<MonsterInfo>().setInfo(tileInfo["monster"], monsterInfo.isBigBoss());
            if (monsterInfo.isBigBoss()) { point = getScreenPosition(x, y + 1); }
            go.transform.localPosition = point;
            // Info bars use 2500 + 100*y - 10*x, the reverse of the sprite formula, so bars on
            // larger y draw above and all sit above tile sprites on these grids.
            go.GetComponent<MonsterInfo>().setLocalZOrder(2500 + 100 * y - 10 * x);
            _objects[x][y].info = go.GetComponent<MonsterInfo>();




            //添加BOSSHP条
            if (monsterInfo.isBigBoss())
            {
                // Only a big boss creates the boss bar, so _bossHp stays null on stages without
                // one.
                skinLable = (GameObject)Resources.Load("Prefabs/bossHp");
                go = Instantiate(skinLable, transform);
                _bossHp = go.GetComponent<BossHp>();
                _bossHp.setString(tileInfo["monster"]["hp"] + " / " + tileInfo["monster"]["maxhp"]);
                // For "tartarus" the bar text is replaced with "???" right after being set, hiding
                // its numbers.
                if (tileInfo["monster"]["name"].ToString() == "tartarus")
                {
                    _bossHp.setString("???");
                }
            }
        }
        else if (tileInfo["type"].ToInt() == (int)TILETYPE.TRAP)
        {
            //如果有物体
            var skinLable = (GameObject)Resources.Load("Prefabs/Trap");
            var go = Instantiate(skinLable, transform);
            go.GetComponent<Trap>().setInfo(tileInfo["trap"]);

            Vector3 point = getScreenPosition(x, y);
            go.transform.localPosition = point;
            go.GetComponent<Trap>().setLocalZOrder(2000 - 100 * y + 10 * x + 5);
            _objects[x][y].trap = go.GetComponent<Trap>();
            //如果有掉落物
            if (tileInfo["trap"].isNotNull("drop") && tileInfo["trap"]["drop"].ToString() != "")
            {
                //初始化（未知）掉落物
                go = Instantiate((GameObject)Resources.Load("Prefabs/Potion"), transform);
                // The drop is stored in the tile's obj slot and kept inactive; hurtObj shows it
                // when the trap on the same tile is destroyed, and getItem collects it.
                go.GetComponent<Potion>().setInfo(tileInfo["trap"]["drop"].ToString());
                go.transform.localPosition = point;
                go.GetComponent<Potion>().setLocalZOrder(2000 - 100 * y + 10 * x + 7);
                go.gameObject.SetActive(false);
                _objects[x][y].obj = go.GetComponent<Potion>();
            }
        }
    }

    /// <summary>
    /// 获取屏幕坐标
    /// </summary>
    Vector3 getScreenPosition(float x, float y)
    {
        // Maps grid (x, y) to local coordinates on a diamond grid: x+y moves right and y-x moves
        // up. Example: (1, 0) gives (-7.6444 + 111/90, -1.7778 - 65/90), about (-6.411, -2.500).
        // Float inputs allow half-tile points such as charge end points and the death light.
        return new Vector3(-7.6444f + (x + y) * 111.0f / 90, -1.7778f + (y - x) * 65.0f / 90);
    }

    /// <summary>
    /// 更具信息刷新怪物
    /// </summary>
    public void updateMonsters(JsonData monsters)
    {
        // Dead entries are skipped; the others update their info bar and sprite if present at the
        // given x and y.
        for (int i = 0; i < monsters.Count; i++)
        {
            // isTrue("isdead") decides which entries are skipped, so a dead monster's objects keep
            // their last state.
            if (!monsters[i].isTrue("isdead"))
            {
                if (_objects[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt()].info != null)
                {
                    _objects[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt()].info.updateMonster(monsters[i]);
                }
                if (_objects[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt()].monster != null)
                {
                    _objects[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt()].monster.updateMonster(monsters[i]);
                }

                //如果是boss要更新bosshp
                if (monsters[i].isTrue("isBigBoss"))
                {
                    if (monsters[i]["name"].ToString() == "tartarus")
                    {
                        _bossHp.setString("???");
                    }
                    else
                    {
                        _bossHp.setString(monsters[i]["hp"] + " / " + monsters[i]["maxhp"]);
                    }

                    //更新血条
                    float percent = monsters[i]["hp"].ToFloat() / monsters[i]["maxhp"].ToFloat();

                    // The bar scale is hp over maxhp; for example 30 / 120 gives 0.25. A maxhp of
                    // 0 gives a non-finite float that is passed on as it is.
                    _bossHp.scaleTo(percent);
                }
            }
        }
    }

    /// <summary>
    /// 展示英雄
    /// </summary>
    public void showHero()
    {
        //迷惑玩家，让他们以为hero移动过来了//英雄状态栏
        _heroInfo.gameObject.SetActive(false);

        //添加落地效果
        _hero.gameObject.SetActive(true);
        // The landing sound follows 0.2 seconds after drop, so it plays after the fall has
        // started.
        _hero.drop();

        //播放落地声
        this.scheduleOnce(() =>
        {
            Tool.playSE("se_toground");
        }, 0.2f);

    }

    /// <summary>
    ///  展示移动的箭头
    /// </summary>
    public void loadMoveArrow(float x, float y)
    {

        // Reactivates the info bar that showHero hid and moves it with its arrow to the given
        // tile.
        _heroInfo.gameObject.SetActive(true);
        _heroInfo.showArrow();
        Vector3 point = getScreenPosition(x, y);
        _heroInfo.transform.localPosition = point;

    }

    /// <summary>
    /// 当点击怪物时，显示怪物的大概属性
    /// </summary>
    public void showMonsterOutLine(JsonData showMonster, bool isShow)
    {
        // Assumes the tile holds a monster; a tile without one throws a NullReferenceException.
        _objects[showMonster["x"].ToInt()][showMonster["y"].ToInt()].monster.showOutline(isShow);
    }

    public void showMonsterName(JsonData showMonster)
    {
        _objects[showMonster["x"].ToInt()][showMonster["y"].ToInt()].info.showName();
    }

    /// <summary>
    /// 展示一个区域
    /// </summary>
    public void showMoveArea(JsonData areas)
    {
        // Clearing first deactivates every marker and resets its point to (-1, -1), so markers
        // from an earlier call never remain.
        clearMoveArea();

        //加载点，还有绿色点
        for (int i = 0, j, mos = 0; i < areas.Count; i++)
        {
            for (j = 0; j < areas[i].Count; j++)
            {
                GameObject moveArea = null;
                // Positive cells take the next free slot in order: three positive cells use slots
                // 0, 1 and 2. Cells equal to -1 share slot 13, and zero or other negative values
                // get no marker.
                if (areas[i][j].ToInt() > 0)
                {
                    moveArea = _moveArea[mos];
                    mos += 1;
                }
                else if (areas[i][j].ToInt() == -1)
                {
                    moveArea = _moveArea[13];
                }
                if (moveArea)
                {
                    // Shown markers get opacity 255, while clearMoveArea and the preview methods
                    // set 1 or 0; showHeroFadeMid hides the marker under the preview with 0.
                    moveArea.transform.setOpacity(255);
                    moveArea.SetActive(true);
                    moveArea.transform.localPosition = getScreenPosition(i, j);
                    moveArea.GetComponent<MoveArea>().setLocalZOrder(2000 - 100 * j + 10 * i + 9);
                    // The stored point lets showHeroFadeMid find the marker that lies under a
                    // preview position.
                    moveArea.GetComponent<MoveArea>().point = cc.point(i, j);
                }
            }
        }
    }

    public void clearMoveArea()
    {
        for (int i = 0; i < _moveArea.Length; i++)
        {
            _moveArea[i].SetActive(false);
            _moveArea[i].GetComponent<MoveArea>().point = cc.point(-1, -1);
            _moveArea[i].transform.setOpacity(1);
        }
    }

    /// <summary>
    /// 全部更新一次陷阱
    /// </summary>
    /// <param name="tiles">Tiles.</param>
    public void updateAllTraps(JsonData tiles)
    {

        // Walks the existing trap objects, not the JSON, and passes each one the "trap" entry at
        // the same [i][j].
        for (int i = 0; i < _objects.Count; i++)
        {
            for (int j = 0; j < _objects[i].Count; j++)
            {
                if (_objects[i][j].trap != null)
                {
                    _objects[i][j].trap.updateTrap(tiles[i][j]["trap"]);
                }
            }
        }
    }

    /// <summary>
    ///  执行某些动作之前，先隐藏detail
    /// </summary>
    public void showHideMonsterDetail(JsonData monsters)
    {
        // Hides outline and name of every living monster; a listed living monster with no sprite
        // or info at its tile throws.
        for (int i = 0; i < monsters.Count; i++)
        {
            if (!monsters[i].isTrue("isdead"))
            {
                //隐藏状态框
                _objects[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt()].monster.showOutline(false);
                _objects[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt()].info.hideName();
            }
        }
    }

    /// <summary>
    /// 更新指定陷阱
    /// </summary>
    /// <param name="trap">Trap.</param>
    public void updateTrap(JsonData trap)
    {
        // Requires a trap object at the given x and y.
        _objects[trap["x"].ToInt()][trap["y"].ToInt()].trap.updateTrap(trap);
    }

    public void hideHeroFadeMid()
    {
        // Undoes showHeroFadeMid: hides the mid preview, and for gunner skins brings back the hero
        // and hides the bomb, then resets every move marker's opacity to 1 so a marker hidden
        // under the preview reappears.
        _herofadeMid.gameObject.SetActive(false);

        if (SM.isSkin("monkey", "monkey2"))
        {
            _littleMonkeyFadeMid.gameObject.SetActive(false);
        }
        else if (SM.isSkin("gunner", "gunner2"))
        {
            _hero.gameObject.SetActive(true);
            _bomb.gameObject.SetActive(false);
        }

        for (int i = 0; i < _moveArea.Length; i++)
        {
            _moveArea[i].transform.setOpacity(1);
        }
    }

    /// <summary>
    /// 显示路线
    /// </summary>
    public void showPath(List<PathPoint> path)
    {
        // Path index 0 is the start tile and gets no marker; ice points are skipped and markers
        // are filled without gaps. Example: start, A, ice B, C fills _path[1] with A and _path[2]
        // with C.
        clearPath();
        int used = 1;
        for (int i = 1; i < path.Count; i++)
        {
            if (!path[i].isIce)
            {
                _path[used].SetActive(true);
                Vector3 point = path[i].point;
                Vector3 next = getScreenPosition(point.x, point.y);
                _path[used].transform.localPosition = next;
                // Offset 9 draws path markers above sprites (5), previews (6), drops (7) and smoke
                // (8) on the same tile.
                _path[used].transform.setLocalZOrder(2000 - 100 * (int)point.y + 10 * (int)point.x + 9);
                used += 1;
            }
        }
    }

    public void clearPath()
    {
        for (int i = 0; i < _path.Length; i++)
        {
            _path[i].SetActive(false);
        }
    }

    public void showHeroInfo(Vector3 point, JsonData info)
    {
        // Positions the info bar on the given grid point after filling it with info.
        _heroInfo.showInfo();
        _heroInfo.updateInfo(info);
        _heroInfo.transform.localPosition = getScreenPosition(point.x, point.y);
    }

    public void showHeroFadeMid(List<PathPoint> path, JsonData tiles, JsonData passive, string skinLabel)
    {
        // Needs at least two path points, because facing is computed from the last step.
        _herofadeMid.gameObject.SetActive(true);
        Vector3 point = new Vector3();
        point = path[path.Count - 1].point;
        JsonData dir = cc.p(point.x - path[path.Count - 2].point.x, point.y - path[path.Count - 2].point.y);
        // A charge end faces along the stored direction, since the last two points of a charge
        // need not differ by one step.
        if (path[path.Count - 1].isBarserkarCharge)
        {
            dir = cc.p(path[path.Count - 1].direction.x, path[path.Count - 1].direction.y);
        }
        _herofadeMid.faceTo(dir);
        _herofadeMid.transform.localPosition = getScreenPosition(point.x, point.y);
        _herofadeMid.setLocalZOrder(2000 - 100 * (int)point.y + 10 * (int)point.x + 6);
        _herofadeMid.clearPassive();
        // The marker whose stored point equals the preview's tile gets opacity 0, so it does not
        // show through the preview; all others are set to 1.
        for (int i = 0; i < _moveArea.Length; i++)
        {
            _moveArea[i].transform.setOpacity(1);
            if ((int)_moveArea[i].GetComponent<MoveArea>().point.x == (int)point.x && (int)_moveArea[i].GetComponent<MoveArea>().point.y == (int)point.y)
            {
                _moveArea[i].transform.setOpacity(0);
            }
        }

        // With no passive data the preview only clears its passive display.
        if (passive != null)
        {
            _herofadeMid.showPassive(passive["name"].ToString());
        }

        //展示技能标示
        _herofadeMid.showSkinLabel(skinLabel);

        // The companion preview stands on the second-to-last point facing away from the
        // third-to-last, so paths of only two points leave it where it was.
        if (SM.isSkin("monkey", "monkey2"))
        {
            // More than two points are needed, since three points are read.
            if (path.Count > 2)
            {
                //小猴子
                _littleMonkeyFadeMid.gameObject.SetActive(true);
                point = path[path.Count - 2].point;
                dir = cc.p(point.x - path[path.Count - 3].point.x, point.y - path[path.Count - 3].point.y);
                _littleMonkeyFadeMid.faceTo(dir);
                _littleMonkeyFadeMid.transform.localPosition = getScreenPosition(point.x, point.y);
                _littleMonkeyFadeMid.setLocalZOrder(2000 - 100 * (int)point.y + 10 * (int)point.x + 6);
            }
            //移动过的区域

            if (_herofadeMid.transform.localPosition.x.CompareTo(_littleMonkeyFade.transform.localPosition.x) == 0 && _herofadeMid.transform.localPosition.y.CompareTo(_littleMonkeyFade.transform.localPosition.y) == 0)
            {
                // When the mid preview lands exactly on the tile of the other companion preview,
                // that companion preview is hidden; positions are compared component by component
                // with CompareTo.
                _littleMonkeyFade.gameObject.SetActive(false);
            }
        }
        else if (SM.isSkin("gunner", "gunner2"))
        {


            // With two or more points the hero is hidden and the bomb is shown on path[0], the
            // start tile; shorter paths restore the hero and hide the bomb.
            if (path.Count >= 2)
            {
                _hero.gameObject.SetActive(false);
                Vector3 p = path[0].point;
                _bomb.gameObject.SetActive(true);
                _bomb.transform.localPosition = getScreenPosition(p.x, p.y);
                _bomb.transform.setLocalZOrder(2000 - 100 * (int)p.y + 10 * (int)p.x + 6);
            }
            else
            {
                _hero.gameObject.SetActive(true);
                _bomb.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 等待移动的影子
    /// </summary>
    public void showHeroFade(List<PathPoint> path, JsonData tiles, JsonData passive, string skinLabel)
    {
        // Same placement as showHeroFadeMid for the other preview copy, without the move marker
        // opacity step and the companion overlap check.
        _herofade.gameObject.SetActive(true);
        Vector3 point = path[path.Count - 1].point;
        JsonData dir = cc.p(point.x - path[path.Count - 2].point.x, point.y - path[path.Count - 2].point.y);
        // As in showHeroFadeMid, a charge end faces along its stored direction instead of the last
        // step.
        if (path[path.Count - 1].isBarserkarCharge)
        {
            dir = cc.p(path[path.Count - 1].direction.x, path[path.Count - 1].direction.y);
        }
        _herofade.faceTo(dir);
        _herofade.transform.localPosition = getScreenPosition(point.x, point.y);
        _herofade.setLocalZOrder(2000 - 100 * (int)point.y + 10 * (int)point.x + 6);
        _herofade.clearPassive();
        if (passive != null)
        {
            _herofade.showPassive(passive["name"].ToString());
        }

        //展示技能标示
        _herofade.showSkinLabel(skinLabel);

        if (SM.isSkin("monkey", "monkey2"))
        {
            // The companion preview is placed only for paths of three or more points, on the
            // second-to-last point.
            if (path.Count > 2)
            {

                _littleMonkeyFade.gameObject.SetActive(true);
                point = path[path.Count - 2].point;
                dir = cc.p(point.x - path[path.Count - 3].point.x, point.y - path[path.Count - 3].point.y);
                _littleMonkeyFade.faceTo(dir);
                _littleMonkeyFade.transform.localPosition = getScreenPosition(point.x, point.y);
                _littleMonkeyFade.setLocalZOrder(2000 - 100 * (int)point.y + 10 * (int)point.x + 6);
            }
        }
        else if (SM.isSkin("gunner", "gunner2"))
        {
            // Gunner skins swap the hero for the bomb on path[0] whenever the path has at least
            // two points.
            if (path.Count >= 2)
            {
                _hero.gameObject.SetActive(false);
                Vector3 p = path[0].point;
                _bomb.gameObject.SetActive(true);
                _bomb.transform.localPosition = getScreenPosition(p.x, p.y);
                _bomb.transform.setLocalZOrder(2000 - 100 * (int)p.y + 10 * (int)p.x + 6);
            }
            else
            {
                _hero.gameObject.SetActive(true);
                _bomb.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示小人的轮廓
    /// </summary>
    public void showHeroOutline(int type)
    {
        // All three outlines are turned off first; type 1, 2 or 3 then turns on the live hero, the
        // preview or the mid preview, and any other value leaves all off.
        _hero.showOutline(false);
        _herofade.showOutline(false);
        _herofadeMid.showOutline(false);
        if (type == 1)
        {
            _hero.showOutline(true);
        }
        else if (type == 2)
        {
            _herofade.showOutline(true);
        }
        else if (type == 3)
        {
            _herofadeMid.showOutline(true);
        }

    }

    /// <summary>
    /// 隐藏hero
    /// </summary>
    public void hideHeroFade()
    {
        // For gunner skins this also shows the hero again and hides the bomb, undoing the swap
        // from showHeroFade.
        _herofade.gameObject.SetActive(false);
        if (SM.isSkin("monkey", "monkey2"))
        {
            _littleMonkeyFade.gameObject.SetActive(false);
        }
        else if (SM.isSkin("gunner", "gunner2"))
        {
            _hero.gameObject.SetActive(true);
            _bomb.gameObject.SetActive(false);
        }
    }

    public void hideHeroInfo()
    {
        // Only hides the bar's info part; loadMoveArrow and showHeroInfo show it again.
        _heroInfo.hideInfo();
    }

    public void showFairyFlyPos(Vector3 pos)
    {
        // Needs a fairy skin, since _fairyIcon exists only then; offset 1 keeps the marker below
        // sprites on the same tile.
        _fairyIcon.transform.localPosition = getScreenPosition(pos.x, pos.y);
        _fairyIcon.transform.setLocalZOrder(2000 - 100 * (int)pos.y + 10 * (int)pos.x + 1);
        _fairyIcon.SetActive(true);
    }

    public void hideFairyFlypos()
    {
        _fairyIcon.SetActive(false);
    }

    public void showChargePos(List<Vector3> poslist)
    {
        // Shows one marker for each of the first four positions and hides the rest; two positions
        // show markers 0 and 1 and hide 2 and 3.
        for (int i = 0; i < _changeIcons.Count; i++)
        {
            if (poslist.Count > i)
            {
                _changeIcons[i].transform.localPosition = getScreenPosition(poslist[i].x, poslist[i].y);
                _changeIcons[i].transform.setLocalZOrder(2000 - 100 * (int)poslist[i].y + 10 * (int)poslist[i].x + 1);
                _changeIcons[i].SetActive(true);
            }
            else
            {
                _changeIcons[i].SetActive(false);
            }
        }
    }


    public void hideChargePos()
    {
        // Needs a barserkar skin, since _changeIcons is null otherwise.
        for (int i = 0; i < _changeIcons.Count; i++)
        {
            _changeIcons[i].SetActive(false);
        }
    }

    /// <summary>
    /// Overload for normal steps; passing false keeps step animations and walking sounds.
    /// </summary>
    public void heroMove2NextPoint(List<PathPoint> p, JsonData tiles)
    {
        heroMove2NextPoint(p, tiles, false);
    }

    /// <summary>
    /// 执行完移动，发送一个消息给moveLayer
    /// </summary>
    void heroMoveFinished()
    {
        // Message sent after each animated step or repeated point, separate from "moveFinish" sent
        // by moveFinished at the end of the path.
        SendMessageUpwards("arriveNextPoint");
    }
    public void destoryTrap(JsonData trap)
    {
        // DestroyImmediate removes the object at once, and clearing the slot keeps later calls
        // from touching the destroyed trap. There must be a trap at the tile.
        DestroyImmediate(_objects[trap["x"].ToInt()][trap["y"].ToInt()].trap.gameObject);
        // Only the trap slot is cleared; a monster or potion in the same holder stays.
        _objects[trap["x"].ToInt()][trap["y"].ToInt()].trap = null;
    }

    /// <summary>
    /// 移动到下一个点，并且播放移动过程中的动画
    /// </summary>
    public void heroMove2NextPoint(List<PathPoint> p, JsonData tiles, bool isIce)
    {
        //是否结束动画
        bool bl = true;
        //英雄移动过程
        for (int i = 0; i < p.Count; i++)
        {
            //移动
            if (!p[i].moved)
            {
                // The first point not yet moved is animated and the loop then breaks, so one call
                // moves the hero one step at most; the delayed callbacks below read p[i] after the
                // break, so they see this same step.
                bl = false;

                //根据不同移动模式面向不同方向
                if (p[i].isFly || p[i].isFlash || p[i].isBarserkarCharge)
                {
                    // Fly, flash and charge steps face the stored direction; walking faces the
                    // difference from the previous point, which needs i to be at least 1.
                    _hero.faceTo(cc.p(p[i].direction.x, p[i].direction.y));
                }
                else
                {
                    _hero.faceTo(cc.p(p[i].point.x - p[i - 1].point.x, p[i].point.y - p[i - 1].point.y));
                }

                //播放移动动画
                if (!isIce)
                {
                    //播放角色动画
                    if (p[i].isFly || p[i].isFlash)
                    { }
                    else if (p[i].isBarserkarCharge)
                    {
                        // With isIce set, no step animation or walking sound is played, but the
                        // move tween below still runs, so the hero slides.
                        Tool.playSE("se_charge");
                    }
                    else
                    {
                        _hero.oneStep();
                        Tool.playSE("se_walk2");
                    }
                }

                if (p[i].isFly)
                {
                    _hero.fly();
                    Sequence sequence = DOTween.Sequence();
                    // A fly takes three tweens: 0.5 seconds to one direction step past the
                    // previous point, an instant jump to one step before the target, and 0.5
                    // seconds onto the target; the draw order changes halfway at 0.5 and the step
                    // ends at 1 second.
                    sequence.Append(_hero.transform.DOLocalMove(getScreenPosition(p[i - 1].point.x + p[i].direction.x, p[i - 1].point.y + p[i].direction.y), 0.5f));
                    sequence.Append(_hero.transform.DOLocalMove(getScreenPosition(p[i].point.x - p[i].direction.x, p[i].point.y - p[i].direction.y), 0));
                    sequence.Append(_hero.transform.DOLocalMove(getScreenPosition(p[i].point.x, p[i].point.y), 0.5f));
                    this.scheduleOnce(() =>
                    {
                        _hero.setLocalZOrder(2000 - 100 * (int)p[i].point.y + 10 * (int)p[i].point.x + 5);
                    }, 0.5f);
                    this.scheduleOnce(() =>
                    {
                        heroMoveFinished();
                    }, 1);
                }
                else if (p[i].isFlash)
                {
                    _hero.flash();
                    Sequence sequence = DOTween.Sequence();
                    // A flash moves in 0.25 seconds, updates draw order at 0.1 seconds and reports
                    // the step done at 0.5 seconds.
                    _hero.transform.DOLocalMove(getScreenPosition(p[i].point.x, p[i].point.y), 0.25f);
                    this.scheduleOnce(() =>
                    {
                        _hero.setLocalZOrder(2000 - 100 * (int)p[i].point.y + 10 * (int)p[i].point.x + 5);
                    }, 0.1f);
                    this.scheduleOnce(() =>
                    {
                        heroMoveFinished();
                    }, 0.5f);
                }
                else if (p[i].isBarserkarCharge)
                {
                    // The route is copied so that appending the end point below leaves
                    // p[i].chargeRoute unchanged.
                    JsonData chargePath = Tool.copyJson(p[i].chargeRoute);


                    Vector3 point = cc.point(chargePath[chargePath.Count - 1]["x"].ToInt(), chargePath[chargePath.Count - 1]["y"].ToInt());
                    // The charge overshoots by half a tile along the direction. Example: last
                    // route tile (3, 2) with direction (1, 0) gives an end of (3.5, 2).
                    JsonData end = cc.p(point.x + p[i].direction.x * 0.5f, point.y + p[i].direction.y * 0.5f);
                    chargePath.Add(end);

                    //每一次0.1秒，每一次可能会触发路道，一次对伤害结算
                    int count = chargePath.Count;
                    // count includes the appended end point; a three-tile route gives count 4, so
                    // the hero takes 0.4 seconds out to the end, 0.2 seconds back to the last
                    // route tile, and the step ends at 0.6 seconds.
                    JsonData dest = chargePath[chargePath.Count - 1];
                    Vector3 sprdest = getScreenPosition(dest["x"].ToFloat(), dest["y"].ToFloat());
                    Vector3 spr = getScreenPosition(point.x, point.y);
                    //英雄开始移动动画和人物移动动画
                    var sequence = DOTween.Sequence();
                    sequence.Append(_hero.transform.DOLocalMove(sprdest, count * 0.1f));
                    sequence.Append(_hero.transform.DOLocalMove(spr, 0.2f));
                    _hero.charge(count * 0.1f);
                    //先销毁有陷阱的东西
                    for (int j = 0; j < chargePath.Count - 1; j++)
                    {
                        // Coordinates come from the uncopied route; j stays below count - 1, which
                        // is its length.
                        int x = p[i].chargeRoute[j]["x"].ToInt();
                        int y = p[i].chargeRoute[j]["y"].ToInt();
                        //如果有陷阱
                        if (tiles[x][y]["type"].ToInt() == (int)TILETYPE.TRAP && tiles[x][y]["trap"].isTrue("canMove"))
                        {
                            // Each movable trap on the route is removed at j * 0.1 seconds,
                            // following the hero along the route; traps that cannot move stay.
                            destoryTrapByDelay(tiles, x, y, j);
                        }
                    }


                    for (int j = 0; j < chargePath.Count - 1; j++)
                    {
                        // The copy of j gives each callback its own index; capturing j directly
                        // would leave every callback with the value j has after the loop.
                        int index = j;
                        this.scheduleOnce(() =>
                        {
                            _hero.setLocalZOrder(2000 - 100 * chargePath[index]["y"].ToInt() + 10 * chargePath[index]["x"].ToInt() + 5);
                        }, 0.005f * index);
                    }

                    //执行方法-执行完成
                    this.scheduleOnce(() =>
                    {
                        heroMoveFinished();
                    }, count * 0.1f + 0.2f);
                }
                else
                {
                    // A walking step takes 0.5 seconds; the step ends at the same time as the
                    // tween.
                    _hero.transform.DOLocalMove(getScreenPosition(p[i].point.x, p[i].point.y), 0.5f);

                    //设置排序层级很重要，否则会导致绘画层级混乱，因此需要在一半的时候修改层级
                    this.scheduleOnce(() =>
                    {
                        _hero.setLocalZOrder(2000 - 100 * (int)p[i].point.y + 10 * (int)p[i].point.x + 5);
                    }, 0.25f);
                    this.scheduleOnce(() =>
                    {
                        heroMoveFinished();
                    }, 0.5f);
                }

                //如果包含陷阱，将其销毁
                if (i > 0 && tiles[(int)p[i - 1].point.x][(int)p[i - 1].point.y].isNotNull("trap"))
                {
                    // The trap on the tile just left is destroyed and the shared tiles data is
                    // rewritten to no trap and TILETYPE.NORMAL, so later reads of tiles see the
                    // change.
                    destoryTrap(tiles[(int)p[i - 1].point.x][(int)p[i - 1].point.y]["trap"]);
                    tiles[(int)p[i - 1].point.x][(int)p[i - 1].point.y]["trap"] = null;
                    tiles[(int)p[i - 1].point.x][(int)p[i - 1].point.y]["type"] = (int)TILETYPE.NORMAL;
                }

                //如果有烟雾，销毁之
                if (SM.hasBuff("Smoke", cc.p(p[i - 1].point.x, p[i - 1].point.y)) == 1)
                {
                    // The cloud to hide is found by matching the left tile against the Smoke
                    // buff's "arr" list; its index j is also its index in _smokes, and the search
                    // stops at the first match.
                    JsonData buff = SM.getBuff("Smoke");
                    for (int j = 0; j < buff["arr"].Count; j++)
                    {
                        if (buff["arr"][j]["x"].ToInt() == (int)p[i - 1].point.x && buff["arr"][j]["y"].ToInt() == (int)p[i - 1].point.y)
                        {
                            hideSmoke(j);
                            break;
                        }
                    }
                }

                //英雄小猴子皮肤，更改小猴子的状态（如果有小猴子陪着）
                if (SM.isSkin("monkey", "monkey2") && SM.getStatus()["skinParam"].isTrue("hasSmallMonkey"))
                {
                    // The companion faces along the hero's previous step, which needs at least two
                    // earlier points.
                    if (i >= 2)
                    {
                        _littleMonkey.faceTo(cc.p(p[i - 1].point.x - p[i - 2].point.x, p[i - 1].point.y - p[i - 2].point.y));
                    }
                    // On the first step a hidden companion only turns to face the first step and
                    // appears after 0.5 seconds, when the hero has left the start tile; otherwise
                    // it walks onto the tile the hero just left.
                    if (i == 1 && !_littleMonkey.gameObject.activeSelf)
                    {
                        _littleMonkey.faceTo(cc.p(p[1].point.x - p[0].point.x, p[1].point.y - p[0].point.y));
                        this.scheduleOnce(() =>
                        {
                            _littleMonkey.gameObject.SetActive(true);
                        }, 0.5f);
                    }
                    else
                    {
                        //小猴子走
                        if (!isIce)
                        {
                            _littleMonkey.oneStep();
                            Tool.playSE("se_walk3");
                        }
                        // The companion moves one tile behind the hero, to p[i - 1], in the same
                        // 0.5 seconds as a walking step.
                        _littleMonkey.transform.DOLocalMove(getScreenPosition(p[i - 1].point.x, p[i - 1].point.y), 0.5f);
                        this.scheduleOnce(() =>
                        {
                            _littleMonkey.setLocalZOrder(2000 - 100 * (int)p[i].point.y + 10 * (int)p[i].point.x + 5);
                        }, 0.25f);
                    }
                }

                //如果是英雄炸弹人
                if (SM.isSkin("gunner", "gunner2"))
                {
                    if (i == 1)
                    {
                        // On the first step the bomb is put on the start tile and shown, left
                        // behind where the hero began.
                        _bomb.transform.localPosition = getScreenPosition(p[0].point.x, p[0].point.y);
                        _bomb.toShow();
                    }
                }
                break;
            }
            else
            {
                //如果需要移动多次
                if (p[i].repeatTimes > 0)
                {
                    bl = false;
                    // All points are moved, but this one still has repeats: its counter goes down
                    // by one, it is marked unmoved and flagged as a repeat, and "arriveNextPoint"
                    // is sent at once so the next call moves onto it again.
                    p[i].repeatTimes--;
                    p[i].moved = false;
                    p[i].isRepeat = true;
                    heroMoveFinished();
                    break;
                }
            }
        }

        // bl stays true only when every point is moved and none has repeats left.
        if (bl)
        {
            //移动结束执行的动作（不是路径移动动作）
            this.scheduleOnce(() =>
            {
                // "moveFinish" is sent 0.5 seconds later, giving the companion's final tween time
                // to end.
                moveFinished();
            }, 0.5f);

            //英雄小猴子皮肤，更改小猴子的状态（如果有小猴子陪着）
            if (SM.isSkin("monkey", "monkey2"))
            {
                // The companion's last move needs at least two points; it turns, walks onto the
                // final tile, starts its fade and then sends "tileDropByMonkey" with the
                // second-to-last point.
                _littleMonkey.faceTo(cc.p(p[p.Count - 1].point.x - p[p.Count - 2].point.x, p[p.Count - 1].point.y - p[p.Count - 2].point.y));
                _littleMonkey.oneStep();
                _littleMonkey.toFade();
                Tool.playSE("se_walk3");
                _littleMonkey.transform.DOLocalMove(getScreenPosition(p[p.Count - 1].point.x, p[p.Count - 1].point.y), 0.5f);
                this.scheduleOnce(() =>
                {
                    _littleMonkey.setLocalZOrder(2000 - 100 * (int)p[p.Count - 1].point.y + 10 * (int)p[p.Count - 1].point.x + 5);
                }, 0.25f);
                SendMessageUpwards("tileDropByMonkey", cc.p(p[p.Count - 2].point).ToJson());
            }
        }
    }

    void destoryTrapByDelay(JsonData tiles, int x, int y, int j)
    {
        // Delay of j * 0.1 seconds per route index; like the step code, it writes null and
        // TILETYPE.NORMAL into the shared tiles data.
        this.scheduleOnce(() =>
           {
               destoryTrap(tiles[x][y]["trap"]);
               tiles[x][y]["trap"] = null;
               tiles[x][y]["type"] = (int)TILETYPE.NORMAL;
           }, j * 0.1f);
    }

    void moveFinished()
    {
        // Sent once per finished path, from the end branch of heroMove2NextPoint.
        SendMessageUpwards("moveFinish");
    }

    /// <summary>
    /// 展示英雄被动展示
    /// </summary>
    /// <param name="passive">Passive.</param>
    public void showPassiveAction(string passive)
    {
        // Passes straight to the live hero sprite.
        _hero.showPassiveAction(passive);
    }

    /// <summary>
    /// 英雄在移动过程中空血
    /// </summary>
    public void heroHurtByStep(int damage, int hp, float x, float y)
    {
        //播放英雄计算时即将死亡的流程
        clearCharSE();
        // Direction 0 and the purple colour are fixed; ishero is true, so if hp reaches 0 the hero
        // is hidden and broken into pieces but never destroyed.
        hurtObj(_hero.gameObject, damage, hp, 0, x, y, false, false, "purple", true, false, false, false);
        playCharSE();
    }

    /// <summary>
    /// Starts a new sound batch; hurtObj only sets flags, and playCharSE afterwards plays them.
    /// </summary>
    void clearCharSE()
    {
        //角色之间的准备
        _setypes = new SeType();
    }

    /// <summary>
    /// Several sounds can play together, for example a hit on one object and a block on another in
    /// the same batch; their order here is fixed.
    /// </summary>
    void playCharSE()
    {
        if (_setypes.onhit)
        {
            Tool.playSE("se_onhit");
        }
        if (_setypes.dead)
        {
            Tool.playSE("se_dead");
        }
        if (_setypes.block)
        {
            Tool.playSE("se_block");
        }
        if (_setypes.heal)
        {
            Tool.playSE("se_heal");
        }
        if (_setypes.invalid)
        {
            Tool.playSE("se_invalidattack");
        }
    }

    /// <summary>
    /// Plays one hit result on obj: damage above 0 shows a hit and either shakes a survivor or
    /// breaks it into pieces at hp 0 or below; damage 0 is a block or an invalid attack; negative
    /// damage is a heal. Only _setypes is changed for sound.
    /// </summary>
    void hurtObj(GameObject obj, int damage, int hp, int direction, float x, float y, bool isBigBoss, bool isShowHurt, string color, bool ishero, bool isblock, bool isinvalid, bool istrap)
    {
        //如果掉血
        if (damage > 0)
        {
            //绘制掉血特效
            if (isblock)
            {
                //如果是被格挡掉的血
                obj.GetComponent<Hurt>().setHurt("attack_guard", isBigBoss, isShowHurt);
            }
            else
            {
                // The effect name is built from color, for example "attack_damage_purple" for step
                // damage.
                obj.GetComponent<Hurt>().setHurt("attack_damage_" + color, isBigBoss, isShowHurt);
            }

            //怪物-如果没死，怪物进行移动
            if (hp > 0)
            {
                // A blocked hit that still took damage plays the block sound instead of the hit
                // sound.
                if (isblock)
                {
                    _setypes.block = true;
                }
                else
                {
                    _setypes.onhit = true;
                }
                Sequence sequence = DOTween.Sequence();
                // The shake moves down-left 0.111, up-right 0.222 and down-left 0.111 again in 0.2
                // seconds, summing to zero, so obj ends where it started.
                sequence.Append(obj.transform.DOBlendableLocalMoveBy(Vector3.down * 0.111111111f + Vector3.left * 0.111111111f, 0.05f));
                sequence.Append(obj.transform.DOBlendableLocalMoveBy(Vector3.up * 0.222222222f + Vector3.right * 0.222222222f, 0.1f));
                sequence.Append(obj.transform.DOBlendableLocalMoveBy(Vector3.down * 0.111111111f + Vector3.left * 0.111111111f, 0.05f));
            }
            //怪物-如果没血，怪物死亡
            else
            {
                // At hp 0 or below the object is hidden at once and its pieces, taken from its
                // Trap, HeroSpr or Monster component in that priority, play from the tile.
                _setypes.onhit = true;

                //隐藏obj
                obj.SetActive(false);

                //初始化碎片
                List<Color32> arr;
                if (istrap) { arr = obj.GetComponent<Trap>().getPieces(); }
                else if (ishero) { arr = obj.GetComponent<HeroSpr>().getPieces(); }
                else
                {
                    arr = obj.GetComponent<Monster>().getPieces();
                }
                for (int s = 0; s < arr.Count; s++)
                {
                    Piece sprite = Piece.getOrCreateSprite(this);
                    // A big boss breaks apart at x + 1, matching the tile its sprite was drawn on.
                    if (isBigBoss)
                    {
                        sprite.play(arr[s], x + 1, y, isBigBoss);
                    }
                    else
                    {
                        sprite.play(arr[s], x, y, isBigBoss);
                    }
                }

                //淡出bossHp
                if (isBigBoss)
                {
                    // The boss bar fades to 0 over 1 second; it is never destroyed here.
                    _bossHp.transform.DOFadeWithChildren(0, 1);
                }

                if (istrap)
                {
                    // After 0.5 seconds the trap object is destroyed. If a potion waits on the
                    // tile, only the trap slot is cleared and the potion is shown; otherwise the
                    // whole holder is replaced.
                    this.scheduleOnce(() =>
                    {
                        DestroyImmediate(_objects[(int)x][(int)y].trap.gameObject);
                        if (_objects[(int)x][(int)y].obj)
                        {
                            _objects[(int)x][(int)y].trap = null;
                            _objects[(int)x][(int)y].obj.gameObject.SetActive(true);
                        }
                        else
                        {
                            _objects[(int)x][(int)y] = new AbyssObject();
                        }
                    }, 0.5f);
                }
                else if (!ishero)
                {
                    // A dead monster loses its sprite and info bar after 0.5 seconds, and its
                    // holder is replaced, which also drops any trap or potion reference on that
                    // tile.
                    this.scheduleOnce(() =>
                    {
                        DestroyImmediate(_objects[(int)x][(int)y].monster.gameObject);
                        DestroyImmediate(_objects[(int)x][(int)y].info.gameObject);
                        _objects[(int)x][(int)y] = new AbyssObject();
                    }, 0.5f);
                }
            }
        }
        else
        {
            if (damage == 0)
            {
                // An invalid attack shakes obj left 0.667 and down 0.444, then back by the same
                // amounts, ending at its start.
                if (isinvalid)
                {
                    _setypes.invalid = true;
                    Sequence sequence = DOTween.Sequence();
                    sequence.Append(obj.transform.DOBlendableLocalMoveBy(Vector3.left * 0.666666667f + Vector3.down * 0.444444445f, 0.1f));
                    sequence.Append(obj.transform.DOBlendableLocalMoveBy(Vector3.right * 0.666666667f + Vector3.up * 0.444444445f, 0.1f));
                }
                else
                {
                    _setypes.block = true;
                    obj.GetComponent<Hurt>().setHurt("attack_guard", isBigBoss, isShowHurt);
                }

            }
            //回血
            else
            {
                // Negative damage means a heal, shown with the heal effect and sound.
                _setypes.heal = true;
                obj.GetComponent<Hurt>().setHurt("attack_heal", isBigBoss, isShowHurt);
            }
        }
    }

    /// <summary>
    /// 拾取道具
    /// </summary>
    public void getItem(JsonData param)
    {
        // The pickup sound plays even when the tile holds no potion.
        Tool.playSE("se_potion");
        //位置
        int x = param["x"].ToInt();
        int y = param["y"].ToInt();
        //获取掉落容器
        Potion potion = _objects[x][y].obj;
        // The slot is cleared after get, so a second call for the same tile only plays the sound.
        if (potion != null)
        {
            potion.get();
            _objects[x][y].obj = null;
        }
    }

    /// <summary>
    /// 翻到下一个楼层
    /// </summary>
    public void toNextFloor()
    {
        // Plays the run sound and hands the floor change to the hero sprite.
        Tool.playSE("se_run");
        _hero.toNextFloor();
    }

    /// <summary>
    /// 更新攻防数值
    /// </summary>
    public void updateMonstersAttAndDef(JsonData monsters)
    {
        for (int i = 0; i < monsters.Count; i++)
        {
            // Living monsters without an info bar at their tile are skipped.
            if (!monsters[i].isTrue("isdead") && _objects[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt()].info != null)
            {
                _objects[monsters[i]["x"].ToInt()][monsters[i]["y"].ToInt()].info.updateAttAndDef(monsters[i]);
            }
        }
    }

    /// <summary>
    /// 根据json，执行移动的掉血
    /// </summary>
    public void showHurt(JsonData damages)
    {
        // Opens a sound batch, applies every damage entry, then plays each flagged sound once.
        clearCharSE();
        //攻克属性动画，数量
        for (int i = 0; i < damages.Count; i++)
        {
            GameObject gameObject;
            bool isBigBoss = false;
            int x = damages[i]["x"].ToInt();
            int y = damages[i]["y"].ToInt();
            bool isshake = false;
            bool istrap = false;
            //攻克属性动画，方向
            if (damages[i]["t"].ToString() == "m")
            {
                // Entry type "m" is a monster; its info bar gets the new hp before the hit plays,
                // and a big boss also updates the boss bar from info.getMaxHP rather than from the
                // entry.
                gameObject = _objects[x][y].monster.gameObject;
                MonsterInfo info = _objects[x][y].info;
                isBigBoss = info.isBigBoss();

                //更新怪物状态栏
                info.updateHP(damages[i]["hp"].ToInt());

                //SetBossInfo
                if (isBigBoss)
                {
                    if (info.getName() == "tartarus")
                    {
                        _bossHp.setString("???");
                    }
                    else
                    {
                        _bossHp.setString(damages[i]["hp"] + " / " + info.getMaxHP());
                    }

                    //更新血条
                    float percent = damages[i]["hp"].ToFloat() / info.getMaxHP();

                    _bossHp.scaleTo(percent);
                }
            }
            else if (damages[i]["t"].ToString() == "t")
            {
                // Type "t" is a trap at the entry's tile and "bomb" is the gunner bomb; both pass
                // istrap, so a kill reads pieces from a Trap component and clears the trap slot at
                // x and y.
                gameObject = _objects[x][y].trap.gameObject;
                istrap = true;
            }
            else if (damages[i]["t"].ToString() == "bomb")
            {
                gameObject = _bomb.gameObject;
                istrap = true;
            }
            else
            {
                // Any other type is the hero; isshake is passed as the ishero argument, so the
                // hero is hidden but not destroyed on death.
                gameObject = _hero.gameObject;
                isshake = true;
            }

            // Fields read per entry: "d" damage, "hp" remaining, "ad" direction, "c" colour, plus
            // the optional "isblock" and "isinvalid" flags.
            hurtObj(gameObject, damages[i]["d"].ToInt(), damages[i]["hp"].ToInt(), damages[i]["ad"].ToInt(), x, y, isBigBoss, true, damages[i]["c"].ToString(), isshake, damages[i].isTrue("isblock"), damages[i].isTrue("isinvalid"), istrap);
        }
        playCharSE();
    }

    /// <summary>
    /// 杀死史莱姆王
    /// </summary>
    public void killSlimeKing(JsonData damage, params JsonData[] mons)
    {

        //位置
        int x = damage["x"].ToInt();
        // Replaces the boss at x and y with the monsters in mons: the old sprite and bar are
        // destroyed after 0.25 seconds, new monsters fade and jump in, and the grid is switched to
        // them at 0.25 seconds by changeSlime.
        int y = damage["y"].ToInt();

        //杀死原来的怪
        GameObject gameObject = _objects[x][y].monster.gameObject;
        MonsterInfo info = _objects[x][y].info;
        Destroy(gameObject, 0.25f);
        Destroy(info.gameObject, 0.25f);
        // updateHP runs before Destroy takes effect, since Destroy with a delay keeps the objects
        // alive until then.
        info.updateHP(damage["hp"].ToInt());

        //SetBossInfo
        _bossHp.setString(damage["hp"] + " / " + info.getMaxHP());

        //更新血条
        float percent = damage["hp"].ToFloat() / info.getMaxHP();

        _bossHp.scaleTo(percent);
        // Unlike showHurt, the bar text here always shows numbers and the bar always fades,
        // without a name check.
        _bossHp.transform.DOFadeWithChildren(0, 1);

        if (damage.isTrue("isblock"))
        {
            gameObject.GetComponent<Hurt>().setHurt("attack_guard", true, true);
        }
        else
        {
            gameObject.GetComponent<Hurt>().setHurt("attack_damage_" + damage["c"], true, true);
        }
        Tool.playSE("se_onhit");

        Vector3 originalPos = gameObject.transform.localPosition;
        // A single jump of height 32/36 back to the same position in 0.25 seconds, timed with the
        // Destroy calls above.
        gameObject.transform.DOLocalJump(originalPos, 32f / 36f, 1, 0.25f);

        //重新生成怪物
        AbyssObject[] newObjs;
        newObjs = new AbyssObject[mons.Length];
        for (int i = 0; i < mons.Length; i++)
        {
            //为每一个怪物
            newObjs[i] = new AbyssObject();

            //获取怪物的信息
            x = mons[i]["x"].ToInt();
            y = mons[i]["y"].ToInt();
            // Each new monster is a fresh sprite and hidden info bar at its own x and y, without
            // the big-boss offset.
            iMonster monsterInfo = I.MONSTERS[mons[i]["name"].ToString()];

            //加载文件
            var skinLable = (GameObject)Resources.Load("Prefabs/Monster");
            var go = Instantiate(skinLable, transform);
            go.GetComponent<Monster>().setInfo(monsterInfo, mons[i]);
            Vector3 point = getScreenPosition(x, y);
            go.transform.localPosition = point;
            go.GetComponent<Monster>().setLocalZOrder(2000 - 100 * y + 10 * x + 5);

            //加入objs，让角色重新将其找到，不然将不知道怪物的存在
            newObjs[i].monster = go.GetComponent<Monster>();

            //怪物的出现动画（）
            go.transform.setOpacity(0);
            go.transform.DOFadeWithChildren(1, 1f / 8);
            // New monsters fade in over 1/8 second while jumping 40 units high in place over 0.25
            // seconds.
            go.transform.DOLocalJump(point, 40f, 1, 0.25f);

            //额外添加info
            skinLable = (GameObject)Resources.Load("Prefabs/MonsterInfo");
            go = Instantiate(skinLable, transform);
            go.GetComponent<MonsterInfo>().setInfo(mons[i], monsterInfo.isBigBoss());
            go.SetActive(false);
            point = getScreenPosition(x, y);
            go.transform.localPosition = point;
            go.GetComponent<MonsterInfo>().setLocalZOrder(2500 + 100 * y - 10 * x);
            newObjs[i].info = go.GetComponent<MonsterInfo>();
        }

        // At 1/8 second the old boss fades and its bar hides while the new bars appear, before the
        // old objects are destroyed at 0.25 seconds.
        this.scheduleOnce(() =>
        {
            gameObject.transform.DOFadeWithChildren(0, 1f / 8);
            info.gameObject.SetActive(false);

            //开启info
            for (int i = 0; i < newObjs.Length; i++)
            {
                newObjs[i].info.gameObject.SetActive(true);
            }
        }, 1f / 8);


        // The grid switch is delayed to 0.25 seconds, when the old boss objects are destroyed, so
        // lookups meanwhile still reach the old boss.
        this.scheduleOnce(() =>
        {
            changeSlime(mons, newObjs);
        }, 0.25f);
    }

    void changeSlime(JsonData[] mons, AbyssObject[] newObjs)
    {
        // mons and newObjs share indexes, so entry i of mons gives the tile for newObjs[i]; trap
        // and potion slots on those tiles are kept.
        for (int i = 0; i < newObjs.Length; i++)
        {
            //为每一个怪物
            JsonData tileInfo = mons[i];
            int x = tileInfo["x"].ToInt();
            int y = tileInfo["y"].ToInt();
            _objects[x][y].monster = newObjs[i].monster;
            _objects[x][y].info = newObjs[i].info;
        }
    }

    /// <summary>
    /// 杀死泰坦
    /// </summary>
    public void killTartarus(JsonData damage)
    {
        // Does not destroy the monster or its bar and leaves the bar text unchanged; only the bar
        // scale updates at once, and the sprite is hidden 4.5 seconds later.
        int x = damage["x"].ToInt();
        int y = damage["y"].ToInt();

        //杀死原来的怪
        GameObject gameObject = _objects[x][y].monster.gameObject;
        MonsterInfo info = _objects[x][y].info;
        info.updateHP(damage["hp"].ToInt());

        //泰坦不进行动画处理

        //更新血条
        float percent = damage["hp"].ToFloat() / info.getMaxHP();

        _bossHp.scaleTo(percent);

        Tool.playSE("se_onhit");

        GameObject go = Instantiate(_deadLight, transform);
        // The light is centred at (x + 0.5, y + 0.5) and raised by 1 local unit on y.
        Vector3 point = getScreenPosition(damage["x"].ToInt() + 0.5f, damage["y"].ToInt() + 0.5f) + new Vector3(0, 1, 0);
        go.transform.localPosition = point;

        //4.5秒左右开始爆炸
        this.scheduleOnce(() =>
        {
            // The delay comes after the light is created; at 4.5 seconds the sprite is hidden,
            // breaks apart at x + 1 like other big bosses, and the boss bar fades.
            gameObject.SetActive(false);
            List<Color32> arr = gameObject.GetComponent<Monster>().getPieces();
            for (int i = 0; i < arr.Count; i++)
            {
                Piece sprite = Piece.getOrCreateSprite(this);
                sprite.play(arr[i], x + 1, y, true);
            }

            //淡出bossHp
            _bossHp.transform.DOFadeWithChildren(0, 1);
        }, 4.5f);

    }

    /// <summary>
    /// 生成之前消失的陷阱
    /// </summary>
    public void createTrap(JsonData tiles)
    {
        // Rebuilds every tile flagged "drop" whose type is TRAP, hidden at first, and shows them
        // all together after 0.8 seconds.
        List<GameObject> arr = new List<GameObject>();
        for (int i = 0; i < tiles.Count; i++)
        {
            for (int j = 0; j < tiles[i].Count; j++)
            {
                //如果有要掉落的陷阱
                if (tiles[i][j].isTrue("drop") && tiles[i][j]["type"].ToInt() == (int)TILETYPE.TRAP)
                {
                    // An existing trap reference at the tile is overwritten without destroying its
                    // object.
                    JsonData tileInfo = tiles[i][j];
                    //添加一个陷阱
                    var skinLable = (GameObject)Resources.Load("Prefabs/Trap");
                    var go = Instantiate(skinLable, transform);
                    go.GetComponent<Trap>().setInfo(tileInfo["trap"]);
                    Vector3 point = getScreenPosition(i, j);
                    go.transform.localPosition = point;
                    go.GetComponent<Trap>().setLocalZOrder(2000 - 100 * j + 10 * i + 5);
                    _objects[i][j].trap = go.GetComponent<Trap>();
                    go.SetActive(false);
                    arr.Add(go);
                }
            }
        }

        if (arr.Count > 0)
        {
            this.scheduleOnce(() =>
            {
                for (int i = 0; i < arr.Count; i++)
                {
                    // The check skips traps destroyed during the 0.8 second wait, since a
                    // destroyed Unity object tests false.
                    if (arr[i])
                    {
                        arr[i].SetActive(true);
                    }
                }
            }, 0.8f);
        }
    }


    /// <summary>
    /// 销毁之前的怪物，并生成新的怪物
    /// </summary>
    public void DropNewMonsters(JsonData monsters)
    {
        // newObjs keeps the new bars so the delayed callback can scale them back up; the grid
        // itself is updated right away.
        AbyssObject[] newObjs;
        newObjs = new AbyssObject[monsters.Count];

        for (int i = 0; i < monsters.Count; i++)
        {
            //为每一个怪物
            newObjs[i] = new AbyssObject();

            //获取怪物的信息
            iMonster monsterInfo = I.MONSTERS[monsters[i]["name"].ToString()];
            int x = monsters[i]["x"].ToInt();
            int y = monsters[i]["y"].ToInt();
            //加载文件
            var skinLable = (GameObject)Resources.Load("Prefabs/Monster");
            var go = Instantiate(skinLable, transform);
            go.GetComponent<Monster>().setInfo(monsterInfo, monsters[i]);
            Vector3 point = getScreenPosition(x, y);
            // A big boss is drawn one tile along x, like in setObject.
            if (monsterInfo.isBigBoss())
            {
                point = getScreenPosition(x + 1, y);
            }

            // The drop starts 1300/90, about 14.44 units, above the tile.
            go.transform.localPosition = point + new Vector3(0, 1f * 1300 / 90, 0);
            go.GetComponent<Monster>().setLocalZOrder(2000 - 100 * y + 10 * x + 5);

            //加入objs，让角色重新将其找到，不然将不知道怪物的存在
            _objects[x][y].monster = go.GetComponent<Monster>();
            // Any monster and bar already stored at the tile are replaced in the grid but not
            // destroyed.
            newObjs[i].monster = go.GetComponent<Monster>();


            //怪物的出现动画（我们知道故事怪物是是从上往下掉的）
            Sequence sequence = DOTween.Sequence();
            // The fall takes 0.2 seconds to 0.222 below the tile, bounces 0.05 seconds to 0.222
            // above, and settles in 0.1 seconds, 0.35 seconds in total.
            sequence.Append(go.transform.DOLocalMoveY(point.y - 0.222222222f, 0.2f));
            sequence.Append(go.transform.DOLocalMoveY(point.y + 0.222222222f, 0.05f));
            sequence.Append(go.transform.DOLocalMoveY(point.y, 0.1f));

            //额外添加state
            skinLable = (GameObject)Resources.Load("Prefabs/MonsterInfo");
            go = Instantiate(skinLable, transform);
            go.GetComponent<MonsterInfo>().setInfo(monsters[i], monsterInfo.isBigBoss());
            if (monsterInfo.isBigBoss()) { point = getScreenPosition(x, y + 1); }
            go.transform.localPosition = point;
            go.GetComponent<MonsterInfo>().setLocalZOrder(2500 + 100 * y - 10 * x);
            // The bar starts at scale zero and is restored to one at 0.2 seconds, when the landing
            // sound plays.
            go.transform.localScale = Vector3.zero;
            _objects[x][y].info = go.GetComponent<MonsterInfo>();
            newObjs[i].info = go.GetComponent<MonsterInfo>();
        }

        this.scheduleOnce(() =>
        {
            Tool.playSE("se_toground");
            for (int i = 0; i < newObjs.Length; i++)
            {
                newObjs[i].info.transform.localScale = Vector3.one;
            }
        }, 0.2f);
    }

    /// <summary>
    /// Plays a charge for the live hero without a step: out to the last point of chargePath in
    /// distance * 0.1 seconds, then 0.2 seconds to destination. Example: distance 3 gives 0.3 plus
    /// 0.2 seconds. It sends no message and removes no traps.
    /// </summary>
    public void charge(Vector3 destination, JsonData chargePath, float distance)
    {
        Tool.playSE("se_charge");
        JsonData newTiles = JsonMapper.ToObject("[]");
        JsonData direction = JsonMapper.ToObject("[]");


        JsonData dest = chargePath[chargePath.Count - 1];
        Vector3 sprdest = getScreenPosition(dest["x"].ToFloat(), dest["y"].ToFloat());
        Vector3 spr = getScreenPosition(destination.x, destination.y);
        //英雄开始移动动画和人物移动动画
        var sequence = DOTween.Sequence();
        sequence.Append(_hero.transform.DOLocalMove(sprdest, distance * 0.1f));
        sequence.Append(_hero.transform.DOLocalMove(spr, 0.2f));
        _hero.charge(distance * 0.1f);



        // Draw order follows the route entries except the last, one callback per entry; index
        // holds the copy of j each callback reads.
        for (int j = 0; j < chargePath.Count - 1; j++)
        {
            int index = j;
            this.scheduleOnce(() =>
            {
                _hero.setLocalZOrder(2000 - 100 * (int)chargePath[index]["y"].ToInt() + 10 * (int)chargePath[index]["x"].ToInt() + 5);
            }, 0.005f * index);
        }
    }

    /// <summary>
    ///  墓碑变成怪物
    /// </summary>
    public void tombToMonster(JsonData tomb, JsonData mon)
    {
        // Shakes the tomb trap, destroys it after 0.5 seconds, and at 0.2 seconds breaks it into
        // pieces and puts the monster from mon on its tile.
        Trap t = _objects[tomb["x"].ToInt()][tomb["y"].ToInt()].trap;
        Sequence sequence = DOTween.Sequence();
        // Offsets in 45ths: -2, +4, -4, +4, -4, +2 on x and twice that on y, summing to zero so
        // the tomb ends at its start within 0.5 seconds.
        sequence.Append(t.transform.DOBlendableLocalMoveBy(cc.point(-2.0f / 45, -4.0f / 45), 0.05f));
        sequence.Append(t.transform.DOBlendableLocalMoveBy(cc.point(4.0f / 45, 8.0f / 45), 0.1f));
        sequence.Append(t.transform.DOBlendableLocalMoveBy(cc.point(-4.0f / 45, -8.0f / 45), 0.1f));
        sequence.Append(t.transform.DOBlendableLocalMoveBy(cc.point(4.0f / 45, 8.0f / 45), 0.1f));
        sequence.Append(t.transform.DOBlendableLocalMoveBy(cc.point(-4.0f / 45, -8.0f / 45), 0.1f));
        sequence.Append(t.transform.DOBlendableLocalMoveBy(cc.point(2.0f / 45, 4.0f / 45), 0.05f));

        Destroy(t.gameObject, 0.5f);
        // At 0.2 seconds the tomb still exists, so its pieces can be read; the whole tomb holder
        // is replaced before the new monster is stored.
        this.scheduleOnce(() =>
        {
        //首先变成碎片
        for (int i = 0; i < t.getPieces().Count; i++)
            {
                Piece sprite = Piece.getOrCreateSprite(this);
                sprite.play(t.getPieces()[i], tomb["x"].ToInt(), tomb["y"].ToInt(), false);
            }
        //刷新数据
        _objects[tomb["x"].ToInt()][tomb["y"].ToInt()] = new AbyssObject();

        //生成怪物
        int x = mon["x"].ToInt();
            int y = mon["y"].ToInt();

            iMonster monsterInfo = I.MONSTERS[mon["name"].ToString()];

        //加载文件
        var skinLable = (GameObject)Resources.Load("Prefabs/Monster");
            // The new monster fades in over 0.5 seconds; its bar stays hidden until 0.5 seconds
            // after that, 0.7 seconds after the call.
            var go = Instantiate(skinLable, transform);
            go.GetComponent<Monster>().setInfo(monsterInfo, mon);
            Vector3 point = getScreenPosition(x, y);
            go.transform.localPosition = point;
            go.GetComponent<Monster>().setLocalZOrder(2000 - 100 * y + 10 * x + 5);

            _objects[x][y].monster = go.GetComponent<Monster>();
            go.transform.setOpacity(0);
            go.transform.DOFadeWithChildren(1, 0.5f);

            //额外添加info（怪物信息栏）
            skinLable = (GameObject)Resources.Load("Prefabs/MonsterInfo");
            go = Instantiate(skinLable, transform);
            go.GetComponent<MonsterInfo>().setInfo(mon, monsterInfo.isBigBoss());
            go.transform.localPosition = point;
            go.GetComponent<MonsterInfo>().setLocalZOrder(2500 + 100 * y - 10 * x);
            go.SetActive(false);
            _objects[x][y].info = go.GetComponent<MonsterInfo>();

            //0.5秒才显示怪物信息栏
            this.scheduleOnce(() =>
             {
                 go.SetActive(true);
             }, 0.5f);

        }, 0.2f);
    }

    /// <summary>
    /// 根据数组直接生成陷阱
    /// </summary>
    public void createTrapsByArrays(JsonData array, JsonData tiles, bool isDrop)
    {
        // The array only supplies x and y; the trap data and the choice between the Tomb and Trap
        // prefabs come from tiles at that position.
        for (int i = 0; i < array.Count; i++)
        {
            JsonData tileInfo = array[i];
            Trap trap = null;
            GameObject skinLable;

            if (tiles[tileInfo["x"].ToInt()][tileInfo["y"].ToInt()]["trap"]["name"].ToString() == "tomb")
            {
                skinLable = (GameObject)Resources.Load("Prefabs/Tomb");
            }
            else
            {
                skinLable = (GameObject)Resources.Load("Prefabs/Trap");
            }

            trap = Instantiate(skinLable, transform).GetComponent<Trap>();
            trap.setInfo(tiles[tileInfo["x"].ToInt()][tileInfo["y"].ToInt()]["trap"]);
            Vector3 screen = getScreenPosition(tileInfo["x"].ToInt(), tileInfo["y"].ToInt());
            //设置位置
            trap.transform.localPosition = screen;
            trap.setLocalZOrder(2000 - 100 * tileInfo["y"].ToInt() + 10 * tileInfo["x"].ToInt() + 5);

            // With isDrop the trap starts 1300/90 units above its tile and falls in 0.25 seconds,
            // bounces and settles after 0.4 seconds in total; one landing sound plays at 0.25
            // seconds for the whole array.
            if (isDrop)
            {
                trap.transform.localPosition += new Vector3(0, 1f * 1300 / 90, 0);
                Sequence sequence = DOTween.Sequence();
                sequence.Append(trap.transform.DOLocalMoveY(screen.y - 0.222222222f, 0.25f));
                sequence.Append(trap.transform.DOLocalMoveY(screen.y + 0.222222222f, 0.05f));
                sequence.Append(trap.transform.DOLocalMoveY(screen.y, 0.1f));
            }
            // Any trap already stored at the tile is replaced in the grid without being destroyed.
            _objects[tileInfo["x"].ToInt()][tileInfo["y"].ToInt()].trap = trap;
        }
        if (isDrop)
        {
            this.scheduleOnce(() =>
            {
                Tool.playSE("se_toground");
            }, 0.25f);
        }
    }


    /// <summary>
    /// Removes the trap objects of every TRAP tile marked "canMove"; the tiles data is not changed,
    /// so createAllTrap can rebuild the same traps from it.
    /// </summary>
    public void destoryAllTraps(JsonData tiles)
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            for (int j = 0; j < tiles[i].Count; j++)
            {
                //如果有陷阱
                if (tiles[i][j]["type"].ToInt() == (int)TILETYPE.TRAP && tiles[i][j]["trap"].isTrue("canMove"))
                {
                    // Each such tile must have a trap object, since destoryTrap reads the trap
                    // slot directly.
                    destoryTrap(tiles[i][j]["trap"]);
                }
            }
        }
    }

    public void bossSkill(JsonData boss)
    {
        _objects[boss["x"].ToInt()][boss["y"].ToInt()].monster.castSkill();
    }

    /// <summary>
    /// Counterpart of destoryAllTraps: makes a trap for every TRAP tile marked "canMove", loading
    /// the prefab once before the loops.
    /// </summary>
    public void createAllTrap(JsonData tiles)
    {
        GameObject skinLable = (GameObject)Resources.Load("Prefabs/Trap");
        for (int i = 0; i < tiles.Count; i++)
        {
            for (int j = 0; j < tiles[i].Count; j++)
            {
                if (tiles[i][j]["type"].ToInt() == (int)TILETYPE.TRAP && tiles[i][j]["trap"].isTrue("canMove"))
                {
                    Trap trap = Instantiate(skinLable, transform).GetComponent<Trap>();
                    trap.setInfo(tiles[i][j]["trap"]);
                    Vector3 screen = getScreenPosition(i, j);
                    //设置位置
                    trap.transform.localPosition = screen;
                    trap.setLocalZOrder(2000 - 100 * j + 10 * i + 5);
                    // Does not check for an existing trap at the tile, so calling it while traps
                    // exist replaces their references.
                    _objects[i][j].trap = trap;
                }
            }
        }
    }

    public void showTarget(int x, int y, bool isBigBoss)
    {
        _objects[x][y].monster.showTarget(isBigBoss);
    }

    public void removeTarget(int x, int y)
    {
        // Requires a monster at x and y.
        _objects[x][y].monster.removeTarget();
    }

    /// <summary>
    /// 显示一个持续在角色身体上的buff
    /// </summary>
    public void castSkill(string png)
    {
        // Skipped when the hero is inactive, for example after its death hid it.
        if (_hero.gameObject.activeSelf)
        {
            _hero.castSkill(png);
        }
    }

    /// <summary>
    /// 渲染烟雾
    /// </summary>
    public void showSmoke(JsonData arr)
    {
        // Replaces the list without hiding earlier clouds; hideAllSmoke should run first if clouds
        // already exist.
        _smokes = new List<GameObject>();
        GameObject skinLable = (GameObject)Resources.Load("Prefabs/Smoke");
        for (int i = 0; i < arr.Count; i++)
        {
            GameObject smoke = Instantiate(skinLable, transform);
            smoke.GetComponent<Smoke>().setPosition(getScreenPosition(arr[i]["x"].ToFloat(), arr[i]["y"].ToFloat()));
            // Offset 8 places smoke above sprites and drops but below move and path markers on the
            // same tile.
            smoke.GetComponent<Smoke>().setLocalZOrder(2000 - 100 * arr[i]["y"].ToInt() + 10 * arr[i]["x"].ToInt() + 8);
            smoke.GetComponent<Smoke>().show();
            _smokes.Add(smoke);
        }
    }

    /// <summary>
    /// 销毁所有烟雾
    /// </summary>
    public void hideAllSmoke()
    {
        // Hides each remaining cloud by index, then starts an empty list, so later hideSmoke
        // indexes only match clouds from the next showSmoke.
        if (_smokes.Count > 0)
        {
            for (int i = 0; i < _smokes.Count; i++)
            {
                hideSmoke(i);
            }
        }
        _smokes = new List<GameObject>();
    }

    /// <summary>
    /// 隐藏一个烟雾
    /// </summary>
    public void hideSmoke(int i)
    {
        // Clearing the slot instead of removing it keeps the indexes of the other clouds aligned
        // with the buff list; a second call for the same index does nothing.
        if (_smokes[i] != null)
        {
            _smokes[i].GetComponent<Smoke>().hide();
            _smokes[i] = null;
        }
    }

    /// <summary>
    /// 更新炸弹伤害
    /// </summary>
    public void updateBomb(int dmg)
    {
        // Needs a gunner skin, since _bomb exists only then.
        _bomb.updateDmg(dmg);
    }

    /// <summary>
    /// 炸弹爆炸
    /// </summary>
    public void bombBlast()
    {
        _bomb.blast();
    }

    /// <summary>
    /// Places a blast on every tile in row x or column y, the target tile included, except tiles
    /// whose type is 4. On a 3 by 3 grid with x = 1 and y = 1 that is 5 blasts at most.
    /// </summary>
    public void showBlast(int x, int y, JsonData tiles)
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            for (int j = 0; j < tiles[i].Count; j++)
            {
                if (i == x || j == y)
                {
                    if (tiles[i][j]["type"].ToInt() != 4)
                    {
                        GameObject go = Instantiate(_blast, transform);
                        // Each blast is raised by 11/9 units; the instances are not tracked in
                        // this class.
                        go.transform.localPosition = getScreenPosition(i, j) + new Vector3(0, 11f / 9, 0);
                        go.transform.setLocalZOrder(2000 - 100 * j + 10 * i + 8);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Holder for the objects on one tile; hurtObj, tombToMonster and others replace it with a
    /// fresh one to clear every slot at once.
    /// </summary>
    class AbyssObject
    {
        public Monster monster;

        public MonsterInfo info;

        public Trap trap;

        /// <summary>
        /// The tile's drop, hidden until its trap is destroyed; getItem collects it and clears the
        /// slot.
        /// </summary>
        public Potion obj;
    }
}
