using UnityEngine;
using LitJson;

/// <summary>
/// One kind of event option result, keyed by its "type" in EventLayer. Each result's "param" is
/// passed to every method.
/// </summary>
public abstract class iEventOption
{
    protected GameObject _obj;

    public iEventOption(GameObject obj)
    {
        _obj = obj;
    }

    public abstract string getDesc(JsonData param);
    public abstract JsonData doEffect(JsonData param, int showIndex);
    public abstract void prepare(JsonData param);
    public abstract bool isEnabled(JsonData param);

    /// <summary>
    /// A result with a percent below 100 happens only that often: percent 30 succeeds when the
    /// roll 0..99 is below 30. A result that happens is applied and its text is shown by the map's
    /// showEventResult, delayed by cost, the number of results that happened before it.
    /// </summary>
    public bool effect(JsonData param, int cost)
    {
        if (param.isNotNull("percent") && UnityEngine.Random.Range(0, 100) >= param["percent"].ToInt())
        {
            return false;
        }
        JsonData result = doEffect(param, cost);
        _obj.SendMessageUpwards("showEventResult", result.ToJson());
        return true;
    }
}
