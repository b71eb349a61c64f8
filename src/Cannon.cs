/*
 * Shows a cannon as either a front or a back sprite. faceTo picks which sprite is visible and
 * whether it is mirrored for a direction. toShow and toFade fade whichever sprite is active in or
 * out, and setLocalZOrder keeps the skin label drawn above both sprites. toFade defers
 * deactivation to fadeFin through Invoke, which restores full opacity so that the next toShow
 * starts from a known colour.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;

public class Cannon : MonoBehaviour
{
    public GameObject _front;
    public GameObject _back;
    public StorkeLabel _skinLable;

    
    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// The matched pairs are the eight neighbouring directions. Pairs with y = 1, plus (-1, 0), use
    /// the back sprite, and the rest use the front. The back is mirrored when x = -1 and the front
    /// when x = 1, so (1, 0) shows the front flipped. Any other pair, such as (0, 0), changes
    /// nothing.
    /// </summary>
    public void faceTo(JsonData p)
    {
        if(p["x"].Equals(0d) && p["y"].Equals(1d))
        {
            _front.gameObject.SetActive(false);
            _back.gameObject.SetActive(true);
            _back.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (p["x"].Equals(1d) && p["y"].Equals(1d))
        {
            _front.gameObject.SetActive(false);
            _back.gameObject.SetActive(true);
            _back.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (p["x"].Equals(1d) && p["y"].Equals(0d))
        {
            _front.gameObject.SetActive(true);
            _back.gameObject.SetActive(false);
            _front.transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (p["x"].Equals(1d) && p["y"].Equals(-1d))
        {
            _front.gameObject.SetActive(true);
            _back.gameObject.SetActive(false);
            _front.transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (p["x"].Equals(0d) && p["y"].Equals(-1d))
        {
            _front.gameObject.SetActive(true);
            _back.gameObject.SetActive(false);
            _front.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (p["x"].Equals(-1d) && p["y"].Equals(-1d))
        {
            _front.gameObject.SetActive(true);
            _back.gameObject.SetActive(false);
            _front.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (p["x"].Equals(-1d) && p["y"].Equals(0d))
        {
            _front.gameObject.SetActive(false);
            _back.gameObject.SetActive(true);
            _back.transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (p["x"].Equals(-1d) && p["y"].Equals(1d))
        {
            _front.gameObject.SetActive(false);
            _back.gameObject.SetActive(true);
            _back.transform.localScale = new Vector3(-1, 1, 1);
        }
        
    }

    public void toFade()
    {
        GameObject g = _front;
        if (_back.activeSelf) g = _back;
        g.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        // fadeFin runs after the 0.5 s fade and picks the sprite again from _back.activeSelf. A
        // faceTo call in between would therefore change which sprite it restores.
        Invoke("fadeFin", 0.5f);
    }
    private void fadeFin()
    {
        GameObject g = _front;
        if (_back.activeSelf) g = _back;
        g.GetComponent<SpriteRenderer>().DOFade(1, 0);
        _front.GetComponent<SpriteRenderer>().color = Color.white;
        _back.GetComponent<SpriteRenderer>().color = Color.white;
        this.gameObject.SetActive(false);
    }

    public void toShow()
    {
        this.gameObject.SetActive(true);
        GameObject g = _front;
        if (_back.activeSelf) g = _back;
        // Alpha is zeroed first so the fade always starts from invisible, even when fadeFin left
        // the sprite opaque.
        g.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
        g.GetComponent<SpriteRenderer>().DOFade( 1, 0.5f);
    }

    public void showSkinLabel(string label)
    {
        // A null or empty label hides the label object instead of showing blank text.
        if(label!=null&& label.Length>0){
            _skinLable.gameObject.SetActive(true);
            _skinLable.text = label;
        }else{
            _skinLable.gameObject.SetActive(false);
        }
    }
    public void setLocalZOrder(int z)
    {
        _front.GetComponent<SpriteRenderer>().sortingOrder = z;
        _back.GetComponent<SpriteRenderer>().sortingOrder = z;
        // The label's canvas draws one order above the sprites, which requires the label's parent
        // to carry a Canvas.
        _skinLable.transform.parent.GetComponent<Canvas>().sortingOrder= z+1;
    }
}
