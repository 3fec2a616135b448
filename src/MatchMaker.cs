using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
public class MatchMaker : MonoBehaviour {
	
	private NetworkManager manager;

	/// <summary>
	/// Starts the matchmaker and lists the matches; the manager's OnMatchList joins or creates one.
	/// </summary>
	void Start()
	{
		print("Launching MM...");
		manager = GameObject.Find("NetworkManager").GetComponent<NetworkManagerChild>();
		manager.StartMatchMaker();
		manager.matchMaker.ListMatches(0, 20, "", true, 0, 0, manager.OnMatchList);
		print("MatchMaker Started!");
	}
}
