using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
public class MatchMaker : MonoBehaviour {
	
	private NetworkManager manager;

	/// <summary>
	/// Unity does not call OnStart on its own; it runs only if invoked explicitly.
	/// </summary>
	void OnStart()
	{
		print("Launching MM...");
		manager = GameObject.Find("NetworkManager").GetComponent<NetworkManagerChild>();
		print("MatchMaker Started!");
	}
}
