/*
 * Fixed integer ids for two items: hppotion is 1, mppotion 2.
 */
using LitJson;
public static class ITEMS
{
    public static int hppotion
    {
        get
        {
            return 1;
        }
    }
    public static int mppotion
    {
        get
        {
            return 2;
        }
    }
}
