/*
 * Extension helpers used across UI and game code. They fade or set opacity across a whole
 * transform subtree, clear children, read and convert LitJson values, run delayed callbacks
 * through coroutines and shift render sorting orders. The fade and opacity methods treat texts the
 * same way. A text on the default UI material has its alpha changed, while a text on any other
 * material is switched on or off instead. isSwitchedOffText decides which hidden texts may be
 * shown again.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class ExtensionMethods
{
    /// <summary>
    /// Fades every active Image, Text and SpriteRenderer on this transform and below it; inactive
    /// children are left as they are, except texts switched off here earlier, which a fade in shows.
    /// </summary>
    public static void DOFadeWithChildren(this Transform trans, float endValue, float duration)
    {
        // Without the includeInactive flag, inactive images are not returned, so only visible
        // images fade. Texts below are fetched with inactive ones included, so hidden texts can be
        // switched back on.
        Image[] images = trans.GetComponentsInChildren<Image>();
        if (images != null && images.Length > 0)
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].DOFade(endValue, duration);
            }
        }
        Text[] texts = trans.GetComponentsInChildren<Text>(true);
        if (texts != null && texts.Length > 0)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                if (!texts[i].gameObject.activeInHierarchy)
                {
                    // An inactive text cannot run a coroutine, so its delay runs as a tween.
                    if (endValue > 0 && isSwitchedOffText(texts[i], trans))
                    {
                        Text hidden = texts[i];
                        // The last argument, false, makes the delay follow Time.timeScale, as the
                        // WaitForSeconds delay on the coroutine path does.
                        DOVirtual.DelayedCall(duration / 2, delegate { hidden.gameObject.SetActive(true); }, false);
                    }
                    continue;
                }
                // Only texts on the default UI material get an alpha tween. Other texts are shown
                // or hidden in one step at half the duration; for example, a 0.4 s fade toggles
                // them after 0.2 s.
                if (texts[i].material.name.Equals("Default UI Material"))
                {
                    texts[i].DOFade(endValue, duration);
                }
                else
                {
                    Text text = texts[i];
                    // The coroutine runs on the text itself, so it is dropped if the text's object
                    // is deactivated or destroyed before the half-duration delay ends.
                    text.scheduleOnce(delegate
                    {
                        if (endValue > 0)
                        {
                            text.gameObject.SetActive(true);
                        }
                        else
                        {
                            text.gameObject.SetActive(false);
                        }
                    }, duration / 2);
                }
            }
        }
        SpriteRenderer[] sprites = trans.GetComponentsInChildren<SpriteRenderer>();
        if (sprites != null && sprites.Length > 0)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].DOFade(endValue, duration);
            }
        }
    }
    public static void removeAllChildren(this GameObject gameObject)
    {
        // Walks from the last child to the first because DestroyImmediate detaches each child at
        // once and shifts the indices after it. Counting upward would skip every other child.
        for (int i = gameObject.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(gameObject.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Same backward walk as the GameObject overload, starting from a Transform.
    /// </summary>
    public static void removeAllChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 透明度处理
    /// </summary>
    /// <param name="alpha">0~255</param>
    public static void setOpacity(this Transform trans, byte alpha)
    {
        Image[] images = trans.GetComponentsInChildren<Image>();
        if (images != null && images.Length > 0)
        {
            for (int i = 0; i < images.Length; i++)
            {
                Color32 color = images[i].color;
                // Scales the current alpha rather than setting it, so repeated calls compound.
                // Alpha 200 with an argument of 128 gives 200*128/255 = 100, and a second call
                // gives 50. The product is computed as an int, so it does not overflow a byte.
                byte newAlpha = (byte)(color.a * alpha / 255);
                if (alpha == 1 || alpha == 255)
                {
                    newAlpha = 255;
                }
                images[i].color = new Color32(color.r, color.g, color.b, newAlpha);
            }
        }
        Text[] texts = trans.GetComponentsInChildren<Text>(true);
        if (texts != null && texts.Length > 0)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                // Unlike the fade, a hidden text that qualifies is shown at once rather than after
                // a delay.
                if (!texts[i].gameObject.activeInHierarchy)
                {
                    if (alpha > 0 && isSwitchedOffText(texts[i], trans))
                    {
                        texts[i].gameObject.SetActive(true);
                    }
                    continue;
                }
                if (texts[i].material.name.Equals("Default UI Material"))
                {
                    Color32 color = texts[i].color;
                    byte newAlpha = (byte)(color.a * alpha / 255);
                    if (alpha == 1 || alpha == 255)
                    {
                        newAlpha = 255;
                    }
                    texts[i].color = new Color32(color.r, color.g, color.b, newAlpha);
                }
                else
                {
                    // A text on another material is never partly transparent here: any alpha above
                    // zero shows it and zero hides it.
                    if (alpha > 0)
                    {
                        texts[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        texts[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        SpriteRenderer[] sprites = trans.GetComponentsInChildren<SpriteRenderer>();
        if (sprites != null && sprites.Length > 0)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                Color32 color = sprites[i].color;
                byte newAlpha = (byte)(color.a * alpha / 255);
                if (alpha == 1 || alpha == 255)
                {
                    newAlpha = 255;
                }
                sprites[i].color = new Color32(color.r, color.g, color.b, newAlpha);
            }
        }
    }

    /// <summary>
    /// True only for a text that is off the default UI material, is switched off by its own active
    /// flag, is not the root itself and has an active parent chain. A text hidden because some
    /// ancestor is inactive stays hidden.
    /// </summary>
    private static bool isSwitchedOffText(Text text, Transform root)
    {
        Transform parent = text.transform.parent;
        return !text.material.name.Equals("Default UI Material") && !text.gameObject.activeSelf
            && text.transform != root && parent != null && parent.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// A missing key and a key holding a null value both give false.
    /// </summary>
    public static bool isNotNull(this JsonData json, string key)
    {
        return json.ContainsKey(key) && json[key] != null;
    }

    /// <summary>
    /// Index form: false when key is outside the array.
    /// </summary>
    public static bool isNotNull(this JsonData json, int key)
    {
        return key >= 0 && json.Count > key && json[key] != null;
    }

    /// <summary>
    /// Returns null for a missing key, as getString does, so callers test the result.
    /// </summary>
    public static JsonData get(this JsonData json, string key)
    {
        if (json.ContainsKey(key))
        {
            return json[key];
        }
        return null;
    }

    public static string getString(this JsonData json, string key)
    {
        if (json.ContainsKey(key))
        {
            return json[key].ToString();
        }
        return null;
    }

    /// <summary>
    /// Narrows by cast, truncating toward zero: a double 2.9 gives 2 and -2.9 gives -2. A long
    /// outside the int range wraps.
    /// </summary>
    public static int ToInt(this JsonData json)
    {
        if (json.IsLong)
        {
            return (int)(long)json;
        }
        else if (json.IsDouble)
        {
            return (int)(double)(double)json;
        }
        return (int)json;
    }

    /// <summary>
    /// Long and int values stay exact only up to 2^24 in magnitude. Doubles are rounded to the
    /// nearest float.
    /// </summary>
    public static float ToFloat(this JsonData json)
    {
        if (json.IsLong)
        {
            return (long)json;
        }
        else if (json.IsDouble)
        {
            return (float)(double)(double)json;
        }
        else if (json.IsInt)
        {
            return (int)json;
        }
        return (long)json;
    }

    public static bool isTrue(this JsonData json, string id)
    {
        return Tool.isTrue(json, id);
    }

    public static bool isTrue(this JsonData json, int id)
    {
        return Tool.isTrue(json, id);
    }

    public static bool isNull(this JsonData json)
    {
        return json.ToJson().Equals("");
    }

    public static void RemoveAt(this JsonData json, int index)
    {
        ((IList)json).RemoveAt(index);
    }

    /// <summary>
    /// WaitForSeconds follows Time.timeScale, so a time scale of 0 holds the action until it is
    /// raised again.
    /// </summary>
    public static void scheduleOnce(this MonoBehaviour gameObject, System.Action action, float delaySeconds)
    {
        gameObject.StartCoroutine(DelayToInvokeDo(action, delaySeconds));
    }

    private static IEnumerator DelayToInvokeDo(System.Action action, float delaySeconds)
    {
        yield return new WaitForSeconds(delaySeconds);
        action.Invoke();
    }

    /// <summary>
    /// Gives "true" or "false", the JSON spelling, rather than the "True" or "False" that
    /// bool.ToString returns.
    /// </summary>
    public static string ToLowerString(this bool b)
    {
        return b.ToString().ToLower();
    }

    public static string ToJsonString(this JsonData json)
    {
        return "\"" + json + "\"";
    }

    public static string ToJsonString(this string json)
    {
        return "\"" + json + "\"";
    }

    /// <summary>
    /// Stores each byte channel as a number from 0 to 255 under r, g, b and a. ToColor32 reads the
    /// same four keys back.
    /// </summary>
    public static JsonData toJsonObject(this Color32 color)
    {
        JsonData json = new JsonData();
        json["r"] = color.r;
        json["g"] = color.g;
        json["b"] = color.b;
        json["a"] = color.a;
        return json;
    }

    public static string ToJsonString(this Color32 color)
    {
        return toJsonObject(color).ToJson();
    }

    public static Color32 ToColor32(this JsonData json)
    {
        // All four keys must be present. Each channel goes through ToInt and an unchecked byte
        // cast, so a stored 300 would wrap to 44.
        return new Color32((byte)ToInt(json["r"]), (byte)ToInt(json["g"]), (byte)ToInt(json["b"]), (byte)ToInt(json["a"]));
    }

    /// <summary>
    /// 修改图片的层级
    /// </summary>
    public static void setLocalZOrder(this Transform transform, int z)
    {
        // Rebases sorting orders so that the first SpriteRenderer found, or the first Canvas when
        // there are none, lands on z, while every other one keeps its offset from it. Sprites at 5
        // and 7 with z = 10 become 10 and 12, and a canvas at 8 becomes 13. Inactive children are
        // included.
        int oldSortOrder = -1;
        SpriteRenderer[] spriteRenders = transform.GetComponentsInChildren<SpriteRenderer>(true);
        if (spriteRenders != null && spriteRenders.Length > 0)
        {
            oldSortOrder = spriteRenders[0].sortingOrder;
            for (int i = 0; i < spriteRenders.Length; i++)
            {
                spriteRenders[i].sortingOrder = z + spriteRenders[i].sortingOrder - oldSortOrder;
            }
        }
        Canvas[] canvass = transform.GetComponentsInChildren<Canvas>(true);
        if (canvass != null && canvass.Length > 0)
        {
            if (oldSortOrder == -1)
            {
                oldSortOrder = canvass[0].sortingOrder;
            }
            for (int i = 0; i < canvass.Length; i++)
            {
                canvass[i].sortingOrder = z + canvass[i].sortingOrder - oldSortOrder;
            }
        }
    }
}
