/*
 * Shows one item from a JSON record (icon, quantity, description, detail) and answers pointer
 * calls much like Card. Hovering enlarges it, raises it above its siblings and highlights it with
 * a sound, and a left-button release sends its index up the hierarchy to the method named by
 * _callFunc. Unlike Card, it has no setter for the message name, and its selectability is also
 * shown by tinting the highlight.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class Goods : MonoBehaviour {

    public AudioClip mouseInSe;
    public AudioClip mousedownSe;

    public Image _icon;
    public Text _qty;
    public Text _desc;
    public Text _detail;
    public GameObject _disabledSpr;
    public GameObject _light;

    bool canSelect = true;
    private int _index;
    string _callFunc = "selectCard";

    private bool _isSelected = false;
    private CardClickType _clickType;
    private bool _isNoSound = false;
    bool _canTouch = true;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void setIndex(int index)
    {
        _index = index;
    }

    public void init(JsonData info)
    {
        // The icon path is relative to Image/, not Image/card/ as in Card.
        Sprite sp = Resources.Load("Image/" + info["png"], typeof(Sprite)) as Sprite;
        _icon.sprite = sp;
        // A quantity of 0 leaves the label empty; any other value is shown as its text.
        _qty.text = info["qty"].ToInt() == 0 ? "" : info["qty"].ToString();
        _desc.text = info["desc"].ToString();
        _detail.text = info["detail"].ToString();
    }

    public Text getDesc()
    {
        return _desc;
    }

    public Text getDetail()
    {
        return _detail;
    }

    public Text getQty()
    {
        return _qty;
    }

    public Image getIcon()
    {
        return _icon;
    }

    public GameObject getLight()
    {
        return _light;
    }

    public void MouseEnter()
    {
        if (_canTouch)
        {
            _light.SetActive(true);
            transform.localScale = new Vector3(1.1f, 1.1f, 1f);
            transform.SetSiblingIndex(transform.parent.childCount - 1);

            if (!_isNoSound)
            {
                Tool.playSE("se_button_in");
            }
        }
    }

    public void MouseExit()
    {
        if (_canTouch)
        { 
            _light.SetActive(false);
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    public void MouseClick()
    {
        if (canSelect && Input.GetMouseButtonUp(0))
        {
            try
            {
                if (!_isNoSound)
                {
                    Tool.playSE("se_button");
                }

                // Always sends _index, which is 0 if setIndex was never called.
                gameObject.SendMessageUpwards(_callFunc, _index);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }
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
        canSelect = can;

        // Selectable items get a white highlight and unselectable ones a reddish tint; canSelect
        // also gates MouseClick.
        if (canSelect)
        {
            _light.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
        }
        else
        {
            _light.GetComponent<Image>().color = new Color32(230, 141, 144, 255);
        }
    }

    public void noSoundForSeconds(float time)
    {
        _isNoSound = true;

        Invoke("noSoundFinish", time);
    }

    void noSoundFinish()
    {
        _isNoSound = false;
    }

    /// <summary>
    /// Turning touch off also turns selecting off without re-tinting the highlight; turning it back
    /// on restores neither.
    /// </summary>
    public void setCanTouch(bool canTouch)
    {
        _canTouch = canTouch;

        if (!_canTouch)
        {
            canSelect = false;
        }
    }
}
