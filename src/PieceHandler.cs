/*
 * Controls one ludo piece. It builds its colour's route of board squares, decides which rolls it
 * may use under the current mode, moves square by square when tapped and applies the landing
 * effects. SetActive is called with each roll to offer moves; a tap plays a stored move through
 * DoTheThing, and movePiece calls itself through iTween until the steps run out. On landing, the
 * piece may become safe, finish or join another piece, then asks its PlayerController to capture
 * at that square and to activate pieces again. pos indexes path, with 0 as the yard.
 */
using UnityEngine;
using UnityEngine.UI;

public class PieceHandler : MonoBehaviour {

	/// <summary>
	/// Distance between neighbouring squares, in local units.
	/// </summary>
	const float stepConst = 1.318f;

	/// <summary>
	/// Route in local coordinates: 0 is the yard spot, 1 is the square a six moves a yard piece to,
	/// and 52 onward is the home column; UpdatePath fills it.
	/// </summary>
	public Vector3[] path;
	public int pieceId;

	[SerializeField]
	Vector3 normalAdd, ExceptionalAdd;


	public float speed;
	/// <summary>
	/// Index into path; movePiece never advances it past 57.
	/// </summary>
	public int pos;
	public int movesRemaining;

	public int gameMode;

	/// <summary>
	/// Rolls this piece may use this turn, filled by SetActive and read by DoTheThing.
	/// </summary>
	int[] allowedMoves;

	public int allowedMoveCount;

	public bool isAlive;
	public bool isActive;
	/// <summary>
	/// Allows moves past square 51 into the home column; set at start in classic mode, otherwise
	/// set through the player after a hit.
	/// </summary>
	public bool canGoHome;
	public bool isSafe;
	public bool isFinished;

	public bool  isJoint;

	public bool jointMoved;

	public static int totalActive;

	const int pathSize = 53;

	GameObject options;
	DiceOptionController dOptioncontroller;
	GameContoller gameControllerScript;

	// Use this for initialization
	void Start () {
		pos = 0;

		allowedMoves = new int[6];

		gameControllerScript = GameObject.Find ("GameController").GetComponent<GameContoller> ();

		allowedMoveCount = 0;

		isActive = isAlive = canGoHome = isSafe = isFinished = isJoint = jointMoved = false;

		dOptioncontroller = GetComponentInChildren<DiceOptionController>();
		options = dOptioncontroller.gameObject;
		dOptioncontroller.HideOptions ();

		gameMode = PlayerPrefs.GetInt("mode");

		// Mode 0 needs no capture to enter the home column.
		if(gameMode == 0)
			canGoHome = true;

		UpdatePath();

		SetDeactive();
	}

	void testCase()
	{
		if (tag == "bluepiece") {
			isAlive = canGoHome = true;
			movePiece (52);
		}
	}
	public void ClearMoves ()
	{
		dOptioncontroller.ClearOptions ();
	}
	void UpdatePath()
	{
		// Square 0 is the piece's own starting position. Square 1 is not assigned here and keeps
		// its stored value with z set to 0, and every later square is derived from it.
		for (int i = 0; i < path.Length; i++)
		{
			if (i == 0)
			{
				path[i] = gameObject.transform.localPosition;

			}

			path[i].z = 0.0f;
		}

		if (CompareTag ("bluepiece")) {

			int index = 2;

			// Squares 2 to 5 go one step up each; square 6 swaps the x and y of square 5 to turn
			// onto the next arm.
			for (; index < 6; index++) {// Blue Loop 1 <upwards l->r>
				path [index] = path [index - 1];

				path [index].y += stepConst;
			}

			path [index].x = path [index - 1].y;
			path [index].y = path [index - 1].x;
			index++;

			for (; index < 6 + 6; index++) {// Blue Loop 2 <rightwards t->b>
				path [index] = path [index - 1];
				path [index].x -= stepConst;
			}

			path [index].x = path [index - 1].x;
			path [index].y = path [index - 1].y + stepConst;

			// Squares 13 to 23 mirror squares 11 down to 1 across the x axis.
			for (int i = 1; i < 6 + 6; i++) {// Blue Loop 3 <downwards r->l>
				path [index + i].x = path [index - i].x;
				path [index + i].y = (-1) * path [index - i].y;
			}

			index += 6 + 6;

			path [index] = path [index - 1];
			path [index].y = path [index - 1].y + stepConst;
			index++;

			path [index] = path [index - 1];
			path [index].x = path [index - 1].x + stepConst;

			int plusminus = 1, xSign = -1;

			// In the first pass, squares 26 to 38 copy squares 24 down to 12 with x negated; in
			// the second pass, squares 39 to 51 copy 37 down to 25 with y negated.
			for (int i = 0; i < 2; i++) {//Blue Loop 4
				for (int j = 1; j < 6 + 6 + 2; j++) {
					path [index + j].x = xSign * path [index - j].x;
					path [index + j].y = plusminus * path [index - j].y;
				}
				plusminus = -1;
				xSign = 1;

				index += 6 + 6 + 1;
			}

			//End Of Path Computation
			index++;

			// From square 52 to the end of the array, the home column runs one step up.
			for (; index < path.Length; index++) {

				path [index] = path [index - 1];
				path [index].y = path [index - 1].y + stepConst;
			}
		} 

		// Green, yellow and red use the same construction, with the step directions and mirror
		// axes changed for their side of the board.
		if (CompareTag ("greenpiece")) {

			int index = 2;

			for (; index < 6; index++) {
				path [index] = path [index - 1];
				path [index].y -= stepConst;
			}

			path [index].x = path [index - 1].y;
			path [index].y = path [index - 1].x;
			index++;

			for (; index < 6 + 6; index++) {
				path [index] = path [index - 1];
				path [index].x += stepConst;
			}

			path [index].x = path [index - 1].x;
			path [index].y = path [index - 1].y - stepConst;

			for (int i = 1; i < 6 + 6; i++) {
				path [index + i].x = path [index - i].x;
				path [index + i].y = (-1) * path [index - i].y;
			}

			index += 6 + 6;

			path [index] = path [index - 1];
			path [index].y = path [index - 1].y - stepConst;
			index++;

			path [index] = path [index - 1];
			path [index].x = path [index - 1].x - stepConst;

			int plusminus = 1, xSign = -1;

			for (int i = 0; i < 2; i++) {
				for (int j = 1; j < 6 + 6 + 2; j++) {
					path [index + j].x = xSign * path [index - j].x;
					path [index + j].y = plusminus * path [index - j].y;
				}
				plusminus = -1;
				xSign = 1;

				index += 6 + 6 + 1;
			}

			//End Of Path Computation
			index++;

			for (; index < path.Length; index++) {

				path [index] = path [index - 1];
				path [index].y = path [index - 1].y - stepConst;
			}

		}

		if (CompareTag ("yellowpiece")) {

			int index = 2;

			for (; index < 6; index++) {
				path [index] = path [index - 1];
				path [index].x -= stepConst;
			}

			path [index].x = (-1) * path [index - 1].y;
			path [index].y = (-1) * path [index - 1].x;
			index++;

			for (; index < 6 + 6; index++) {
				path [index] = path [index - 1];
				path [index].y -= stepConst;
			}

			path [index].x = path [index - 1].x - stepConst;
			path [index].y = path [index - 1].y;

			for (int i = 1; i < 6 + 6; i++) {
				path [index + i].x = (-1) * path [index - i].x;
				path [index + i].y = path [index - i].y;
			}

			index += 6 + 6;

			path [index] = path [index - 1];
			path [index].x = path [index - 1].x - stepConst;
			index++;

			path [index] = path [index - 1];
			path [index].y = path [index - 1].y + stepConst;

			int plusminus = -1, xSign = 1;

			for (int i = 0; i < 2; i++) {
				for (int j = 1; j < 6 + 6 + 2; j++) {
					path [index + j].x = xSign * path [index - j].x;
					path [index + j].y = plusminus * path [index - j].y;
				}
				plusminus = 1;
				xSign = -1;

				index += 6 + 6 + 1;
			}

			//End Of Path Computation
			index++;

			for (; index < path.Length; index++) {

				path [index] = path [index - 1];
				path [index].x = path [index - 1].x - stepConst;
			}

		}

		if (CompareTag ("redpiece")) {

			int index = 2;

			for (; index < 6; index++) {
				path [index] = path [index - 1];
				path [index].x += stepConst;
			}

			path [index].x = (-1) * path [index - 1].y;
			path [index].y = (-1) * path [index - 1].x;
			index++;

			for (; index < 6 + 6; index++) {
				path [index] = path [index - 1];
				path [index].y += stepConst;
			}

			path [index].x = path [index - 1].x + stepConst;
			path [index].y = path [index - 1].y;

			for (int i = 1; i < 6 + 6; i++) {
				path [index + i].x = (-1) * path [index - i].x;
				path [index + i].y = path [index - i].y;
			}

			index += 6 + 6;

			path [index] = path [index - 1];
			path [index].x = path [index - 1].x + stepConst;
			index++;

			path [index] = path [index - 1];
			path [index].y = path [index - 1].y - stepConst;

			int plusminus = -1, xSign = 1;

			for (int i = 0; i < 2; i++) {
				for (int j = 1; j < 6 + 6 + 2; j++) {
					path [index + j].x = xSign * path [index - j].x;
					path [index + j].y = plusminus * path [index - j].y;
				}
				plusminus = 1;
				xSign = -1;

				index += 6 + 6 + 1;
			}

			//End Of Path Computation
			index++;

			for (; index < path.Length; index++) {

				path [index] = path [index - 1];
				path [index].x = path [index - 1].x + stepConst;
			}

		}
	}

	public Vector3[] GetPath()
	{
		return path;
	}

	public void Test(int move)
	{
		isAlive = true;
		movePiece(move);

	}
	public void DoTheThing(int moveIndex)
	{
		if (isActive)
		{
			// The chosen roll is removed from the count but stays in the array, and UpdateMoves
			// receives it.
			int moveToUpdate = allowedMoves[moveIndex];
			allowedMoveCount--;

			if (isJoint && gameMode != 1)
			{
				GetComponentInParent<PlayerController>().BreakJoint(gameObject);
			}
			dOptioncontroller.HideOptions();
			print("Going to update Move: " + moveToUpdate);
			GetComponentInParent<PlayerController>().UpdateMoves(moveToUpdate);
			GetComponentInParent<PlayerController>().DisablePlayer();

			// In master mode, a joint moves as a pair, each piece half the roll; for example, a 4
			// moves both pieces 2 squares.
			if (isJoint && gameMode == 1)
			{
				GameObject otherPiece = GetComponentInParent<PlayerController>().GetJointPiece(gameObject);
				print("curent pos of other is is: " + otherPiece.GetComponent<PieceHandler>().pos);
				movePiece(moveToUpdate / 2);
				jointMoved = true;
				if (otherPiece != null)
				{
					otherPiece.GetComponent<PieceHandler>().movePiece(moveToUpdate / 2);
				}
				print("curent pos of other is is: " + otherPiece.GetComponent<PieceHandler>().pos);
			}
			else if (moveToUpdate == 6 && !isAlive)
			{
				movePiece(1);
				isAlive = true;

			}
			else
				movePiece(moveToUpdate);

		}
	}

	void OnMouseDown() 
	{
		if (isActive)
		{
			// When ShowOptions reports false, the first stored roll is played at once.
			if(!dOptioncontroller.ShowOptions())
				DoTheThing(0);
		}
	}

	bool followClassicRules(int stepsToMove)
	{
		return true;
	}

	bool followMasterRules(int stepsToMove){

		if(isJoint)
		{
			// A joint needs an even roll and checks half of it; for example, 4 is checked as 2,
			// and 5 is refused.
			if(stepsToMove%2==0)
				return followQuickRules(stepsToMove/2) && !gameControllerScript.IsThereaJointInMyPath(gameObject,stepsToMove/2);
			else 
				return false;
		}
		else
		{
			// Only a piece already on the board is checked for joints in its path.
			return followQuickRules(stepsToMove) && !(isAlive && gameControllerScript.IsThereaJointInMyPath(gameObject,stepsToMove));
		}
		
	}

	bool followQuickRules(int stepsToMove)
	{
		// Moves ending past 51 enter the home column; for example, from 48, a roll of 5 reaches 53
		// and is allowed only with canGoHome.
		if ((stepsToMove + pos) > 51)
		{
			if(canGoHome == true){
				return true;
			}
			
		}
		else
			return true;
		return false;
	}
	/// <summary>
	/// Offers this roll as a move if it is legal. Pieces in the yard need a six, and the move (half
	/// the roll for a master-mode joint) may not go past square 57.
	/// </summary>
	public void SetActive(int stepsToMove)
	{
		// A raised sorting order draws a candidate piece above the others; SetDeactive puts it
		// back to 1.
		GetComponent<SpriteRenderer>().sortingOrder = 99;
		if (stepsToMove > 0  && pos + (isJoint && gameMode == 1 ? stepsToMove / 2 : stepsToMove) < 58)
		{
			if (stepsToMove == 6 || isAlive)
			{
				print("This can be moved!!!");

				if(gameMode == 0 && followClassicRules(stepsToMove) || //if the mode is classic 
					gameMode == 1 && followMasterRules(stepsToMove) ||  // if the mode is master  
						gameMode == 2 && followQuickRules(stepsToMove)) // if the mode is quick  

				{
					
					allowedMoves[allowedMoveCount++] = stepsToMove;
					// A six for a yard piece that already has a stored move is kept, but gets no
					// second option button.
					if (stepsToMove == 6 && allowedMoveCount >= 2 && !isAlive)
					{

					}
					else
					{

						dOptioncontroller.AddOption(stepsToMove);
					}


					gameObject.GetComponent<Animator>().enabled = true;
					isActive = true;
					jointMoved = false;
				}





			}


		}

		
	}

	public bool DestroyPiece(int backSteps)
	{
		if (!isSafe && backSteps > 0 && pos > 0)
		{
			pos = 0;
			// A captured piece goes back to square 0 four times faster than a normal step.
			iTween.MoveTo(gameObject, iTween.Hash("position", path[pos],
					"time", speed/4,
					"easetype", "none",
					"islocal", true
				));
			isAlive = false;

			return true;
				
		}
		return false;
	}

	public void SetDeactive()
	{
		GetComponent<SpriteRenderer>().sortingOrder = 1;
		gameObject.GetComponent<Animator>().enabled = false;
		gameObject.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
		isActive = false;
		allowedMoveCount = 0;

	}
	
	public void movePiece(int stepsToMove)
	{
		// Each call moves one square, and iTween calls movePiece again with one step fewer when
		// the tween ends; from 10 with 3 steps, the piece goes 11, 12, 13, and the call with 0
		// runs the landing code.
		if (stepsToMove > 0 && pos + stepsToMove < 58)
		{

			iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(0.2f, 0.2f, 0f),
				"time", speed,
				"islocal", true,
				"easetype", iTween.EaseType.linear));
			// pos is incremented before the tween reads path, and the decremented count is
			// captured as the callback argument.
			iTween.MoveTo(gameObject, iTween.Hash("position", path[++pos],
					"time", speed,
					"easetype", "none",
					"islocal", true,
					"oncomplete", "movePiece",
					"oncompleteparams", --stepsToMove
				));


		}
		else
		{
			isSafe = false;
			// Safe squares; a master-mode joint splits when it lands on one.
			if (pos==1 || pos==9 || pos==14 || pos==22 || pos==27 || pos==35 || pos==40 || pos==48)
			{
				if(gameMode == 1 && isJoint)
				{
					GetComponentInParent<PlayerController>().BreakJoint(gameObject);
				}
				isSafe = true;
			}

			else if (pos == 57)
			{
				isFinished = true;
				UnityEngine.PlayerPrefs.SetInt("repeatTurn", 1);
			}

			else
			{
				// Any other square lets the player try to form a joint with this piece.
				GetComponentInParent<PlayerController>().MakeJoint(gameObject);
			}
			
			allowedMoveCount = 0;

			// A capture is checked at every landing position, whichever branch ran above.
			bool hit = GetComponentInParent<PlayerController>().DestroyApponant(path[pos]);

			if (hit && !canGoHome)
			{
				print("Going to set CanGoHome flag");
				GetComponentInParent<PlayerController>().setCanGoHome();
			}


			// Of a joint that moved, only the tapped piece's partner activates the player, so that the
			// turn is handed on once.
			if (jointMoved)
				jointMoved = false;
			else
				GetComponentInParent<PlayerController>().ActivatePieces(); // Reveal Active Objects amoung pieces
			
		}
		
	}

	// Update is called once per frame
	void Update () {
		
	}
}
