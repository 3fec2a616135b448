/*
 * Runs the turn cycle of a local match. Start reads the player count and mode from PlayerPrefs,
 * reorders and activates the player objects, then hands the dice to the first player. Play
 * receives each finished roll, collects sixes, and then lets the player roll again, asks the
 * player to move, or passes the turn through ChangeTurn. The PlayerPrefs keys "turnMoved" and
 * "repeatTurn" act as flags shared with other scripts. FinishGame ranks players as they finish and
 * shows the results panel once only one player is left.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameContoller : MonoBehaviour {

	[SerializeField]
	GameObject dice;

	public GameObject[] players;

	public Button diceButton;

	public int playerTurn;

	public Color[] colors;

	public Text testDice;
	public Text gameOverText;

	public Text[] winnerNames;



	public GameObject testPanel;
	public GameObject gameOverPanel;
	public GameObject ExitPanel;

	public float aniTime;



	bool turnMoved;

	bool isdestroyed;
	/// <summary>
	/// Rolls of the current turn; Play fills slots from 1 upward, so slot 0 is not written here.
	/// </summary>
	int[] numbers;
	int numCount;
	int globalRank;
	int num;
	int playerCount;
	int mode;
	// Use this for initialization
	void Start()
	{
		PlayerPrefs.SetInt("repeatTurn", 0);
		
		playerCount = PlayerPrefs.GetInt("playerCount");
		PlayerPrefs.SetInt("turnMoved",1);
		mode = PlayerPrefs.GetInt("mode");

		// Names typed in the configuration; slot i is players[i] before InitializePlayer's swap.
		string playerName = "playerName";
		for (int i = 0; i < playerCount; i++)
		{
			playerName += i;
			PlayerController pc = players[i].GetComponent<PlayerController>();
			pc.name = PlayerPrefs.GetString(playerName, pc.name);
		}
		
		InitializePlayer(playerCount);
		num = 0;
		isdestroyed = false;
		numbers = new int[4];
		globalRank = numCount = 0;
		UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
		for (int i = 0; i < playerCount; i++)
		{
			players[i].GetComponent<PlayerController>().ToggleDice(false);
		}
		// A value of -1 makes the first ChangeTurn skip the history clear and advance to player 0.
		playerTurn = -1;
		ChangeTurn();
	}
	
	void InitializePlayer(int playerC)
	{
		// Slots 1 and 2 are swapped, so turn order follows the swapped array; with three players,
		// the object first held in slot 2 is activated and takes turn 1.
		if (playerC == 3)
		{
			GameObject temp = players[1];
			players[1] = players[2]; players[2] = temp;
			players[1].SetActive(true);
		
		}
		else if (playerC == 4)
		{
			players[2].SetActive(true);
			players[3].SetActive(true);
			GameObject temp = players[1];
			players[1] = players[2]; players[2] = temp;
		}
		else
		{
			//Nothing to do
		}
	}
	
	void DisablePrevious()
	{
		int preTurn;
		
		if (playerTurn == 0)
			preTurn = playerCount-1;
		else
			preTurn = playerTurn - 1;
		
		players[preTurn].gameObject.GetComponent<PlayerController>().DisablePlayer();
	}
	public void Play(int num)
	{
		// Rolls only count while this flag is 1; it is cleared here and set back to 1 below
		// whenever another roll or a new turn follows.
		if (PlayerPrefs.GetInt("turnMoved") == 1)
		{
			DisablePrevious();

			PlayerPrefs.SetInt("turnMoved",0);
			PlayerPrefs.SetInt("repeatTurn",0);

			numCount++;
			numbers[numCount] = num;

			// For example, 6 then 3: the 6 goes into slot 1 and the die is handed back; the 3 goes
			// into slot 2 and MakeTurn gets a count of 3. A third 6 reaches the last branch, and
			// the turn passes with no move.
			if (num == 6 && numCount < 3)
			{
				players[playerTurn].GetComponent<PlayerController>().ToggleDice(true);
				PlayerPrefs.SetInt("turnMoved",1);
			}
			else if (numCount <= 3 && num != 6) {

				players[playerTurn].gameObject.GetComponent<PlayerController>().MakeTurn(numbers,numCount+1);
				numCount = 0;
			}
			else
			{
				numCount = 0;
				PlayerPrefs.SetInt("turnMoved",1);
				ChangeTurn();
			}
		
		   

		}

	}
	public void ChangeTurn()
	{
		if(playerTurn != -1)
			players[playerTurn].GetComponent<PlayerController>().ClearPreviousTurns();

		// A capture or reaching square 57 sets repeatTurn to 1, so the same player rolls again.
		if (PlayerPrefs.GetInt("repeatTurn") == 0)
		{
			
			playerTurn = (playerTurn + 1) % (playerCount);
			
		}
		// Finished players are skipped by recursing with both flags reset.
		if (players[playerTurn].GetComponent<PlayerController>().IsFinished())
		{

			PlayerPrefs.SetInt("repeatTurn",0);
			PlayerPrefs.SetInt("turnMoved",1);
			ChangeTurn();
		}
		else {
				players[playerTurn].GetComponent<PlayerController>().ToggleDice(true);
		}
	}

	public  bool IsThereaJointInMyPath(GameObject piece, int stepsToMove)
	{
		for (int i = 0;i<playerCount;i++)
		{
			if (players[i].GetComponent<PlayerController>().IsThereAJointInMyPath(piece,stepsToMove))
			{
				return true;
			}
		}
		return false;
	}

	public void add()
	{
		int temp = int.Parse(testDice.text);
		temp = temp + 1;
		testDice.text = string.Empty+temp;
	}
	
	public void subtract()
	{
		int temp = int.Parse(testDice.text);
		if (temp > 0)
		{
			temp = temp - 1;
		}
		
		testDice.text = string.Empty+temp;
	}

	public void FinishGame(string tag)
	{
		for (int i = 0; i < playerCount; i++)
		{
			if (players[i].CompareTag(tag))
			{
				players[i].GetComponent<PlayerController>().SetRank(globalRank++);
				// When all but one player have finished, the last unranked player takes the last
				// rank; with four players, the third finisher gets 2 and the remaining player gets
				// 3.
				if (globalRank == playerCount - 1)
				{
					for (int j = 0; j < playerCount; j++)
					{
						if (players[j].GetComponent<PlayerController>().GetRank() == -1)
						{
							players[j].GetComponent<PlayerController>().SetRank(globalRank);
							break;
						}
					}

					DisplayRanks();
				}
				else
				{
					ChangeTurn();
				}
			}
		}
	}

	void DisplayRanks()
	{
		for (int i = 0; i < playerCount; i++)
		{
			int rank = players[i].GetComponent<PlayerController>().GetRank();
			winnerNames[rank].text = players[i].GetComponent<PlayerController>().GetName();
		}
		gameOverPanel.SetActive(true);
	}

	public void RestartGame()
	{
		SceneManager.LoadScene(0);
	}

	public bool DesrtroyPiece (Vector3 v,string calleeTag)
	{
		isdestroyed = false;

		for(int i = 0; i<playerCount ;i++){

			if(!players[i].gameObject.CompareTag(calleeTag))
			{
				isdestroyed = players[i].gameObject.GetComponent<PlayerController>().DestroyPiece(v);
				if(isdestroyed)
				{
					// Capturing grants the moving player another roll through ChangeTurn.
					PlayerPrefs.SetInt("repeatTurn", 1);
					return true;
				}
			}
			
		}
		return isdestroyed;
	}
	
	public void ConfirmExit ()
	{
		ExitPanel.SetActive(true);
		AnimateWhileEnabeling(ExitPanel);
	}
	public void ExitGame ()
	{
		SceneManager.LoadScene (PlayerPrefs.GetInt ("previousScene"));
	}
	public void CancelExit()
	{
		Animate(ExitPanel, Vector3.zero);
	}
	/// <summary>
	/// Scales the object to the given size, then this controller's Disable deactivates it.
	/// </summary>
	void Animate(GameObject gob, Vector3 scale)
	{
		iTween.ScaleTo(gob, iTween.Hash("scale", scale,
	   "time", aniTime,
	   "easetype", iTween.EaseType.easeOutBounce,
	   "islocal", true,
		"oncomplete", "Disable",
	   "oncompleteparams", gob,
	   "oncompletetarget", gameObject));
	}
	void AnimateWhileEnabeling(GameObject obj)
	{
		iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.one,
			"time", aniTime,
			"easetype", iTween.EaseType.easeOutBounce));
	}

	void Disable(GameObject go){
		go.SetActive(false);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
