/*
 * Plays scripted events from a static table loaded by Init. showEvent takes an event's list of
 * steps, drops options meant for another class, and lets the result handlers prepare. It then
 * shows each step's dialogue with a typewriter effect driven by Update. tap either completes the
 * text or advances. Steps with options show buttons whose text and enabled state come from the
 * handlers in _OptionResult. selectOption runs those handlers, which may redirect the next step or
 * pause for an external service, and play resumes through continueByService. randomEvent decides,
 * with a chance that grows on each miss, whether an event happens and which one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using LitJson;
using System;

public class EventLayer : MonoBehaviour
{
	public GameObject _optionNode;
	public Text _label;
	public Text _name;
	public Transform _charNode;
	public Image _char;
	public GameObject _arrow;
	/// <summary>
	/// Shared by all instances; Init must run before showEvent or randomEvent.
	/// </summary>
	static JsonData _events;
	
	JsonData _currentEvent;
	/// <summary>
	/// Index of the step being shown within _currentEvent.
	/// </summary>
	int _j;
	
	//-	对话有关属性
	string _clickFunc;
	float _time;
	string _str;
	/// <summary>
	/// Maps a result "type" string from the event data to its handler; a type that is missing here
	/// throws a KeyNotFoundException.
	/// </summary>
	Dictionary<string,iEventOption> _OptionResult;
	/// <summary>
	/// Remembers the last chosen option so continueByService can find it after a service finishes.
	/// </summary>
	int _optionIndex;

	void Start() {
		Sequence s = DOTween.Sequence();
		s.Append(_arrow.transform.DOLocalMoveY(-23,0.2f));
		s.Append(_arrow.transform.DOLocalMoveY(-30,0.9f));
		// Loops the arrow bob forever: a quick move up, then a slow move down.
		s.SetLoops(-1);
    }
	void Update() {
		if(_clickFunc=="showfin"){
			// Adds one character about every 0.05 s; each new label is the next prefix of _str.
			if(_time>0.05f){
				_label.text = _str.Substring(0,_label.text.Length+1);
				if(_label.text.Length==_str.Length){
					dialogueFinish();
				}
				_time = 0;
			}
			_time += Time.deltaTime;
		}
	}

	public static void Init(){
        string filename = "Event";
        _events = JsonMapper.ToObject(Resources.Load<TextAsset>("Json/"+filename).text);
    }

	public void showEvent(string eventName){
		// Handlers are built once per layer, on the first event, and reused after that.
		if(_OptionResult==null){
			_OptionResult = new Dictionary<string, iEventOption>();
			_OptionResult.Add("attr",new orAttr(gameObject));
			_OptionResult.Add("scroll",new orScroll(gameObject));
			_OptionResult.Add("getCard",new orGetCard(gameObject));
    	    _OptionResult.Add("lostCard",new orLostCard(gameObject));
    	    _OptionResult.Add("upCard",new orUpCard(gameObject));
    		_OptionResult.Add("battleAttr",new orBattleAttr(gameObject));
    	    _OptionResult.Add("battleCard",new orBattleCard(gameObject));
    	    _OptionResult.Add("battleItem",new orBattleItem(gameObject));
    	    _OptionResult.Add("cardService",new orCardService(gameObject));
		}
        gameObject.SetActive(true);
		// Works on the value returned by Tool.copyJson, because options are removed here and
		// optionResult writes "next" and "isService" into them.
		_currentEvent = Tool.copyJson( _events[eventName]["event"]);
		for (int i = 0; i < _currentEvent.Count; i++) {
			if(_currentEvent[i].isNotNull("option")){
				JsonData options = _currentEvent[i]["option"];
				// Walks backwards so RemoveAt does not shift options that have not been visited
				// yet.
				for (int j = options.Count-1; j >= 0; j--) {
					bool frompass = false;
					if(options[j].isNotNull("needClass") && options[j]["needClass"].ToString()!=SM.getStatus()["class"].ToString()){
						frompass = true;	//不符合时从数组中移除
						options.RemoveAt(j);
					}
					
					// prepare runs only for options that are kept.
					if(!frompass && options[j].isNotNull("result")){
						JsonData results = options[j]["result"];
						for (int k = 0; k < results.Count; k++) {
							_OptionResult[results[k]["type"].ToString()].prepare(results[k]["param"]);
						}
					}
				}
			}
		}
		_j = 0;
		showDialog();
	}
	
	void showDialog(){
		JsonData current = _currentEvent[_j];
		JsonData dialogueArray = current["dialogue"];
		_optionNode.SetActive(false);
		_arrow.SetActive(false);
		_str = "";
		for (int i = 0; i < dialogueArray.Count; i++) {
			_str+=L.getText(dialogueArray[i]["dlg"].ToString());
		}
		_label.text = "";
		// Starts at the threshold, so the first character appears one frame later instead of after
		// a full interval.
		_time = 0.05f;
		_clickFunc = "showfin";
		// Without a character, the label takes the full 700 width; with one, it shrinks to 560 and
		// moves away from the portrait.
		if(!current.isNotNull("char")){
			_charNode.gameObject.SetActive(false);
			_name.gameObject.SetActive(false);
			_label.transform.localPosition = new Vector3(0,-185,0);
			_label.GetComponent<RectTransform>().sizeDelta = new Vector2(700,70);
		}else{
			Sprite t;
			if(current.isTrue("charOnRight")){
				_charNode.gameObject.SetActive(true);
				_name.gameObject.SetActive(true);
				_charNode.localPosition = new Vector3(320,-237,0);
				_charNode.localScale = new Vector3(1,1,1);
				t = Resources.Load("Image/object/"+current["char"],typeof(Sprite)) as Sprite;
				_char.GetComponent<Image>().sprite = t;
				_name.text = L.getText(current["name"].ToString());
			
				_name.transform.localPosition = new Vector3(150,-135,0);
				_name.alignment = TextAnchor.MiddleRight;
				_label.transform.localPosition = new Vector3(-80,-185,0);
				_label.GetComponent<RectTransform>().sizeDelta = new Vector2(560,70);
			}else{
				_charNode.gameObject.SetActive(true);
				_name.gameObject.SetActive(true);
				_charNode.localPosition = new Vector3(-320,-237,0);
				// A negative x scale mirrors the portrait when it sits on the left.
				_charNode.localScale = new Vector3(-1,1,1);
				t = Resources.Load("Image/object/"+current["char"],typeof(Sprite)) as Sprite;
				_char.GetComponent<Image>().sprite = t;
				_name.text = L.getText(current["name"].ToString());
			
				_name.transform.localPosition = new Vector3(-150,-135,0);
				_name.alignment = TextAnchor.MiddleLeft;
				_label.transform.localPosition = new Vector3(80,-185,0);
				_label.GetComponent<RectTransform>().sizeDelta = new Vector2(560,70);
			}
		}
	}
	public void tap(){
        if(_clickFunc=="showfin"){
            _label.text = _str;
            dialogueFinish();
        }else if(_clickFunc=="next"){
            toNextDialogue();
        }
    }
	public void dialogueFinish(){
		JsonData current = _currentEvent[_j];
		if(current.isNotNull("option")){
			_clickFunc = null;
			showOption(current["option"]);
		}else{
			_clickFunc = "next";
			_arrow.SetActive(true);
		}
	}
	public void toNextDialogue(){
		bool isFinish = false;
		// isFinish ends the event at this step even if later steps exist.
		if(_currentEvent[_j].isTrue("isFinish")){
			isFinish = true;
		}else{
			_j++;
			if(_j<=_currentEvent.Count-1){
				showDialog();
			}else{
				isFinish = true;
			}
		}
		if(isFinish){
			// Clearing the stored event stops it from being resumed.
			SM.getStatus()["event"] = null;
		    gameObject.SendMessageUpwards("missionStartAfterEvent");
		    gameObject.SetActive(false);
		}
	}
	
	void showOption(JsonData options){
		_optionNode.SetActive(true);
		
		_optionNode.removeAllChildren();
		GameObject option = (GameObject)Resources.Load("Prefabs/option");
		for (int i = 0; i < options.Count; i++) {
			GameObject o = Instantiate(option,_optionNode.transform);
			o.GetComponent<Option>().setText(getOptionDesc(options[i]));
			o.GetComponent<Option>().setIndex(i);
			o.GetComponent<Button>().interactable = getOptionEnabled(options[i]);
			// Centres the buttons vertically around y 36 with 62 spacing: for 3 options, y is 98,
			// 36 and -26.
			o.transform.localPosition = new Vector3(0,36+((options.Count-1f)/2-i)*62,0);
		}
	}
	
	string getOptionDesc(JsonData option){
		// The text becomes the localized line followed by the handler descriptions in brackets,
		// for example "text [a b]".
		string s = L.getText(option["dialogue"].ToString());
		if(option.isNotNull("result") && option["result"].Count>0){
			s += " [";
			for (int i = 0; i < option["result"].Count; i++) {
				if(i>0){
					s+=" ";
				}
				JsonData j = option["result"][i];
				s += _OptionResult[j["type"].ToString()].getDesc(j["param"]);
			}
			s += "]";
		}
		return s;
	}
	bool getOptionEnabled(JsonData option){
		bool enable = true;
		// An option is disabled if any of its results reports that it cannot apply, unless
		// "mustEnable" is set.
		if(option.isNotNull("result") && option["result"].Count>0 && !option.isTrue("mustEnable")){
			for (int i = 0; i < option["result"].Count; i++) {
				JsonData j = option["result"][i];
				if(!_OptionResult[j["type"].ToString()].isEnabled(j["param"])){
					enable = false;
				}
			}
		}
		return enable;
	}
	public void continueByService(){
		// Uses the option saved by selectOption, so _j must not have changed since then.
		JsonData o = _currentEvent[_j]["option"][_optionIndex];
		if(o.isNotNull("next")){
			_j = o["next"].ToInt();
			showDialog();
		}else{
			toNextDialogue();
		}
	}
	public void selectOption(int optionIndex){
		_optionIndex = optionIndex;
		JsonData o = _currentEvent[_j]["option"][optionIndex];
		optionResult(o);
		// A service option pauses here, and the flow resumes when continueByService is called.
		if(!o.isTrue("isService")){
			if(o.isNotNull("next")){
				_j = o["next"].ToInt();
				showDialog();
			}else{
				toNextDialogue();
			}
		}
	}
	void optionResult(JsonData option){
		// Counts the results that have taken effect so far and passes the count to each effect;
		// the first gets 0.
		int cost = 0;
		if(option.isNotNull("result") && option["result"].Count>0){
			for (int i = 0; i < option["result"].Count; i++) {
				JsonData j = option["result"][i];
				if(_OptionResult[j["type"].ToString()].effect(j["param"],cost)){
					cost++;
					if(j.isNotNull("nextiftrue")){
						 // Writes into the option itself, so selectOption then reads the
						 // redirected "next" or the "isService" flag.
						 option["next"] = j["nextiftrue"].ToInt();
					}else if(j.isTrue("isService")){
						option["isService"] = true; 
					}
				}
			}
        	gameObject.SendMessageUpwards("updateMapUI");
		}
	}
	//-	随机事件
	public string randomEvent(int background){
		string eventName = null;
		int percent = SM.getStatus()["eventPercent"].ToInt();
		int r = UnityEngine.Random.Range(0,100);
		// Events need at least one cleared stage. A miss, or having no cleared stage, adds 25 to
		// the chance: from 0, the chances run 0, 25, 50, 75 and then 100.
		if(SM.getCareer()["stageclear"].ToInt()>0 && r<percent){
			JsonData candidates = JsonMapper.ToObject("[]");
			JsonData passed = SM.getCareer()["events"];
			foreach(string key in _events.Keys){
				bool can = true;
				// Events already seen in the career, events not listed for this background, and
				// events excluded for the current class and skin are skipped.
				if(Tool.indexOf(passed,key)!=-1){
					can = false;
				}else if(Tool.indexOf(_events[key]["background"],background)==-1){
					can = false;
				}else if(_events[key].isNotNull("exclue")){
					JsonData exclue = _events[key]["exclue"];
					if(SM.getStatus()["class"].ToString()==exclue["class"].ToString()){
						if(exclue["skin"].IsArray){
							if(Tool.indexOf(exclue["skin"],SM.getStatus()["skin"].ToInt())!=-1){
								can = false;
							}
						}else if(exclue["skin"].ToInt()==SM.getStatus()["skin"].ToInt()){
							can = false;
						}
					}
				}
				if(can){
					candidates.Add(key);
				}
			}
			// If no event qualifies, the chance is neither reset nor raised.
			if(candidates.Count>0){
				eventName = candidates[UnityEngine.Random.Range(0,candidates.Count)].ToString();
				SM.getStatus()["eventPercent"] = 0;
				SM.getStatus()["event"] = eventName;
				passed.Add(eventName);
				SM.getCareer()["events"] = passed;
				SendMessageUpwards("saveGame");
			}
		}else{
			percent += 25;
			SM.getStatus()["eventPercent"] = percent;
			SendMessageUpwards("saveGame");
		}
		return eventName;
	}
}
