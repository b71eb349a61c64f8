/*
 * Monster overhead panel. setInfo must run first: it caches the name, max HP, boss flag and healer
 * flag, fills the labels, crown and colour, and plays a short name intro. updateMonster refreshes
 * the wait count, cooldown and HP bars, skill and damage labels, and switches between the wait
 * count and the attack display. updateAttAndDef does only that switch and defense, and updateHP
 * redraws HP. A monster named "tartarus" always shows "?" for HP.
 */
using UnityEngine;
using LitJson;
using DG.Tweening;
using UnityEngine.UI;
public class MonsterInfo : MonoBehaviour {
    
	public Transform _hpBar;
    public Transform _cdBar;
    public Text _waitLabel;
    public StorkeLabel _hpLabel;
    public GameObject _actionIcon;
	public Image _attIcon;
	public StorkeLabel _attLabel;
    public StorkeLabel _defLabel;

    public GameObject _nameNode;
    public Image _eliteIcon;
    public StorkeLabel _nameLabel;
    public Image _nameArrow;

    public StorkeLabel _dmgLabel;
    public StorkeLabel _skillLabel;
	public Transform _labelNode;

    /// <summary>
    /// Set by setInfo and read by the later updates; _maxHp is the divisor for the HP bar.
    /// </summary>
    private bool _isBigBoss;
    private string _name;
    private int _maxHp;
    private bool _isHealer;

    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
        
	}

	public void setInfo(JsonData monster, bool isBigBoss){
        _isBigBoss = isBigBoss;
        _name = monster["name"].ToString();
        _maxHp = monster["maxhp"].ToInt();
        _isHealer = I.MONSTERS[monster["name"].ToString()].isHealer();
        _waitLabel.text = monster["wait"].ToString();
        // This name hides its HP number here and in each later update.
        if(_name == "tartarus"){
            _hpLabel.text = "?";
        } else {
            _hpLabel.text = monster["hp"].ToString();
        }
        // A healer's attack icon becomes the heal sprite and its attack label is filled green.
        if(_isHealer){
            Sprite sprite = Resources.Load("Image/win32/action_heal_win32", typeof(Sprite)) as Sprite;
			_attIcon.sprite = sprite;

			_attLabel.setFontFillColor(new Color32(55, 151, 0, 255));
        }
        string attLabel = "" + monster["att"] + " ";
        // att 5 with attTimes 3 reads "5×3 "; attTimes of 1 or absent reads "5 ".
        if(monster.isNotNull("attTimes") && monster["attTimes"].ToInt() > 1){
            attLabel = "" + monster["att"]+ "×" + monster["attTimes"] + " ";
        }
		_attLabel.text = attLabel;
        _defLabel.text = "" + monster["def"]; 

        Color32 eliteColor = cc.color(153, 153, 153);
        // Only non-normal elite types get a crown, and the crown's colour tints the name arrow and
        // stroke.
        if(monster["elitetype"].ToInt() != ELITETYPE.normal){
            string eliteFile = "";
            switch (monster["elitetype"].ToInt())
            {
                case ELITETYPE.elite1:
                    eliteFile = "crown_blue";
                    eliteColor = cc.color(113, 173, 251);
                    break;
                case ELITETYPE.elite2:
                    eliteFile = "crown_red";
                    eliteColor = cc.color(225, 80, 83);
                    break;
                case ELITETYPE.elite3:
                    eliteFile = "crown_yellow";
                    eliteColor = cc.color(255, 205, 76);
                    break;
            }
            _eliteIcon.gameObject.SetActive(true);
            Sprite sprite = Resources.Load("Image/object/" + eliteFile, typeof(Sprite)) as Sprite;
            _eliteIcon.sprite = sprite;

            _nameArrow.color = eliteColor;
            _nameLabel.setStrokeColor(eliteColor);
        }
        _nameLabel.text = " " + I.MONSTERS[monster["name"].ToString()].getShowName() + " ";
        _nameNode.SetActive(true);

        if(isBigBoss){
            // Subtracts from the current position, so each call for a big boss lowers the labels
            // another 0.5556.
            _labelNode.localPosition = _labelNode.localPosition - new Vector3(0, 0.5555556f, 0);
        }
        // The name starts 0.6667 above its resting y and slides back in 0.3 s, then a callback
        // scheduled with a delay of 3 hides it.
        float locRealY = _nameNode.transform.localPosition.y;
        _nameNode.transform.localPosition = _nameNode.transform.localPosition + new Vector3(0, 0.6666667f, 0);
        _nameNode.transform.DOLocalMoveY(locRealY, 0.3f);
        this.scheduleOnce(()=>{
            _nameNode.SetActive(false);
        }, 3);
	}

    public void setLocalZOrder(int z){
        this.gameObject.GetComponent<Canvas>().sortingOrder = z;
    }


    public void updateMonster(JsonData monster){
        _waitLabel.text = monster["wait"].ToString();
        if(_name == "tartarus"){
            _hpLabel.text = "?";
        } else {
            _hpLabel.text = monster["hp"].ToString();
        }
        float cdScale = 1;
        // Cooldown fills as wait drops: wait 1 of maxwait 4 gives 1 - 0.25 = 0.75. A maxwait of 0
        // or less keeps the bar full.
        if(monster["maxwait"].ToInt() > 0){
            cdScale = 1 - (monster["wait"].ToInt() / (float)monster["maxwait"].ToInt());
        }
        _cdBar.DOScaleX(cdScale, 0.2f);
        // hp 30 of max 120 scales the bar to 0.25.
        float hpScale = monster["hp"].ToInt() / (float)_maxHp;
        _hpBar.DOScaleX(hpScale, 0.2f);
        // The skill label shows only when the field exists and is not empty.
        if (monster.isNotNull("skilllabel") && monster["skilllabel"].ToString().Length > 0)
        {
            _skillLabel.text = monster["skilllabel"].ToString();
            _skillLabel.gameObject.SetActive(true);
        }else{
            _skillLabel.gameObject.SetActive(false);
        }

        // A positive tempDmg such as 12 shows "-12"; zero or absent hides the label.
        if (monster.isNotNull("tempDmg") && monster["tempDmg"].ToInt() > 0)
        {
            _dmgLabel.text = "-" + monster["tempDmg"];
            _dmgLabel.gameObject.SetActive(true);
        }
        else
        {
            _dmgLabel.gameObject.SetActive(false);
        }
        // A nonzero wait shows only the countdown; at zero the action icon and attack label
        // replace it.
        if (monster["wait"].ToInt() != 0)
        {
            _attIcon.gameObject.SetActive(false);
            _attLabel.gameObject.SetActive(false);
            _actionIcon.gameObject.SetActive(false);
            _waitLabel.gameObject.SetActive(true);
        }
        else
        {
            _actionIcon.gameObject.SetActive(true);
            _waitLabel.gameObject.SetActive(false);
            _attIcon.gameObject.SetActive(true);
            _attLabel.gameObject.SetActive(true);
            string attLabel = "" + monster["att"] + " ";
            if(monster.isNotNull("attTimes") && monster["attTimes"].ToInt() >1){
                attLabel = "" + monster["att"] + "×" + monster["attTimes"] + " ";
            }
            _attLabel.text = attLabel;
        }
        _defLabel.text = "" + monster["def"]; 
	}

    public void showName(){
        _nameNode.SetActive(true);
    }

    public void hideName()
    {
        _nameNode.SetActive(false);
    }

    public void updateAttAndDef(JsonData monster){
        // Same switch as in updateMonster, without touching HP, bars or the skill and damage
        // labels.
        if (monster["wait"].ToInt() != 0)
        {
            _attIcon.gameObject.SetActive(false);
            _attLabel.gameObject.SetActive(false);
            _actionIcon.gameObject.SetActive(false);
            _waitLabel.gameObject.SetActive(true);
        }else{
            _actionIcon.gameObject.SetActive(true);
            _waitLabel.gameObject.SetActive(false);
            _attIcon.gameObject.SetActive(true);
            _attLabel.gameObject.SetActive(true);
            string attLabel = "" + monster["att"] + " ";
            if (monster.isNotNull("attTimes") && monster["attTimes"].ToInt() > 1)
            {
                attLabel = "" + monster["att"] + "×" + monster["attTimes"] + " ";
            }
            _attLabel.text = attLabel;
        }
        _defLabel.text = "" + monster["def"]; 
    }

    public bool isBigBoss(){
        return _isBigBoss;
    }

    public string getName(){
        return _name;
    }

    public void updateHP(int hp){
        if (_name == "tartarus")
        {
            _hpLabel.text = "?";
        }else{
            _hpLabel.text = "" + hp;
        }
        // Uses the given hp rather than monster data, scaled by the _maxHp from setInfo.
        float hpScale = hp / (float)_maxHp;
        _hpBar.DOScaleX(hpScale, 0.2f);
    }

    public int getMaxHP()
    {
        return _maxHp;
    }
}
