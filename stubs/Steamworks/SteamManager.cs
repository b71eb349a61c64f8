// Stands in for Steamworks.NET's SteamManager script (global namespace), which starts the Steam client.
// In the stand-in the client always counts as running.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		get { return true; }
	}
}
