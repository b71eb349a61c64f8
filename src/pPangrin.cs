/*
 * Pangrin pet: the status grants one water attack and one water defence, with its other stats zero
 * and a cost of -1.
 */
using LitJson;

public class pPangrin : iPet
{
    public pPangrin()
    {
        _png = "pet_pangrin";
        _sName = "pangrin";
    }

    public override JsonData getStatus()
    {
        return
            JsonMapper.ToObject(
                "{\"name\":\"pangrin\",\"hp\":0,\"mp\":0,\"step\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":1,\"def\":1},\"earth\":{\"att\":0,\"def\":0},\"cost\":-1}");
    }
}
