using UnityEngine;
using UnityEngine.Networking;
using System;

public class NetworkManager : MonoBehaviour {
	public static Action<bool> ConnectivityChanged;
	static bool connected = false;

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
		else
		{
			connected = false;
			SendMessage("ConnectivityChanged", false);
			ConnectivityChanged(false);
		}
	}

	public static bool Connected { get { return connected; } }
}
