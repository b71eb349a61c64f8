/*
 * A scroll icon button that mirrors its Button's interactable state and can be triggered by a
 * hotkey. Start reads this button's key binding from DB.getHotkey using the inspector field key.
 * updateSkill decides whether the scroll is currently usable. Update polls the keyboard each
 * frame. It either sends "caseMagic" with the stored index up the hierarchy, or plays an error
 * sound and shakes the icon when the scroll cannot be used.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class Scroll : MonoBehaviour
{
	public Text _label;

	public Image _up;

	private bool _isEnabled;

	public string key;

	private bool _canuse;

	private int _index;

	protected string _keycode;

	private void Start()
	{
		// Syncs the tint once at startup; Update keeps it in sync afterwards by comparing against
		// _isEnabled.
		setEnable(GetComponent<Button>().interactable);
		if (key != null && key.Length > 0)
		{
			JsonData hotkey = DB.getHotkey();
			if (hotkey.isNotNull(key))
			{
				_keycode = hotkey[key].ToString();
			}
		}
	}

	private void Update()
	{
		if (GetComponent<Button>().interactable != _isEnabled)
		{
			setEnable(GetComponent<Button>().interactable);
		}
		// The early return skips the key scan while the button is disabled, when no hotkey is
		// bound, or when no key is held.
		if (!_isEnabled || _keycode == null || _keycode.Length <= 0 || !Input.anyKey)
		{
			return;
		}
		foreach (KeyCode value in Enum.GetValues(typeof(KeyCode)))
		{
			if (!Input.GetKeyDown(value))
			{
				continue;
			}
			// The loop stops at the first KeyCode, in enum order, that went down this frame. The
			// scroll reacts only when that key's name equals the bound hotkey string.
			if (!(value.ToString() == _keycode))
			{
				break;
			}
			if (_canuse)
			{
				SendMessageUpwards("caseMagic", _index);
				break;
			}
			Tool.playSE("se_error");
			// Shake offsets sum to zero (-3+6-6+6-6+3), so the icon ends where it started after
			// 0.3s. The blendable moves let the offsets stack with other tweens on the same
			// transform.
			Sequence sequence = DOTween.Sequence();
			sequence.Append(base.transform.DOBlendableLocalMoveBy(new Vector3(-3f, 0f, 0f), 0.03f));
			sequence.Append(base.transform.DOBlendableLocalMoveBy(new Vector3(6f, 0f, 0f), 0.06f));
			sequence.Append(base.transform.DOBlendableLocalMoveBy(new Vector3(-6f, 0f, 0f), 0.06f));
			sequence.Append(base.transform.DOBlendableLocalMoveBy(new Vector3(6f, 0f, 0f), 0.06f));
			sequence.Append(base.transform.DOBlendableLocalMoveBy(new Vector3(-6f, 0f, 0f), 0.06f));
			sequence.Append(base.transform.DOBlendableLocalMoveBy(new Vector3(3f, 0f, 0f), 0.03f));
			break;
		}
	}

	public void setInfo(JsonData skill, int index)
	{
		_index = index;
		Sprite sprite = (Resources.Load("Image/icon/" + skill["png"], typeof(Sprite)) as Sprite);
		base.gameObject.GetComponent<Image>().sprite = sprite;
		// Level 1 shows no overlay; higher levels load "scroll_light_<level>" into _up.
		if (skill["skilllv"].ToInt() == 1)
		{
			_up.gameObject.SetActive(false);
		}
		else
		{
			_up.gameObject.SetActive(true);
			Sprite sprite2 = _up.sprite = (Resources.Load("Image/icon/scroll_light_" + skill["skilllv"], typeof(Sprite)) as Sprite);
		}
		_label.text = skill["qty"].ToString();
	}

	public void updateSkill(JsonData skill, int mp)
	{
		_label.text = skill["qty"].ToString();
		// Conditions are checked in the same order as ScrollLayer.loadSkill, so the scroll is
		// usable exactly when that panel would enable its use button for the same mp and record.
		if (skill.isTrue("isused"))
		{
			_canuse = false;
		}
		else if (skill.isTrue("isAllMonsterDead"))
		{
			_canuse = false;
		}
		else if (mp < skill["cost"].ToInt())
		{
			_canuse = false;
		}
		else if (skill["qty"].ToInt() <= 0)
		{
			_canuse = false;
		}
		else
		{
			_canuse = true;
		}
	}

	private void setEnable(bool interactable)
	{
		_isEnabled = interactable;
		if (_isEnabled)
		{
			_up.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		}
		else
		{
			// When disabled, only the _up overlay is dimmed to grey 150; the main icon keeps its
			// colour.
			_up.color = new Color32(150, 150, 150, byte.MaxValue);
		}
	}

	public void setEnabled(bool isEnabled)
	{
		// Changes the Button itself; the tint follows on the next Update through the interactable
		// comparison.
		GetComponent<Button>().interactable = isEnabled;
	}
}
