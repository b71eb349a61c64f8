/*
 * Black cat pet: the status grants 7 mp and nothing else, with a cost of -1, and it is freshly
 * parsed on every call.
 */
using LitJson;

public class pBlackCat : iPet
{
    public pBlackCat()
    {
        _png = "pet_blackcat";
        _sName = "blackcat";
    }

    public override JsonData getStatus()
    {
        return
            JsonMapper.ToObject(
                "{\"name\":\"blackcat\",\"hp\":0,\"mp\":7,\"step\":0,\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0},\"cost\":-1}");
    }
}
