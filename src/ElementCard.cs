/*
 * Drives one selectable element card in a fan of three. init poses the card by _index and fills
 * its passive text, and setInfo refreshes its stats. setInfo cross-fades the on and off icons only
 * when the isshow flag changes. The mouse handlers highlight the card and raise it in draw order.
 * A click sends showElementInfo upward with the card's index, and setPosition tweens the card into
 * one of six layout slots.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using System;
/// <summary>
/// Layout slots used by setPosition; NOSHOW_0 to NOSHOW_2 use the same pose that init gives for
/// _index 0 to 2.
/// </summary>
public enum EleCardPos
{
    NOSHOW_0,
    NOSHOW_1,
    NOSHOW_2,
    SHOW_SHOW,
    SHOW_0,
    SHOW_1
};
public class ElementCard : MonoBehaviour
{

    public GameObject _light;
    public Text _attvalue;
    public Text _defvalue;
    public Text _attInfo;
    public Text _defInfo;
    public Text _passive;
    public Image _onicon;
    public Image _officon;

    /// <summary>
    /// Expected to be 0 to 2: it picks the pose in init, the sibling slot restored in MouseExit and
    /// the value sent on click. Any other value leaves init's zero position, unit scale and no
    /// rotation.
    /// </summary>
    public int _index = 0;

    /// <summary>
    /// Method name that MouseClick passes to SendMessageUpwards.
    /// </summary>
    private string _callFunc = "showElementInfo";
    private bool _canTouch = true;
    private bool _canSelect = true;
    private bool _isSelected;
    private bool _isshow = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void init(JsonData info, JsonData passive)
    {
        // Starts in the hidden look, with the on icon transparent and the off icon opaque, to
        // match _isshow being false.
        _onicon.color = new Color32(255, 255, 255, 0);
        _officon.color = new Color32(255, 255, 255, 255);
        string passiveStr = "";
        // Walks the passive ids from last to first and pads each label with spaces; an empty list
        // leaves the text empty.
        for (int i = passive.Count - 1; i >= 0; i--)
        {
            passiveStr = passiveStr + " " + L.getText(I.PASSIVE[passive[i].ToString()]["label"].ToString()) + " ";
        }
        _passive.text = passiveStr;
        Vector3 pos = new Vector3(0, 0, 0);
        Vector3 scale = new Vector3(1, 1, 1);
        Vector3 rot = new Vector3(0, 0, 0);
        switch (_index)
        {
            case 0:
                pos = new Vector3(-357, -161, 0);
                scale = new Vector3(0.8f, 0.8f, 0.8f);
                rot = new Vector3(0, 0, 5);
                break;
            case 1:
                pos = new Vector3(-307, -155, 0);
                scale = new Vector3(0.8f, 0.8f, 0.8f);
                rot = new Vector3(0, 0, 0);
                break;
            case 2:
                pos = new Vector3(-257, -161, 0);
                scale = new Vector3(0.8f, 0.8f, 0.8f);
                rot = new Vector3(0, 0, -5);
                break;
        }
        transform.localPosition = pos;
        transform.localScale = scale;
        transform.localEulerAngles = rot;
    }

    public void setInfo(JsonData info, JsonData passive)
    {
        // The comparison makes the fade run only when the flag changes, so repeated calls with the
        // same value do not restart the tweens.
        if (_isshow != info.isTrue("isshow"))
        {
            _isshow = info.isTrue("isshow");
            if (_isshow)
            {
                _onicon.transform.DOFadeWithChildren(1, 0.2f);
                _officon.transform.DOFadeWithChildren(0, 0.2f);
            }
            else
            {
                _onicon.transform.DOFadeWithChildren(0, 0.2f);
                _officon.transform.DOFadeWithChildren(1, 0.2f);
            }
        }
        _attInfo.text = L.getText("up_attr", info["attup"].ToString());
        _attvalue.text = "" + info["att"];
        _defInfo.text = L.getText("up_attr", info["defup"]);
        _defvalue.text = "" + info["def"];
    }

    public void MouseEnter()
    {
        if (_canTouch)
        {
            _light.SetActive(true);
            // The last sibling draws on top, so the hovered card overlaps its neighbours.
            this.transform.SetSiblingIndex(this.transform.parent.childCount - 1);
            Tool.playSE("se_button_in");
        }
    }

    public void MouseExit()
    {
        if (_canTouch)
        {
            // Restores a slot counted from the end: with three children, _index 0 goes back to
            // sibling 2 and _index 2 to sibling 0, so lower indices draw over higher ones.
            this.transform.SetSiblingIndex(this.transform.parent.childCount - 1 - _index);
            _light.SetActive(false);
        }
    }

    public void MouseClick()
    {
        // GetMouseButtonUp(0) is true only in the frame the left button is released.
        if (_canSelect && Input.GetMouseButtonUp(0))
        {
            try
            {
                Tool.playSE("se_button");
                _light.SetActive(true);
                // Any exception from the receivers is logged and not rethrown, and the highlight
                // stays on.
                this.gameObject.SendMessageUpwards(_callFunc, _index);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
            }
        }
    }

    public bool isShow()
    {
        return _isshow;
    }

    public bool isSelected()
    {
        return _isSelected;
    }

    public void setSelected(bool isSelected)
    {
        _isSelected = isSelected;
    }

    public void setCanSelect(bool can)
    {
        _canSelect = can;
    }

    public void setPosition(EleCardPos eleCardPos)
    {
        // Stops running transform tweens so a new slot does not compete with an unfinished move.
        transform.DOKill();
        Vector3 pos = new Vector3(0, 0, 0);
        Vector3 scale = new Vector3(1, 1, 1);
        Vector3 rot = new Vector3(0, 0, 0);
        switch (eleCardPos)
        {
            case EleCardPos.NOSHOW_0:
                pos = new Vector3(-357, -161, 0);
                scale = new Vector3(0.8f, 0.8f, 0.8f);
                rot = new Vector3(0, 0, 5);
                break;
            case EleCardPos.NOSHOW_1:
                pos = new Vector3(-307, -155, 0);
                scale = new Vector3(0.8f, 0.8f, 0.8f);
                rot = new Vector3(0, 0, 0);
                break;
            case EleCardPos.NOSHOW_2:
                pos = new Vector3(-257, -161, 0);
                scale = new Vector3(0.8f, 0.8f, 0.8f);
                rot = new Vector3(0, 0, -5);
                break;
            case EleCardPos.SHOW_SHOW:
                pos = new Vector3(-307, 0, 0);
                scale = new Vector3(1, 1, 1);
                rot = new Vector3(0, 0, 0);
                break;
            case EleCardPos.SHOW_0:
                pos = new Vector3(-342, -158, 0);
                scale = new Vector3(0.8f, 0.8f, 0.8f);
                rot = new Vector3(0, 0, 3);
                break;
            case EleCardPos.SHOW_1:
                pos = new Vector3(-272, -158, 0);
                scale = new Vector3(0.8f, 0.8f, 0.8f);
                rot = new Vector3(0, 0, -3);
                break;
        }
        // Move, scale and rotation run together over the same 0.1 s.
        transform.DOLocalMove(pos, 0.1f);
        transform.DOScale(scale, 0.1f);
        transform.DOLocalRotate(rot, 0.1f);
    }
}
