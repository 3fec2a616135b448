/*
 * Runs the client-side flow of an online board game round. Players registered by the network
 * manager are kept in the players array. Play takes each dice result and either lets the same
 * player roll again, hands the collected rolls to a player's MakeTurn, or passes the turn through
 * ChangeTurn. FinishGame ranks finishers and shows the game-over panel. Turn state is shared with
 * other scripts through the PlayerPrefs keys turnMoved, repeatTurn and allReady, which Start
 * resets. A countdown drawn on counterImage runs in Update after StartTimer; when it empties on
 * the local player's turn, that player rolls or moves at random.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameContollerOnline : MonoBehaviour {

	[SerializeField]//for private it appears as if it is public.
	private GameObject dice;
	public GameObject[] players;
	public Button diceButton;
	/// <summary>
	/// Next place to hand out when a player finishes; it starts at 0, so the first finisher gets
	/// rank 0.
	/// </summary>
	private int globalRank;
	public int playerTurn, preTurn;
	private bool turnMoved;
	private bool isdestroyed;
	/// <summary>
	/// Rolls of the current turn; Play increments numCount before storing, so slots 1 to 3 are
	/// written and slot 0 is not written by Play.
	/// </summary>
	private int[] numbers;
	public int numCount;
	public int pCount;
	private int num, playerCount, mode;
	public Text testDice, gameOverText, inputText;
	public GameObject[] messagePanels;
	public Text[] winnerNames;
	public GameObject testPanel, gameOverPanel, inputPanel, ExitPanel, chatButton, messageListView, messageTemplate;
	public float aniTime, betAmount, fillAmountCont;
	public Canvas can;
	
	public Image counterImage,undoImage;
	private Text feedback;
	private GameObject procesingPanel;
	
	public int undoCost;
	private TimerType timerType;
	/// <summary>
	/// -1 means no countdown; StartTimer sets 0 for a dice timer and 1 for a piece timer, and
	/// Update counts down while it is not -1.
	/// </summary>
	private int counterFlag;

	// Use this for initialization
	void Start () {
		preTurn=0;
		counterFlag = -1;
		timerType = TimerType.Dice;
		betAmount = PlayerPrefs.GetInt("bet");
		PlayerPrefs.SetInt("repeatTurn",0);
		// Starts at -1 so that the first ChangeTurn, (-1+1)%playerCount, gives seat 0.
		playerTurn = -1;
		playerCount = 0;
		mode = PlayerPrefs.GetInt ("mode");
		pCount = PlayerPrefs.GetInt("playerCount");
		num = 0;
		isdestroyed = false;
		// allReady stays 0 until AddPlayer has seen pCount players; Update then hides the
		// processing panel.
		PlayerPrefs.SetInt ("allReady", 0);
		// turnMoved at 1 lets Play accept the next roll; Play sets it to 0 while a roll is being
		// handled.
		PlayerPrefs.SetInt ("turnMoved", 1);
		// Four slots because numCount reaches at most 3 and the stored indices start at 1.
		numbers = new int[4];
		numCount = 0;
		//-----------------------------------<undo_Button>------------------------------
		procesingPanel = GameObject.Find("Processing");
		// feedback stays null when the scene has no Processing object; SetFeedback checks the same
		// condition before using it.
		if(procesingPanel!=null){
			feedback = procesingPanel.GetComponentInChildren<Text>();
		}
		//----------------------------------<undo_Button_Ends>-------------------------------
		fillAmountCont = 0.01f;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	/// <summary>
	/// Drains the filled counter by 0.05 times the frame time per call. Once it is empty, it
	/// cancels its repeated invoke and lets the local player roll or move at random, depending on
	/// timerType. Update runs the same countdown through counterFlag.
	/// </summary>
	void IncrementTimer()
	{
		if(counterImage.type == Image.Type.Filled)
		{
			counterImage.fillAmount -= 0.05f * Time.deltaTime;
			// Image clamps fillAmount to 0..1, so repeated subtraction ends at exactly 0.
			if(counterImage.fillAmount == 0)
			{
				CancelInvoke("IncrementTimer");
				counterImage.gameObject.SetActive(false);
				// Only the client whose player holds the turn acts when time runs out; other
				// clients just hide the counter.
				if(players[playerTurn].GetComponent<PlayerControllerOnline>().isLocalPlayer)
				{
					if(timerType == TimerType.Dice)
					{
						//players is an array of gameobjects...
						//you are getting the PlayerControllerOnline script of the gameobject with playerturn index...
						players[playerTurn].GetComponent<PlayerControllerOnline>().PlayRandom();
					}
					else if(timerType == TimerType.Piece)
					{
						players[playerTurn].GetComponent<PlayerControllerOnline>().MoveRandom();
					}
				}
			}
		}
	}
	/// <summary>
	/// Refills and hides the counter and records whether the next countdown times a dice roll or a
	/// piece move.
	/// </summary>
	public void ResetTimer(TimerType type)
	{
		if(counterImage.type == Image.Type.Filled)
		{
			counterImage.fillAmount = 1;
		}
		timerType = type;
		counterImage.gameObject.SetActive(false);
	}
	public void StartTimer()
	{
		counterImage.gameObject.SetActive(true);
		counterImage.fillAmount = 1;
		// Every client runs the countdown, but the colour has alpha 0 on clients that do not own
		// the current player, so only the player whose turn it is sees it.
		if(players[playerTurn].GetComponent<PlayerControllerOnline>().isLocalPlayer){
			counterImage.color = new Color(0,255,255, 179);
		}else{
			counterImage.color = new Color(0,255,255, 0);
		}
		if(timerType == TimerType.Dice)
		{
			counterFlag = 0;
		}
		else
		{
			counterFlag = 1;
		}
	}
	//------------------------<undo_button>------------------------------
	public void UndoDice(){
		// Undo needs enough diamonds, the local player's turn and a non-empty undoImage; diamonds
		// are charged only after the dice controller's undo call.
		if(PlayerProfile.pProfile.currentDiamond >= undoCost && players[playerTurn].GetComponent<PlayerControllerOnline>().isLocalPlayer && undoImage.fillAmount != 0)
		  {
			players[playerTurn].GetComponent<PlayerControllerOnline>().GetComponentInChildren<DiceControllerOnline>().UndoGameControllerCall();
			PlayerProfile.pProfile.AddDiamond(-undoCost);
		}
	}
	//------------------------<undo_button_ends>-------------------------
	public void SetFeedback(string msg){
		if(procesingPanel !=null){
			feedback.text = msg;
		}
	}
	/// <summary>
	/// Turns the board and player objects so the local player's colour sits in a fixed screen
	/// place. It shifts each affected player's messagePanelId by the same number of seats modulo
	/// pCount, so chat bubbles follow the rotated seats. isOriented keeps a profile or player from
	/// being shifted twice.
	/// </summary>
	public void SetOrientation(string localPlayer)
	{
		if(localPlayer == "greenpiece")
		{
			GameObject.Find("Board").transform.rotation = Quaternion.Euler(new Vector3(0,0, 180));
			// One seat across in a two-player game and two in a four-player game, matching the 180
			// degree turn; e.g. with four players, panel 1 becomes (1+2)%4 = 3.
			int seatOffset = 1;
			if(pCount == 4)
			{
				seatOffset++;
			}
			for(int i=0; i<playerCount; i++)
			{
				PlayerControllerOnline pc = players[i].GetComponent<PlayerControllerOnline>();
				if(!pc.isOriented)
				{
					pc.RotatePlayer(new Vector3(0, 0, 180));
					pc.messagePanelId = (pc.messagePanelId+ seatOffset)%pCount;
					pc.isOriented = true;
				}
			}
		}
		else if(localPlayer == "redpiece" || localPlayer == "yellowpiece")
		{
			// Red turns the board 90 degrees and moves panels one seat; yellow turns it 270
			// degrees and three seats, e.g. panel 2 becomes (2+3)%4 = 1.
			float angle = 90;
			int seatOffset = 1;
			if(localPlayer == "yellowpiece")
			{
				angle = 270;
				seatOffset = 3;
			}
			GameObject.Find("Board").transform.rotation = Quaternion.Euler(new Vector3(0,0,angle));
			GameObject playerProfile = GameObject.FindGameObjectWithTag("blueprofile");
			if(playerProfile != null)
			{
				PlayerControllerOnline pc = playerProfile.GetComponentInParent<PlayerControllerOnline>();
				if(!pc.isOriented)
				{
					// Swapping the x and y of the profile's local position moves it to the
					// matching side after the quarter turn; the red and yellow profiles below also
					// negate both values.
					playerProfile.transform.localPosition = new Vector3(playerProfile.transform.localPosition.y, playerProfile.transform.localPosition.x);
					playerProfile.transform.localRotation = Quaternion.Euler(new Vector3(0,180,90));
					pc.isOriented = true;
					pc.messagePanelId = (pc.messagePanelId+ seatOffset)%pCount;
				}
			}
			playerProfile = GameObject.FindGameObjectWithTag("greenprofile");
			if(playerProfile != null)
			{
				PlayerControllerOnline pc = playerProfile.GetComponentInParent<PlayerControllerOnline>();
				if(!pc.isOriented)
				{
					playerProfile.transform.localPosition = new Vector3(playerProfile.transform.localPosition.y, playerProfile.transform.localPosition.x);
					playerProfile.transform.localRotation = Quaternion.Euler(new Vector3(0,360, -90));
					pc.isOriented = true;
					pc.messagePanelId = (pc.messagePanelId+ seatOffset)%pCount;
				}
			}
			playerProfile = GameObject.FindGameObjectWithTag("redprofile");
			if(playerProfile != null)
			{
				PlayerControllerOnline pc = playerProfile.GetComponentInParent<PlayerControllerOnline>();
				if(!pc.isOriented)
				{
					playerProfile.transform.localPosition = new Vector3(-playerProfile.transform.localPosition.y, -playerProfile.transform.localPosition.x);
					playerProfile.transform.localRotation = Quaternion.Euler(new Vector3(0,180,-90));
					pc.isOriented = true;
					pc.messagePanelId = (pc.messagePanelId+ seatOffset)%pCount;
				}
			}
			playerProfile = GameObject.FindGameObjectWithTag("yellowprofile");
			if(playerProfile != null)
			{
				PlayerControllerOnline pc = playerProfile.GetComponentInParent<PlayerControllerOnline>();
				if(!pc.isOriented)
				{
					playerProfile.transform.localPosition = new Vector3(-playerProfile.transform.localPosition.y, -playerProfile.transform.localPosition.x);
					playerProfile.transform.localRotation = Quaternion.Euler(new Vector3(0,360,90));
					pc.isOriented = true;
					pc.messagePanelId = (pc.messagePanelId+ seatOffset)%pCount;
				}
			}
			// Unlike the green branch, this loop rotates every registered player without checking
			// isOriented.
			for(int i=0; i<playerCount; i++)
			{
				players[i].GetComponent<PlayerControllerOnline>().RotatePlayer(new Vector3(0,0, angle));
			}
		}
	}
	public void SendMessage()
	{
		// Empty input and a single space are not sent; any other text goes out through the first
		// local player found among seats 0 to 3.
		if(inputText.text != string.Empty && inputText.text != " ")
		{
			if(players[0].GetComponent<PlayerControllerOnline>().isLocalPlayer){
				players[0].GetComponent<PlayerControllerOnline>().CmdSendMessage(inputText.text);
			}else if(players[1].GetComponent<PlayerControllerOnline>().isLocalPlayer){
				players[1].GetComponent<PlayerControllerOnline>().CmdSendMessage(inputText.text);
			}
			else if(players[2].GetComponent<PlayerControllerOnline>().isLocalPlayer){
				players[2].GetComponent<PlayerControllerOnline>().CmdSendMessage(inputText.text);
			}
			else if(players[3].GetComponent<PlayerControllerOnline>().isLocalPlayer){
				players[3].GetComponent<PlayerControllerOnline>().CmdSendMessage(inputText.text);
			}
			inputPanel.SetActive(false);
		}
	}
	public void CloseInputPanel()
	{
		inputPanel.SetActive(false);
	}
	public void OpenInputPanel()
	{
		inputPanel.SetActive(true);
	}
	/// <summary>
	/// Shows msg in the bubble at the sender's messagePanelId and adds a row with the sender id and
	/// text to the chat list. LateCall hides the bubble again after 10 seconds.
	/// </summary>
	public void ShowChatMessage(int playerId, string msg)
	{
		int idx = players[playerId].GetComponent<PlayerControllerOnline>().messagePanelId;
		messagePanels[idx].GetComponentInChildren<Text>().text = msg;
		messagePanels[idx].SetActive(true);
		GameObject clone = Instantiate(messageTemplate, messageListView.gameObject.transform);
		Text[] text = clone.GetComponentsInChildren<Text>();
		text[0].text = string.Empty+playerId;
		text[1].text = msg;
		StartCoroutine(LateCall(messagePanels[idx]));
	}
	/// <summary>
	/// pos is taken as a screen point, turned into a point local to the canvas rect through the
	/// canvas camera, then back into world space on the canvas plane.
	/// </summary>
	public Vector3 WorldToUI(Canvas canvas, Vector3 pos)
	{
		Vector2 localPoint;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform,pos, canvas.worldCamera, out localPoint);
		return canvas.transform.TransformPoint(localPoint);
	}

	/// <summary>
	/// Rotates the first playerCount panels left by one, localPlayerId times, so the local player's
	/// panel comes first; e.g. panels A,B,C,D with id 1 become B,C,D,A.
	/// </summary>
	public void ConfigureChatSystem(int localPlayerId)
	{
		for(int i=0; i<localPlayerId; i++)
		{
			GameObject go = messagePanels[0];
			for(int j=0; j<playerCount-1; j++)
			{
				messagePanels[j] = messagePanels[j+1];
			}
			messagePanels[playerCount-1] = go;
		}
	}
	IEnumerator LateCall(GameObject messagePanel)
	{
		yield return new WaitForSeconds(10);
		messagePanel.SetActive(false);
	}

	/// <summary>
	/// Returns the seat of the first registered player with this tag, or -1. Only the first
	/// playerCount entries are checked, so template slots not yet filled are ignored.
	/// </summary>
	public int IsAlreadyAdded(string pTag)
	{
		for(int i=0;i< playerCount;i++)
		{
			if(players[i].CompareTag(pTag))
			{
				return i;
			}
		}
		return -1;
	}
	//this function will add the clients gameobject to the array of players...
	public void AddPlayer(GameObject player)//player from the playerControllerOnline.cs
	{
		// A player whose tag is already registered keeps its seat and replaces the stored object;
		// a new tag takes the next free seat.
		int tempId = IsAlreadyAdded(player.tag);
		if(tempId < 0)
		{
			tempId = playerCount;
			playerCount++;
		}
		players[tempId] = player;
		players[tempId].GetComponent<PlayerControllerOnline>().SetId(tempId);
		players[tempId].GetComponent<PlayerControllerOnline>().ToggleDice(false);
		if(PlayerPrefs.GetInt("isTeamMode")==1)
		{
			// Partners sit two seats apart, e.g. seat 3 of four pairs with (3+2)%4 = 1.
			players[tempId].GetComponent<PlayerControllerOnline>().UpdatePartnerId((tempId+2)%pCount);
			print("PlayerID is:"+tempId +" and Partner's Id is: "+((tempId+2)%pCount));
		}
		players[tempId].name = "clientPlayer" + tempId;
		//-----------------------------------------------------
		for(int i=1; i<playerCount; i++)
		{
			if(players[i].GetComponent<PlayerControllerOnline>().isLocalPlayer)
			{
				SetOrientation(players[i].tag);
			}
		}
		//-----------------------------------------------------
		if(playerCount == pCount && PlayerPrefs.GetInt("allReady") == 0)
		{
			PlayerPrefs.SetInt("allReady", 1);
		}
	}
//-------------------------------------- TESTCASE --------------------------
	void CreateTestScenario()
	{
		// Puts all four pieces of seat 0 at path index 52, alive and allowed to go home.
		GameObject[] myPieces = players[0].GetComponent<PlayerControllerOnline>().pieces;
		PieceHandlerOnline p;
		for(var i=0;i<4;i++)
		{
			p = myPieces[i].GetComponent<PieceHandlerOnline>();
			p.pos = 52;
			myPieces[i].transform.localPosition = p.path[p.pos];
			p.canGoHome = true;
			p.isAlive = true;
		}
	}

	/// <summary>
	/// Disables the player before the current one, wrapping from seat 0 to the last seat; e.g. with
	/// four players, turn 0 disables seat 3.
	/// </summary>
	void DisablePrevious()
	{
		int temp_playerTurn;
		if (playerTurn == 0)
			temp_playerTurn = playerCount - 1;
		else
			temp_playerTurn = playerTurn - 1;

		players [temp_playerTurn].gameObject.GetComponent<PlayerControllerOnline>().DisablePlayer();
	}

	/// <summary>
	/// Handles one dice result for the current player. It acts only while turnMoved is 1, and it
	/// first resets the timer and disables the previous player.
	/// </summary>
	public void Play(int num)
	{
		if(PlayerPrefs.GetInt("turnMoved") == 1){//ie.. first time player is initializing/moving...
			ResetTimer(TimerType.Dice);
			DisablePrevious();
			PlayerPrefs.SetInt("turnMoved", 0);
			PlayerPrefs.SetInt("repeatTurn", 0);
			// numCount is raised before storing, so the first roll goes in numbers[1], and
			// MakeTurn receives numCount+1 as its count.
			numCount++;
			numbers[numCount] = num;
			// A six on the first or second roll lets the player roll again: the dice is enabled,
			// turnMoved returns to 1 and the dice timer restarts. E.g. 6 then 4 stores
			// numbers[1]=6 and numbers[2]=4, then calls MakeTurn(numbers, 3).
			if(num == 6 && numCount < 3)
			{
				players[playerTurn].GetComponent<PlayerControllerOnline>().ToggleDice(true);//player is able to play dice and move the pieces...
				PlayerPrefs.SetInt("turnMoved", 1);
				StartTimer();//if due time is passed..the random play function should ahppen...
			}
			else if(numCount <= 3 && num != 6)
			{
				// isTeamMode and must be from team...
				//player which is playing is of Team and of A Type...
				if(PlayerPrefs.GetInt("isTeamMode") == 1 && players[playerTurn].GetComponent<PlayerControllerOnline>().isFinished)
				{
					int pId = players[playerTurn].GetComponent<PlayerControllerOnline>().partnerId;
					players[pId].gameObject.GetComponent<PlayerControllerOnline>().MakeTurn(numbers, numCount+1);
					print("Sharing with partner");
				}
				else //single player
				{
					players[playerTurn].gameObject.GetComponent<PlayerControllerOnline>().MakeTurn(numbers, numCount+1);
					print("Not sharing with partner");
				}
				numCount=0;
				num = 0;
				// The timer now times the piece move; turnMoved stays 0 here, so further Play
				// calls do nothing until it is set to 1 again.
				ResetTimer(TimerType.Piece);
				StartTimer();
				//now make the turn and set player to be change...
			}
			else
			{
				// Reached only by a third six: numCount is 3, so the rolls are dropped and the
				// turn passes when repeatTurn is 0.
				numCount = 0;
				PlayerPrefs.SetInt("turnMoved", 1);
				if(PlayerPrefs.GetInt("repeatTurn") == 0){
					ChangeTurn();
				}
			}
		}
	}
	//---------uses playercontroller to update...
	public void ChangeTurn()
	{
		// With repeatTurn 0, the turn goes to the next seat modulo playerCount, e.g. seat 3 of
		// four goes to 0. Otherwise playerCount is added, e.g. seat 1 of four becomes 5, the same
		// seat modulo playerCount.
		if(PlayerPrefs.GetInt("repeatTurn") == 0)
		{
			playerTurn = (playerTurn+1)%playerCount;
		}
		else
		{
			playerTurn = playerTurn + playerCount;
		}
		//this will change the variable networkCurrentTurn in every object
		//here we can't use the getcomponent<..> as it will return the initialized variable only
		players[0].GetComponent<PlayerControllerOnline>().UpdateMove(playerTurn);
		players[1].GetComponent<PlayerControllerOnline>().UpdateMove(playerTurn);
		// Seats 2 and 3 are updated together whenever more than two players are registered.
		if(playerCount > 2)
		{
			players[2].GetComponent<PlayerControllerOnline>().UpdateMove(playerTurn);
			players[3].GetComponent<PlayerControllerOnline>().UpdateMove(playerTurn);
		}
	}
	//---
	public void ChangeTurn(int nextMove)
	{
		// Applies a turn chosen elsewhere by writing currentTurn directly on each player, then
		// restarts the dice timer.
		playerTurn = nextMove;
		players[0].GetComponent<PlayerControllerOnline>().currentTurn = playerTurn;
		players[1].GetComponent<PlayerControllerOnline>().currentTurn = playerTurn;
		if(playerCount > 2)
		{
			players[2].GetComponent<PlayerControllerOnline>().currentTurn = playerTurn;
			players[3].GetComponent<PlayerControllerOnline>().currentTurn = playerTurn;
		}
		ResetTimer(TimerType.Dice);
		StartTimer();
	}

	/// <summary>
	/// True when any registered player reports a joint on the piece's path for that many steps; the
	/// loop stops at the first such player.
	/// </summary>
	public bool IsThereaJointInMyPath(GameObject piece, int stepsToMove)
	{
		for(int i=0;i<playerCount;i++)
		{
			if(players[i].GetComponent<PlayerControllerOnline>().IsThereAJointInMyPath(piece, stepsToMove))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Team games end when both partners have finished; other games end when one player is left
	/// unranked.
	/// </summary>
	public void FinishGame(int wId)//winner id/temp id 
	{
		if(PlayerPrefs.GetInt("isTeamMode") == 1)
		{
			FinishTeamPlayerGame(wId);
		}
		else
		{
			FinishNonTeamGame(wId);
		}
	}

	private void FinishNonTeamGame(int wId)//winner id/temp id 
	{
		//mode 1 is the game for 4 players
		int mode  = 0;
		if(pCount==4)
		{
			mode = 1;
		}
		int isWin = 0;
		// Post-increment: the finisher gets the old globalRank, so globalRank-1 below is this
		// player's rank.
		players[wId].GetComponent<PlayerControllerOnline>().rank = globalRank++;//sending wid beacause last player will eb automatically gettiing the rank accoridng to global variabel
		if(players[wId].GetComponent<PlayerControllerOnline>().isLocalPlayer){
			//---add to wins if r1----
			if(globalRank-1 == 0){
				// Only rank 0 is rewarded; with a bet of 100, floor(2*100*0.9) = 180, so 1800 gold
				// is added.
				int rewards = Mathf.FloorToInt(2*betAmount*0.9f);
				PlayerProfile.pProfile.AddGold(rewards*10);
				print("Reward "+ PlayerProfile.pProfile.currentGold);
				isWin = 1;
			}
			//--add to total game played
			PlayerProfile.pProfile.AddGameResult(isWin,mode);
		}
		// The game ends when one player is left unranked. E.g. with four players, the third
		// finisher gets rank 2, globalRank becomes 3 and the last player gets rank 3; with two
		// players, the first finisher ends it.
		if(globalRank == playerCount-1)
		{
			//display ranks
			//-----------------------------
			for(int i=0; i<playerCount; i++)
			{
				if(players[i].GetComponent<PlayerControllerOnline>().rank == -1)
				{
					players[i].GetComponent<PlayerControllerOnline>().rank = globalRank;
					// The one left last has played the game too, and lost it.
					if(players[i].GetComponent<PlayerControllerOnline>().isLocalPlayer)
						PlayerProfile.pProfile.AddGameResult(0,mode);
					break;
				}
			}
			DisplayRanks();
		}
		else
		{
			// Otherwise the game goes on and the turn passes to the next seat.
			PlayerPrefs.SetInt("turnMoved", 1);
			PlayerPrefs.SetInt("repeatTurn", 0);
			ChangeTurn();
		}
	}
	/// <summary>
	/// The team ends when both partners have finished; the finishing pair takes places 0 and 1 (the
	/// partner that finished first, then this player), and the first unranked player and their
	/// partner places 2 and 3, so that the panel lists all four, winners first.
	/// </summary>
	private void FinishTeamPlayerGame(int wId)
	{
		PlayerControllerOnline playerController = players[wId].GetComponent<PlayerControllerOnline>();
		// This rank holds only while the partner is still playing; once both have finished, the
		// ranks are rewritten to fixed places.
		playerController.rank = globalRank++;
		if(players[playerController.partnerId].GetComponent<PlayerControllerOnline>().isFinished)
		{
			players[playerController.partnerId].GetComponent<PlayerControllerOnline>().rank = 0;
			playerController.rank = 1;
			for(int i=0; i<playerCount; i++)
			{
				if(players[i].GetComponent<PlayerControllerOnline>().rank == -1)
				{
					players[i].GetComponent<PlayerControllerOnline>().rank = 2;
					players[players[i].GetComponent<PlayerControllerOnline>().partnerId].GetComponent<PlayerControllerOnline>().rank = 3;
					break;
				}
			}
			DisplayRanks();
		}
		else
		{
			// Unlike the non-team path, repeatTurn is left as is, so ChangeTurn may add
			// playerCount instead of moving to the next seat.
			PlayerPrefs.SetInt("turnMoved", 1);
			ChangeTurn();
		}
	}
	/// <summary>
	/// Each player's rank indexes winnerNames, so every player must hold a rank in 0..playerCount-1
	/// before this runs.
	/// </summary>
	private void DisplayRanks()
	{
		for(int i=0; i<playerCount; i++)
		{
			int rank = players[i].GetComponent<PlayerControllerOnline>().GetRank();
			winnerNames[rank].text = players[i].GetComponent<PlayerControllerOnline>().GetName();
		}
		gameOverPanel.SetActive(true);
	}
	//-------------------------------
	public GameObject GetPartner(int partnerId)//this function ius called to destroy partner...pieces...
	{
		return players[partnerId];
	}
//-------------------------------
	
	public void RestartGame()
	{
		SceneManager.LoadScene(0);
	}
	/// <summary>
	/// Test control for the dice value shown in testDice. int.Parse throws if the text is not a
	/// number, and add has no upper limit.
	/// </summary>
	public void add()
	{
		int temp = int.Parse(testDice.text);
		temp+=1;
		testDice.text = string.Empty+temp;
	}
	public void subtract()
	{
		int temp = int.Parse(testDice.text);
		// The value stops at 0.
		if(temp > 0)
		{
			temp -= 1;
		}
		testDice.text = string.Empty +  temp;
	}
	//-----------------DIKKAT------------------

	public bool DesrtroyPiece(Vector3 v, string calleeTag)
	{
		// True when any opponent lost a piece; every opponent is asked.
		isdestroyed = false;
		for(int i=0; i<playerCount; i++)
		{
			if(!players[i].gameObject.CompareTag(calleeTag))
			{
				// The call is written before ||, so every opponent is still asked after one has
				// already reported a destroyed piece.
				isdestroyed = players[i].gameObject.GetComponent<PlayerControllerOnline>().DestroyPiece(v) || isdestroyed;
			}
		}
		return isdestroyed;
	}

	public void ReturnToLobby()
	{
        // Stops the host through destroyMatch, clears dontDestroyOnLoad on the manager and
        // destroys it, then loads the lobby scene.
        GameObject manager = GameObject.Find("NetworkManager");
		manager.GetComponent<NetworkManagerChild>().destroyMatch();
		manager.GetComponent<NetworkManagerChild>().dontDestroyOnLoad = false;
		Destroy(manager);
		SceneManager.LoadScene("OnlineWelcomeScene");
	}

	public void ConfirmExit()
	{
		ExitPanel.SetActive(true);
		// ScaleTo grows the panel to full size with a bounce; it has no completion callback.
		AnimateWhileEnabeling(ExitPanel);
	}

	public void ExitGame()
	{
		ReturnToLobby();
	}
	public void CancelExit()
	{
		// Scales the panel to zero, and iTween calls this controller's Disable on completion to
		// deactivate it.
		Animate(ExitPanel, Vector3.zero);
	}
	private void Animate(GameObject gob, Vector3 scale)
	{
		// oncompletetarget is this object, so iTween calls Disable here with gob as its argument
		// when the scaling ends.
		iTween.ScaleTo(gob, iTween.Hash("scale", scale, "time", aniTime, "easetype", iTween.EaseType.easeOutBounce,
		                                "islocal", true, "oncomplete", "Disable", "oncompleteparams", gob, "oncompletetarget", gameObject));
	}
	private void AnimateWhileEnabeling(GameObject obj)
	{
		iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.one, "time", aniTime, "easetype", iTween.EaseType.easeOutBounce));
	}
	private void Disable(GameObject go)
	{
		go.SetActive(false);
	}

	/// <summary>
	/// Hides the processing panel once allReady is 1 and runs the turn countdown. While counterFlag
	/// is not -1, the fill drops by 0.10 per second, so a full counter empties in 10 seconds; the
	/// local player then rolls or moves at random.
	/// </summary>
	void Update()
	{
		if(procesingPanel != null && PlayerPrefs.GetInt("allReady") == 1)
		{
			procesingPanel.SetActive(false);
		}
		if(counterFlag != -1)
		{
			counterImage.fillAmount -= 0.10f * Time.deltaTime;
			if(counterImage.fillAmount == 0)
			{
				counterImage.gameObject.SetActive(false);
				counterFlag = -1;
				if(players[playerTurn].GetComponent<PlayerControllerOnline>().isLocalPlayer)
				{
					if(timerType == TimerType.Dice)
					{
						//players is an array of gameobjects...
						//you are getting the PlayerControllerOnline script of the gameobject with playerturn index...
						players[playerTurn].GetComponent<PlayerControllerOnline>().PlayRandom();
					}
					else if(timerType == TimerType.Piece)
					{
						players[playerTurn].GetComponent<PlayerControllerOnline>().MoveRandom();
					}
				}
			}
		}
	}

}
