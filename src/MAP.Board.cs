using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The battle board generator that SM.randomMap calls (Map is the mission map). A board is 9×9,
/// indexed tiles[x][y]. Each tile has type, color, monster, gold, hppotion and mppotion; trap
/// tiles also carry trapType ("obstacle" or "trap"), from which SM.randomTiles makes the trap and
/// deals the colours of the NORMAL and TRAP tiles.
/// </summary>
public static class MAP
{
	/// <summary>
	/// Board shapes, layouts[index][x][y]: '#' is floor, '.' a cell with no tile (notile).
	/// </summary>
	static string[][] layouts = {
		new string[] {
			"#########",
			"#########",
			"#########",
			"#########",
			"#########",
			"#########",
			"#########",
			"#########",
			"#########" },
		new string[] {
			".#######.",
			"#########",
			"#########",
			"#########",
			"#########",
			"#########",
			"#########",
			"#########",
			".#######." },
		new string[] {
			"###...###",
			"###.#####",
			"#########",
			"#########",
			"####.####",
			"#########",
			"#########",
			"#########",
			"###...###" },
		new string[] {
			"####.####",
			"####.####",
			"#########",
			"##.###.##",
			"#########",
			"##.###.##",
			"#########",
			"####.####",
			"####.####" },
	};

	/// <summary>
	/// Uses layout mapIndex, or a random one when it is null, and returns index, tiles,
	/// normalTileNum (the NORMAL and TRAP tiles, which get colours) and startpoint. The start tile
	/// is type startpoint with no colour. Each monster gets its x and y and stands on its tile
	/// (the same JsonData as in enemys) at least two tiles from the start; a big boss stands on
	/// x..x+1, y..y+1, its x,y tile MONSTER and the other three boss. The board is dealt again
	/// until every NORMAL and trap tile, and a tile next to every monster, can be walked to from
	/// the start (obstacles block).
	/// </summary>
	public static JsonData getMap(JsonData enemys, string mapIndex, int obstacle, int trap)
	{
		int index = (mapIndex == null) ? Random.Range(0, layouts.Length) : int.Parse(mapIndex);
		JsonData tiles;
		JsonData start;
		do
		{
			tiles = newTiles(layouts[index]);
			List<JsonData> free = freeTiles(tiles);
			start = free[Random.Range(0, free.Count)];
			int sx = start["x"].ToInt();
			int sy = start["y"].ToInt();
			tiles[sx][sy]["type"] = (int)iTILETYPE.startpoint;

			for (int i = 0; i < enemys.Count; i++)
			{
				JsonData monster = enemys[i];
				List<JsonData> places = new List<JsonData>();
				foreach (JsonData p in freeTiles(tiles))
				{
					int x = p["x"].ToInt();
					int y = p["y"].ToInt();
					if (!monster.isTrue("isBigBoss"))
					{
						if (distance(x, y, sx, sy) >= 2)
						{
							places.Add(p);
						}
					}
					else if (x < 8 && y < 8 && isNormal(tiles, x + 1, y) && isNormal(tiles, x, y + 1) && isNormal(tiles, x + 1, y + 1)
						&& distance(x, y, sx, sy) >= 2 && distance(x + 1, y + 1, sx, sy) >= 2
						&& distance(x + 1, y, sx, sy) >= 2 && distance(x, y + 1, sx, sy) >= 2)
					{
						places.Add(p);
					}
				}
				JsonData place = places[Random.Range(0, places.Count)];
				int mx = place["x"].ToInt();
				int my = place["y"].ToInt();
				monster["x"] = mx;
				monster["y"] = my;
				tiles[mx][my]["type"] = (int)TILETYPE.MONSTER;
				tiles[mx][my]["monster"] = monster;
				if (monster.isTrue("isBigBoss"))
				{
					tiles[mx + 1][my]["type"] = (int)iTILETYPE.boss;
					tiles[mx + 1][my]["monster"] = monster;
					tiles[mx][my + 1]["type"] = (int)iTILETYPE.boss;
					tiles[mx][my + 1]["monster"] = monster;
					tiles[mx + 1][my + 1]["type"] = (int)iTILETYPE.boss;
					tiles[mx + 1][my + 1]["monster"] = monster;
				}
			}

			for (int i = 0; i < obstacle + trap; i++)
			{
				List<JsonData> free2 = freeTiles(tiles);
				JsonData p = free2[Random.Range(0, free2.Count)];
				tiles[p["x"].ToInt()][p["y"].ToInt()]["type"] = (int)TILETYPE.TRAP;
				tiles[p["x"].ToInt()][p["y"].ToInt()]["trapType"] = (i < obstacle) ? "obstacle" : "trap";
			}
		} while (!isReachable(tiles, start["x"].ToInt(), start["y"].ToInt()));

		int normalTileNum = 0;
		for (int x = 0; x < 9; x++)
		{
			for (int y = 0; y < 9; y++)
			{
				if (tiles[x][y]["type"].ToInt() == (int)TILETYPE.NORMAL || tiles[x][y]["type"].ToInt() == (int)TILETYPE.TRAP)
				{
					normalTileNum++;
				}
			}
		}

		JsonData map = new JsonData();
		map["index"] = index.ToString();
		map["tiles"] = tiles;
		map["normalTileNum"] = normalTileNum;
		map["startpoint"] = start;
		return map;
	}

	static JsonData newTiles(string[] layout)
	{
		JsonData tiles = JsonMapper.ToObject("[]");
		for (int x = 0; x < 9; x++)
		{
			JsonData line = JsonMapper.ToObject("[]");
			for (int y = 0; y < 9; y++)
			{
				int type = (layout[x][y] == '#') ? (int)TILETYPE.NORMAL : (int)iTILETYPE.notile;
				line.Add(JsonMapper.ToObject("{\"type\":" + type + ",\"color\":0,\"monster\":null,\"gold\":0,\"hppotion\":false,\"mppotion\":false}"));
			}
			tiles.Add(line);
		}
		return tiles;
	}

	static List<JsonData> freeTiles(JsonData tiles)
	{
		List<JsonData> free = new List<JsonData>();
		for (int x = 0; x < 9; x++)
		{
			for (int y = 0; y < 9; y++)
			{
				if (isNormal(tiles, x, y))
				{
					JsonData p = new JsonData();
					p["x"] = x;
					p["y"] = y;
					free.Add(p);
				}
			}
		}
		return free;
	}

	static bool isNormal(JsonData tiles, int x, int y)
	{
		return tiles[x][y]["type"].ToInt() == (int)TILETYPE.NORMAL;
	}

	static int distance(int x1, int y1, int x2, int y2)
	{
		return Mathf.Max(Mathf.Abs(x1 - x2), Mathf.Abs(y1 - y2));
	}

	/// <summary>
	/// Walks the eight directions from the start over NORMAL and non-obstacle trap tiles, as the
	/// hero moves.
	/// </summary>
	static bool isReachable(JsonData tiles, int sx, int sy)
	{
		bool[,] seen = new bool[9, 9];
		Queue<Vector2Int> open = new Queue<Vector2Int>();
		seen[sx, sy] = true;
		open.Enqueue(new Vector2Int(sx, sy));
		while (open.Count > 0)
		{
			Vector2Int p = open.Dequeue();
			for (int dx = -1; dx <= 1; dx++)
			{
				for (int dy = -1; dy <= 1; dy++)
				{
					int x = p.x + dx;
					int y = p.y + dy;
					if (x >= 0 && x < 9 && y >= 0 && y < 9 && !seen[x, y] && isWalkable(tiles[x][y]))
					{
						seen[x, y] = true;
						open.Enqueue(new Vector2Int(x, y));
					}
				}
			}
		}
		for (int x = 0; x < 9; x++)
		{
			for (int y = 0; y < 9; y++)
			{
				if (isWalkable(tiles[x][y]) && !seen[x, y])
				{
					return false;
				}
				if (tiles[x][y]["type"].ToInt() == (int)TILETYPE.MONSTER)
				{
					bool near = false;
					for (int dx = -1; dx <= 1; dx++)
					{
						for (int dy = -1; dy <= 1; dy++)
						{
							int nx = x + dx;
							int ny = y + dy;
							if (nx >= 0 && nx < 9 && ny >= 0 && ny < 9 && seen[nx, ny])
							{
								near = true;
							}
						}
					}
					if (!near)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	static bool isWalkable(JsonData tile)
	{
		return tile["type"].ToInt() == (int)TILETYPE.NORMAL
			|| (tile["type"].ToInt() == (int)TILETYPE.TRAP && tile["trapType"].ToString() != "obstacle");
	}
}
