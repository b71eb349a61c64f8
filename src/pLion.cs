/*
 * Lion pet: the status gives one attack in each of fire, water and earth, no defence, and a cost
 * of -1.
 */
using LitJson;

public class pLion : iPet
{
    public pLion()
    {
        _png = "pet_lion";
        _sName = "lion";
    }

    public override JsonData getStatus()
    {
        return
            JsonMapper.ToObject(
                "{\"name\":\"lion\",\"hp\":0,\"mp\":0,\"step\":0,\"fire\":{\"att\":1,\"def\":0},\"water\":{\"att\":1,\"def\":0},\"earth\":{\"att\":1,\"def\":0},\"cost\":-1}");
    }
}
