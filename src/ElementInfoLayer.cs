/*
 * Fills and shows the detail panel for one element. It loads the on-icon sprite and the
 * attack-area sprite from paths built from the element and class names, then writes the stats and
 * the passive list. When a passive exists, it shows the first passive's title and description and
 * lowers the attack-area node to make room.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
public class ElementInfoLayer : MonoBehaviour {
    public Text _attvalue;
    public Text _defvalue;
    public Text _attInfo;
    public Text _defInfo;
    public Text _passive;
    public Image _onicon;
    public Image _attackarea;
    public Text _passivetitle;
    public Text _passivedesc;
    public GameObject _attackareaNode;
    public GameObject _passiveNode;
    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void init(string element, JsonData info, string charclass, JsonData passive)
    {
        gameObject.SetActive(true);
        // For element "fire" this loads "Image/win32/element_card_fire_on"; the as cast gives null
        // if no Sprite is found there.
        Sprite sprite = Resources.Load("Image/win32/element_card_" + element + "_on", typeof(Sprite)) as Sprite;
        _onicon.sprite = sprite; 
        _attInfo.text = L.getText("up_attr", info["attup"].ToString());
        _attvalue.text = "" + info["att"];
        _defInfo.text = L.getText("up_attr", info["defup"]);
        _defvalue.text = "" + info["def"];
        string passiveStr = "";
        for (int i = passive.Count - 1; i >= 0; i--)
        {
            passiveStr = passiveStr + " " + L.getText(I.PASSIVE[passive[i].ToString()]["label"].ToString()) + " ";
        }
        _passive.text = passiveStr;

        Sprite sprite2 = Resources.Load("Image/icon/attackarea_" + charclass + "_" + element, typeof(Sprite)) as Sprite;
        _attackarea.sprite = sprite2;

        // Only the first passive is described; with none, the attack area sits at y 0 instead of
        // -47.6.
        if (passive.Count > 0)
        {
            _passiveNode.SetActive(true);
            _attackareaNode.transform.localPosition = new Vector3(64.5f, -47.6f, 0);
            _passivetitle.text = " " + L.getText(I.PASSIVE[passive[0].ToString()]["label"]);
            // The description key is built as "Passive " + id + "_desc".
            _passivedesc.text = "" + L.getText("Passive " + passive[0] + "_desc");
        }
        else
        {
            _passiveNode.SetActive(false);
            _attackareaNode.transform.localPosition = new Vector3(64.5f, 0, 0);
        }
    }
}
