/*
 * Bear pet: the status, parsed anew on each call, gives one defence in each of fire, water and
 * earth, and a cost of -1.
 */
using LitJson;

public class pBear : iPet
{
    public pBear()
    {
        _png = "pet_bear";
        _sName = "bear";
    }

    public override JsonData getStatus()
    {
        return
            JsonMapper.ToObject(
                "{\"name\":\"bear\",\"hp\":0,\"mp\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":1},\"water\":{\"att\":0,\"def\":1},\"earth\":{\"att\":0,\"def\":1},\"cost\":-1}");
    }
}
