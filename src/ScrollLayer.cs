/*
 * A popup panel describing one skill scroll. showSkillLayer activates it and grows it out of the
 * scroll slot at the given index into a fixed spot. loadSkill fills the icon, name, cost and
 * description text, and sets the use button's state. hideSkillLayer shrinks it back toward the
 * slot and deactivates it once the 0.2s animation ends. castSkill forwards the stored index upward
 * as "caseMagic", the same message the hotkey path in Scroll sends.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ScrollLayer : MonoBehaviour
{
	public Image _icon;

	public Text _name;

	public Text _cost;

	public Text _desc;

	public Button _useButton;

	public Text _useLabel;

	private int _index;

	private bool _isShow;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void showSkillLayer(int mp, JsonData skill, int index)
	{
		_isShow = true;
		// Killing running tweens first stops a half-finished hide from fighting the new show
		// animation.
		base.transform.DOKill();
		base.gameObject.SetActive(true);
		loadSkill(mp, skill, index);
		base.transform.localScale = new Vector3(0f, 0f, 0f);
		// The start point sits over the slot: index 2 starts at x = -376+70 = -306 and scales from
		// 0 to 1 while moving to (-307, 25).
		base.transform.localPosition = new Vector3(-376 + 35 * index, 155f, 0f);
		base.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f);
		base.transform.DOLocalMove(new Vector3(-307f, 25f, 0f), 0.2f);
	}

	public void loadSkill(int mp, JsonData skill, int index)
	{
		_index = index;
		Sprite sprite = (Resources.Load("Image/win32/" + skill["icon"], typeof(Sprite)) as Sprite);
		_icon.sprite = sprite;
		_name.text = L.getText(skill["name"].ToString()) + " " + L.getText("skill_level" + skill["skilllv"]);
		_cost.text = L.getText("cost", skill["cost"].ToString());
		string text;
		// The presence of a "desc" field selects the level-specific key "<name> Desc <skilllv>";
		// otherwise the level-independent "<name> Desc" is used.
		if (skill.isNotNull("desc"))
		{
			text = L.getText(skill["name"] + " Desc " + skill["skilllv"]);
		}
		else
		{
			text = L.getText(skill["name"] + " Desc");
		}
		if (skill.isNotNull("plus") && skill["plus"].ToString().Length > 0)
		{
			// Any non-empty "plus" adds a blue line whose text takes the element name at index+1
			// as its argument, so the slot index also chooses the element.
			text = text + "\n<color=#007effff>" + L.getText(skill["plus"] + "_desc", L.getText(GC.elementName[index + 1] + "_simple")) + "</color>";
		}
		_desc.text = text;
		// The first failing check sets the label and disables the button; use is enabled only when
		// none apply.
		if (skill.isTrue("isused"))
		{
			_useLabel.text = L.getText("used");
			_useButton.interactable = false;
			return;
		}
		if (skill.isTrue("isAllMonsterDead"))
		{
			_useLabel.text = L.getText("floorfinish");
			_useButton.interactable = false;
			return;
		}
		if (mp < skill["cost"].ToInt())
		{
			_useLabel.text = L.getText("mpnotenough");
			_useButton.interactable = false;
			return;
		}
		if (skill["qty"].ToInt() <= 0)
		{
			_useLabel.text = L.getText("scrollnotenough");
			_useButton.interactable = false;
			return;
		}
		_useLabel.text = L.getText("use");
		_useButton.interactable = true;
	}

	public void hideSkillLayer()
	{
		// The _isShow guard makes repeat calls do nothing, so a hidden panel is not re-animated or
		// re-scheduled.
		if (_isShow)
		{
			base.transform.DOKill();
			_isShow = false;
			base.transform.DOScale(new Vector3(0f, 0f, 0f), 0.2f);
			base.transform.DOLocalMove(new Vector3(-376 + 35 * _index, 165f, 0f), 0.2f);
			// Deactivation is delayed by 0.2s to match the shrink tween, so the panel stays
			// visible until it reaches scale 0.
			this.scheduleOnce(delegate
			{
				base.gameObject.SetActive(false);
			}, 0.2f);
		}
	}

	public void castSkill()
	{
		SendMessageUpwards("caseMagic", _index);
	}
}
