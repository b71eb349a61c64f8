/*
 * Shows dialogue events from a table that Init loads from Resources Json/Talk; Init must run
 * before showTalk. showTalk takes the named event's steps, and showDialog lays out each step's
 * portrait and name and sets the text to type out. Update reveals one character per interval while
 * _clickFunc is "showfin". tap either completes the text or advances to the next step. When the
 * last step or an isFinish step is passed, the status event is cleared, talkFinish is sent upward
 * and the layer hides.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class TalkLayer : MonoBehaviour
{
	public Text _label;

	public Text _name;

	public Transform _charNode;

	public Image _char;

	public GameObject _arrow;

	private static JsonData _events;

	private JsonData _currentEvent;

	/// <summary>
	/// Index of the current step in _currentEvent.
	/// </summary>
	private int _j;

	/// <summary>
	/// "showfin" while text is typing, "next" once it is complete and waiting for a tap.
	/// </summary>
	private string _clickFunc;

	private float _time;

	private string _str;

	private int _optionIndex;

	private string _eventName;

	public static void Init()
	{
		string name = "Talk";
		_events = JsonMapper.ToObject(Resources.Load<TextAsset>("Json/" + name).text);
	}

	private void Start()
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(_arrow.transform.DOLocalMoveY(-23f, 0.2f));
		sequence.Append(_arrow.transform.DOLocalMoveY(-30f, 0.9f));
		// -1 loops forever, bobbing the continue arrow.
		sequence.SetLoops(-1);
	}

	private void Update()
	{
		if (_clickFunc == "showfin")
		{
			// showDialog sets _time to exactly 0.05, so the strict comparison fails on the first
			// frame and the first character appears a frame later. The label must hold a prefix of
			// _str, since its length picks the next cut.
			if (_time > 0.05f)
			{
				_label.text = _str.Substring(0, _label.text.Length + 1);
				if (_label.text.Length == _str.Length)
				{
					dialogueFinish();
				}
				_time = 0f;
			}
			_time += Time.deltaTime;
		}
	}

	public void showTalk(string eventName)
	{
		_eventName = eventName;
		gameObject.SetActive(true);
		_currentEvent = Tool.copyJson(_events[eventName]["event"]);
		_j = 0;
		showDialog();
	}

	private void showDialog()
	{
		JsonData step = _currentEvent[_j];
		JsonData dialogue = step["dialogue"];
		_arrow.SetActive(false);
		_str = "";
		// A step's text is the concatenation of all its dlg pieces, each passed through L.getText.
		for (int i = 0; i < dialogue.Count; i++)
		{
			_str += L.getText(dialogue[i]["dlg"].ToString());
		}
		_label.text = "";
		_time = 0.05f;
		_clickFunc = "showfin";
		// A step without a char has no portrait or name and uses a centered, 700-wide label.
		if (!step.isNotNull("char"))
		{
			_charNode.gameObject.SetActive(false);
			_name.gameObject.SetActive(false);
			_label.transform.localPosition = new Vector3(0f, -185f, 0f);
			_label.GetComponent<RectTransform>().sizeDelta = new Vector2(700f, 70f);
			return;
		}
		// Right and left layouts mirror each other: the portrait flips with x scale -1 on the
		// left, and the name and label shift to the opposite side.
		if (step.isTrue("charOnRight"))
		{
			_charNode.gameObject.SetActive(true);
			_name.gameObject.SetActive(true);
			_charNode.localPosition = new Vector3(320f, -237f, 0f);
			_charNode.localScale = new Vector3(1f, 1f, 1f);
			Sprite sprite = Resources.Load("Image/object/" + step["char"], typeof(Sprite)) as Sprite;
			_char.GetComponent<Image>().sprite = sprite;
			_name.text = L.getText(step["name"].ToString());
			_name.transform.localPosition = new Vector3(150f, -135f, 0f);
			_name.alignment = TextAnchor.UpperRight;
			_label.transform.localPosition = new Vector3(-80f, -185f, 0f);
			_label.GetComponent<RectTransform>().sizeDelta = new Vector2(560f, 70f);
		}
		else
		{
			_charNode.gameObject.SetActive(true);
			_name.gameObject.SetActive(true);
			_charNode.localPosition = new Vector3(-320f, -237f, 0f);
			_charNode.localScale = new Vector3(-1f, 1f, 1f);
			Sprite sprite = Resources.Load("Image/object/" + step["char"], typeof(Sprite)) as Sprite;
			_char.GetComponent<Image>().sprite = sprite;
			_name.text = L.getText(step["name"].ToString());
			_name.transform.localPosition = new Vector3(-150f, -135f, 0f);
			_name.alignment = TextAnchor.UpperLeft;
			_label.transform.localPosition = new Vector3(80f, -185f, 0f);
			_label.GetComponent<RectTransform>().sizeDelta = new Vector2(560f, 70f);
		}
	}

	public void tap()
	{
		if (_clickFunc == "showfin")
		{
			// Tapping while typing shows the full text at once.
			_label.text = _str;
			dialogueFinish();
		}
		else if (_clickFunc == "next")
		{
			toNextDialogue();
		}
	}

	public void dialogueFinish()
	{
		_ = _currentEvent[_j];
		_clickFunc = "next";
		_arrow.SetActive(true);
	}

	public void toNextDialogue()
	{
		bool isFinished = false;
		// isFinish ends the event even if more steps follow.
		if (_currentEvent[_j].isTrue("isFinish"))
		{
			isFinished = true;
		}
		else
		{
			_j++;
			// With 3 steps, _j reaching 3 fails 3 <= 2, so the event finishes.
			if (_j <= _currentEvent.Count - 1)
			{
				showDialog();
			}
			else
			{
				isFinished = true;
			}
		}
		if (isFinished)
		{
			SM.getStatus()["event"] = null;
			gameObject.SendMessageUpwards("talkFinish", _eventName);
			gameObject.SetActive(false);
		}
	}

	public void showStartTalk()
	{
		string eventName;
		// The first play shows "tutor". Later plays pick a random start event from the skin names,
		// without the hero's current skin. If that skin is "ninja", 10 choices remain; a skin not
		// in the list leaves all 11.
		if (DB.getOption()["playTimes"].ToInt() == 1)
		{
			eventName = "tutor";
		}
		else
		{
			List<string> skins = new List<string>
			{
				"sparta", "pirate", "monkey", "cleric", "astrologian", "gothic", "fairy", "darkelf", "ninja", "cowboy",
				"gunner"
			};
			for (int i = 0; i < skins.Count; i++)
			{
				if (skins[i].Equals(SM.getHero().getSkinJson(SM.getStatus()["skin"].ToInt())["skin"].ToString()))
				{
					skins.RemoveAt(i);
					break;
				}
			}
			eventName = "start_" + skins[UnityEngine.Random.Range(0, skins.Count)];
		}
		showTalk(eventName);
	}
}
