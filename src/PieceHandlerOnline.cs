/*
 * A networked board-game piece that builds its own list of board coordinates, offers dice values
 * as move options and animates moves one square at a time. SetActive checks a roll against the
 * current mode's rules and stores accepted values in allowedMoves. DoTheThing then picks one and
 * calls movePiece, which asks the server through CmdUpdateSteps to set the synced stepsToMove. The
 * SyncVar hook OnPositionUpdate moves the piece one square per call until no steps remain. When
 * the piece lands, it settles safe squares, finishing, joints and captures through the parent
 * PlayerControllerOnline.
 */
using UnityEngine.Networking;
using UnityEngine;

public class PieceHandlerOnline : NetworkBehaviour
{
    /// <summary>
    /// Changing this on the server makes clients call OnPositionUpdate with the new value; -1 marks
    /// an idle piece and is set in Start and after each landing.
    /// </summary>
    [SyncVar(hook = "OnPositionUpdate")]
    public int stepsToMove;
    /// <summary>
    /// Spacing between neighbouring squares, in local units, added once per square while UpdatePath
    /// walks the board.
    /// </summary>
    private const float stepConst = 1.318f;
    /// <summary>
    /// Index 0 is the yard position and pos indexes into this array; OnPositionUpdate can reach
    /// index 57, so it needs at least 58 entries. Entry 1 is never computed by UpdatePath, so it
    /// keeps its serialized value apart from z.
    /// </summary>
    public Vector3[] path;
    [SerializeField]
    private Vector3 end;
    public float speed;
    public int pos;
    public int movesRemaining;
    public int gameMode;//0=classic,1=master,2=quick
    public int allowedMoveCount;
    /// <summary>
    /// isAlive means out of the yard, canGoHome allows passing square 51, and jointMoved marks a
    /// joint piece whose paired move has not yet settled.
    /// </summary>
    public bool isAlive, isActive, canGoHome, isSafe, isFinished, isJoint, jointMoved, isActuallyMoveMade;
    public static int totalActive;
    private GameObject options;
    private DiceOptionController dOptioncontroller;
    private const int pathSize = 53;
    /// <summary>
    /// Dice values accepted by SetActive, filled from index 0; allowedMoveCount is the fill level
    /// and SetDeactive resets it to zero.
    /// </summary>
    private int[] allowedMoves;
    private GameContollerOnline gameControllerScript;

    // Use this for initialization
    void Start()
    {
        pos = 0;
        stepsToMove = -1;
        allowedMoves = new int[6];
        gameControllerScript = GameObject.Find("GameController").GetComponent<GameContollerOnline>();
        allowedMoveCount = 0;
        isActive = isAlive = canGoHome = isSafe = isFinished = isJoint = jointMoved =  false;
        path[0] = transform.localPosition;
        // Read from the same "mode" key for every piece, so all pieces on a device share one rule
        // set.
        gameMode = PlayerPrefs.GetInt("mode");
        dOptioncontroller = GetComponentInChildren<DiceOptionController>();
        options = dOptioncontroller.gameObject;
        dOptioncontroller.HideOptions();
        // Starts the piece hidden from selection: normal sorting, no animation, base scale, no
        // allowed moves.
        SetDeactive();
        UpdatePath();

    }
    //returns the current position of piece
    public int GetPosition()
    {
        return pos;
    }

    /*
     * Set the path array for specific piece according to the piece color
     * Go on adding the step values to reach the last point
     */
    void UpdatePath()
    {
        // Zeroes z on every entry and re-anchors entry 0 at the current local position; each
        // colour branch below then builds entries 2 and up from entry 1.
        for (int i = 0; i < path.Length; i++)
        {
            if (i == 0)
            {
                path[i] = gameObject.transform.localPosition;
            }
            path[i].z = 0;
        }
        // Walks four squares up (entries 2 to 5), turns the corner, then five squares in -x. The
        // remaining arms come from mirroring earlier entries through the origin axes, so the board
        // must be centred on the local origin.
        if (CompareTag("bluepiece"))
        {
            int i = 2;
            for (; i < 6; i++)
            {
                path[i] = path[i - 1];
                path[i].y += stepConst;
            }
            // Entry 6 swaps the x and y of entry 5, a reflection across the diagonal that lands on
            // the first square of the next arm.
            path[i].x = path[i - 1].y;
            path[i].y = path[i - 1].x;
            i++;
            for (; i < 12; i++)
            {
                path[i] = path[i - 1];
                path[i].x -= stepConst;
            }
            path[i].x = path[i - 1].x;
            path[i].y = path[i - 1].y + stepConst;
            // Entry 12+n copies entry 12-n with y negated, so entries 13 to 23 mirror entries 11
            // back to 1 across the x axis.
            for (int it = 1; it < 12; it++)
            {
                path[i + it].x = path[i - it].x;
                path[i + it].y = -1 * path[i - it].y;
            }
            i += 12;
            path[i] = path[i - 1];
            path[i].y = path[i - 1].y + stepConst;
            i++;
            path[i] = path[i - 1];
            path[i].x = path[i - 1].x + stepConst;
            int plusminus = 1, xSign = -1;
            // First pass sets entries 26 to 38 from entries 24 to 12 with x negated. The second
            // pass sets entries 39 to 51 from 37 to 25 with y negated, so for example entry 51 is
            // entry 25 with y flipped.
            for (int k = 0; k < 2; k++)
            {
                for (int p = 1; p < 14; p++)
                {
                    path[i + p].x = xSign * path[i - p].x;
                    path[i + p].y = plusminus * path[i - p].y;
                }
                plusminus = -1;
                xSign = 1;
                i += 13;
            }
            // i is 51 after the mirror passes, so the home column starts at 52 and continues in a
            // straight +y line to the end of the array.
            i++;
            for (; i < path.Length; i++)
            {
                path[i] = path[i - 1];
                path[i].y = path[i - 1].y + stepConst;
            }
        }

        // Same construction as blue with every step direction reversed.
        if (CompareTag("greenpiece"))
        {
            int i = 2;
            for (; i < 6; i++)
            {
                path[i] = path[i - 1];
                path[i].y -= stepConst;
            }
            path[i].x = path[i - 1].y;
            path[i].y = path[i - 1].x;
            i++;
            for (; i < 12; i++)
            {
                path[i] = path[i - 1];
                path[i].x += stepConst;
            }
            path[i].x = path[i - 1].x;
            path[i].y = path[i - 1].y - stepConst;
            for (int n = 1; n < 12; n++)
            {
                path[i + n].x = path[i - n].x;
                path[i + n].y = -1 * path[i - n].y;
            }
            i += 12;
            path[i] = path[i - 1];
            path[i].y = path[i - 1].y - stepConst;
            i++;
            path[i] = path[i - 1];
            path[i].x = path[i - 1].x - stepConst;
            int plusminus = 1, xSign = -1;
            for (int m = 0; m < 2; m++)
            {
                for (int c = 1; c < 14; c++)
                {
                    path[i + c].x = xSign * path[i - c].x;
                    path[i + c].y = plusminus * path[i - c].y;
                }
                plusminus = -1;
                xSign = 1;
                i += 13;
            }
            i++;
            for (; i < path.Length; i++)
            {
                path[i] = path[i - 1];
                path[i].y = path[i - 1].y - stepConst;
            }
        }

        // Same structure with x and y roles exchanged: the corner uses a negated swap, the first
        // mirror negates x, and the mirror passes flip y before x.
        if (CompareTag("yellowpiece"))
        {
            int i = 2;
            for (; i < 6; i++)
            {
                path[i] = path[i - 1];
                path[i].x -= stepConst;
            }
            path[i].x = -1 * path[i - 1].y;
            path[i].y = -1 * path[i - 1].x;
            i++;
            for (; i < 12; i++)
            {
                path[i] = path[i - 1];
                path[i].y -= stepConst;
            }
            path[i].x = path[i - 1].x - stepConst;
            path[i].y = path[i - 1].y;
            for (int it = 1; it < 12; it++)
            {
                path[i + it].x = -1 * path[i - it].x;
                path[i + it].y = path[i - it].y;
            }
            i += 12;
            path[i] = path[i - 1];
            path[i].x = path[i - 1].x - stepConst;
            i++;
            path[i] = path[i - 1];
            path[i].y = path[i - 1].y + stepConst;
            int plusminus = -1, xSign = 1;
            for (int k = 0; k < 2; k++)
            {
                for (int p = 1; p < 14; p++)
                {
                    path[i + p].x = xSign * path[i - p].x;
                    path[i + p].y = plusminus * path[i - p].y;
                }
                plusminus = 1;
                xSign = -1;
                i += 13;
            }
            i++;
            for (; i < path.Length; i++)
            {
                path[i] = path[i - 1];
                path[i].x = path[i - 1].x - stepConst;
            }
        }

        // Same construction as yellow with every step direction reversed.
        if (CompareTag("redpiece"))
        {
            int i = 2;
            for (; i < 6; i++)
            {
                path[i] = path[i - 1];
                path[i].x += stepConst;
            }
            path[i].x = -1 * path[i - 1].y;
            path[i].y = -1 * path[i - 1].x;
            i++;
            for (; i < 12; i++)
            {
                path[i] = path[i - 1];
                path[i].y += stepConst;
            }
            path[i].x = path[i - 1].x + stepConst;
            path[i].y = path[i - 1].y;
            for (int it = 1; it < 12; it++)
            {
                path[i + it].x = -1 * path[i - it].x;
                path[i + it].y = path[i - it].y;
            }
            i += 12;
            path[i] = path[i - 1];
            path[i].x = path[i - 1].x + stepConst;
            i++;
            path[i] = path[i - 1];
            path[i].y = path[i - 1].y - stepConst;
            int plusminus = -1, xSign = 1;
            for (int k = 0; k < 2; k++)
            {
                for (int p = 1; p < 14; p++)
                {
                    path[i + p].x = xSign * path[i - p].x;
                    path[i + p].y = plusminus * path[i - p].y;
                }
                plusminus = 1;
                xSign = -1;
                i += 13;
            }
            i++;
            for (; i < path.Length; i++)
            {
                path[i] = path[i - 1];
                path[i].x = path[i - 1].x + stepConst;
            }
        }
    }

    public void ClearMoves()
    {
        dOptioncontroller.ClearOptions();
    }

    //make device vibrate
    void Vibrate()
    {
        if (SettingsManager.settings.vibrate)
        {
            Handheld.Vibrate();
        }
    }

    //returns value of GetPath()
    public Vector3[] GetPath()
    {
        return path;
    }
    /// <summary>
    /// Marks the piece alive and requests a move directly, without SetActive's rule checks or the
    /// option list.
    /// </summary>
    public void Test(int move)
    {
        isAlive = true;
        movePiece(move);
    }

    /*
     * handler for when dice steps are there
     * move all the pieces
     * and forwards to next players turn
     */
    public void DoTheThing(int moveIndex)
    {
        // Only a piece that SetActive accepted can move; moveIndex selects from allowedMoves.
        if (isActive)
        {
            int move = allowedMoves[moveIndex];
            allowedMoveCount--;

            // Outside master mode, a piece that moves on its own leaves its joint first.
            if (isJoint && gameMode != 1)
            {
                GetComponentInParent<PlayerControllerOnline>().BreakJoint(this.gameObject);
            }

            dOptioncontroller.HideOptions();
			//changes dice roll
            GetComponentInParent<PlayerControllerOnline>().UpdateMoves(move);
            // movePiece only sends a Command, so the actual movement happens later in
            // OnPositionUpdate.
            GetComponentInParent<PlayerControllerOnline>().DisablePlayer();
            // In master mode both joint pieces move half the roll; for example, a roll of 4 moves
            // each by 2. jointMoved is set on both so the landing logic can tell whether the
            // partner is still moving.
            if (isJoint && gameMode == 1)
            {
                GameObject joint = GetComponentInParent<PlayerControllerOnline>().GetJointPiece(this.gameObject);
                movePiece(move / 2);
                jointMoved = true;
                if (joint != null)
                {
                    joint.GetComponent<PieceHandlerOnline>().jointMoved = true;
                    joint.GetComponent<PieceHandlerOnline>().movePiece(move / 2);
                }
            }
            else
            {
                // A 6 on a yard piece moves it only one step, onto entry 1.
                if (move == 6 && !isAlive)
                {
                    movePiece(1);
                    isAlive = true;
                }
                else
                {
                    movePiece(move);
                }
            }

        }
    }

    //do an action when clicked on the piece
    void OnMouseDown()
    {
        // Only the client with authority over the piece reacts. When ShowOptions returns false,
        // the first allowed move is taken at once.
        if (hasAuthority && !dOptioncontroller.ShowOptions())
        {
            DoTheThing(0);
        }
    }

    private bool followClassicRules(int stepsToMove)
    {
        return true;
    }
    private bool followMasterRules(int stepsToMove)
    {
        // A joint can only take even rolls, checked at half length; for example, 5 is refused and
        // 4 is checked as 2 squares with no joint blocking.
        if (isJoint)
        {
            if (stepsToMove % 2 == 0)
            {
                return (followQuickRules(stepsToMove / 2) && !gameControllerScript.IsThereaJointInMyPath(gameObject, stepsToMove / 2));
            }
            return false;
        }

        // The joint-blocking check is skipped for yard pieces, since they only enter the board.
        return (followQuickRules(stepsToMove) && (!isAlive || (!gameControllerScript.IsThereaJointInMyPath(gameObject, stepsToMove))));
    }
    private bool followQuickRules(int stepsToMove)
    {
        // Going past square 51 into the home column needs canGoHome; for example, pos 48 with roll
        // 4 gives 52 and is refused until a capture.
        if ((stepsToMove + pos) > 51)
        {
            if (canGoHome)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /*
     * active this game object
     * set the sprite ordering and enable the
     * animation of the active piece
     */
    public void SetActive(int stepsToMove)
    {
        /*
         * On exit of piece..any piece can be activated. so only checking for, stepsToMove > 0
         */
        if (stepsToMove > 0 && pos + (isJoint && gameMode == 1 ? stepsToMove / 2 : stepsToMove) < 58)
        {
            // Raised before the rule checks, so even a rejected candidate draws above other pieces
            // until SetDeactive.
            GetComponent<SpriteRenderer>().sortingOrder = 99;
            // Yard pieces can only be activated by a 6.
            if (stepsToMove == 6 || isAlive)
            {
                if ((gameMode == 0 && followClassicRules(stepsToMove)) || (gameMode == 1 && followMasterRules(stepsToMove)) || (gameMode == 2 && followQuickRules(stepsToMove)))
                {
                    allowedMoves[allowedMoveCount++] = stepsToMove;
                    // A 6 for a yard piece gets an option button only when it is the first stored
                    // move; a later 6 is stored but not shown.
                    if (stepsToMove != 6 || allowedMoveCount < 2 || isAlive)
                    {
                        dOptioncontroller.AddOption(stepsToMove);
                    }
                    // The highlight animation plays only on the owning client.
                    if (GetComponentInParent<PlayerControllerOnline>().isLocalPlayer)
                    {
                        gameObject.GetComponent<Animator>().enabled = true;
                    }
                    isActive = true;
                    jointMoved = false;
                }
            }
        }
    }

    //does not support backwards steps
    public bool DestroyPiece(int backSteps)
    {
        // Capture needs a positive backSteps, a piece that is out of the yard and not on a safe
        // square. The piece is sent straight back to entry 0 at four times the normal speed, and
        // true reports the capture.
        if (!isSafe && (backSteps > 0) && (pos > 0))
        {
            pos = 0;
            iTween.MoveTo(gameObject, iTween.Hash("position", path[pos], "time", speed / 4, "easetype", "none", "islocal", true));
            isAlive = false;
            return true;
        }
        return false;
    }

    //deactive this game object
    //make its size orginal
    public void SetDeactive()
    {
        GetComponent<SpriteRenderer>().sortingOrder = 1;
        gameObject.GetComponent<Animator>().enabled = false;
        gameObject.transform.localScale = new Vector3(.25f, .25f, .25f);
        isActive = false;
        allowedMoveCount = 0;
    }

    /// <summary>
    /// Runs on the server, where setting the SyncVar spreads the value to clients and fires
    /// OnPositionUpdate.
    /// </summary>
    [Command]
    public void CmdUpdateSteps(int steps)
    {
        stepsToMove = steps;
    }
    public void movePiece(int stepsToMove)
    {
        CmdUpdateSteps(stepsToMove);
    }

    /*
     * if valid move
        * add a tween effect to whole gameobject for increasing size
        * move to next iteration position
     * else no more steps to move further
        * terminate the recursion
        * evaluate if there is any apponent piece in that square...destroy it
        * check for joint
     */
    public void OnPositionUpdate(int steps)
    {
        // -1 is the idle marker and triggers nothing.
        if (steps != -1)
        {
            // Each call advances exactly one square. pos is pre-incremented for the target, and
            // iTween calls back with one step fewer; steps 3 from pos 10 tweens to 11, 12 and 13,
            // then lands with 0 at 13.
            if ((steps > 0) && (pos + steps < 58))
            {
                iTween.ScaleFrom(gameObject, iTween.Hash("scale", new Vector3(.2f, .2f, 0f), "time", speed, "islocal", true, "easetype", iTween.EaseType.linear));
                iTween.MoveTo(gameObject, iTween.Hash("position", path[++pos], "time", speed, "easetype", "none", "islocal", true, "oncomplete", "OnPositionUpdate", "oncompleteparams", --steps));
            }
            else
            {
                bool hasMadeJoint = false;
                //Wow..bad hard coding
                isSafe = false;
                // Fixed safe squares. Landing here in master mode breaks a joint, and isSafe
                // protects the piece from DestroyPiece.
                if (pos == 1 || pos == 9 || pos == 14 || pos == 22 || pos == 27 || pos == 35 || pos == 40 || pos == 48)
                {
                    if (gameMode == 1 && isJoint)
                    {
                        GetComponentInParent<PlayerControllerOnline>().BreakJoint(this.gameObject);
                    }
                    isSafe = true;
                }
                else if (pos == 57)
                {
                    // Square 57 is the last entry; finishing also sets the "repeatTurn" preference
                    // to 1.
                    isFinished = true;
                    PlayerPrefs.SetInt("repeatTurn", 1);
                }
                else
                {
                    // Joints can only form off safe squares and before the finish.
                    hasMadeJoint = GetComponentInParent<PlayerControllerOnline>().MakeJoint(this.gameObject);
                }

                allowedMoveCount = 0;
                // Capture is tested against the landing coordinates. The first capture gives
                // go-home permission to all pieces through setCanGoHome.
                bool ApponentPieceDestroyed = GetComponentInParent<PlayerControllerOnline>().DestroyApponant(path[pos]);
                if (ApponentPieceDestroyed && !canGoHome)
                {
                    GetComponentInParent<PlayerControllerOnline>().setCanGoHome(); //set all the pieces go home permission
                }
                // Both pieces of a joint that moved are marked, and the two may settle in either
                // order: the one that settles last activates the player, so the turn is handed on once.
                GameObject joint = GetComponentInParent<PlayerControllerOnline>().GetJointPiece(this.gameObject);
                bool jointStillMoving = jointMoved && joint != null && joint.GetComponent<PieceHandlerOnline>().jointMoved;
                jointMoved = false;
                // In team mode, the partner's client also reactivates pieces during the partner's
                // turn.
                if (!jointStillMoving && (GetComponentInParent<PlayerControllerOnline>().isLocalPlayer || (PlayerPrefs.GetInt("isTeamMode") == 1 && GetComponentInParent<PlayerControllerOnline>().currentTurn == GetComponentInParent<PlayerControllerOnline>().partnerId)))
                {
                    GetComponentInParent<PlayerControllerOnline>().ActivatePieces();
                }

                // Marks the piece idle again, as Start does.
                stepsToMove = -1;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
