/*
 * Resolves the hero's arrival at step currentStepNum of the current path. It builds an attack-area
 * grid from the tile's color, picks up a potion, and lets tile-bound passives and skins change the
 * hero status (istatus) and the monsters. Every strike goes into the heroAttacks JSON array:
 * target is a monster index (0 or more), -1 for strikes not aimed at a monster, -2 for the start
 * point, or -3 for a trap tile, alongside s, e, c, d, v and isblock. Later passive blocks rewrite
 * d and isblock of entries already added, so block order decides the final numbers, and each
 * firing passive overwrites passiveAction. The method ends in cowboyAction, showAttacks, or
 * move2NextPoint when nothing attacks.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameLayer : MonoBehaviour {
/// <summary>
/// param must supply currentStepNum, istatus, monsters and passiveAction. istatus and the monsters
/// entries are edited in place and read again further down, so an earlier block's change feeds the
/// later ones. tileArrive gates the fengjuancanyun area swap, the gunner shot and the closing
/// _lTiles.tileArrive call.
/// </summary>
private void arriveAfter(LitJson.JsonData param, bool tileArrive) {
	{
int currentStepNum = ExtensionMethods.ToInt(param["currentStepNum"]);
LitJson.JsonData istatus = param["istatus"];
LitJson.JsonData monsters = param["monsters"];
LitJson.JsonData passiveAction = param["passiveAction"];
// Path entries carry more than a point: repeatTimes and cowboyFire on the current step are changed
// further down by xianfazhiren and the cowboy skin.
List<PathPoint> path = SM.getPath().getPath();
// Starts as an empty JSON array, so Count and Add work even when nothing is hit.
LitJson.JsonData heroAttacks = LitJson.JsonMapper.ToObject("[]");
// Point coordinates are truncated to ints and used as tile indices for the rest of the method;
// currentStepNum must be inside path or this throws.
int nowx = ((int)(path[currentStepNum].point.x));
int nowy = ((int)(path[currentStepNum].point.y));
LitJson.JsonData areas = null;
// pois stays 0 for any class other than monk or archer; monk tests the Release buff and archer the
// Dagger buff against the tile's color, and the result is passed into getAttackArea.
int pois = 0;
if (SM.getStatus()["class"].ToString() == "monk") {
LitJson.JsonData poisonTile = SM.getTiles()[nowx][nowy];
pois = SM.hasBuff("Release", poisonTile["color"]);
}
else if (SM.getStatus()["class"].ToString() == "archer") {
LitJson.JsonData poisonTile = SM.getTiles()[nowx][nowy];
pois = SM.hasBuff("Dagger", poisonTile["color"]);
}
// areas is indexed [x][y], and a cell equal to true means the hero reaches it from this tile.
// Big-boss checks below also read the cells at x+1 and y+1.
areas = SM.getHero().getAttackArea(((int)(path[currentStepNum].point.x)), ((int)(path[currentStepNum].point.y)), ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"]), pois);
// The Target buff reshapes the area already computed, using the same tile color.
if (SM.hasBuff("Target") == 1) {
areas = getTargetAttackArea(areas, ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"]));
}
// fengjuancanyun only applies on the last path step and only when tileArrive is set; the full
// attack area then replaces whatever the Target buff produced.
if (SM.isNewPassive("fengjuancanyun", nowx, nowy) && currentStepNum == path.Count - 1) {
if (tileArrive) {
areas = SM.getHero().getFullAttackArea();
passiveAction = "fengjuancanyun";
}
}
// itemParam gathers the pickups from this arrival; they are handed to getItems half a second later
// near the end of the method.
LitJson.JsonData itemParam = LitJson.JsonMapper.ToObject("[]");
LitJson.JsonData iiParam = null;
// At most one potion is taken per arrival (hp before mp), and isPick on the tile stops a second
// pickup. Hp is clamped to maxhp: hp 9, maxhp 10, +2 gives 11, stored as 10. This writes
// SM.getStatus(), not istatus.
if (ExtensionMethods.isTrue(SM.getTiles()[nowx][nowy], "hppotion") && !ExtensionMethods.isTrue(SM.getTiles()[nowx][nowy], "isPick")) {
int x = 2;
iiParam = LitJson.JsonMapper.ToObject("{ \"x\":" + nowx
+ ",\"y\":" + nowy
+ ",\"item\":" + ITEMS.hppotion
+ ",\"qty\":" + x + "}");
_lObject.getItem(iiParam);
SM.getStatus()["hp"] = ExtensionMethods.ToInt(SM.getStatus()["hp"]) + x;
if (ExtensionMethods.ToInt(SM.getStatus()["hp"]) > ExtensionMethods.ToInt(SM.getStatus()["maxhp"])) {
SM.getStatus()["hp"] = ExtensionMethods.ToInt(SM.getStatus()["maxhp"]);
}
itemParam.Add(iiParam);
SM.getTiles()[nowx][nowy]["isPick"] = true;
}
else if (ExtensionMethods.isTrue(SM.getTiles()[nowx][nowy], "mppotion") && !ExtensionMethods.isTrue(SM.getTiles()[nowx][nowy], "isPick")) {
int x = 2;
iiParam = LitJson.JsonMapper.ToObject("{ \"x\":" + nowx
+ ",\"y\":" + nowy
+ ",\"item\":" + ITEMS.mppotion
+ ",\"qty\":" + x + "}");
_lObject.getItem(iiParam);
SM.getStatus()["mp"] = ExtensionMethods.ToInt(SM.getStatus()["mp"]) + x;
if (ExtensionMethods.ToInt(SM.getStatus()["mp"]) > ExtensionMethods.ToInt(SM.getStatus()["maxmp"])) {
SM.getStatus()["mp"] = ExtensionMethods.ToInt(SM.getStatus()["maxmp"]);
}
itemParam.Add(iiParam);
SM.getTiles()[nowx][nowy]["isPick"] = true;
}
// Doubles fire att when it is a multiple of 7 or ends in 7: 14 becomes 28, 17 becomes 34. The same
// test runs again after the attacks, on the doubled value, where 28 still passes and 34 does not.
if (SM.isNewPassive("qishangquan", nowx, nowy) || SM.isNewPassive("qishangquan2", nowx, nowy)) {
if (ExtensionMethods.ToInt(istatus["charsAttr"]["fire"]["att"]) % 7 == 0 || ExtensionMethods.ToInt(istatus["charsAttr"]["fire"]["att"]) % 10 == 7) {
istatus["charsAttr"]["fire"]["att"] = ExtensionMethods.ToInt(istatus["charsAttr"]["fire"]["att"]) * 2;
_lUI.updateStatus(istatus, true);
}
}
// zhigaonengliang doubles earth att only while armor equals maxarmor, for example 4 becomes 8.
if (SM.isNewPassive("zhigaonengliang", nowx, nowy) && ExtensionMethods.ToInt(istatus["armor"]) == ExtensionMethods.ToInt(istatus["maxarmor"])) {
istatus["charsAttr"]["earth"]["att"] = ExtensionMethods.ToInt(istatus["charsAttr"]["earth"]["att"]) * 2;
_lUI.updateStatus(istatus, true);
passiveAction = "zhigaonengliang";
}
// Counts orthogonal neighbours with color 2 and no drop flag. noRightTile must run before the
// lookup so that off-grid offsets are skipped. Example: three such neighbours under shuihua2 add 3
// * 2 = 6 to water att.
if (SM.isNewPassive("shuihua", nowx, nowy) || SM.isNewPassive("shuihua2", nowx, nowy)) {
List<Vector2Int> ardsShuiHua = new List<Vector2Int>() {
	new Vector2Int(-1, 0)
	,new Vector2Int(1, 0)
	,new Vector2Int(0, 1)
	,new Vector2Int(0, -1)
};
int num = 0;
for(int i = 0;i < ardsShuiHua.Count; i++) {
if (noRightTile(nowx + ardsShuiHua[i].x, nowy + ardsShuiHua[i].y)) continue;
LitJson.JsonData t = SM.getTiles()[nowx + ardsShuiHua[i].x][nowy + ardsShuiHua[i].y];
if (ExtensionMethods.ToInt(t["color"]) == 2 && !ExtensionMethods.isTrue(t, "drop")) {
num++;
}
}
if (num > 0) {
int mul = 1;
if (SM.isNewPassive("shuihua2", nowx, nowy)) {
mul = 2;
}
istatus["charsAttr"]["water"]["att"] = ExtensionMethods.ToInt(istatus["charsAttr"]["water"]["att"]) + num * mul;
_lUI.updateStatus(istatus, true);
passiveAction = "shuihua";
}
}
// Clears movable traps (canMove) next to the hero: four orthogonal cells for xianjingjiechu, all
// eight neighbours for xianjingjiechu2. Each cleared tile loses its trap object and becomes
// NORMAL.
if (SM.isNewPassive("xianjingjiechu", nowx, nowy) || SM.isNewPassive("xianjingjiechu2", nowx, nowy)) {
List<Vector2Int> ards = new List<Vector2Int>() {
	new Vector2Int(-1, 0)
	,new Vector2Int(1, 0)
	,new Vector2Int(0, -1)
	,new Vector2Int(0, 1)
};
if (SM.isNewPassive("xianjingjiechu2", nowx, nowy)) {
ards = new List<Vector2Int>() {
new Vector2Int(-1, 0)
, new Vector2Int(1, 0)
, new Vector2Int(0, -1)
, new Vector2Int(0, 1)
, new Vector2Int(-1, 1)
, new Vector2Int(1, 1)
, new Vector2Int(-1, -1)
, new Vector2Int(1, -1)
};
}
for(int i = 0;i < ards.Count; i++) {
if (noRightTile(nowx + ards[i].x, nowy + ards[i].y)) continue;
LitJson.JsonData t = SM.getTiles()[nowx + ards[i].x][nowy + ards[i].y];
if (ExtensionMethods.ToInt(t["type"]) == (int)TILETYPE.TRAP && ExtensionMethods.isTrue(t["trap"], "canMove")) {
_lObject.destoryTrap(t["trap"]);
t["trap"] = null;
t["type"] = (int)TILETYPE.NORMAL;
passiveAction = "xianjingjiechu";
}
}
}
// Checked with hasNewPassive against "earth" rather than the current tile, so the bonus applies
// from any tile. It counts living monsters: with 5 alive, zhengzhanzhe adds floor(5/2) = 2 to
// earth att and def, and zhengzhanzhe2 adds 5. passiveAction is only set when the passive also
// sits on this tile.
if (SM.hasNewPassive("zhengzhanzhe", "earth") || SM.hasNewPassive("zhengzhanzhe2", "earth")) {
int num = 0;
for(int i = 0;i < monsters.Count; i++) {
if (!ExtensionMethods.isTrue(monsters[i], "isdead")) {
num++;
}
}
int plus = ((int)(Mathf.Floor(num / 2.0f)));
if (SM.hasNewPassive("zhengzhanzhe2", "earth")) {
plus = num;
}
if (num > 0) {
istatus["charsAttr"]["earth"]["att"] = ExtensionMethods.ToInt(istatus["charsAttr"]["earth"]["att"]) + plus;
istatus["charsAttr"]["earth"]["def"] = ExtensionMethods.ToInt(istatus["charsAttr"]["earth"]["def"]) + plus;
if (SM.isNewPassive("zhengzhanzhe", nowx, nowy) || SM.isNewPassive("zhengzhanzhe2", nowx, nowy)) {
passiveAction = "zhengzhanzhe";
}
}
}
// hasNoTile becomes true as soon as one orthogonal neighbour is off the grid or has type 4. Earth
// att and def are then added onto water: water att 3 with earth att 5 gives 8.
if (SM.isNewPassive("beishuiyizhan", nowx, nowy)) {
bool hasNoTile = false;
List<Vector2Int> ards = new List<Vector2Int>() {
	new Vector2Int(-1, 0)
	,new Vector2Int(1, 0)
	,new Vector2Int(0, -1)
	,new Vector2Int(0, 1)
};
for(int i = 0;i < ards.Count; i++) {
bool isNoTile = true;
if (!noRightTile(nowx + ards[i].x, nowy + ards[i].y) && ExtensionMethods.ToInt(SM.getTiles()[nowx + ards[i].x][nowy + ards[i].y]["type"]) != 4) {
isNoTile = false;
}
if (isNoTile) {
hasNoTile = true;
break;
}
}
if (hasNoTile) {
	istatus["charsAttr"]["water"]["att"] = ExtensionMethods.ToInt(istatus["charsAttr"]["water"]["att"]) + ExtensionMethods.ToInt(istatus["charsAttr"]["earth"]["att"]);
	istatus["charsAttr"]["water"]["def"] = ExtensionMethods.ToInt(istatus["charsAttr"]["water"]["def"]) + ExtensionMethods.ToInt(istatus["charsAttr"]["earth"]["def"]);
	passiveAction = "beishuiyizhan";
}
}
// A Smoke buff at the hero's cell whose plus is shenchuguimo doubles the att of the element chosen
// by the tile color, the key taken from GC.elementName.
if (SM.hasBuff("Smoke", cc.p(nowx, nowy)) == 1) {
LitJson.JsonData smoke = SM.getBuff("Smoke");
if (ExtensionMethods.isNotNull(smoke, "plus") && smoke["plus"].ToString() == "shenchuguimo") {
istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"] = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]) * 2;
}
}
// Gothic skin. Each living monster without hasExcited whose surrounding ring contains the hero's
// cell is flagged isExciting and loses plus defence: 1, or 2 from skin rank 3. Offsets are added
// to the monster position and compared with nowx and nowy.
if (SM.isSkin("gothic", "gothic2")) {
List<Vector2Int> others = new List<Vector2Int>() {
	new Vector2Int(-1, 0)
	,new Vector2Int(-1, 1)
	,new Vector2Int(0, 1)
	,new Vector2Int(1, 1)
	,new Vector2Int(1, 0)
	,new Vector2Int(1, -1)
	,new Vector2Int(0, -1)
	,new Vector2Int(-1, -1)
};
// Ring for a big boss, which occupies a 2x2 block: for a boss at (3,3) it covers x and y from 2 to
// 5, minus the inner cells 3 and 4.
List<Vector2Int> others2 = new List<Vector2Int>() {
	new Vector2Int(-1, 0), new Vector2Int(-1, 1)
	, new Vector2Int(-1, 2), new Vector2Int(0, 2)
	, new Vector2Int(1, 2), new Vector2Int(2, 2)
	, new Vector2Int(2, 1), new Vector2Int(2, 0)
	, new Vector2Int(2, -1), new Vector2Int(1, -1)
	, new Vector2Int(0, -1), new Vector2Int(-1, -1)
};
int plus = 1;
if (SM.getSkinRank() >= 3) {
plus = 2;
}
for(int i = 0;i < monsters.Count; i++) {
if (ExtensionMethods.isTrue(monsters[i], "isdead") || ExtensionMethods.isTrue(monsters[i], "hasExcited")) continue;
List<Vector2Int> ards;
if (ExtensionMethods.isTrue(monsters[i], "isBigBoss")) {
ards = others2;
}
else {
ards = others;
}
for(int j = 0;j < ards.Count; j++) {
if (ExtensionMethods.ToInt(monsters[i]["x"]) + ards[j].x == nowx) {
if (ExtensionMethods.ToInt(monsters[i]["y"]) + ards[j].y == nowy) {
// The isExciting flag is written on the SM.getMonsters() entry, while def is lowered on both the
// param monsters entry and the SM.getMonsters() entry below.
SM.getMonsters()[i]["isExciting"] = true;
if (ExtensionMethods.isTrue(monsters[i], "isBigBoss")) {
	// A big boss's skill label is centred on its 2x2 block with +0.5, and a normal monster's on
	// its own cell.
	_lEffect.showHeroSkill(ExtensionMethods.ToInt(monsters[i]["x"]) + 0.5f, ExtensionMethods.ToInt(monsters[i]["y"]) + 0.5f, L.getText("gothic_skill_label"));
}
else {
	_lEffect.showHeroSkill(ExtensionMethods.ToInt(monsters[i]["x"]), ExtensionMethods.ToInt(monsters[i]["y"]), L.getText("gothic_skill_label"));
}
monsters[i]["def"] = ExtensionMethods.ToInt(monsters[i]["def"]) - plus;
if (ExtensionMethods.ToInt(monsters[i]["def"]) < 0) {
	monsters[i]["def"] = 0;
}
// origindef is lowered by the same plus but is not clamped at 0, unlike def.
SM.getMonsters()[i]["origindef"] = ExtensionMethods.ToInt(SM.getMonsters()[i]["origindef"]) - plus;
SM.getMonsters()[i]["def"] = ExtensionMethods.ToInt(SM.getMonsters()[i]["def"]) - plus;
if (ExtensionMethods.ToInt(SM.getMonsters()[i]["def"]) < 0) {
	SM.getMonsters()[i]["def"] = 0;
}
}
}
}
}
}
// Main pass: every living monster is either hit from the area or handled by the xinghongjianyu
// branch. The end point is the monster cell, or the centre of a big boss's block.
for(int i = 0;i < monsters.Count; i++) {
if (ExtensionMethods.isTrue(monsters[i], "isdead")) continue;
float endX = ExtensionMethods.ToInt(monsters[i]["x"]);
float endY = ExtensionMethods.ToInt(monsters[i]["y"]);
if (ExtensionMethods.isTrue(monsters[i], "isBigBoss")) {
endX = ExtensionMethods.ToInt(monsters[i]["x"]) + 0.5f;
endY = ExtensionMethods.ToInt(monsters[i]["y"]) + 0.5f;
}
bool areasBa = false;
// A monster counts as hit when its own cell is in the area. A ghost mutant with wait above 0 is
// then excluded. A big boss also counts when any of its other three cells is in the area.
if (areas[ExtensionMethods.ToInt(monsters[i]["x"])][ExtensionMethods.ToInt(monsters[i]["y"])].Equals(true)) {
areasBa = true;
if (SM.isMutant(monsters[i], "ghost") && ExtensionMethods.ToInt(monsters[i]["wait"]) > 0) {
areasBa = false;
}
}
else if (ExtensionMethods.isTrue(monsters[i], "isBigBoss")) {
if (areas[ExtensionMethods.ToInt(monsters[i]["x"]) + 1][ExtensionMethods.ToInt(monsters[i]["y"])].Equals(true) || areas[ExtensionMethods.ToInt(monsters[i]["x"])][ExtensionMethods.ToInt(monsters[i]["y"]) + 1].Equals(true) || areas[ExtensionMethods.ToInt(monsters[i]["x"]) + 1][ExtensionMethods.ToInt(monsters[i]["y"]) + 1].Equals(true)) {
areasBa = true;
}
}
// isAttackByHero is written for every living monster, true or false, so a flag from an earlier
// arrival is replaced.
monsters[i]["isAttackByHero"] = areasBa;
if (areasBa) {
// Damage is the tile element's att minus the monster's def. The Dagger buff first lowers def by
// its qty, floored at 0: att 5, def 4, qty 3 gives 5 - 1 = 4.
int att = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]) - ExtensionMethods.ToInt(monsters[i]["def"]);
bool isblock = false;
if (SM.hasBuff("Dagger") == 1) {
LitJson.JsonData buf = SM.getBuff("Dagger");
int buffDef = ExtensionMethods.ToInt(monsters[i]["def"]) - ExtensionMethods.ToInt(buf["qty"]);
if (buffDef < 0) {
buffDef = 0;
}
att = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]) - buffDef;
}
// Non-positive damage becomes 1 and is marked blocked; a gargoyle mutant takes 0 instead.
if (att <= 0) {
att = 1;
isblock = true;
if (SM.isMutant(monsters[i], "gargoyle")) {
att = 0;
}
}
// Each record is assembled as JSON text and parsed back, so coordinate and color strings must
// already be valid JSON fragments.
heroAttacks.Add(LitJson.JsonMapper.ToObject("{\"target\":" + i
+ ",\"s\":" + cc.p(path[currentStepNum].point.x, path[currentStepNum].point.y).ToJson()
+ ",\"e\":" + cc.p(endX, endY).ToJson()

+ ",\"c\":" + GC.attackColor[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])].ToJsonString()
+ ",\"d\":" + att
+ ",\"v\":true,\"isblock\":" + isblock.ToLowerString() + "}"));
monsters[i]["isBeAttacked"] = true;
// While a cyclops boss is present with bosshit set, every hit on another monster adds a
// counter-strike from the boss's centre onto the hero. Its damage is boss att minus the hero's def
// for the tile element, with a minimum of 1 marked blocked. The entry has target -1 and
// isMonsterHit.
if (SM.hasBoss("cyclops") && monsters[i]["name"].ToString() != "cyclops") {
LitJson.JsonData boss = monsters[SM.getBossNumber()];
if (ExtensionMethods.isTrue(boss, "bosshit")) {
att = ExtensionMethods.ToInt(boss["att"]) - ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["def"]);
isblock = false;
bool isInvalid = false;
if (att <= 0) {
att = 1;
isblock = true;
}
heroAttacks.Add(LitJson.JsonMapper.ToObject("{\"target\":-1,\"attacker\":" + SM.getBossNumber()
+ ",\"s\":" + cc.p(ExtensionMethods.ToInt(boss["x"]) + 0.5f, ExtensionMethods.ToInt(boss["y"]) + 0.5f).ToJson()
+ ",\"e\":" + cc.p(path[currentStepNum].point.x, path[currentStepNum].point.y).ToJson()
+ ",\"c\":\"purple\",\"d\":" + att + ",\"v\":true,\"isblock\":" + isblock.ToLowerString()
+ ",\"isinvalid\":" + isInvalid.ToLowerString()
+ ",\"isMonsterHit\":true}"));
_lEffect.showBossSkill(ExtensionMethods.ToInt(boss["x"]) + 0.5f, ExtensionMethods.ToInt(boss["y"]) + 0.5f, L.getText("cyclops_skill_label"), true);
}
}
// Hitting satan adds an invisible 1-damage entry (v false) at the hero's own position with target
// -1, and shows the boss label at the boss's centre.
if (monsters[i]["name"].ToString() == "satan") {
heroAttacks.Add(LitJson.JsonMapper.ToObject("{ \"target\":-1,\"attacker\":" + SM.getBossNumber()
+ ",\"s\":" + cc.p(path[currentStepNum].point.x, path[currentStepNum].point.y).ToJson()
+ ",\"e\":" + cc.p(path[currentStepNum].point.x, path[currentStepNum].point.y).ToJson()
+ ",\"c\":\"purple\",\"d\":1,\"v\":false,\"isblock\":false,\"isinvalid\":false}"));
LitJson.JsonData boss = SM.getBoss();
_lEffect.showBossSkill(ExtensionMethods.ToInt(boss["x"]) + 0.5f, ExtensionMethods.ToInt(boss["y"]) + 0.5f, L.getText("satan_skill_label"), true);
}
// Ninja skin: a struck monster gets its ninjadown amount added back to origindef, def is reset
// from that origindef and clamped at 0, and ninjadown is zeroed so it is not restored twice.
if (SM.isSkin("ninja", "ninja2")) {
if (ExtensionMethods.isNotNull(SM.getMonsters()[i], "ninjadown")) {
SM.getMonsters()[i]["origindef"] = ExtensionMethods.ToInt(SM.getMonsters()[i]["origindef"]) + ExtensionMethods.ToInt(SM.getMonsters()[i]["ninjadown"]);
SM.getMonsters()[i]["def"] = ExtensionMethods.ToInt(SM.getMonsters()[i]["origindef"]);
if (ExtensionMethods.ToInt(SM.getMonsters()[i]["def"]) < 0) {
	SM.getMonsters()[i]["def"] = 0;
}
SM.getMonsters()[i]["ninjadown"] = 0;
}
}
}
else {
// Monsters outside the area, including a ghost excluded above, are still struck under
// xinghongjianyu, but their def is raised by mul: 8, or 5 for xinghongjianyu2. Example: att 12
// against def 2 under xinghongjianyu gives 12 - (2 + 8) = 2. The Dagger buff reduces that raised
// def.
if (SM.isNewPassive("xinghongjianyu", nowx, nowy) || SM.isNewPassive("xinghongjianyu2", nowx, nowy)) {
int mul = 8;
if (SM.isNewPassive("xinghongjianyu2", nowx, nowy)) {
mul = 5;
}
int att = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]) - (ExtensionMethods.ToInt(monsters[i]["def"]) + mul);
bool isblock = false;
if (SM.hasBuff("Dagger") == 1) {
LitJson.JsonData buf = SM.getBuff("Dagger");
int buffDef = ExtensionMethods.ToInt(monsters[i]["def"]) + mul - ExtensionMethods.ToInt(buf["qty"]);
if (buffDef < 0) {
buffDef = 0;
}
att = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]) - buffDef;
}
if (att <= 0) {
att = 1;
isblock = true;
if (SM.isMutant(monsters[i], "gargoyle")) {
att = 0;
}
}
heroAttacks.Add(LitJson.JsonMapper.ToObject("{\"target\":" + i + 
	",\"s\":" + cc.p(path[currentStepNum].point.x, path[currentStepNum].point.y).ToJson() + ",\"e\":" +
	cc.p(endX, endY).ToJson() + ",\"c\":" + GC.attackColor[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])].ToJsonString() +
	",\"d\":" + att + ",\"v\":true,\"isblock\":" + isblock.ToLowerString() + "}"));
monsters[i]["isBeAttacked"] = true;
if (SM.hasBoss("cyclops") && monsters[i]["name"].ToString() != "cyclops") {
LitJson.JsonData boss = monsters[SM.getBossNumber()];
if (ExtensionMethods.isTrue(boss, "bosshit")) {
att = ExtensionMethods.ToInt(boss["att"]) - ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["def"]);
isblock = false;
bool isInvalid = false;
if (att <= 0) {
att = 1;
isblock = true;
}
heroAttacks.Add(LitJson.JsonMapper.ToObject("{\"target\":-1,\"attacker\":" + SM.getBossNumber()
	+ ",\"s\":" + cc.p(ExtensionMethods.ToInt(boss["x"]) + 0.5f, ExtensionMethods.ToInt(boss["y"]) + 0.5f).ToJson()
	+ ",\"e\":" + cc.p(path[currentStepNum].point.x, path[currentStepNum].point.y).ToJson()
	+ ",\"c\":\"purple\",\"d\":" + att + ",\"v\":true,\"isblock\":" + isblock.ToLowerString()
	+ ",\"isinvalid\":" + isInvalid.ToLowerString()
	+ ",\"isMonsterHit\":true}"));
_lEffect.showBossSkill(ExtensionMethods.ToInt(boss["x"]) + 0.5f, ExtensionMethods.ToInt(boss["y"]) + 0.5f, L.getText("cyclops_skill_label"), true);
}
}
if (monsters[i]["name"].ToString() == "satan") {
heroAttacks.Add(LitJson.JsonMapper.ToObject("{ \"target\":-1,\"attacker\":" + SM.getBossNumber()
+ ",\"s\":" + cc.p(path[currentStepNum].point.x, path[currentStepNum].point.y).ToJson()
+ ",\"e\":" + cc.p(path[currentStepNum].point.x, path[currentStepNum].point.y).ToJson()
+ ",\"c\":\"purple\",\"d\":1,\"v\":false,\"isblock\":false,\"isinvalid\":false}"));
LitJson.JsonData boss = SM.getBoss();
_lEffect.showBossSkill(ExtensionMethods.ToInt(boss["x"]) + 0.5f, ExtensionMethods.ToInt(boss["y"]) + 0.5f, L.getText("satan_skill_label"), true);
}
// Set for each monster this branch strikes, so any out-of-range living monster makes
// xinghongjianyu the current action.
passiveAction = "xinghongjianyu";
if (SM.isSkin("ninja", "ninja2")) {
if (ExtensionMethods.isNotNull(SM.getMonsters()[i], "ninjadown")) {
SM.getMonsters()[i]["origindef"] = ExtensionMethods.ToInt(SM.getMonsters()[i]["origindef"]) + ExtensionMethods.ToInt(SM.getMonsters()[i]["ninjadown"]);
SM.getMonsters()[i]["def"] = ExtensionMethods.ToInt(SM.getMonsters()[i]["origindef"]);
if (ExtensionMethods.ToInt(SM.getMonsters()[i]["def"]) < 0) {
	SM.getMonsters()[i]["def"] = 0;
}
SM.getMonsters()[i]["ninjadown"] = 0;
}
}
}
}
}
// After the main pass, if fire att (already doubled above when it qualified) still passes the 7
// test and at least one monster entry exists, the hero takes an invisible red hit of 4, or 2 with
// qishangquan2, aimed at its own tile with target -1.
if (SM.isNewPassive("qishangquan", nowx, nowy) || SM.isNewPassive("qishangquan2", nowx, nowy)) {
bool isQiShangQuan = false;
if (ExtensionMethods.ToInt(istatus["charsAttr"]["fire"]["att"]) % 7 == 0 || ExtensionMethods.ToInt(istatus["charsAttr"]["fire"]["att"]) % 10 == 7) {
if (heroAttacks.Count > 0) {
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) >= 0) {
isQiShangQuan = true;
}
}
}
}
if (isQiShangQuan) {
int att = 4;
if (SM.isNewPassive("qishangquan2", nowx, nowy)) {
att = 2;
}
heroAttacks.Add(LitJson.JsonMapper.ToObject("{ \"target\":-1,\"s\":" + cc.p(nowx, nowy).ToJson() + ",\"e\":" + cc.p(nowx, nowy).ToJson() + ",\"c\":\"red\",\"d\":" + att + ",\"v\":false,\"isblock\":false}"));
passiveAction = "qishangquan";
}
}
// pingdeng gives every monster entry the highest d found and that entry's isblock: d values 1, 3
// and 5 all become 5. passiveAction is only set when more than one monster entry exists.
if (SM.isNewPassive("pingdeng", nowx, nowy) && heroAttacks.Count > 0) {
int num = 0;
int maxAtt = 0;
bool maxAttIsBlock = false;
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) >= 0) {
if (ExtensionMethods.ToInt(heroAttacks[i]["d"]) > maxAtt) {
maxAtt = ExtensionMethods.ToInt(heroAttacks[i]["d"]);
maxAttIsBlock = ExtensionMethods.isTrue(heroAttacks[i], "isblock");
}
num++;
}
}
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) >= 0) {
heroAttacks[i]["d"] = maxAtt;
heroAttacks[i]["isblock"] = maxAttIsBlock;
}
}
if (num > 1) {
passiveAction = "pingdeng";
}
}
// Blocked monster entries are raised to a fixed 2, or 3 with qishangquan's sibling zhuanzhu2,
// whatever their computed damage was.
if (SM.isNewPassive("zhuanzhu", nowx, nowy) || SM.isNewPassive("zhuanzhu2", nowx, nowy)) {
if (heroAttacks.Count > 0) {
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) >= 0 && ExtensionMethods.isTrue(heroAttacks[i], "isblock")) {
heroAttacks[i]["d"] = 2;
if (SM.isNewPassive("zhuanzhu2", nowx, nowy)) {
heroAttacks[i]["d"] = 3;
}
passiveAction = "zhuanzhu";
}
}
}
}
// For monsters next to the hero, damage is recomputed from the hero's def instead of att. xietiao
// needs an orthogonal distance of exactly 1, and xietiao2 accepts any of the eight neighbours. Big
// bosses use their centre: hero (3,5) against a boss at (3,3) gives floor(0.5) = 0 and floor(1.5)
// = 1, so it counts as adjacent.
if (SM.isNewPassive("xietiao", nowx, nowy) || SM.isNewPassive("xietiao2", nowx, nowy)) {
if (heroAttacks.Count > 0) {
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) >= 0) {
float targetX = ExtensionMethods.ToInt(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["x"]);
float targetY = ExtensionMethods.ToInt(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["y"]);
if (ExtensionMethods.isTrue(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])], "isBigBoss")) {
targetX = ExtensionMethods.ToInt(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["x"]) + 0.5f;
targetY = ExtensionMethods.ToInt(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["y"]) + 0.5f;
}
bool isFree = false;
// When both variants are present, xietiao is tested first and the else-if skips xietiao2.
if (SM.isNewPassive("xietiao", nowx, nowy)) {
if (Mathf.Floor(Mathf.Abs(nowx - targetX)).CompareTo(0) == 0) {
if (Mathf.Floor(Mathf.Abs(nowy - targetY)).CompareTo(1) == 0) {
isFree = true;
}
}
if (Mathf.Floor(Mathf.Abs(nowx - targetX)).CompareTo(1) == 0) {
if (Mathf.Floor(Mathf.Abs(nowy - targetY)).CompareTo(0) == 0) {
isFree = true;
}
}
}
else if (SM.isNewPassive("xietiao2", nowx, nowy)) {
if (Mathf.Floor(Mathf.Abs(nowx - targetX)).CompareTo(1) <= 0) {
if (Mathf.Floor(Mathf.Abs(nowy - targetY)).CompareTo(1) <= 0) {
isFree = true;
}
}
}
if (isFree) {
int att = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["def"]) - ExtensionMethods.ToInt(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["def"]);
bool isblock = false;
if (att <= 0) {
att = 1;
isblock = true;
if (SM.isMutant(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])], "gargoyle")) {
att = 0;
}
}
heroAttacks[i]["d"] = att;
heroAttacks[i]["isblock"] = isblock;
passiveAction = "xietiao";
}
}
}
}
}
// At this point only monster (0 or more) and -1 entries exist, so != -1 selects the monster hits.
// The vertical distance between s and e lowers the monster's def by hLen, or 2 * hLen for wajie2,
// floored at 0. Example: hero y 6, monster y 2 gives hLen 4; def 5 drops to 1 and att 7 deals 6,
// replacing any d set above.
if (SM.isNewPassive("wajie", nowx, nowy) || SM.isNewPassive("wajie2", nowx, nowy)) {
if (heroAttacks.Count > 0) {
for(int i = 0;i < heroAttacks.Count; i++) {
LitJson.JsonData lArr = heroAttacks[i];
if (ExtensionMethods.ToInt(lArr["target"]) != -1) {
int hLen = ((int)(Mathf.Floor(Mathf.Abs(ExtensionMethods.ToFloat(lArr["e"]["y"]) - ExtensionMethods.ToFloat(lArr["s"]["y"])))));
if (hLen > 0) {
int def = ExtensionMethods.ToInt(monsters[ExtensionMethods.ToInt(lArr["target"])]["def"]);
if (SM.isNewPassive("wajie", nowx, nowy)) {
	def = def - hLen;
}
else
if (SM.isNewPassive("wajie2", nowx, nowy)) {
	def = def - hLen * 2;
}
if (def < 0) {
	def = 0;
}
int att = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]) - def;
bool isblock = false;
if (att <= 0) {
att = 1;
isblock = true;
if (SM.isMutant(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])], "gargoyle")) {
att = 0;
}
}
lArr["d"] = att;
lArr["isblock"] = isblock;
passiveAction = "wajie";
}
}
}
}
}
// Same as wajie but measured on the horizontal distance between s and e.
if (SM.isNewPassive("chongji", nowx, nowy) || SM.isNewPassive("chongji2", nowx, nowy)) {
if (heroAttacks.Count > 0) {
for(int i = 0;i < heroAttacks.Count; i++) {
LitJson.JsonData lArr = heroAttacks[i];
if (ExtensionMethods.ToInt(lArr["target"]) != -1) {
int hLen = ((int)(Mathf.Floor(Mathf.Abs(ExtensionMethods.ToFloat(lArr["e"]["x"]) - ExtensionMethods.ToFloat(lArr["s"]["x"])))));
if (hLen > 0) {
int def = ExtensionMethods.ToInt(monsters[ExtensionMethods.ToInt(lArr["target"])]["def"]);
if (SM.isNewPassive("chongji", nowx, nowy)) {
	def = def - hLen;
}
else
if (SM.isNewPassive("chongji2", nowx, nowy)) {
	def = def - hLen * 2;
}
if (def < 0) {
	def = 0;
}
int att = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]) - def;
bool isblock = false;
if (att <= 0) {
att = 1;
isblock = true;
if (SM.isMutant(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])], "gargoyle")) {
att = 0;
}
}
lArr["d"] = att;
lArr["isblock"] = isblock;
passiveAction = "chongji";
}
}
}
}
}
// Counts living monsters on the tiles around the hero through each tile's monster field, skipping
// cells outside 0 to 8. Each counts 1, or 2 with wanqiang2. The total raises the hero's def for
// the tile element in istatus.
if (SM.isNewPassive("wanqiang", nowx, nowy) || SM.isNewPassive("wanqiang2", nowx, nowy)) {
int plus = 0;
List<Vector2Int> ards2 = new List<Vector2Int>() {
	new Vector2Int(1, 0)
	,new Vector2Int(-1, 0)
	,new Vector2Int(0, 1)
	,new Vector2Int(0, -1)
	,new Vector2Int(1, 1)
	,new Vector2Int(-1, 1)
	,new Vector2Int(-1, -1)
	,new Vector2Int(1, -1)
};
for(int i = 0;i < ards2.Count; i++) {
int x = nowx + ards2[i].x;
int y = nowy + ards2[i].y;
if (x < 0 || x > 8 || y < 0 || y > 8) continue;
if (ExtensionMethods.isNotNull(SM.getTiles()[x][y], "monster") && !ExtensionMethods.isTrue(SM.getTiles()[x][y]["monster"], "isdead")) {
	if (SM.isNewPassive("wanqiang", nowx, nowy)) {
		plus++;
	}
	else
	if (SM.isNewPassive("wanqiang2", nowx, nowy)) {
		plus = plus + 2;
	}
}
}
if (plus > 0) {
	istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["def"] = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["def"]) + plus;
	passiveAction = "wanqiang";
	// With a cyclops present, every target -1 entry with positive d is reduced by plus, with a
	// floor of 1 marked blocked: d 3 with plus 2 gives 1, and with plus 4 it also ends at 1.
	if (SM.hasBoss("cyclops")) {
	if (heroAttacks.Count > 0) {
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) == -1) {
if (ExtensionMethods.ToInt(heroAttacks[i]["d"]) > 0) {
	heroAttacks[i]["d"] = ExtensionMethods.ToInt(heroAttacks[i]["d"]) - plus;
	if (ExtensionMethods.ToInt(heroAttacks[i]["d"]) <= 0) {
heroAttacks[i]["d"] = 1;
heroAttacks[i]["isblock"] = true;
	}
}
}
}
}
	}
	_lUI.updateStatus(istatus, true);
}
}
// Each blocked monster hit permanently lowers that monster's def (floored at 0) and origindef by 1
// on the SM.getMonsters() entry. weiyadown counts these steps and caps them below 2 for weiya or
// below 4 for weiya2. The entry's own d is not recomputed.
if (SM.isNewPassive("weiya", nowx, nowy) || SM.isNewPassive("weiya2", nowx, nowy)) {
if (heroAttacks.Count > 0) {
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) >= 0 && ExtensionMethods.isTrue(heroAttacks[i], "isblock")) {
int plus = 0;
// weiyadown is created as 0 on first use so the cap comparisons below read a number.
if (!ExtensionMethods.isNotNull(SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])], "weiyadown")) {
SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["weiyadown"] = 0;
}
if (SM.isNewPassive("weiya", nowx, nowy) && ExtensionMethods.ToInt(SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["weiyadown"]) < 2) {
plus = 1;
}
else if (SM.isNewPassive("weiya2", nowx, nowy) && ExtensionMethods.ToInt(SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["weiyadown"]) < 4) {
	plus = 1;
}
if (plus > 0) {
	SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["def"] = ExtensionMethods.ToInt(SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["def"]) - plus;
	if (ExtensionMethods.ToInt(SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["def"]) < 0) {
SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["def"] = 0;
	}
	SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["origindef"] = ExtensionMethods.ToInt(SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["origindef"]) - plus;
	passiveAction = "weiya";
	SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["weiyadown"] = ExtensionMethods.ToInt(SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["weiyadown"]) + 1;
}
}
}
}
}
// Blocked monster hits are recomputed from att plus def of the tile element against the monster's
// def, with Dagger lowering def by qty. Example: att 2, def 3 against def 4 gives 1, no longer
// blocked; att 1, def 1 against def 4 gives -2, so the result is 1 and still blocked.
if (SM.isNewPassive("tiaojie", nowx, nowy) && heroAttacks.Count > 0) {
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) >= 0 && ExtensionMethods.isTrue(heroAttacks[i], "isblock")) {
int att = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]) + ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["def"]) - ExtensionMethods.ToInt(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["def"]);
bool isblock = false;
if (SM.hasBuff("Dagger") == 1) {
LitJson.JsonData buf = SM.getBuff("Dagger");
int buffDef = ExtensionMethods.ToInt(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["def"]) - ExtensionMethods.ToInt(buf["qty"]);
if (buffDef < 0) {
buffDef = 0;
}
att = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]) + ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["def"]) - buffDef;
}
if (att <= 0) {
att = 1;
isblock = true;
if (SM.isMutant(monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])], "gargoyle")) {
att = 0;
}
}
heroAttacks[i]["d"] = att;
heroAttacks[i]["isblock"] = isblock;
passiveAction = "tiaojie";
}
}
}
// Each monster hit while its wait is 0 loses 1 att, or 2 with xueruodaji2, with a minimum of 1.
// The value is written on the SM.getMonsters() entry and the param monsters entry, and the display
// refresh only runs when this block left passiveAction at xueruodaji.
if (SM.isNewPassive("xueruodaji", nowx, nowy) || SM.isNewPassive("xueruodaji2", nowx, nowy)) {
if (heroAttacks.Count > 0) {
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) >= 0) {
LitJson.JsonData monster = SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])];
if (ExtensionMethods.ToInt(monster["wait"]) == 0) {
	int plus = 1;
	if (SM.isNewPassive("xueruodaji2", nowx, nowy)) {
plus = 2;
	}
	monster["att"] = ExtensionMethods.ToInt(monster["att"]) - plus;
	if (ExtensionMethods.ToInt(monster["att"]) < 1) {
monster["att"] = 1;
	}
	monsters[ExtensionMethods.ToInt(heroAttacks[i]["target"])]["att"] = ExtensionMethods.ToInt(monster["att"]);
	passiveAction = "xueruodaji";
}
}
}
if (passiveAction != null && passiveAction.ToString() == "xueruodaji") {
	_lObject.updateMonstersAttAndDef(monsters);
}
}
}
// Monkey skin with hasSmallMonkey: strikes from the previous path step, so at least one earlier
// step and a tile color other than 0 are needed. That step's area uses the Release buff. Each
// living monster in it takes an unblocked 1, or 2 from skin rank 3. Fixed traps in it get a -3
// entry of 1. These entries come after the rewrite passives above, though later blocks still see
// them.
if (SM.isSkin("monkey", "monkey2") && ExtensionMethods.isTrue(SM.getStatus()["skinParam"], "hasSmallMonkey")) {
if (currentStepNum >= 1) {
int x1 = ((int)(path[currentStepNum - 1].point.x));
int y1 = ((int)(path[currentStepNum - 1].point.y));
if (ExtensionMethods.ToInt(SM.getTiles()[x1][y1]["color"]) != 0) {
LitJson.JsonData areas2 = SM.getHero().getAttackArea(x1, y1, ExtensionMethods.ToInt(SM.getTiles()[x1][y1]["color"]), SM.hasBuff("Release", SM.getTiles()[x1][y1]["color"]));
for(int i = 0;i < monsters.Count; i++) {
if (ExtensionMethods.isTrue(monsters[i], "isdead")) continue;
float endX = ExtensionMethods.ToInt(monsters[i]["x"]);
float endY = ExtensionMethods.ToInt(monsters[i]["y"]);
if (ExtensionMethods.isTrue(monsters[i], "isBigBoss")) {
endX = ExtensionMethods.ToInt(monsters[i]["x"]) + 0.5f;
endY = ExtensionMethods.ToInt(monsters[i]["y"]) + 0.5f;
}
bool areasBa = false;
if (areas2[ExtensionMethods.ToInt(monsters[i]["x"])][ExtensionMethods.ToInt(monsters[i]["y"])].Equals(true)) {
areasBa = true;
}
else if (ExtensionMethods.isTrue(monsters[i], "isBigBoss")) {
if (areas2[ExtensionMethods.ToInt(monsters[i]["x"]) + 1][ExtensionMethods.ToInt(monsters[i]["y"])].Equals(true) || areas2[ExtensionMethods.ToInt(monsters[i]["x"])][ExtensionMethods.ToInt(monsters[i]["y"]) + 1].Equals(true) || areas2[ExtensionMethods.ToInt(monsters[i]["x"]) + 1][ExtensionMethods.ToInt(monsters[i]["y"]) + 1].Equals(true)) {
areasBa = true;
}
}
if (areasBa) {
bool isblock = false;
int plus = 1;
if (SM.getSkinRank() >= 3) {
plus = 2;
}
heroAttacks.Add(LitJson.JsonMapper.ToObject("{ \"target\":" + i + 
	",\"s\":" + cc.p(path[currentStepNum - 1].point.x, path[currentStepNum - 1].point.y).ToJson() + ",\"e\":" + 
	cc.p(endX, endY).ToJson() + ",\"c\":" + GC.attackColor[ExtensionMethods.ToInt(SM.getTiles()[x1][y1]["color"])].ToJsonString() + 
	",\"d\":" + plus + ",\"v\":true,\"isblock\":" + isblock.ToLowerString() + "}"));
monsters[i]["isBeAttacked"] = true;
}
}
for(int i = 0;i < areas2.Count; i++) {
for(int j = 0;j < areas2[i].Count; j++) {
if (areas2[i][j].Equals(true)) {
if (ExtensionMethods.ToInt(SM.getTiles()[i][j]["type"]) == (int)TILETYPE.TRAP) {
if (!ExtensionMethods.isTrue(SM.getTiles()[i][j]["trap"], "canMove")) {
heroAttacks.Add(LitJson.JsonMapper.ToObject("{\"target\":-3"
+ ",\"s\":" + cc.p(path[currentStepNum - 1].point.x, path[currentStepNum - 1].point.y).ToJson()
+ ",\"e\":" + cc.p(i, j).ToJson()

+ ",\"c\":" + GC.attackColor[ExtensionMethods.ToInt(SM.getTiles()[x1][y1]["color"])].ToJsonString()
+ ",\"d\":1,\"v\":true,\"isblock\":false}"));
}
}
}
}
}
}
}
}
// xianfazhiren adds 1 (2 for xianfazhiren2) to repeatTimes of this step when any entry exists and
// isFirstWater is set. The flag is then cleared, so later arrivals skip this while it stays false.
if (SM.isNewPassive("xianfazhiren", nowx, nowy) || SM.isNewPassive("xianfazhiren2", nowx, nowy)) {
if (heroAttacks.Count > 0) {
if (ExtensionMethods.isTrue(SM.getStatus()["passiveParam"], "isFirstWater")) {
if (SM.isNewPassive("xianfazhiren", nowx, nowy)) {
path[currentStepNum].repeatTimes++;
}
else if (SM.isNewPassive("xianfazhiren2", nowx, nowy)) {
path[currentStepNum].repeatTimes = path[currentStepNum].repeatTimes + 2;
}
SM.getStatus()["passiveParam"]["isFirstWater"] = false;
passiveAction = "xianfazhiren";
}
}
}
// Every trap tile in the area without canMove gets a -3 entry from the hero's tile. Its damage is
// 1, 2 with pohuai, or 3 with pohuai2.
for(int i = 0;i < areas.Count; i++) {
for(int j = 0;j < areas[i].Count; j++) {
if (areas[i][j].Equals(true)) {
if (ExtensionMethods.ToInt(SM.getTiles()[i][j]["type"]) == (int)TILETYPE.TRAP) {
if (!ExtensionMethods.isTrue(SM.getTiles()[i][j]["trap"], "canMove")) {
int attTia = 1;
if (SM.isNewPassive("pohuai", nowx, nowy)) {
attTia = 2;
passiveAction = "pohuai";
}
else
if (SM.isNewPassive("pohuai2", nowx, nowy)) {
attTia = 3;
passiveAction = "pohuai";
}
heroAttacks.Add(LitJson.JsonMapper.ToObject("{ \"target\":-3,\"s\":" + cc.p(nowx, nowy).ToJson() + ",\"e\":" + cc.p(i, j).ToJson() + ",\"c\":" + GC.attackColor[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])].ToJsonString() + ",\"d\":" + attTia + ",\"v\":true,\"isblock\":false}"));
}
}
}
}
}
// Restores armor only when the array is completely empty, so even a trap strike cancels it. Armor
// rises by 1 (2 for liushuizhuangjia2) and is clamped: armor 4, max 5, +2 gives 5. The result is
// mirrored into istatus.
if (SM.isNewPassive("liushuizhuangjia", nowx, nowy) || SM.isNewPassive("liushuizhuangjia2", nowx, nowy)) {
if (heroAttacks.Count == 0 && ExtensionMethods.ToInt(SM.getStatus()["armor"]) < ExtensionMethods.ToInt(SM.getStatus()["maxarmor"])) {
int plus = 1;
if (SM.isNewPassive("liushuizhuangjia2", nowx, nowy)) {
plus = 2;
}
SM.getStatus()["armor"] = ExtensionMethods.ToInt(SM.getStatus()["armor"]) + plus;
if (ExtensionMethods.ToInt(SM.getStatus()["armor"]) > ExtensionMethods.ToInt(SM.getStatus()["maxarmor"])) {
SM.getStatus()["armor"] = ExtensionMethods.ToInt(SM.getStatus()["maxarmor"]);
}
istatus["armor"] = ExtensionMethods.ToInt(SM.getStatus()["armor"]);
passiveAction = "liushuizhuangjia";
}
}
// When the tile element's att exceeds the monster's def plus 3 (plus 2 for huoyanxuanwo2), the hit
// deals the full att and ignores def: att 9 against def 5 with plus 3 deals 9 instead of 4.
if (SM.isNewPassive("huoyanxuanwo", nowx, nowy) || SM.isNewPassive("huoyanxuanwo2", nowx, nowy)) {
if (heroAttacks.Count > 0) {
for(int i = 0;i < heroAttacks.Count; i++) {
LitJson.JsonData lArr = heroAttacks[i];
if (ExtensionMethods.ToInt(lArr["target"]) >= 0) {
int att = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]);
int def = ExtensionMethods.ToInt(monsters[ExtensionMethods.ToInt(lArr["target"])]["def"]);
int plus = 3;
if (SM.isNewPassive("huoyanxuanwo2", nowx, nowy)) {
plus = 2;
}
if (att > def + plus) {
int att2 = ExtensionMethods.ToInt(istatus["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]);
bool isblock = false;
if (att2 <= 0) {
att2 = 1;
isblock = true;
}
lArr["d"] = att2;
lArr["isblock"] = isblock;
passiveAction = "huoyanxuanwo";
}
}
}
}
}
// Counts every entry other than -1, so monster hits and trap entries both count. With more than
// one, earth att in SM.getStatus() rises by 1. earthattup tracks these raises and caps them at 4,
// or 8 for yemanshengzhang2.
if (SM.isNewPassive("yemanshengzhang", nowx, nowy) || SM.isNewPassive("yemanshengzhang2", nowx, nowy)) {
if (heroAttacks.Count > 1) {
int num = 0;
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) != -1) {
num++;
}
}
int max = 4;
if (SM.isNewPassive("yemanshengzhang2", nowx, nowy)) {
max = 8;
}
if (num > 1 && ExtensionMethods.ToInt(SM.getStatus()["passiveParam"]["earthattup"]) < max) {
SM.getStatus()["charsAttr"]["earth"]["att"] = ExtensionMethods.ToInt(SM.getStatus()["charsAttr"]["earth"]["att"]) + 1;
SM.getStatus()["passiveParam"]["earthattup"] = ExtensionMethods.ToInt(SM.getStatus()["passiveParam"]["earthattup"]) + 1;
passiveAction = "yemanshengzhang";
}
}
}
// A minotauru mutant whose hit was blocked has its wait reduced by 1, floored at 0.
if (heroAttacks.Count > 0) {
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) >= 0) {
LitJson.JsonData monster = SM.getMonsters()[ExtensionMethods.ToInt(heroAttacks[i]["target"])];
if (SM.isMutant(monster, "minotauru")) {
if (ExtensionMethods.isTrue(heroAttacks[i], "isblock")) {
monster["wait"] = ExtensionMethods.ToInt(monster["wait"]) - 1;
if (ExtensionMethods.ToInt(monster["wait"]) < 0) {
monster["wait"] = 0;
}
}
}
}
}
}
// Gunner skin: when the path's start point lies in the area and tileArrive is set, a -2 entry of 1
// (2 for gunner2) is aimed at it.
if (SM.isSkin("gunner", "gunner2") && tileArrive) {
Vector3 starts = SM.getStartpoint();
if (areas[((int)(starts.x))][((int)(starts.y))].Equals(true)) {
int att = 1;
if (SM.isSkin("gunner2")) {
att = 2;
}
heroAttacks.Add(LitJson.JsonMapper.ToObject("{ \"target\":-2,\"s\":" + cc.p(nowx, nowy).ToJson() + ",\"e\":" + cc.p(((int)(starts.x)), ((int)(starts.y))).ToJson() + ",\"c\":" + GC.attackColor[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])].ToJsonString() + ",\"d\":" + att + ",\"v\":true,\"isblock\":false}"));
}
}
bool hasCowboy = false;
// Cowboy skin: marks this tile's element in skinParam unless this step already fired. Once fire,
// water and earth are all marked, the step repeats one more time and is flagged cowboyFire. The
// element flags are not cleared in this method.
if (SM.isSkin("cowboy", "cowboy2") && !path[currentStepNum].cowboyFire && !ExtensionMethods.isTrue(SM.getStatus()["skinParam"], GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])])) {
SM.getStatus()["skinParam"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]] = true;
if (ExtensionMethods.isTrue(SM.getStatus()["skinParam"], "fire") && ExtensionMethods.isTrue(SM.getStatus()["skinParam"], "water") && ExtensionMethods.isTrue(SM.getStatus()["skinParam"], "earth")) {
hasCowboy = true;
path[currentStepNum].repeatTimes = path[currentStepNum].repeatTimes + 1;
path[currentStepNum].cowboyFire = true;
}
}
// The closure captures itemParam, and the pickups run half a second later through scheduleOnce.
if (itemParam.Count > 0) {
ExtensionMethods.scheduleOnce(this, ()=>{
getItems(itemParam);
}, 0.5f);
}
// A cowboy trigger takes priority: cowboyAction runs instead of showAttacks, and the built
// heroAttacks array is not shown on this call.
if (hasCowboy) {
cowboyAction(cc.point(nowx, nowy));
}
else if (heroAttacks.Count > 0) {
// The xushidaifa buff is looked up by a space and the tile's element name. It costs its qty from
// that element's att, floored at 0, on the first arrival that produces a monster hit; hasAttack
// then stops it from being charged again.
if (SM.hasBuff("xushidaifa " + GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]) == 1) {
LitJson.JsonData tuoshouBuff = SM.getBuff("xushidaifa " + GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]);
if (!ExtensionMethods.isTrue(tuoshouBuff, "hasAttack")) {
bool hasAttack = false;
for(int i = 0;i < heroAttacks.Count; i++) {
if (ExtensionMethods.ToInt(heroAttacks[i]["target"]) >= 0) {
hasAttack = true;
break;
}
}
if (hasAttack) {
tuoshouBuff["hasAttack"] = true;
SM.getStatus()["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"] = ExtensionMethods.ToInt(SM.getStatus()["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]) - ExtensionMethods.ToInt(tuoshouBuff["qty"]);
if (ExtensionMethods.ToInt(SM.getStatus()["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"]) < 0) {
SM.getStatus()["charsAttr"][GC.elementName[ExtensionMethods.ToInt(SM.getTiles()[nowx][nowy]["color"])]]["att"] = 0;
}
}
}
}
// A new param replaces the incoming one, so only heroAttacks, currentStepNum and passiveAction
// reach showAttacks; the edited istatus and monsters are not part of it.
param = new LitJson.JsonData();
param["heroAttacks"] = heroAttacks;

param["currentStepNum"] = currentStepNum;
param["passiveAction"] = passiveAction;
showAttacks(param);
// The tile's own arrival handling runs only after the attacks have been handed to showAttacks.
if (tileArrive) {
	_lTiles.tileArrive(nowx, nowy);
}
}
else {
// With no strikes at all the path continues at once, and the tile arrival only fires when this was
// the final step.
move2NextPoint(false);
if (tileArrive && currentStepNum == path.Count - 1) {
	_lTiles.tileArrive(nowx, nowy);
}
}
}
}
}
