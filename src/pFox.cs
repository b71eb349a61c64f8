/*
 * Fox pet: the status grants one fire attack and one fire defence, with all else zero and a cost
 * of -1.
 */
using LitJson;

public class pFox : iPet
{
    public pFox()
    {
        _png = "pet_fox";
        _sName = "fox";
    }

    public override JsonData getStatus()
    {
        return
            JsonMapper.ToObject(
                "{\"name\":\"fox\",\"hp\":0,\"mp\":0,\"step\":0,\"fire\":{\"att\":1,\"def\":1},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0},\"cost\":-1}");
    }
}
