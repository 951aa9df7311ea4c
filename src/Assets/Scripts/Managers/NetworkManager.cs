/*
 * Polls internet reachability every five seconds, starting one second after Start, and announces
 * each change through SendMessage and the static ConnectivityChanged action.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

public class NetworkManager : MonoBehaviour {
	public static Action<bool> ConnectivityChanged;
	static bool connected = false;
	bool checkedOnce;

	void Start()
	{
		InvokeRepeating("CheckConnectivity", 1.0f, 5.0f);
	}

	void CheckConnectivity()
	{
		if(Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (!connected)
			{
				connected = true;
				SendMessage("ConnectivityChanged", true);
				ConnectivityChanged(true);
			}
		}
		else if (connected || !checkedOnce)
		{
			connected = false;
			SendMessage("ConnectivityChanged", false);
			ConnectivityChanged(false);
		}
		// Set after the first poll so an offline state at startup is announced as false exactly
		// once.
		checkedOnce = true;
	}

	public static bool Connected { get { return connected; } }
}
