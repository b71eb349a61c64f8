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

		public static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, null); }

		/// <summary>
		/// "Json/X" (or any TextAsset) reads Resources/X.json or X.txt; "Prefabs/X" and other untyped loads
		/// give a blank template GameObject; sprites, textures, audio and materials a blank one named after the path.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + (type == null ? "" : type.Name);
			if (cache.TryGetValue(key, out Object found)) return found;
			Object o;
			if (type == typeof(TextAsset) || (type == null && path.StartsWith("Json/")))
			{
				string file = null;
				foreach (string ext in new[] { ".json", ".txt", ".bytes" })
					if (File.Exists(Path.Combine(root, path + ext))) { file = Path.Combine(root, path + ext); break; }
				if (file == null) return null;
				o = new TextAsset { text = File.ReadAllText(file) };
			}
			else if (type == null || type == typeof(GameObject))
				o = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true) { made = true };
			else if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
				o = (Object)Activator.CreateInstance(type);
			else
				return null;
			if (!(o is GameObject)) o.name = path;
			cache[key] = o;
			return o;
		}
	}
}
