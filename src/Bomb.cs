/*
 * Animates a bomb. toShow activates the object and drops the bomb sprite from 2.22 units above its
 * place with a short bounce. blast shakes the bomb's parent and fades a red overlay in over half a
 * second, then plays the bomb sound and hides both the overlay and the whole object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Bomb : MonoBehaviour
{
    public SpriteRenderer _bomb;
    public SpriteRenderer _red;
    public StorkeLabel _dmg;
    public GameObject _canvas;
    void Start()
    {
    }

    void Update()
    {
    }
    public void updateDmg(int dmg)
    {
        _dmg.text = dmg + "";
    }
    public void toShow()
    {
        this.gameObject.SetActive(true);
        SpriteRenderer bom = _bomb;
        // The lift only sets the starting point. The tweens below move to absolute local Y values:
        // they dip to -0.22, rise to +0.22 and settle at 0 within 0.25 s.
        bom.transform.localPosition += new Vector3(0, 2.22222233f, 0);
        Sequence q = DOTween.Sequence();
        q.Append(bom.transform.DOLocalMoveY(-0.22222223f, 0.1f));
        q.Append(bom.transform.DOLocalMoveY(+0.22222223f, 0.05f));
        q.Append(bom.transform.DOLocalMoveY(+0f, 0.1f));
    }
    public void blast()
    {
        this.gameObject.SetActive(true);
        Sequence q = DOTween.Sequence();
        // Each step moves the parent relative to where it currently is. The six offsets sum to
        // zero on both axes, so the shake ends where it began.
        q.Append(_bomb.transform.parent.DOBlendableLocalMoveBy(cc.point( -0.0444444455f, -0.08888889f), 0.05f));
        q.Append(_bomb.transform.parent.transform.DOBlendableLocalMoveBy(cc.point( 0.08888889f, 0.17777778f), 0.1f));
        q.Append(_bomb.transform.parent.transform.DOBlendableLocalMoveBy(cc.point( -0.08888889f, -0.17777778f), 0.1f));
        q.Append(_bomb.transform.parent.transform.DOBlendableLocalMoveBy(cc.point( 0.08888889f, 0.17777778f), 0.1f));
        q.Append(_bomb.transform.parent.transform.DOBlendableLocalMoveBy(cc.point( -0.08888889f, -0.17777778f), 0.1f));
        q.Append(_bomb.transform.parent.transform.DOBlendableLocalMoveBy(cc.point( 0.0444444455f, 0.08888889f), 0.05f));

        _red.gameObject.SetActive(true);
        _red.transform.setOpacity(0);//透明
        _red.DOFade( 1, 0.5f);
        
        this.scheduleOnce(()=>{
            Tool.playSE("se_bomb");
            _red.gameObject.SetActive(false);
            _red.transform.setOpacity(0);//透明
            this.gameObject.SetActive(false);
        },0.5f);      
      
    }
}
