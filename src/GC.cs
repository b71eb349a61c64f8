using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game constants. In the global namespace, so GC means this class and not System.GC in files
/// that have using System. Tile colours are 0 none, 1 red (fire), 2 blue (water), 3 green
/// (earth); colorName, elementName and attackColor are indexed by them.
/// </summary>
public static class GC
{
	public enum colorIndex
	{
		red = 1,
		blue = 2,
		green = 3
	}

	/// <summary>
	/// Tile tints, as members and by name (GC.colorName and the map's tile colours).
	/// </summary>
	public class TileColor
	{
		public Color32 white = cc.color(255, 255, 255);
		public Color32 red = cc.color(230, 141, 144);
		public Color32 blue = cc.color(150, 152, 225);
		public Color32 green = cc.color(141, 239, 117);

		public Color32 this[string name]
		{
			get
			{
				return new Dictionary<string, Color32> { { "white", white }, { "red", red }, { "blue", blue }, { "green", green } }[name];
			}
		}
	}

	public static TileColor color = new TileColor();
	public static string[] colorName = { "white", "red", "blue", "green" };
	public static string[] elementName = { "none", "fire", "water", "earth" };
	// Names the attack_damage_ sprite and the hit colour; a hit from a tile without colour is
	// purple, like the hero's own hurt.
	public static string[] attackColor = { "purple", "red", "blue", "green" };
	public static Dictionary<string, Color32> pathColor = new Dictionary<string, Color32> {
		{ "yellow", cc.color(252, 237, 58) },
		{ "red", cc.color(225, 80, 83) }
	};
	public static System.Action backAction;

	public static string getBackgroundPng(int background)
	{
		return "Image/tiles/background" + background;
	}

	public static string getTileBottom(int background)
	{
		return "Image/tiles/tile_bottom" + background;
	}

	public static string getEmitter(int background)
	{
		return "Prefabs/Emitter" + background;
	}

	public static string getBgm(int background)
	{
		return "Bgm/bgm_map" + background;
	}

	/// <summary>
	/// The title logo under Image/, in Chinese or English lettering.
	/// </summary>
	public static string getTitle()
	{
		return L.isChinese() ? "title" : "title_eng";
	}

	/// <summary>
	/// Card ranks 0-2: white, blue, yellow.
	/// </summary>
	public static Color32 getCardRankColor(int rank)
	{
		Color32[] colors = { cc.color(255, 255, 255), cc.color(113, 173, 251), cc.color(255, 205, 76) };
		return colors[rank];
	}

	/// <summary>
	/// getCardRankColor as rich-text colour, e.g. "#71adfbff".
	/// </summary>
	public static string getCardRankColor16(int rank)
	{
		Color32 c = getCardRankColor(rank);
		return "#" + c.r.ToString("x2") + c.g.ToString("x2") + c.b.ToString("x2") + c.a.ToString("x2");
	}

	/// <summary>
	/// fire, water and earth take the tile tint of their colour.
	/// </summary>
	public static Color32 getElementColor(string element)
	{
		return color[colorName[System.Array.IndexOf(elementName, element)]];
	}

	/// <summary>
	/// Tint of a playable mission icon, by icon name (tile_mission_ plus the mission type); types
	/// without their own tint stay white.
	/// </summary>
	public static Color32 getMissionColor(string missionIcon)
	{
		switch (missionIcon)
		{
			case "tile_mission_many":
				return cc.color(113, 173, 251);
			case "tile_mission_elite":
				return cc.color(255, 205, 76);
			case "tile_mission_boss":
				return cc.color(225, 80, 83);
			default:
				return cc.color(255, 255, 255);
		}
	}
}
