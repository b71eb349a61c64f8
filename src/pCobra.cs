/*
 * Cobra pet: the status grants one earth attack and one earth defence; like the dog's, its JSON
 * has no cost key.
 */
using LitJson;

public class pCobra : iPet
{
    public pCobra()
    {
        _png = "pet_cobra";
        _sName = "cobra";
    }

    public override JsonData getStatus()
    {
        return
            JsonMapper.ToObject(
                "{\"name\":\"cobra\",\"hp\":0,\"mp\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":1,\"def\":1}}");
    }
}
