// Stands in for Steamworks.NET's SteamUserStats (the Steam client's achievement store).
// Achievements are kept in memory for the process; setting one prints "[steam] achievement NAME".
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		static readonly HashSet<string> achieved = new HashSet<string>();

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = achieved.Contains(pchName);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			achieved.Add(pchName);
			Console.WriteLine("[steam] achievement " + pchName);
			return true;
		}

		// The achievements are already kept in memory; there is no server to send them to.
		public static bool StoreStats()
		{
			return true;
		}
	}
}
