// The start: does Unity's part and no more. It registers the scenes, loads the first one and runs typed
// commands (wait, click, key, screen) against the Unity stand-in (UnityEngine.Engine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	/// <summary>Registers the scenes the scripts load and loads the first one ("Logo").</summary>
	public static void Boot()
	{
		// Array fields whose length the scripts read, with the entries the scenes give them (the rest get Engine.arraySize).
		foreach (string field in new[] { "MapUILayer.scrolls", "MapUILayer.scrollLabels", "MapUILayer.scrollHints", "MapTradeLayer.scrolls", "MapTradeLayer.scrollLabels" })
			Engine.arraySizes[field] = 3;
		foreach (string field in new[] { "MapTradeLayer._goods", "MapTradeLayer._cost" })
			Engine.arraySizes[field] = 11;
		foreach (string field in new[] { "MapTradeLayer.safeBoxButtons", "MapTradeLayer.safeBoxCosts", "MapTradeLayer.safeBoxCards" })
			Engine.arraySizes[field] = 6;
		foreach (string field in new[] { "MapSummonLayer._cards", "MapSummonLayer._costs", "MapSummonLayer._costlabels" })
			Engine.arraySizes[field] = 4;
		foreach (string field in new[] { "MissionTreasureBoxLayer._cards", "MissionTreasureBoxLayer._gems" })
			Engine.arraySizes[field] = 3;
		Engine.arraySizes["CardServiceEventLayer._cards"] = 2;
		// The map scene's popups and layers, inactive in the scene until the scripts show them; the story layer's object carries StoryLayer.
		foreach (string field in new[] { "MissionMapLayer._cardlistLayer", "MissionMapLayer._prepareLayer", "MissionMapLayer._selectStartLayer", "MissionMapLayer._eventLayer", "MissionMapLayer._storyLayer", "MissionMapLayer._talkLayer", "MissionMapLayer._lostLayer", "MissionMapLayer._achieveLayer", "MissionMapLayer._endingLayer", "MissionMapLayer._lvlupLayer", "MapUILayer.missionInfo", "MapUILayer.stoneInfo", "MissionPrepareLayer._changeLayer" })
			Engine.hidden.Add(field);
		Engine.carriers["MissionMapLayer._storyLayer"] = typeof(StoryLayer);
		Engine.arraySizes["MissionPrepareLayer._cardPositions"] = 6;
		Engine.arraySizes["MissionPrepareLayer._cardHints"] = 3;
		// The battle scene: a flying attack has three cubes, route markers for the longest route, 14 move-area markers; its popups start hidden.
		Engine.arraySizes["AttackFly._cubes"] = 3;
		Engine.arraySizes["GameObjectLayer._path"] = 16;
		Engine.arraySizes["GameObjectLayer._moveArea"] = 14;
		foreach (string field in new[] { "GameLayer._lTaskWin", "GameLayer._lReward", "GameLayer._lostLayer", "GameLayer._achieveLayer", "GameLayer._tutorLayer" })
			Engine.hidden.Add(field);
		Engine.RegisterScene("Logo", typeof(LoadLayer), typeof(LogoScene), typeof(GameInit));
		Engine.RegisterScene("HomeScene", typeof(HomeScene));
		// The map and the battle each hold the options layer under their root, where its give up reaches them.
		Engine.children[typeof(MissionMapLayer)] = new[] { typeof(OptionLayer) };
		Engine.children[typeof(GameLayer)] = new[] { typeof(OptionLayer) };
		Engine.RegisterScene("MapScene", typeof(MissionMapLayer));
		Engine.RegisterScene("GameScene", typeof(GameLayer));
		Engine.LoadScene("Logo");
	}

	/// <summary>Runs one typed command; errors in the command or in game code are reported, not thrown.</summary>
	public static void Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		try
		{
			switch (words[0])
			{
				case "wait":
					if (words.Length < 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s))
						output.WriteLine("error: usage: wait SECONDS");
					else
						Engine.Run(s);
					break;
				case "click":
					if (words.Length < 3) output.WriteLine("error: usage: click TARGET METHOD [ARG]");
					else Click(words[1], words[2], words.Length > 3 ? words[3] : null, output);
					break;
				case "key":
					if (words.Length < 2 || !Enum.TryParse(words[1], true, out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key))
						output.WriteLine("error: unknown key " + (words.Length > 1 ? words[1] : ""));
					else
					{
						Engine.PressKey(key);
						Engine.Frame();
					}
					break;
				case "screen":
					Screen(output);
					break;
				default:
					output.WriteLine("error: unknown command " + words[0]);
					break;
			}
		}
		catch (Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.Error.WriteLine("exception: " + e);
		}
	}

	static void Click(string target, string method, string arg, TextWriter output)
	{
		List<Component> candidates = Find(target);
		if (candidates.Count == 0) { output.WriteLine("error: no target " + target); return; }
		foreach (Component c in candidates)
		{
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
			{
				if (m.Name != method || m.DeclaringType.Assembly == typeof(Engine).Assembly) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] args;
				if (arg == null && ps.Length == 0) args = null;
				else if (arg != null && ps.Length == 1 && Convert(arg, ps[0].ParameterType, out object v)) args = new[] { v };
				else continue;
				Engine.PressMouse();
				try { m.Invoke(c, args); }
				finally { Engine.Frame(); }
				return;
			}
		}
		// A slider, toggle or dropdown is moved by setting its value, as the player's hand would: "click PATH value 0.5".
		foreach (Component c in candidates)
		{
			PropertyInfo p = c is Selectable ? c.GetType().GetProperty(method) : null;
			FieldInfo f = c is Selectable ? c.GetType().GetField(method) : null;
			if ((p != null || f != null) && arg != null && Convert(arg, p != null ? p.PropertyType : f.FieldType, out object v))
			{
				if (p != null) p.SetValue(c, v); else f.SetValue(c, v);
				Engine.Frame();
				return;
			}
		}
		output.WriteLine("error: no method " + method + (arg == null ? "()" : "(" + arg + ")") + " on " + target);
	}

	static bool Convert(string s, Type t, out object v)
	{
		v = null;
		CultureInfo inv = CultureInfo.InvariantCulture;
		if (t == typeof(string)) v = s;
		else if (t == typeof(int) && int.TryParse(s, NumberStyles.Integer, inv, out int i)) v = i;
		else if (t == typeof(float) && float.TryParse(s, NumberStyles.Float, inv, out float f)) v = f;
		else if (t == typeof(bool) && bool.TryParse(s, out bool b)) v = b;
		return v != null;
	}

	/// <summary>
	/// TARGET: an object path "Root/child" (the components on that object), or a component type name:
	/// "Type" is the first active one in scene order (else the first inactive one), "Type#N" the Nth active one (N from 1).
	/// </summary>
	static List<Component> Find(string target)
	{
		List<Component> found = new List<Component>();
		string typeName = target;
		int n = 0;
		int hash = target.LastIndexOf('#');
		if (hash > 0 && int.TryParse(target.Substring(hash + 1), out n)) typeName = target.Substring(0, hash);
		if (!target.Contains("/"))
		{
			List<Component> active = new List<Component>(), inactive = new List<Component>();
			foreach (GameObject root in Engine.Roots())
				foreach (Component c in root.GetComponentsInChildren<Component>(true))
					if (c.GetType().Name == typeName) (c.gameObject.activeInHierarchy ? active : inactive).Add(c);
			if (n > 0) { if (n <= active.Count) found.Add(active[n - 1]); }
			else if (active.Count > 0) found.Add(active[0]);
			else if (inactive.Count > 0) found.Add(inactive[0]);
			if (found.Count > 0) return found;
		}
		GameObject go = FindPath(target);
		if (go != null) found.AddRange(go.GetComponents<Component>());
		return found;
	}

	static GameObject FindPath(string path)
	{
		string[] parts = path.Split('/');
		Transform t = null;
		foreach (GameObject root in Engine.Roots())
			if (root.name == parts[0]) { t = root.transform; break; }
		for (int i = 1; i < parts.Length && t != null; i++)
		{
			Transform next = null;
			for (int k = 0; k < t.childCount; k++)
				if (t.GetChild(k).name == parts[i]) { next = t.GetChild(k); break; }
			t = next;
		}
		return t == null ? null : t.gameObject;
	}

	static void Screen(TextWriter output)
	{
		output.WriteLine("scene: " + Engine.currentScene);
		foreach (GameObject root in Engine.Roots()) Dump(root.transform, root.name, output);
		if (Engine.currentScene == "GameScene" && SM.getTiles() != null) Board(output);
	}

	/// <summary>The battle board from the game's state, a row a line from y 8 down to 0, x 0..8 across: H the hero,
	/// M a live monster, T a trap, 1-3 a tile's colour (fire, water, earth), . otherwise.</summary>
	static void Board(TextWriter output)
	{
		JsonData tiles = SM.getTiles();
		char[][] rows = new char[9][];
		for (int y = 0; y < 9; y++)
		{
			rows[y] = new char[9];
			for (int x = 0; x < 9; x++)
			{
				int color = tiles[x][y].isNotNull("color") ? tiles[x][y]["color"].ToInt() : 0;
				rows[y][x] = tiles[x][y]["type"].ToInt() == 8 ? 'T' : color >= 1 && color <= 3 ? (char)('0' + color) : '.';
			}
		}
		foreach (JsonData m in SM.getMonsters())
			if (!m.isTrue("isdead")) rows[m["y"].ToInt()][m["x"].ToInt()] = 'M';
		Vector3 hero = SM.getStartpoint();
		rows[(int)hero.y][(int)hero.x] = 'H';
		output.WriteLine("board x: 012345678");
		for (int y = 8; y >= 0; y--) output.WriteLine("board y" + y + ": " + new string(rows[y]));
	}

	static void Dump(Transform t, string path, TextWriter output)
	{
		if (!t.gameObject.activeSelf) return;
		foreach (Text text in t.gameObject.GetComponents<Text>())
			if (!string.IsNullOrEmpty(text.text)) output.WriteLine(path + ": " + text.text.Replace("\r", "").Replace("\n", "\\n"));
		for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), path + "/" + t.GetChild(i).name, output);
	}
}
