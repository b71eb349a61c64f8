/*
 * Static helpers shared across the game: a sound system, JSON grid and copy utilities, color
 * conversion, a 2D cross product, a stored scene MonoBehaviour and screen-mode control. Audio
 * state lives in static fields, and setSE and setBGM must run before sounds can play. A playBGM
 * call made before setBGM is remembered in _waitingBGM so that setBGM can start it. JSON copies go
 * through a serialize-then-parse round trip, so the results share no nodes with their source.
 */
using System;
using LitJson;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Tool
{
    /// <summary>
    /// Pool of effect sources; playSE uses the first one that is not playing.
    /// </summary>
    private static AudioSource[] _se;
    private static AudioSource _bgm;
    private static float _seVolume;
    private static float _bgmVolume;
    /// <summary>
    /// Name of the last successfully loaded music track, whether it is playing or waiting for a
    /// source; playBGM skips a request that matches it.
    /// </summary>
    private static string _waitingBGM;
    public static JsonData SceneParam = new JsonData();
    public static void setSE(AudioSource[] music)
    {
        _seVolume = DB.getOption()["se"].ToFloat();
        _se = music;
    }
    public static void setBGM(AudioSource music)
    {
        _bgmVolume = DB.getOption()["bgm"].ToFloat();
        _bgm = music;
		if (_waitingBGM != null) {
			// The field is cleared before calling playBGM, otherwise playBGM would see the same
			// name and skip it.
			string waiting = _waitingBGM;
			_waitingBGM = null;
			playBGM (waiting);
		}
    }
    #region 声音系统
    public static void playSE(string se)
    {
        // Clips load from Resources under "Se/"; if the clip is missing or setSE has not run,
        // nothing plays.
        AudioClip _clip = UnityEngine.Resources.Load<AudioClip>("Se/" + se);
        if (_clip && _se != null)
        {
            for (int i = 0; i < _se.Length; i++)
            {
                // When every source is busy the sound is dropped rather than interrupting another
                // one.
                if (!_se[i].isPlaying)
                {
                    _se[i].clip = _clip;
                    _se[i].loop = false;
                    // "se_button_in" plays at 0.1 of the option volume and every other sound at
                    // 0.8; an option of 0.5 gives 0.05 and 0.4.
                    if (se == "se_button_in")
                    {
                        _se[i].volume = 0.1f * _seVolume;
                    }else{
                    	_se[i].volume = 0.8f * _seVolume;
                    }
                    _se[i].Play();
                    break;
                }
            }
        }
    }
    public static void playBGM(string bgm)
    {
        if (_waitingBGM != bgm)
        {
            // Unlike playSE, the music path is used as given, with no folder prefix.
            AudioClip _clip = UnityEngine.Resources.Load<AudioClip>(bgm);
            if (_clip && _bgm)
            {
                _bgm.Stop();
                _bgm.clip = _clip;
                _bgm.loop = true;
                _bgm.volume = _bgmVolume;
                _bgm.Play();
            }
            // Recording the name even with no source yet lets setBGM start the track later; once
            // the track is playing, the name stops a repeat request from restarting it.
            if (_clip)
            {
                _waitingBGM = bgm;
            }
        }
    }
    /// <summary>
    /// Only affects sounds started after the change; effects already playing keep their volume.
    /// </summary>
    public static void changeSEVolume(float volume)
    {
        _seVolume = volume;
    }
    public static void changeBGMVolume(float volume)
    {
        _bgmVolume = volume;
        if (_bgm.isPlaying)
        {
            _bgm.volume = _bgmVolume;
        }
    }
    public static void stopBGM()
    {
        if (_bgm)
        {
            _bgm.Stop();
        }
        // Clearing the name lets playBGM start the same track again.
        _waitingBGM = null;
    }
    #endregion
    /// <summary>
    /// Wraps value in JsonData so it compares equal to numeric JsonData elements; returns -1 for
    /// null, a non-array or no match.
    /// </summary>
    public static int indexOf(JsonData array, int value)
    {
        if (array != null && array.IsArray)
        {
            for (int i = 0; i < array.Count; i++)
            {
                if (array[i].Equals(new JsonData(value)))
                {
                    return i;
                }
            }
        }
        return -1;
    }
    public static JsonData copyTiles(JsonData tiles)
    {
        // The copy is always 9 by 9 and prefilled with false; cells the source lacks stay false.
        JsonData result = Tool.createIntArray(9, 9, false);

        for (int i = 0; i < tiles.Count; i++)
        {
            for (int j = 0; j < tiles[i].Count; j++)
            {
                // Each tile is serialized and parsed back, so editing the copy leaves the original
                // tiles untouched.
                result[i][j] = JsonMapper.ToObject(JsonMapper.ToJson(tiles[i][j]));
            }
        }
        return result;
    }
    /// <summary>
    /// Compares each element with value exactly as passed, with no wrapping.
    /// </summary>
    public static int indexOf(JsonData array, object value)
    {
        if (array != null && array.IsArray)
        {
            for (int i = 0; i < array.Count; i++)
            {
                if (array[i].Equals(value))
                {
                    return i;
                }
            }
        }
        return -1;
    }
    public static int indexOf(JsonData array, string value)
    {
        if (array != null && array.IsArray)
        {
            for (int i = 0; i < array.Count; i++)
            {
                if (array[i].Equals(new JsonData(value)))
                {
                    return i;
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// Null-tolerant equality: two nulls are equal, a single null is not, and otherwise
    /// left.Equals(right) decides.
    /// </summary>
    public static bool NewEquals(object left, object right)
    {
        bool result = false;
        if (left == null && right == null)
        {
            result = true;
        }
        else if (left != null && right != null)
        {
            result = left.Equals(right);
        }
        return result;
    }
    /// <summary>
    /// Builds arow rows, each holding acol copies of defValue; the overload below differs only in
    /// the element type.
    /// </summary>
    public static JsonData createIntArray(int arow, int acol, bool defValue)
    {
        JsonData result = new JsonData();
        result.SetJsonType(JsonType.Array);
        for (int i = 0; i < arow; i++)
        {
            result.Add(new JsonData());
            result[i].SetJsonType(JsonType.Array);
            for (int j = 0; j < acol; j++)
            {
                result[i].Add(defValue);
            }
        }
        return result;
    }
    public static JsonData createIntArray(int arow, int acol, int defValue)
    {
        JsonData result = new JsonData();
        result.SetJsonType(JsonType.Array);
        for (int i = 0; i < arow; i++)
        {
            result.Add(new JsonData());
            result[i].SetJsonType(JsonType.Array);
            for (int j = 0; j < acol; j++)
            {
                result[i].Add(defValue);
            }
        }
        return result;
    }
    /// <summary>
    /// An array has each element round-tripped separately into a new array; anything else is
    /// round-tripped whole.
    /// </summary>
    public static JsonData copyArray(JsonData json)
    {
        JsonData result = new JsonData();
        if (json.IsArray)
        {
            result.SetJsonType(JsonType.Array);
            for (int i = 0; i < json.Count; i++)
            {
                result.Add(JsonMapper.ToObject(json[i].ToJson()));
            }
        }
        else
        {
            result = JsonMapper.ToObject(JsonMapper.ToJson(json));
        }
        return result;
    }
    public static JsonData copyJson(JsonData json)
    {
        return JsonMapper.ToObject(JsonMapper.ToJson(json));
    }
    /// <summary>
    /// Writes the r, g, b and a fields that ToColor reads back.
    /// </summary>
    public static string ToString(Color32 color)
    {
        return "{\"r\":" + color.r + ",\"g\":" + color.g + ",\"b\":" + color.b + ",\"a\":" + color.a + "}";
    }
    public static Color32 ToColor(JsonData json)
    {
        // Each field is read as an int and then cast to byte, which keeps only the low eight bits
        // in the default unchecked context.
        return new Color32((byte)(int)json["r"], (byte)(int)json["g"], (byte)(int)json["b"], (byte)(int)json["a"]);
    }
    /// <summary>
    /// The z component of the cross product of p2 - p1 and p - p1, using x and y only; p1 (0,0), p2
    /// (1,0) and p (0,1) give 1, so a positive value means the counterclockwise side.
    /// </summary>
    public static float getCross(Vector3 p1, Vector3 p2, Vector3 p)
    {
        return (p2.x - p1.x) * (p.y - p1.y) - (p.x - p1.x) * (p2.y - p1.y);
    }
    public static bool isTrue(JsonData json, int id)
    {
        return isTrue(json, id, true);
    }
    public static bool isTrue(JsonData json, string id)
    {
        return isTrue(json, id, true);
    }
    /// <summary>
    /// False for non-arrays, indexes past the end, or a value that is not exactly expected.
    /// </summary>
    public static bool isTrue(JsonData json, int id, bool expected)
    {
        // Short-circuiting means json[id] is never read when the index is out of range.
        return json.IsArray && json.Count > id && json[id].Equals(new JsonData(expected));
    }
    public static bool isTrue(JsonData json, string id, bool expected)
    {
        // A missing key gives false without reading json[id].
        return json.ContainsKey(id) && json[id].Equals(new JsonData(expected));
    }
    public static bool isTrue(JsonData json, string id, string expected)
    {
        return json.ContainsKey(id) && json[id].Equals(new JsonData(expected));
    }
    public static bool isTrue(JsonData json, string id, int expected)
    {
        return json.ContainsKey(id) && json[id].Equals(new JsonData(expected));
    }
    private static MonoBehaviour _mainLayer;
    public static void setScene(MonoBehaviour layer)
    {
        _mainLayer = layer;
    }
    public static MonoBehaviour getScene()
    {
        return _mainLayer;
    }
    public static void setFullScreen(bool isFullScreen)
    {
        // Does nothing when the screen is already in the requested mode.
        if (isFullScreen != Screen.fullScreen)
        {
            if (isFullScreen)
            {
                int width = Screen.currentResolution.width;
                int height = Screen.currentResolution.height;

                // Fits the largest 16:9 area inside the monitor resolution. 1920x1200 becomes
                // 1920x1080. 2560x1080 also becomes 1920x1080, because 2560*9/16 is 1440, more
                // than 1080.
                if ((width * 9f / 16f).CompareTo(height) < 0)
                {
                    height = Mathf.FloorToInt(width * 9f / 16f);
                }
                else if ((width * 9f / 16f).CompareTo(height) > 0)
                {
                    width = Mathf.FloorToInt(height * 16f / 9f);
                }
                Screen.SetResolution(width, height, true);
            }
            else
            {
                // Windowed mode always uses 1280x720.
                Screen.SetResolution(1280, 720, false);
            }

        }
    }
    /// <summary>
    /// Reapplies the same 16:9 fit when already full screen and leaves windowed mode alone.
    /// </summary>
    public static void checkFullScreen()
    {
        if (Screen.fullScreen)
        {
            int width = Screen.currentResolution.width;
            int height = Screen.currentResolution.height;

            if ((width * 9f / 16f).CompareTo(height) < 0)
            {
                height = Mathf.FloorToInt(width * 9f / 16f);
            }
            else if ((width * 9f / 16f).CompareTo(height) > 0)
            {
                width = Mathf.FloorToInt(height * 16f / 9f);
            }
            Screen.SetResolution(width, height, true);
        }
    }
    /// <summary>
    /// 处理快捷键显示名称 
    /// </summary>
    public static string getKeyName(string key)
    {
        if (key.StartsWith("Alpha"))//处理数字键
        {
            // "Alpha1" becomes "1"; keys that neither start with "Alpha" nor equal "Escape" pass
            // through unchanged.
            key = key.Substring(5);
        }
        else if (key == "Escape")
        {
            key = "Esc";
        }
        return key;
    }
}
