// Stand-in for Unity's assets and Resources.Load: JSON files become TextAssets, everything else a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Sprite : Object { }
	public class Texture2D : Object { }
	public class AudioClip : Object { }
	public class Material : Object { }

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, null); }

		/// <summary>
		/// A TextAsset ("Json/X") reads Resources/Json/X.json; an untyped load ("Prefabs/X") gives a blank template
		/// GameObject; a sprite or an audio clip is a blank one named after the path.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + (type == null ? "" : type.Name);
			if (cache.TryGetValue(key, out Object found)) return found;
			Object o;
			if (type == typeof(TextAsset))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				if (!File.Exists(file)) return null;
				o = new TextAsset { text = File.ReadAllText(file) };
			}
			else if (type == null)
				o = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true) { made = true };
			else
				o = (Object)Activator.CreateInstance(type);
			if (!(o is GameObject)) o.name = path;
			cache[key] = o;
			return o;
		}
	}
}
