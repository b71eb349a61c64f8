/// <summary>
/// status["stageType"] as MissionMapLayer.getStageType writes it: normal 0, many 1 (kill 10 while
/// monsters keep coming), elite 2, boss 3.
/// </summary>
public enum BATTLE_TYPE
{
	Monsters = 0,
	Defend = 1,
	Event = 2,
	Boss = 3
}
