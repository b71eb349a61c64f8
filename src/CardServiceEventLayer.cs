/*
 * Shows a two-card choice after a card-service event: card 0 shows the service type taken from the
 * event info, and card 1 shows the heal a rest would give. Cards fly apart and become selectable
 * after 0.8 s. Picking the rest card heals the stored status and calls exit, which clears the
 * pending card pick, counts it in the career, and asks parent objects to refresh and resume the
 * map. Any other pick forwards a service index upward instead.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class CardServiceEventLayer : MonoBehaviour {
	public GameObject cardNode;
	public Text _label;
	public Goods[] _cards;
	public Text _cardNum;
	string _str;
	string _clickFunc;
	JsonData _randomCards;
	float _time;
	JsonData _info;

	void Start() {
    }
	
	
	void Update() {
	}
	//-	出现界面
	public void initLayer(JsonData info){
		// Kept so selectCard and exit can read the service type and tile after the layer opens.
		_info = info;
		gameObject.SetActive(true);
		showCard(info);
	}
	//-	点击
	public void tap(){
    }
	//-	展示卡
	public void showCard(JsonData info){
		cardNode.SetActive(true);
		// Shows the current deck size from SM.getCards().
		_cardNum.text = SM.getCards().Count+"";
		for (int i = 0; i < _cards.Length; i++) {
			_cards[i].transform.localScale = new Vector3(1,1,1);
			_cards[i].gameObject.SetActive(true);
			_cards[i].setIndex(i);
			_cards[i].setCanTouch(false);
			_cards[i].setCanSelect(false);
			Goods card = _cards[i];
			if(i==0){
				// Builds the service card's data inline: the image and text keys are all suffixed
				// with info["type"], and qty is fixed at 0.
				JsonData card1 = JsonMapper.ToObject("{ \"png\":\"win32/geniegood_"+info["type"]+"\",\"qty\":0,\"desc\":\""+L.getText("cardgettype_"+info["type"])+"\",\"detail\":\""+L.getText("cardgettype_"+info["type"]+"_desc")+"\"}");
				card.init(card1);
			}else{
				JsonData s = SM.getStatus();
				// Rest heal is 15% of max HP rounded down, at least 3 (maxhp 30 gives 4, maxhp 10
				// gives 3); selectCard must use the same formula so the text matches the effect.
				int abchp = Mathf.FloorToInt(s["maxhp"].ToInt()*0.15f);
				abchp = Mathf.Max(abchp,3);
				// MP heal is 20% of max MP rounded down, at least 2 (maxmp 15 gives 3, maxmp 5
				// gives 2).
				int absmp = Mathf.FloorToInt(s["maxmp"].ToInt()*0.2f);
				absmp = Mathf.Max(absmp,2);
				card.getDetail().text = L.getText("cardgettype_rest_desc",abchp.ToString(),absmp.ToString());
			}
			_cards[i].transform.localPosition = new Vector3(0,0,0);
			// Cards spread from the centre: i=0 goes to x -120 and i=1 to x 120.
			int offset = -120+ 240*i;
			_cards[i].transform.DOLocalMoveX(offset,0.3f).SetDelay(0.1f);
		}
		// Touch stays off until the 0.1 s delay plus 0.3 s move have finished, with margin.
		this.scheduleOnce(()=>{
			for (int i = 0; i < _cards.Length; i++) {
				_cards[i].setCanTouch(true);
				_cards[i].setCanSelect(true);
			}
		},0.8f);
	}
	//-	选择卡片 
	public void selectCard(int carNum){
		JsonData s = SM.getStatus();
		// Index 1 is the card that showCard fills with rest text.
		if(carNum==1){ //休息
			int abchp = Mathf.FloorToInt(s["maxhp"].ToInt()*0.15f);
			abchp = Mathf.Max(abchp,3);
			s["hp"] = s["hp"].ToInt()+abchp;
			// Clamps so healing never pushes HP above max.
			if(s["hp"].ToInt()>s["maxhp"].ToInt()){
				s["hp"] = s["maxhp"];
			}
			int absmp = Mathf.FloorToInt(s["maxmp"].ToInt()*0.2f);
			absmp = Mathf.Max(absmp,2);
			s["mp"] = s["mp"].ToInt()+absmp;
			if(s["mp"].ToInt()>s["maxmp"].ToInt()){
				s["mp"] = s["maxmp"];
			}
			exit();
		}else{				//手牌操作
			int index = 0;
			// Maps the service type to the index sent upward: remove 0, copy 1, upgrade 2; any
			// other type stays 0.
			if(_info["type"].ToString()=="upgrade"){
				index = 2;
			}else if(_info["type"].ToString()=="remove"){
				index = 0;
			}else if(_info["type"].ToString()=="copy"){
				index = 1;
			}
			string detail = "{\"cost\":0,\"index\":"+index+"}";
			gameObject.SendMessageUpwards("showServiceLayerByNormalEvent",detail);
		}
	}
	//-	退出
	public void exit(){
		gameObject.SetActive(false);
		// Clears the pending card pick so it is not offered again.
		SM.getStatus()["nextcardget"] = JsonMapper.ToObject("[]");
		SM.getCareer()["cardget"] = SM.getCareer()["cardget"].ToInt()+1;
		gameObject.SendMessageUpwards("removeAllGenie");
		// A new genie is requested only while the career count is 18 or less, after the increment
		// above.
		if(SM.getCareer()["cardget"].ToInt()<=18){
			gameObject.SendMessageUpwards("randomNextGenie",_info["tile"].ToString());
		}
		gameObject.SendMessageUpwards("updateMapUI");
		gameObject.SendMessageUpwards("continueMap");
	}
}
