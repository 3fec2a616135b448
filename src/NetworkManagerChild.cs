/*
 * Extends the networking manager to find or create an online match and to build player objects on
 * the server as clients join. OnMatchList joins the first match of the wanted size with a free
 * seat, or creates one, and reports progress through the game controller's SetFeedback.
 * OnServerAddPlayer copies the template player for the next seat and spawns four pieces of that
 * seat's colour, owned by the joining connection. It then registers the player with the game
 * controller and starts the first turn once the last expected player has joined.
 */
using UnityEngine;
using UnityEngine.Networking.Match;
using UnityEngine.Networking;
using System.Collections.Generic;
public class NetworkManagerChild : NetworkManager {

	/// <summary>
	/// Piece prefabs per colour, four each; seats take blue, then green or yellow, then green, then
	/// red.
	/// </summary>
	public GameObject[] bluePieces;
	public GameObject[] greenPieces;
	public GameObject[] redPieces;
	public GameObject[] yellowPieces;

	/// <summary>
	/// Expected number of players, 2 or 4, read from PlayerPrefs when the server starts and again
	/// when matches are listed.
	/// </summary>
	private int playerCount;
	private GameContollerOnline gc;

	 public override void OnStartServer()
	 {
		 base.OnStartServer ();
		 playerCount = PlayerPrefs.GetInt("playerCount");
	 }
	 public override void OnMatchList (bool success, string extendedInfo, List<MatchInfoSnapshot> matchList)
	{
		base.OnMatchList (success, extendedInfo, matchList);
		// gc is looked up here because the feedback calls below and in OnMatchCreate and
		// OnMatchJoined use it.
		gc = GameObject.Find ("GameController").GetComponent<GameContollerOnline> ();
		if (success)
		{
			playerCount = PlayerPrefs.GetInt("playerCount");
			// -1 from GetAvailableMatch means no joinable match, so a new one of the wanted size
			// is created with the stored bet.
			int matchIndex = GetAvailableMatch(matchList);
			if (matchIndex == -1)
			{
				if(playerCount == 2)
				{
					gc.SetFeedback("Creating a match...");
					// The match name uses the current list count, so names can repeat between
					// clients.
					matchMaker.CreateMatch("Match"+matchList.Count, 2, true, "", "", "", 0, PlayerPrefs.GetInt("bet"), OnMatchCreate);
				}
				else if(playerCount == 4)
				{
					matchMaker.CreateMatch("Match"+matchList.Count, 4, true, "", "", "", 0, PlayerPrefs.GetInt("bet"), OnMatchCreate);
				}
				else
				{
					Debug.LogWarning("Invalid PlayerCount!");
				}
			}
			else
			{
				// Joins by the network id of the first suitable match; OnMatchJoined reports the
				// result.
				matchMaker.JoinMatch(matchList[matchIndex].networkId, "", "", "", 0, 0, OnMatchJoined);
			}
		}
		else
		{
			gc.SetFeedback("Match cannot be found! Please check your internet connection and try again.");
		}
	}
	/// <summary>
	/// Returns the index of the first match whose maxSize equals the wanted player count and that
	/// still has a free seat, or -1 if none.
	/// </summary>
	int GetAvailableMatch (List<MatchInfoSnapshot> matchList)// <current matches>
	{
		for (int i = 0; i < matchList.Count; i++)
		{
			if(matchList[i].maxSize == playerCount && matchList[i].currentSize < matchList[i].maxSize)
			{
				return i;// current match index
			}
		}
		return -1;//new match index
	}
	public override void OnMatchCreate (bool success, string extendedInfo, MatchInfo matchInfo)
	{
		base.OnMatchCreate (success, extendedInfo, matchInfo);
		if (success)
		{
			gc.SetFeedback("Match created! Waiting for other players to join the Match...");
		}
		else
		{
			gc.SetFeedback("Match cannot be found! Please check your internet connection and try again.");
		}
	}
	public override void OnMatchJoined (bool success, string extendedInfo, MatchInfo matchInfo)
	{
		base.OnMatchJoined (success, extendedInfo, matchInfo);
		if (success)
		{
			gc.SetFeedback("Waiting for other players to join Match...");
		}
		else
		{
			gc.SetFeedback("Match cannot be joined! Please check your internet connection and try again.");
		}

	}
	//--------
	public override void OnServerAddPlayer (NetworkConnection conn, short playerControllerId)
	{
		// numPlayers counts the players already added, so it picks the seat for the new one: 0
		// blue, 1 green in a two-player game or yellow in a four-player game, 2 green, 3 red.
		GameContollerOnline gc = GameObject.Find("GameController").GetComponent<GameContollerOnline>();
		//player1 is always blue and will alway be server..
		if(numPlayers == 0)
		{
			// The entry in gc.players serves as the template to copy; AddPlayer then stores the
			// new copy in that slot.
			GameObject player1 = Instantiate(gc.players[0], gc.players[0].transform.localPosition, Quaternion.identity);
			if(player1!= null)
			{
				for (int i=0;i<4;i++)
				{
					GameObject tempPiece;
					tempPiece = Instantiate(bluePieces[i], bluePieces[i].transform.position, Quaternion.identity, player1.transform);
					// Each piece is spawned with authority for the joining connection, so that
					// client owns its pieces.
					NetworkServer.SpawnWithClientAuthority(tempPiece, conn);
					player1.GetComponent<PlayerControllerOnline>().AddPiece(tempPiece);
				}
				player1.name = "Player1";
				NetworkServer.AddPlayerForConnection(conn, player1, playerControllerId);
				GameObject.Find("GameController").GetComponent<GameContollerOnline>().AddPlayer(player1);
			}
		}
		//For 2 players player 2 is green and for 4 players it is yellow
		else if(numPlayers == 1)
		{
			GameObject player2 = Instantiate(gc.players[numPlayers], gc.players[numPlayers].transform.localPosition, Quaternion.identity);
			if(player2 != null)
			{
				for (int i=0;i<4;i++)
				{
					GameObject tempPiece = null;
					if(playerCount == 2)
					{
						tempPiece = Instantiate(greenPieces[i], greenPieces[i].transform.position, Quaternion.identity, player2.transform);
					}
					else if(playerCount > 2)// For 4 players
					{
						tempPiece = Instantiate(yellowPieces[i], yellowPieces[i].transform.position, Quaternion.identity, player2.transform);
					}
					NetworkServer.SpawnWithClientAuthority(tempPiece, conn);
					player2.GetComponent<PlayerControllerOnline>().AddPiece(tempPiece);
				}
				player2.name = "Player2";
				NetworkServer.AddPlayerForConnection(conn, player2, playerControllerId);
				GameObject.Find("GameController").GetComponent<GameContollerOnline>().AddPlayer(player2);
				if(playerCount == 2)
				{
					// With two players, the second arrival completes the match, so the first turn
					// starts here; with four players, this happens when the fourth joins.
					GameObject.Find("GameController").GetComponent<GameContollerOnline>().ChangeTurn();
				}
			}
		}
		//third player is green
		else if(numPlayers == 2)
		{
			GameObject player3 = Instantiate(gc.players[numPlayers], gc.players[numPlayers].transform.localPosition, Quaternion.identity);
			if(player3 != null)
			{
				for (int i=0;i<4;i++)
				{
					GameObject tempPiece;
					tempPiece = Instantiate(greenPieces[i], greenPieces[i].transform.position, Quaternion.identity, player3.transform);
					NetworkServer.SpawnWithClientAuthority(tempPiece, conn);
					player3.GetComponent<PlayerControllerOnline>().AddPiece(tempPiece);
				}
				player3.name = "Player3";
				NetworkServer.AddPlayerForConnection(conn, player3, playerControllerId);
				GameObject.Find("GameController").GetComponent<GameContollerOnline>().AddPlayer(player3);
			}
		}
		//fourth player is red
		else if(numPlayers == 3 )
		{
			GameObject player4 = Instantiate(gc.players[numPlayers], gc.players[numPlayers].transform.localPosition, Quaternion.identity);
			if(player4 != null)
			{
				for (int i=0;i<4;i++)
				{
					GameObject tempPiece;
					tempPiece = Instantiate(redPieces[i], redPieces[i].transform.position, Quaternion.identity, player4.transform);
					NetworkServer.SpawnWithClientAuthority(tempPiece, conn);
					player4.GetComponent<PlayerControllerOnline>().AddPiece(tempPiece);
				}
				player4.name = "Player4";
				NetworkServer.AddPlayerForConnection(conn, player4, playerControllerId);
				GameObject.Find("GameController").GetComponent<GameContollerOnline>().AddPlayer(player4);
				GameObject.Find("GameController").GetComponent<GameContollerOnline>().ChangeTurn();
			}
		}
	}
	/// <summary>
	/// Stops the host; ReturnToLobby calls this before destroying the manager.
	/// </summary>
	public void destroyMatch()
	{
		StopHost();
	}
}
