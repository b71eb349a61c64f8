/*
 * Shows one element's star count out of 185 with an animated bar, and marks itself selected by
 * turning interactivity off and showing its border.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ElementButton : MonoBehaviour {

    public Image _border;
    public Transform _bar;
    public Text _text;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void showQty(int qty)
    {
        _text.text = qty.ToString() + "/185";
        _bar.localScale = new Vector3(0, 1, 1);
        float percent = qty / 185f;
        // The bar restarts from 0 on each call.
        _bar.DOScaleX(percent, 1f);
    }

    public void setEnabled(bool enabled)
    {
        GetComponent<Button>().interactable = enabled;
        _border.gameObject.SetActive(!enabled);
    }
}
