/*
 * Switches the software-drawn cursor among four textures assigned in the Inspector. The static
 * methods reach those textures through the instance stored in Start, so they can only be called
 * after Start has run.
 */
using UnityEngine;

public class MOUSE : MonoBehaviour
{
    public Texture2D _normal;
    public Texture2D _see;
    public Texture2D _move;
    public Texture2D _nomove;
    private static CursorMode cursorMode = CursorMode.ForceSoftware;
    /// <summary>
    /// Click point in pixels from the texture's top-left corner, shared by all four cursors.
    /// </summary>
    private static Vector2 hotSpot = new Vector2(10, 10);
    private static MOUSE _instance;

    // Use this for initialization
    private void Start()
    {
        _instance = this;
        normal();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public static void normal()
    {
        Cursor.SetCursor(_instance._normal, hotSpot, cursorMode);
    }

    public static void see()
    {
        Cursor.SetCursor(_instance._see, hotSpot, cursorMode);
    }

    public static void move()
    {
        Cursor.SetCursor(_instance._move, hotSpot, cursorMode);
    }

    public static void nomove()
    {
        Cursor.SetCursor(_instance._nomove, hotSpot, cursorMode);
    }
}
