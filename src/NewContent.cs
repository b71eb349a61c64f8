/*
 * Fills one achievement row from an entry built by AchieveLayer and, on showDetail, sends that
 * entry back up as JSON for the detail preview.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class NewContent : MonoBehaviour {

    public Image _icon;
    public Text _text;
    public Transform _bar;
    public Text _percent;
    public Text[] _eleValues;

    JsonData _info;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void init(JsonData info)
    {
        _info = info;
        // Both the icon and the description text are chosen by the entry's type.
        Sprite icon = Resources.Load("Image/win32/newcon_" + info["type"], typeof(Sprite)) as Sprite;
        _icon.GetComponent<Image>().sprite = icon;
        string param = "";
        // Only card, set and refresh pass a name parameter to the description, and refresh passes
        // the raw name untranslated; other types pass an empty one.
        if (info["type"].ToString() == "card")
        {
            
            param = L.getText(info["name"]);
        }else if (info["type"].ToString() == "set")
        {
            param = L.getText("suits " + info["name"]);
        }
        else if(info["type"].ToString() == "refresh")
        {
            param = info["name"].ToString();
        }

        string desct = L.getText("newcontentdesc_" + info["type"], param);
        // isNew appends a red new tag after the description.
        if (info.isTrue("isNew"))
        {
            desct += "  <color=#ff4a4aff><size=12>" + L.getText("new") + "</size></color>";
        }
        _text.text = desct;
        _eleValues[0].text = info["fire"].ToString();
        _eleValues[1].text = info["water"].ToString();
        _eleValues[2].text = info["earth"].ToString();
        _percent.text = info["percent"].ToString() + "%";
        _bar.localScale = new Vector3(info["percent"].ToInt() / 100f, 1, 1);
        // Locked rows are made non-interactive.
        if (!info.isTrue("unlock")) {
            GetComponent<Button>().interactable = false;
        }
    }

    public void showDetail()
    {
        gameObject.SendMessageUpwards("showNewContentDetail", _info.ToJson());
    }
}
