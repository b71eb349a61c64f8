/*
 * Monkey pet: the status adds one step and lists a cost of 3000, the only positive cost among
 * these pets.
 */
using LitJson;

public class pMonkey : iPet
{
    public pMonkey()
    {
        _png = "pet_monkey";
        _sName = "monkey";
    }

    public override JsonData getStatus()
    {
        return
            JsonMapper.ToObject(
                "{\"name\":\"monkey\",\"hp\":0,\"mp\":0,\"step\":1,\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0},\"cost\":3000}");
    }
}
