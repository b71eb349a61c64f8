/*
 * Fills an info card from a monster's JSON record. The record's "name" selects the iMonster used
 * for the display name and sprite file names. The other values come straight from the record.
 * Flags in the record decide the attack caption, whether HP is masked, and which of two images is
 * shown. They also decide whether the skill-description panel appears. updateInfo can be called
 * again with a new record, since every branch sets each toggled object on or off explicitly.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MonsterInfoCard : MonoBehaviour
{
	public Text _name;
	public Text _att_name;
	public Text _att_value;
	public Text _def_value;
	public Text _hp_value;
	public Text _cd_value;
	public Image _png;
	public Image _boss;
	public Text _skilldesc;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void updateInfo(JsonData monster)
	{
		// A single record lookup by the "name" string feeds the display name and both sprite paths
		// below.
		iMonster iMonster = I.MONSTERS[monster["name"].ToString()];
		_name.text = iMonster.getShowName();
		if (monster.isTrue("isHealer"))
		{
			_att_name.text = L.getText("mon_heal_name");
		}
		else
		{
			_att_name.text = L.getText("mon_att_name");
		}
		// Only the monster named "tartarus" has its HP masked; every other monster shows
		// "hp/maxhp".
		if (monster["name"].ToString() == "tartarus")
		{
			_hp_value.text = "???";
		}
		else
		{
			_hp_value.text = monster["hp"] + "/" + monster["maxhp"];
		}
		string text = monster["att"].ToString();
		// The repeat count is appended only when it exceeds 1. For example, att 5 and attTimes 3
		// gives "5 <plus_symbol text> 3", while attTimes 1 or a missing key leaves just "5".
		if (monster.isNotNull("attTimes") && monster["attTimes"].ToInt() > 1)
		{
			text = text + " " + L.getText("plus_symbol") + " " + monster["attTimes"];
		}
		_att_value.text = text;
		_def_value.text = monster["def"].ToString();
		_cd_value.text = monster["wait"] + "/" + monster["maxwait"];
		// Big bosses swap to the separate _boss Image and hide the skill panel. The other branch
		// re-enables _png and hides _boss, so reusing the card for a normal monster after a boss
		// restores the right image.
		if (monster.isTrue("isBigBoss"))
		{
			_png.gameObject.SetActive(false);
			_boss.gameObject.SetActive(true);
			Sprite sprite2 = _boss.sprite = (Resources.Load("Image/object/boss/" + iMonster.getPng(), typeof(Sprite)) as Sprite);
			_skilldesc.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			_boss.gameObject.SetActive(false);
			_png.gameObject.SetActive(true);
			if (monster.isTrue("isMutant"))
			{
				Sprite sprite2 = _png.sprite = (Resources.Load("Image/win32/mutant/" + iMonster.getMutantPng(), typeof(Sprite)) as Sprite);
				_skilldesc.transform.parent.gameObject.SetActive(true);
				// The description key is built from the record, e.g. mutantskill "x" looks up
				// "mutant_x_desc".
				_skilldesc.text = L.getText("mutant_" + monster["mutantskill"] + "_desc");
			}
			else
			{
				Sprite sprite2 = _png.sprite = (Resources.Load("Image/object/monster/" + iMonster.getPng(), typeof(Sprite)) as Sprite);
				_skilldesc.transform.parent.gameObject.SetActive(false);
			}
		}
	}
}
