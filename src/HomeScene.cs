using UnityEngine;
using LitJson;

/// <summary>
/// Controller of the home screen. The layers are its children, so the messages they send upwards
/// (updateStatus, updatePet, achieveFinish, resetLanguage) arrive here.
/// </summary>
public class HomeScene : MonoBehaviour
{
	public InfoLayer _infoLayer;
	public PetSelectLayer _petSelectLayer;
	public UpgradeLayer _upgradeLayer;
	public HeroPieceLayer _heroPieceLayer;
	public OptionLayer _optionLayer;
	public AchieveLayer _achieveLayer;

	/// <summary>
	/// Picks the class ("monk", "mage" or "archer") with its first skin.
	/// </summary>
	public void changeHero(string heroClass)
	{
		SM.getStatus()["class"] = heroClass;
		SM.getStatus()["skin"] = 0;
		heroChanged();
	}

	/// <summary>
	/// Steps through the class's skin list, wrapping at both ends like PetSelectLayer.changePet, and
	/// takes that entry's ID (the IDs may skip a number). Skins not owned can be chosen;
	/// InfoLayer.updateHero draws them locked.
	/// </summary>
	public void changeSkin(int ii)
	{
		JsonData skins = SM.getHero().getSkinArray();
		int index = SM.getHero().getSkinIndex(skins, SM.getStatus()["skin"].ToInt()) + ii;
		if (index >= skins.Count)
		{
			index = 0;
		}
		if (index < 0)
		{
			index = skins.Count - 1;
		}
		SM.getStatus()["skin"] = skins[index]["ID"].ToInt();
		heroChanged();
	}

	private void heroChanged()
	{
		// The run's starting values depend on the class and skin.
		SM.updateStatus();
		_infoLayer.updateStatus();
		_infoLayer.updateHero();
	}

	/// <summary>
	/// Continues the saved run when there is one that was not lost, else starts a new run with the
	/// chosen hero and pet.
	/// </summary>
	public void startGame()
	{
		JsonData save = DB.getCurrent();
		if (save.isNull() || save["gamestate"].ToInt() == (int)PROGRESSSTATE.Lose)
		{
			_infoLayer.startGame();
			return;
		}
		// Read back, since the hero and pet buttons change the status in memory.
		if (SM.createStage() == PROGRESSSTATE.Playing)
		{
			// missionGO saved the run as Playing just before the battle, with its mission in
			// playingmission; the battle starts again with that mission's tasks.
			MISSION.initMission();
			JsonData mission = MISSION.getMission()[save["playingmission"].ToString()];
			JsonData tasks = null;
			if (mission.isNotNull("task"))
			{
				tasks = mission["task"];
			}
			TASK.initMission(tasks);
			Scenes.load("GameScene", "", SM.getStatus()["background"].ToInt());
		}
		else
		{
			// Neither flag set: MissionMapLayer.Start takes its continue branch.
			Tool.SceneParam["isNew"] = false;
			Tool.SceneParam["backToMap"] = false;
			Scenes.load("MapScene", "", SM.getStatus()["background"].ToInt());
		}
	}

	// Sent up by PetSelectLayer and UpgradeLayer.
	public void updateStatus()
	{
		_infoLayer.updateStatus();
	}

	// Sent up by PetSelectLayer.
	public void updatePet()
	{
		_infoLayer.updatePet();
	}

	// Sent up by AchieveLayer.closeLayer, which leaves hiding to its parent.
	public void achieveFinish()
	{
		_achieveLayer.gameObject.SetActive(false);
	}

	/// <summary>
	/// Sent up by OptionLayer.languageChange. OptionLayer.closeLayer saves the choice.
	/// </summary>
	public void resetLanguage(int language)
	{
		L.initLanguage(language);
		TextLanguage[] labels = GetComponentsInChildren<TextLanguage>(true);
		for (int i = 0; i < labels.Length; i++)
		{
			labels[i].resetText();
		}
		// The status labels are built from L text, not TextLanguage.
		_infoLayer.updateStatus();
	}
}
