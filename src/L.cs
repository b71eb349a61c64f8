/*
 * Static text lookup. Init reads the saved language option, and initLanguage loads the matching
 * JSON table from Resources. getText then returns entries with optional {0}/{1} substitution.
 */
using UnityEngine;
using LitJson;

public class L {

	private static JsonData texts = null;
	private static bool ready = false;
	private static bool isChn = true;

	public static void Init() {
		initLanguage(DB.getOption()["language"].ToInt());
	}
	public static void initLanguage(int l) {
		string textPath;
		// 0 picks English and 2 Traditional Chinese. Any other value, 1 included, falls back to
		// Simplified Chinese. isChn is true for both Chinese tables.
		if (l == 0) {
			textPath = "L-Eng";
			isChn = false;
		} else if (l == 2) {
			textPath = "L-Hant";
			isChn = true;
		} else {
			textPath = "L-Hans";
			isChn = true;
		}
		texts = JsonMapper.ToObject (Resources.Load<TextAsset> ("Json/" + textPath).text);
		ready = true;
	}

	public static bool isChinese() {
		return isChn;
	}

	//======================

	public static string getText(string textname, string arg0, string arg1) {
		string text = null;
		// Returns null before a table is loaded.
		if (texts != null && ready) {
			try {
				text = texts [textname].ToString ();
				// A null argument leaves its placeholder in place. For example, getText(key, "5")
				// on "{0}/{1}" gives "5/{1}".
				if (arg0 != null) {
					text = text.Replace ("{0}", arg0);
				}
				if (arg1 != null) {
					text = text.Replace ("{1}", arg1);
				}
			} catch (System.Exception) {
				Debug.LogError ("textname:" + textname);
			}
		}
		return text;
	}

	public static string getText(string textname) {
		return getText(textname, null, null);
	}
	public static string getText(string textname, string arg0) {
		return getText(textname, arg0, null);
	}


	/// <summary>
	/// The JsonData overloads just call ToString on their arguments and forward to the string
	/// version.
	/// </summary>
	public static string getText(JsonData textname) {
		return getText(textname.ToString(), null, null);
	}
	public static string getText(JsonData textname, JsonData arg0) {
		return getText(textname.ToString(), arg0.ToString(), null);
	}
	public static string getText(JsonData textname, string arg0) {
		return getText(textname.ToString(), arg0, null);
	}

	public static bool isReady() {
		return ready;
	}
}
