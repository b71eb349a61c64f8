/*
 * Panda pet: one earth attack and one earth defence, the same stats as the cobra, but its status
 * carries a cost of -1.
 */
using LitJson;

public class pPanda : iPet
{
    public pPanda()
    {
        _png = "pet_panda";
        _sName = "panda";
    }

    public override JsonData getStatus()
    {
        return
            JsonMapper.ToObject(
                "{\"name\":\"panda\",\"hp\":0,\"mp\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":1,\"def\":1},\"cost\":-1}");
    }
}
