/*
 * Base for pets: subclasses set the internal name and image name and supply the stats. The display
 * name is looked up through L.getText, and the border image name adds "_border".
 */
using LitJson;

public abstract class iPet
{
    protected string _sName;
    protected string _png;

    public abstract JsonData getStatus();

    public string getName()
    {
        return _sName;
    }

    public string getShowName()
    {
        return L.getText(_sName);
    }

    public string getBorderPng()
    {
        return _png + "_border";
    }

    public string getPng()
    {
        return _png;
    }

    public string getShadow()
    {
        return "small_shadow";
    }
}
