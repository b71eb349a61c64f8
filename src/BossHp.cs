/*
 * Shows a boss health readout: setString writes the label, and scaleTo tweens the bar's X scale to
 * the given fraction over 0.2 s.
 */
using UnityEngine;
using DG.Tweening;

public class BossHp : MonoBehaviour
{
    public Transform _bossHpBar;
    public StorkeLabel _bossHpLabel;
    void Start()
    {
    }

    void Update()
    {
    }

    public void setString(string text)
    {
        _bossHpLabel.text = text;
    }

    public void scaleTo(float per)
    {
        _bossHpBar.DOScaleX(per, 0.2f);
    }
}
