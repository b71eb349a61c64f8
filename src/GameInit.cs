using UnityEngine;

/// <summary>
/// Start-up part held by the first scene, which loads once: it loads the static tables before any
/// layer reads them, hands its audio sources to Tool, and stays across scenes.
/// </summary>
public class GameInit : MonoBehaviour
{
	public AudioSource _bgm;
	// Tool.playSE plays each effect on the first idle source, so this is how many can overlap.
	public AudioSource[] _se;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		// L reads the saved language, so DB must answer before this.
		L.Init();
		CM.Init();
		MISSION.Init();
		Map.Init();
		EventLayer.Init();
		TalkLayer.Init();
		Tool.setSE(_se);
		Tool.setBGM(_bgm);
	}
}
