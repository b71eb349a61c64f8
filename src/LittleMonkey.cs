/*
 * Companion sprite with front and back views and a shadow. faceTo picks the view and horizontal
 * flip from a direction given by x and y. oneStep hops the visible view, and setFade makes the
 * views translucent. toFade fades it out, and after 0.5 s resets the colours and deactivates the
 * object.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;
public class LittleMonkey : MonoBehaviour {
    public GameObject _front;
    public GameObject _back;
    public GameObject _shadow;

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		
	}

    public void setFade(){
        // Alpha 180 of 255, with the shadow hidden.
        _front.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 180);
        _back.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 180);
        _shadow.SetActive(false);
    }

	public void faceTo(JsonData p){
        // Eight directions are handled, and any other pair leaves the views as they were. When y
        // is 1, the back shows, mirrored if x is -1. When y is -1, the front shows, mirrored if x
        // is 1. When y is 0, x 1 gives the mirrored front and x -1 the mirrored back. Example: (1,
        // 0) shows the front with x scale -1.
        if (p["x"].Equals(0.0) && p["y"].Equals(1.0))
        {
            _front.gameObject.SetActive(false);
            _back.gameObject.SetActive(true);
            _back.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (p["x"].Equals(1.0) && p["y"].Equals(1.0)) 
        {
            _front.gameObject.SetActive(false);
            _back.gameObject.SetActive(true);
            _back.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (p["x"].Equals(1.0) && p["y"].Equals(0.0))
        {
			_front.gameObject.SetActive(true);
			_back.gameObject.SetActive(false);
            _front.transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (p["x"].Equals(1.0) && p["y"].Equals(-1.0))
        {
			_front.gameObject.SetActive(true);
			_back.gameObject.SetActive(false);
            _front.transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (p["x"].Equals(0.0) && p["y"].Equals(-1.0))
        {
			_front.gameObject.SetActive(true);
			_back.gameObject.SetActive(false);
            _front.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (p["x"].Equals(-1.0) && p["y"].Equals(-1.0))
        {
			_front.gameObject.SetActive(true);
			_back.gameObject.SetActive(false);
            _front.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (p["x"].Equals(-1.0) && p["y"].Equals(0.0))
        {
            _front.gameObject.SetActive(false);
            _back.gameObject.SetActive(true);
            _back.transform.localScale = new Vector3(-1, 1, 1);
        }
        else if (p["x"].Equals(-1.0) && p["y"].Equals(1.0))
        {
            _front.gameObject.SetActive(false);
            _back.gameObject.SetActive(true);
            _back.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    public void toFade(){
		GameObject showFace = _front;
        // The visible view is whichever of the two is active, with the back checked.
        if (_back.activeSelf){
            showFace = _back;
        }
		showFace.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        _shadow.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        // The delay matches the 0.5 s fades, so fadeFin runs after they end.
        Invoke("fadeFin", 0.5f);
    }

    void fadeFin(){
        // Resets to opaque white, which also clears setFade's alpha, so the next show starts
        // visible.
        _front.GetComponent<SpriteRenderer>().color = Color.white;
        _back.GetComponent<SpriteRenderer>().color = Color.white;
        _shadow.GetComponent<SpriteRenderer>().color = Color.white;
        gameObject.SetActive(false);
    }

    public void setLocalZOrder(int z){
        // The views are one order above the shadow so it draws beneath them.
        _front.GetComponent<SpriteRenderer>().sortingOrder = z + 1;
        _back.GetComponent<SpriteRenderer>().sortingOrder = z + 1;
        _shadow.GetComponent<SpriteRenderer>().sortingOrder = z;
    }

    public void oneStep(){
        GameObject showFace = _front;
        if (_back.activeSelf)
        {
            showFace = _back;
        }
        // Three hops of height 1/3 in 0.5 s that always land at local zero, whatever the starting
        // offset.
        showFace.transform.DOLocalJump(Vector3.zero, 0.33333334f, 3, 0.5f);
    }
}
