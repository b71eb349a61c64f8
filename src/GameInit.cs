using UnityEngine;

/// <summary>
/// Start-up part held by the first scene. It loads the static tables once per process, before any
/// layer reads them, hands its audio sources to Tool, and stays across scenes.
/// </summary>
public class GameInit : MonoBehaviour
{
	private static bool ready = false;

	public AudioSource _bgm;
	// Tool.playSE plays each effect on the first idle source, so this is how many can overlap.
	public AudioSource[] _se;

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		if (!ready)
		{
			// L reads the saved language, so DB must answer before this.
			L.Init();
			CM.Init();
			MISSION.Init();
			Map.Init();
			EventLayer.Init();
			TalkLayer.Init();
			ready = true;
		}
		Tool.setSE(_se);
		Tool.setBGM(_bgm);
	}
}
