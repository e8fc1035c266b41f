/*
 * Reports whether Unity sees a LAN/Wi-Fi or carrier data route; this reflects local reachability,
 * not whether any server actually answers.
 */
using UnityEngine;

// --------------------------------------------------------------------------
// ** no namespace
// --------------------------------------------------------------------------

public static class ConnectivityHelper
{
	public static bool HasInternetConnection
	{
		get
		{
			return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
				|| Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
		}
	}
}
