/*
 * Hero overhead UI with a looping bouncing arrow and attack and defense labels. The labels take
 * their values from the first element with isshow set, checked in the order fire, water, earth.
 * For the cowboy talents it also shows each element icon in colour or black from skinParam. The
 * show and hide methods switch between the arrow and the labels.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;
public class HeroInfo : MonoBehaviour {

	public StorkeLabel _attLabel;
    public StorkeLabel _defLabel;
    public GameObject _arrow;
    public GameObject _labelNode;
    public GameObject _cowboyNode;

    public Image _cowboy_fire;
    public Image _cowboy_water;
    public Image _cowboy_earth;

	// Use this for initialization
	void Start () {
        // Keeps the resting y so that each loop rises 0.1333 in 0.2 s and returns to the same spot
        // in 0.9 s; SetLoops(-1) repeats forever.
        float posY = _arrow.transform.localPosition.y;
        Sequence redSeq = DOTween.Sequence();
        redSeq.Append(_arrow.transform.DOLocalMoveY(posY + 0.13333334f, 0.2f));
        redSeq.Append(_arrow.transform.DOLocalMoveY(posY, 0.9f));
        redSeq.SetLoops(-1);
	}

	// Update is called once per frame
	void Update () {

	}

	public void updateInfo(JsonData status){
        // Dashes remain when no element has isshow set.
        string attLbl = "- ";
        string defLbl = "- ";
		// If several elements are shown, the earliest in fire, water, earth order wins.
		if(status["charsAttr"]["fire"].isTrue("isshow")){
            attLbl = "" + status["charsAttr"]["fire"]["att"] + " ";
            defLbl = "" + status["charsAttr"]["fire"]["def"];
		}else if(status["charsAttr"]["water"].isTrue("isshow")){
            attLbl = "" + status["charsAttr"]["water"]["att"] + " ";
            defLbl = "" + status["charsAttr"]["water"]["def"];
        }else if(status["charsAttr"]["earth"].isTrue("isshow")){
            attLbl = "" + status["charsAttr"]["earth"]["att"] + " ";
            defLbl = "" + status["charsAttr"]["earth"]["def"];
        }
        _attLabel.text = attLbl;
        _defLabel.text = defLbl;
        if (status["talent"].ToString() == "cowboy" || status["talent"].ToString() == "cowboy2")
        {
            // skinParam fire true gives "icon_fire"; otherwise "icon_fire_black".
            string fireName = "icon_fire" + (status["skinParam"].isTrue("fire") ? "" : "_black");
            Sprite fireSprite = Resources.Load("Image/icon/" + fireName, typeof(Sprite)) as Sprite;
            _cowboy_fire.sprite = fireSprite;

            string waterName = "icon_water" + (status["skinParam"].isTrue("water") ? "" : "_black");
            Sprite waterSprite = Resources.Load("Image/icon/" + waterName, typeof(Sprite)) as Sprite;
            _cowboy_water.sprite = waterSprite;

            string earthName = "icon_earth" + (status["skinParam"].isTrue("earth") ? "" : "_black");
            Sprite earthSprite = Resources.Load("Image/icon/" + earthName, typeof(Sprite)) as Sprite;
            _cowboy_earth.sprite = earthSprite;

            // The node hides once all three are set. For other talents the node is left as it was.
            if (status["skinParam"].isTrue("fire") && status["skinParam"].isTrue("water") && status["skinParam"].isTrue("earth"))
            {
                _cowboyNode.SetActive(false);
            }
            else
            {
                _cowboyNode.SetActive(true);
            }
        }
    }

    public void setLocalZOrder(int z){
        // Needs a Canvas on this same object; without one, GetComponent returns null and this line
        // throws.
        this.gameObject.GetComponent<Canvas>().sortingOrder = z;
    }

    public void showArrow(){
        _arrow.SetActive(true);
        _labelNode.SetActive(false);
        // The cowboy node is hidden here, and showInfo does not turn it back on.
        _cowboyNode.SetActive(false);
    }

    public void showInfo(){
        _arrow.SetActive(false);
        _labelNode.SetActive(true);
    }

    public void hideInfo()
    {
        _labelNode.SetActive(false);
    }
}
