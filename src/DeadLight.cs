/*
 * Plays a fixed timed sequence once on Start: three sprites turn fully visible one second apart,
 * the object scales up, then all four sprites fade out and the object destroys itself.
 */
using DG.Tweening;
using UnityEngine;

public class DeadLight : MonoBehaviour
{
    public SpriteRenderer dead_light;
    public SpriteRenderer dead_light1;
    public SpriteRenderer dead_light2;
    public SpriteRenderer dead_light3;

    void Start()
    {
        dead_light1.DOFade(1f, 0f).SetDelay(1f);
        dead_light2.DOFade(1f, 0f).SetDelay(2f);
        dead_light3.DOFade(1f, 0f).SetDelay(3f);
        transform.DOScale(40f, 0.2f).SetDelay(4f);
        dead_light.DOFade(0f, 0.3f).SetDelay(4.2f);
        dead_light1.DOFade(0f, 0.3f).SetDelay(4.2f);
        dead_light2.DOFade(0f, 0.3f).SetDelay(4.2f);
        dead_light3.DOFade(0f, 0.3f).SetDelay(4.2f);
        // 4.5 s is when the 0.3 s fades that start at 4.2 s finish.
        Destroy(gameObject, 4.5f);
    }

    void Update()
    {

    }
}
