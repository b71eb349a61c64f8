using UnityEngine;

/// <summary>
/// The click of a text-only button, bound to its pointer-up event: it plays the button sound,
/// unless noSoundForSeconds has muted it for a while.
/// </summary>
public class TextButtonEvent : MonoBehaviour
{
    private bool _isNoSound = false;

    public void MouseUp()
    {
        if (!_isNoSound)
        {
            Tool.playSE("se_button");
        }
    }

    public void noSoundForSeconds(float time)
    {
        _isNoSound = true;
        // Calls are not cancelled, so an earlier call can end a later silence early.
        Invoke("noSoundFinish", time);
    }

    void noSoundFinish()
    {
        _isNoSound = false;
    }
}
