using UnityEngine;

/// <summary>
/// Press and release of a button, bound to its pointer events. A release after a press plays the
/// button sound, unless noSoundForSeconds has muted it for a while.
/// </summary>
public class ButtonEvent : MonoBehaviour
{
    /// <summary>
    /// Set by a press and cleared by the release; _time is when the press came.
    /// </summary>
    protected bool m_down;
    protected float _time;
    /// <summary>
    /// A disabled button takes no press. Subclasses keep it in step with their Button.
    /// </summary>
    protected bool isEnabled = true;
    private bool _isNoSound = false;

    public void MouseDown()
    {
        if (isEnabled)
        {
            m_down = true;
            _time = Time.time;
        }
    }

    public void MouseUp()
    {
        if (m_down)
        {
            m_down = false;
            if (!_isNoSound)
            {
                Tool.playSE("se_button");
            }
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
