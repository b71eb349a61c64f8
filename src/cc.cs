/*
 * Shorthand helpers that build Color32 values and convert 2D points between Vector3, with z fixed
 * at 0, and JsonData objects with x and y keys.
 */
using UnityEngine;
using LitJson;
public static class cc
{

    public static Color32 color(byte r, byte g, byte b, byte a)
    {
        return new Color32(r, g, b, a);
    }
    public static Color32 color(byte r, byte g, byte b)
    {
        return new Color32(r, g, b, 255);
    }

    public static JsonData p(float x, float y)
    {
        JsonData point = new JsonData();
        point["x"] = x;
        point["y"] = y;
        return point;
    }
    public static Vector3 point(float x, float y)
    {
        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// z is dropped, so point(p(v)) returns v with z set to 0.
    /// </summary>
    public static JsonData p(Vector3 p)
    {
        JsonData point = new JsonData();
        point["x"] = p.x;
        point["y"] = p.y;
        return point;
    }
    public static Vector3 point(JsonData point)
    {
        return new Vector3(point["x"].ToFloat(), point["y"].ToFloat(), 0);
    }
}
