/*
 * Displays boss dialogue through two Text components, the one on this object and _text. Both
 * always get the same text, and Update copies the font size across every frame. ToFade drifts the
 * words up, fades them and removes them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BossWords : MonoBehaviour
{

    public Text _text;
    void Start()
    {
    }

    void Update()
    {
        if (_text.fontSize.CompareTo(GetComponent<Text>().fontSize) != 0)
        {
            _text.fontSize = GetComponent<Text>().fontSize;
        }
    }

    public string text
    {
        set
        {
            this.GetComponent<Text>().text = value;
            _text.text = value;
        }
        get
        {
            return GetComponent<Text>().text;
        }
    }
    public void ToFade()
    {
        // Both fades start at 2.5 s and last 2.5 s, so they finish just as Destroy removes the
        // object at 5 s.
        this.transform.DOBlendableLocalMoveBy(new Vector3(0, +10, 0), 5f);
        this.GetComponent<Text>().DOFade(0, 2.5f).SetDelay(2.5f);
        this._text.DOFade(0, 2.5f).SetDelay(2.5f);
        Destroy(this.gameObject, 5f);

    }
}
