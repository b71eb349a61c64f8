/*
 * Dog pet: the status adds 10 hp, with every other stat zero; like the cobra's, its JSON has no
 * cost key.
 */
using LitJson;

public class pDog : iPet
{
    public pDog()
    {
        _png = "pet_dog";
        _sName = "dog";
    }

    public override JsonData getStatus()
    {
        return
            JsonMapper.ToObject(
                "{\"name\":\"dog\",\"hp\":10,\"mp\":0,\"step\":0,\"fire\":{\"att\":0,\"def\":0},\"water\":{\"att\":0,\"def\":0},\"earth\":{\"att\":0,\"def\":0}}");
    }
}
