using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// The save store. Each record is one JSON file under Application.persistentDataPath, read on
/// every get and written on every save, so a caller changes the returned copy and saves it back.
/// A record that was never saved gives what a fresh player has.
/// </summary>
public class DB
{
    /// <summary>
    /// Fresh player's options. Only monk skin 0 is owned; the first boss chest gives the 50 mage
    /// pieces (firstboss). Pets without a cost (dog, cobra) are owned. skinget, skinrank and piece
    /// hold one entry per skin ID 0-5 of each class, stars one [spendable, total] pair per element,
    /// and each safebox box three slots.
    /// </summary>
    private const string OPTION = "{\"language\":0,\"bgm\":1.0,\"se\":1.0,\"fullscreen\":false," +
        "\"gem\":0,\"gold\":0,\"playTimes\":0,\"passtutorial\":0,\"difficultunlock\":false,\"endWords\":true,\"firstboss\":true," +
        "\"lastplaychar\":\"monk\",\"lastplayskin\":0,\"lastplaypet\":\"dog\",\"lastbackground\":0,\"lastdifficult\":0," +
        "\"cardget\":{}," +
        "\"skinget\":{\"monk\":[true,false,false,false,false,false],\"mage\":[false,false,false,false,false,false],\"archer\":[false,false,false,false,false,false]}," +
        "\"skinrank\":{\"monk\":[0,0,0,0,0,0],\"mage\":[0,0,0,0,0,0],\"archer\":[0,0,0,0,0,0]}," +
        "\"piece\":{\"monk\":[0,0,0,0,0,0],\"mage\":[0,0,0,0,0,0],\"archer\":[0,0,0,0,0,0]}," +
        "\"petget\":{\"bear\":false,\"blackcat\":false,\"cobra\":true,\"dog\":true,\"fox\":false,\"lion\":false,\"monkey\":false,\"panda\":false,\"pangrin\":false}," +
        "\"stars\":{\"fire\":[0,0],\"water\":[0,0],\"earth\":[0,0]}," +
        "\"safeboxqty\":{\"normal\":0,\"monk\":0,\"mage\":0,\"archer\":0}," +
        "\"safeboxcards\":{\"normal\":[null,null,null],\"monk\":[null,null,null],\"mage\":[null,null,null],\"archer\":[null,null,null]}}";

    /// <summary>
    /// Fresh player's achievement list: every entry is locked and unlocks once the total stars of
    /// each element reach its fire, water and earth. A card entry names a card, a set entry a suit
    /// without the "suits " prefix, and a refresh entry the shuffle count it gives.
    /// </summary>
    private const string ACHIEVE = "[" +
        "{\"type\":\"card\",\"name\":\"huozhilingyu\",\"fire\":3,\"water\":0,\"earth\":0,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"card\",\"name\":\"shuizhilingyu\",\"fire\":0,\"water\":3,\"earth\":0,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"card\",\"name\":\"tuzhilingyu\",\"fire\":0,\"water\":0,\"earth\":3,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"selectstart\",\"name\":\"selectstart\",\"fire\":5,\"water\":5,\"earth\":5,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"refresh\",\"name\":\"1\",\"fire\":8,\"water\":8,\"earth\":8,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"set\",\"name\":\"zhanshen\",\"fire\":15,\"water\":0,\"earth\":0,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"set\",\"name\":\"zonghengsihai\",\"fire\":0,\"water\":15,\"earth\":0,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"set\",\"name\":\"xunshoushi\",\"fire\":0,\"water\":0,\"earth\":15,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"stone\",\"name\":\"stone\",\"fire\":20,\"water\":20,\"earth\":20,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"set\",\"name\":\"jurenshashou\",\"fire\":30,\"water\":0,\"earth\":0,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"set\",\"name\":\"aonengbingfa\",\"fire\":0,\"water\":30,\"earth\":0,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"set\",\"name\":\"shijiezhishu\",\"fire\":0,\"water\":0,\"earth\":30,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"refresh\",\"name\":\"2\",\"fire\":40,\"water\":40,\"earth\":40,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"set\",\"name\":\"shikonglingzhu\",\"fire\":60,\"water\":60,\"earth\":60,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"set\",\"name\":\"zuihoushouhuzhe\",\"fire\":90,\"water\":90,\"earth\":90,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"set\",\"name\":\"xushidaifa\",\"fire\":120,\"water\":120,\"earth\":120,\"unlock\":false,\"isNew\":false}," +
        "{\"type\":\"refresh\",\"name\":\"3\",\"fire\":185,\"water\":185,\"earth\":185,\"unlock\":false,\"isNew\":false}]";

    /// <summary>
    /// Hotkeys as KeyCode names, which Scroll compares with the key pressed.
    /// </summary>
    private const string HOTKEY = "{\"go\":\"Space\",\"cancel\":\"Backspace\",\"menu\":\"Escape\",\"mission\":\"Tab\"," +
        "\"skill1\":\"Alpha1\",\"skill2\":\"Alpha2\",\"skill3\":\"Alpha3\",\"skill1use\":\"Q\",\"skill2use\":\"W\",\"skill3use\":\"E\"}";

    public static JsonData getOption()
    {
        return load("option", OPTION);
    }
    public static void saveOption(JsonData option)
    {
        save("option", option);
    }
    public static JsonData getAchieve()
    {
        return load("achieve", ACHIEVE);
    }
    public static void saveAchieve(JsonData achieve)
    {
        save("achieve", achieve);
    }
    public static JsonData getHotkey()
    {
        return load("hotkey", HOTKEY);
    }

    /// <summary>
    /// Empty (ToJson() is "") until a run is saved.
    /// </summary>
    public static JsonData getCurrent()
    {
        return load("current", null);
    }
    /// <summary>
    /// Merges into the stored run: the given keys replace theirs, and the keys not given (such as
    /// playingmission, prepare or mission) are kept.
    /// </summary>
    public static void saveCurrent(JsonData current)
    {
        JsonData stored = getCurrent();
        foreach (string key in current.Keys)
        {
            stored[key] = current[key];
        }
        save("current", stored);
    }
    /// <summary>
    /// Empty until the first run ends; then an array of runs.
    /// </summary>
    public static JsonData getHistory()
    {
        return load("history", null);
    }
    public static void saveHistory(JsonData history)
    {
        save("history", history);
    }
    /// <summary>
    /// Empty until missions are first saved; then an object keyed by mission id.
    /// </summary>
    public static JsonData getMission()
    {
        return load("mission", null);
    }
    public static void saveMission(JsonData mission)
    {
        save("mission", mission);
    }

    static string getPath(string record)
    {
        return Path.Combine(Application.persistentDataPath, record + ".json");
    }
    static JsonData load(string record, string fresh)
    {
        string path = getPath(record);
        if (File.Exists(path))
        {
            return JsonMapper.ToObject(File.ReadAllText(path));
        }
        if (fresh == null)
        {
            return new JsonData();
        }
        return JsonMapper.ToObject(fresh);
    }
    static void save(string record, JsonData data)
    {
        // Written through a JsonWriter: data.ToJson() returns the text cached at its first call,
        // which misses later changes made inside its members (AchieveLayer's unlocks).
        JsonWriter writer = new JsonWriter();
        data.ToJson(writer);
        File.WriteAllText(getPath(record), writer.ToString());
    }
}
