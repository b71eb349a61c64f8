/*
 * Tracks a mission's goals and feeds gameplay events to them. TASK.initMission builds the goal
 * list from a JSON array: for each entry it takes the iTask found in I.TASK under the entry's
 * "name" and calls setTaskInfo. setTaskInfo stores the entry, resets _isFinish to the subclass's
 * _defaultFin and runs initTask. After that, TASK.destroy, hitMons, move, hurt, killMons, useKill
 * and roundEnd forward each event to the matching virtual hook on every goal, and subclasses
 * override those hooks to update counters and _isFinish. Goals that start finished are kept by
 * avoiding something and are cleared on a violation; goals that start unfinished are set once
 * reached.
 */
using System;
using System.Collections.Generic;
using LitJson;
/// <summary>
/// Base of every goal type. _info is the goal's JSON entry: its "param" array holds the goal's
/// arguments and its "stars" field is what getStar returns.
/// </summary>
public abstract class iTask
{
    protected JsonData _info;
    /// <summary>
    /// The value _isFinish takes at each setTaskInfo: true marks a goal kept by avoiding something,
    /// false a goal that must be reached.
    /// </summary>
    protected bool _defaultFin;
    protected bool _isFinish;
    public abstract void initTask();
    public abstract string getDescByInfo(JsonData info, bool hasProgress);
    /// <summary>
    /// Must run before any event hook or getDesc, since they all read _info. _isFinish goes back to
    /// _defaultFin and initTask then clears the subclass counters, so calling this again restarts
    /// the goal.
    /// </summary>
    public void setTaskInfo(JsonData info)
    {
        _info = info;
        _isFinish = _defaultFin;
        initTask();
    }
    public bool isFinish()
    {
        return _isFinish;
    }
    public string getDesc(bool hasProgress)
    {
        return getDescByInfo(_info, hasProgress);
    }
    public JsonData getStar()
    {
        return _info["stars"];
    }
    /// <summary>
    /// The event hooks do nothing by default; each subclass overrides only the events it tracks.
    /// </summary>
    public virtual void iDestroy(JsonData obstacle)
    {

    }
    public virtual void iHitMons(JsonData attack, JsonData mon)
    {

    }
    public virtual void iMove(JsonData tile)
    {

    }
    public virtual void iHurt(JsonData attack, JsonData attacker)
    {

    }
    public virtual void iKillMons(JsonData monster, string color)
    {

    }
    public virtual void iUseKill(int magicNum)
    {

    }
    public virtual void iRound()
    {

    }
}
/// <summary>
/// Starts finished and fails when the monster named in param[0] lands an attack not flagged
/// "isblock"; hurts with a null attacker are ignored.
/// </summary>
public class BlockAllFromMonster : iTask
{
    public BlockAllFromMonster()
    {
        _defaultFin = true;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        return L.getText("task_15", L.getText(info["param"][0].ToString()));
    }
    public override void initTask()
    {
    }
    public override void iHurt(JsonData attack, JsonData attacker)
    {
        if (attacker != null && attacker["name"].Equals(_info["param"][0]) && !attack.isTrue("isblock"))
        {
            _isFinish = false;
        }
    }
}
/// <summary>
/// Reached once param[0] obstacles are destroyed, counting every iDestroy call whatever the
/// obstacle. With param [3] the third call sets _isFinish, and later calls keep counting past 3.
/// </summary>
public class Destroy : iTask
{
    private int _num = 0;
    public Destroy()
    {
        _defaultFin = false;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        string desc = L.getText("task_1", info["param"][0].ToString());
        if (hasProgress)
        {
            // The suffix reads the stored _info rather than the info argument, giving for example
            // " [2/3]".
            desc = desc + " [" + this._num + "/" + _info["param"][0] + "]";
        }
        return desc;
    }
    public override void initTask()
    {
        _num = 0;
    }
    public override void iDestroy(JsonData obstacle)
    {
        _num++;
        if (_num >= _info["param"][0].ToInt())
        {
            _isFinish = true;
        }
    }
}
/// <summary>
/// Kept while the total damage taken stays at or below param[0].
/// </summary>
public class HurtLessThen : iTask
{
    private int _num = 0;
    public HurtLessThen()
    {
        _defaultFin = true;
    }
    public override void initTask()
    {
        _num = 0;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        string desc = L.getText("task_2", info["param"][0]);
        if (hasProgress)
        {
            desc = desc + " [" + this._num + "/" + _info["param"][0] + "]";
        }
        return desc;
    }
    public override void iHurt(JsonData attack, JsonData attacker)
    {
        // Zero or negative damage is skipped, so it cannot lower the total.
        if (attack["d"].ToInt() > 0)
        {
            _num += attack["d"].ToInt();
        }
        // Only a strictly greater total fails. With param [10], hits of 4 and 6 give 10 and the
        // goal holds; one more point makes 11 and clears _isFinish until setTaskInfo runs again.
        if (_num > _info["param"][0].ToInt())
        {
            _isFinish = false;
        }
    }
}
/// <summary>
/// Counts every kill, whatever the monster or color, and finishes when the count reaches param[0].
/// </summary>
public class KillMonster : iTask
{
    private int _num = 0;
    public KillMonster()
    {
        _defaultFin = false;
    }
    public override void initTask()
    {
        _num = 0;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        string desc = L.getText("task_3", info["param"][0].ToString());
        if (hasProgress)
        {
            desc = desc + " [" + this._num + "/" + _info["param"][0] + "]";
        }
        return desc;
    }
    public override void iKillMons(JsonData monster, string color)
    {
        _num++;
        if (_num >= _info["param"][0].ToInt())
        {
            _isFinish = true;
        }
    }
}
/// <summary>
/// param[0] is matched against the kill's color and also forms the "task_" + param[0] text key;
/// param[1] is the monster name. One matching kill finishes the goal, and nothing in this class
/// clears it again.
/// </summary>
public class KillMonsterByElement : iTask
{
    private int _num = 0;
    public KillMonsterByElement()
    {
        _defaultFin = false;
    }
    public override void initTask()
    {
        _num = 0;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        return L.getText("task_16", L.getText("task_" + info["param"][0]), L.getText(info["param"][1].ToString()));
    }
    public override void iKillMons(JsonData monster, string color)
    {
        if (_info["param"][0].Equals(color) && monster["name"].Equals(_info["param"][1]))
        {
            _isFinish = true;
        }
    }
}
/// <summary>
/// Only the first kill after setTaskInfo decides: _isFinish becomes whether that monster is named
/// param[0], and _isFirst turning false makes later kills ignored.
/// </summary>
public class KillMonsterFirst : iTask
{
    private bool _isFirst;
    public KillMonsterFirst()
    {
        _defaultFin = false;
    }
    public override void initTask()
    {
        _isFirst = true;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        return L.getText("task_4", L.getText(info["param"][0].ToString()));
    }
    public override void iKillMons(JsonData monster, string color)
    {
        if (_isFirst)
        {
            _isFinish = monster["name"].Equals(_info["param"][0]);
            _isFirst = false;
        }
    }
}
/// <summary>
/// Every kill overwrites _isFinish, so the result reflects only whether the most recent kill was
/// the monster named param[0].
/// </summary>
public class KillMonsterLast : iTask
{
    private bool _isFirst;
    public KillMonsterLast()
    {
        _defaultFin = false;
    }
    public override void initTask()
    {
        _isFirst = true;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        return L.getText("task_5", L.getText(info["param"][0]));
    }
    public override void iKillMons(JsonData monster, string color)
    {
        _isFinish = monster["name"].Equals(_info["param"][0]);
    }
}
/// <summary>
/// param[0] is a round limit and param[1] a monster name; the goal finishes if that monster is
/// killed before more than param[0] rounds have ended.
/// </summary>
public class KillMonsterLessThen : iTask
{
    private int _num = 0;
    public KillMonsterLessThen()
    {
        _defaultFin = false;
    }
    public override void initTask()
    {
        _num = 0;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        string desc = L.getText("task_14", info["param"][0].ToString(), L.getText(info["param"][1]));
        if (hasProgress)
        {
            desc = desc + " [" + this._num + "/" + _info["param"][0] + "]";
        }
        return desc;
    }
    public override void iKillMons(JsonData monster, string color)
    {
        // With param [3, name], a kill still counts after three round-ends (_num 3) but not after
        // four (_num 4).
        if (monster["name"].Equals(_info["param"][1]) && _num <= _info["param"][0].ToInt())
        {
            _isFinish = true;
        }
    }
    /// <summary>
    /// The counter stops once the goal is finished, so the progress suffix freezes at the round of
    /// the qualifying kill.
    /// </summary>
    public override void iRound()
    {
        if (!_isFinish)
        {
            _num++;
        }
    }
}
/// <summary>
/// Any hurt from the named monster fails the goal, blocked or not, unlike BlockAllFromMonster,
/// which spares blocked attacks.
/// </summary>
public class NoHurtByMonster : iTask
{
    public NoHurtByMonster()
    {
        _defaultFin = true;
    }
    public override void initTask()
    {

    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        return L.getText("task_6", L.getText(info["param"][0]));
    }
    public override void iHurt(JsonData attack, JsonData attacker)
    {
        if (attacker != null && attacker["name"].Equals(_info["param"][0]))
        {
            _isFinish = false;
        }
    }
}
/// <summary>
/// Fails on damage from an attacker named "nail" or "lava", the names that tNail and tLava give
/// themselves.
/// </summary>
public class NoHurtByTrap : iTask
{
    public NoHurtByTrap()
    {
        _defaultFin = true;
    }
    public override void initTask()
    {
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        return L.getText("task_7");
    }
    public override void iHurt(JsonData attack, JsonData attacker)
    {
        if (attacker != null && (attacker["name"].Equals("nail") || attacker["name"].Equals("lava")))
        {
            _isFinish = false;
        }
    }
}
public class NoUseSkill : iTask
{
    private int _num = 0;
    public NoUseSkill()
    {
        _defaultFin = true;
    }
    public override void initTask()
    {
        _num = 0;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        return L.getText("task_8");
    }
    /// <summary>
    /// Any skill use fails the goal, whatever magicNum is.
    /// </summary>
    public override void iUseKill(int magicNum)
    {
        _isFinish = false;
    }
}
/// <summary>
/// Finishes on a single hit whose "c" equals param[0] and whose damage "d" is at least param[1];
/// with param[1] at 5, a hit of exactly 5 counts.
/// </summary>
public class OneHitMoreThen : iTask
{
    private int _num = 0;
    public OneHitMoreThen()
    {
        _defaultFin = false;
    }
    public override void initTask()
    {
        _num = 0;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        return L.getText("task_9", L.getText("task_" + info["param"][0]), info["param"][1].ToString());
    }
    public override void iHitMons(JsonData attack, JsonData mon)
    {
        // The d > 0 check stops zero or negative hits from counting even when param[1] is 0 or
        // less.
        if (_info["param"][0].Equals(attack["c"]) && attack["d"].ToInt() > 0 && attack["d"].ToInt() >= _info["param"][1].ToInt())
        {
            _isFinish = true;
        }
    }
}
/// <summary>
/// Each roundEnd adds one; with param [5] the sixth round-end clears _isFinish.
/// </summary>
public class RoundLessThen : iTask
{
    private int _num = 0;
    public RoundLessThen()
    {
        _defaultFin = true;
    }
    public override void initTask()
    {
        _num = 0;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        string desc = L.getText("task_13", info["param"][0]);
        if (hasProgress)
        {
            desc = desc + " [" + this._num + "/" + _info["param"][0] + "]";
        }
        return desc;
    }
    public override void iRound()
    {
        _num++;
        if (_num > _info["param"][0].ToInt())
        {
            _isFinish = false;
        }
    }
}
/// <summary>
/// Counts each iMove call as one step; going past param[0] steps fails the goal until setTaskInfo
/// runs again.
/// </summary>
public class StepLessThen : iTask
{
    private int _num = 0;
    public StepLessThen()
    {
        _defaultFin = true;
    }
    public override void initTask()
    {
        _num = 0;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        string desc = L.getText("task_11", info["param"][0]);
        if (hasProgress)
        {
            desc = desc + " [" + this._num + "/" + _info["param"][0] + "]";
        }
        return desc;
    }
    public override void iMove(JsonData tile)
    {
        _num++;
        if (_num > _info["param"][0].ToInt())
        {
            _isFinish = false;
        }
    }
}
/// <summary>
/// Sums positive damage from hits whose "c" equals param[0] and finishes once the total reaches
/// param[1]; for example hits of 3 and 4 reach a param[1] of 7.
/// </summary>
public class TotalHitMoreThen : iTask
{
    private int _num = 0;
    public TotalHitMoreThen()
    {
        _defaultFin = false;
    }
    public override void initTask()
    {
        _num = 0;
    }
    public override string getDescByInfo(JsonData info, bool hasProgress)
    {
        string desc = L.getText("task_12", L.getText("task_" + info["param"][0]), info["param"][1].ToString());
        if (hasProgress)
        {
            // The target shown here is param[1], not param[0] as in the other progress suffixes.
            desc = desc + " [" + this._num + "/" + _info["param"][1] + "]";
        }
        return desc;
    }
    public override void iHitMons(JsonData attack, JsonData mon)
    {
        if (_info["param"][0].Equals(attack["c"]) && attack["d"].ToInt() > 0)
        {
            _num += attack["d"].ToInt();
        }
        if (_num >= _info["param"][1].ToInt())
        {
            _isFinish = true;
        }
    }
}
/// <summary>
/// Static dispatcher for the current mission's goals; every event method calls the goals in list
/// order.
/// </summary>
public static class TASK
{
    private static List<iTask> _tasks = new List<iTask>();
    public static void destroy(JsonData obstacle)
    {
        if (_tasks.Count > 0)
        {
            for (int i = 0; i < _tasks.Count; i++)
            {
                _tasks[i].iDestroy(obstacle);
            }
        }
    }
    public static void hitMons(JsonData attack, JsonData mon)
    {
        if (_tasks.Count > 0)
        {
            for (int i = 0; i < _tasks.Count; i++)
            {
                _tasks[i].iHitMons(attack, mon);
            }
        }
    }
    public static void move(JsonData tile)
    {
        if (_tasks.Count > 0)
        {
            for (int i = 0; i < _tasks.Count; i++)
            {
                _tasks[i].iMove(tile);
            }
        }
    }
    public static void hurt(JsonData attack, JsonData attacker)
    {
        for (int i = 0; i < _tasks.Count; i++)
        {
            _tasks[i].iHurt(attack, attacker);
        }
    }
    public static void killMons(JsonData monster, string color)
    {
        if (_tasks.Count > 0)
        {
            for (int i = 0; i < _tasks.Count; i++)
            {
                _tasks[i].iKillMons(monster, color);
            }
        }
    }
    public static void useKill(int magicNum)
    {
        if (_tasks.Count > 0)
        {
            for (int i = 0; i < _tasks.Count; i++)
            {
                _tasks[i].iUseKill(magicNum);
            }
        }
    }
    /// <summary>
    /// Replaces the whole list, so goals from the previous mission stop receiving events; a null or
    /// empty tasks array leaves no goals.
    /// </summary>
    public static void initMission(JsonData tasks)
    {
        _tasks = new List<iTask>();
        if (tasks != null && tasks.Count > 0)
        {
            for (int i = 0; i < tasks.Count; i++)
            {
                // Each entry needs a "name" key; the instance taken under that name is then bound
                // to the entry.
                iTask task = I.TASK[tasks[i]["name"].ToString()];
                task.setTaskInfo(tasks[i]);
                _tasks.Add(task);
            }
        }
    }
    public static void roundEnd()
    {
        if (_tasks.Count > 0)
        {
            for (int i = 0; i < _tasks.Count; i++)
            {
                _tasks[i].iRound();
            }
        }
    }
    /// <summary>
    /// Returns the live list, not a copy, so changes a caller makes affect dispatch; after a later
    /// initMission a caller must call this again to see the new list.
    /// </summary>
    public static List<iTask> getTasks()
    {
        return _tasks;
    }
}
