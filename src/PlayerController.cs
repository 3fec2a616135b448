/*
 * Holds one player's pieces and dice rolls in local play. MakeTurn receives the rolls, and
 * ActivatePieces ends the player's game if it is over, offers each roll to every piece, or passes
 * the turn through GameContoller when no piece can move. UpdateMoves removes a roll once it is
 * used, keeping the dice history in step. The joint methods mark two of this player's pieces on
 * the same path index as joined and safe and spread them apart on screen. DestroyPiece and
 * DestroyApponant handle captures by board coordinate.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{

    public GameObject[] blueP; //FirstPlayerPieces
    public GameObject[] greenP; //SecondPlayerPieces

    public bool isDiceActive;
    public bool isFinished = false;
    private void Start()
    {
        isFinished = false;
    }
    /// <summary>
    /// -1 means no rank yet; SetRank only accepts the first non-negative value, so SetRank(2)
    /// followed by SetRank(1) leaves 2.
    /// </summary>
    private int rank = -1;

    public void SetRank(int r) {
        if (r > -1 && rank <0) {
            rank = r;
        }
    }
    public int GetRank() {
        return rank;
    }
    public bool IsFinished() {
        return isFinished;
    }
    public void ToggleDice(bool interactive)
    {
        diceButton.GetComponent<DiceController>().SetDiceInteraction(interactive);
    }
    public void ClearPreviousTurns()
    {
        diceButton.GetComponent<DiceController>().ClearPreviousTurns();
    }
    /// <summary>
    /// Loops index 0 to 3 directly, so at least four pieces are expected.
    /// </summary>
    [SerializeField]
    GameObject[] pieces;
    /// <summary>
    /// Holds the array passed to MakeTurn, not a copy, so UpdateMoves changes the caller's array
    /// too.
    /// </summary>
    int[] moves;//A player holds the number obtained from the dice

    public GameObject diceButton;

    int currentMove;
    int totalMoves;
    public string name;

    public string GetName() {
        return name;
    }
    /// <summary>
    /// Starts a turn with count usable rolls taken from numbers and activates pieces for them.
    /// </summary>
    public void MakeTurn(int[] numbers,int count)
    {
        currentMove = 0;
        totalMoves = count;
        moves = numbers;
        ActivatePieces();
    }

    /// <summary>
    /// Counts finished pieces among the first four. In mode 2 a single finished piece ends the
    /// game; otherwise all four must be finished.
    /// </summary>
    public bool IsGameOver() {
        int count = 0;
        for (int i = 0; i < 4; i++) {
            if (pieces[i].GetComponent<PieceHandler>().isFinished) {
                count++;
            }
        }
        if (count > 0) {
           int mode= PlayerPrefs.GetInt("mode");
            if (mode == 2)
                return true;
            else if (count == 4)
                return true;
        }
        return false;
    }
    public void ActivatePieces()
    {
        if (IsGameOver())
        {
            isFinished = true;
            GameObject.Find("GameController").GetComponent<GameContoller>().FinishGame(this.tag);
            return;
        }
        // Each piece is offered every remaining roll in turn through PieceHandler.SetActive.
        for (int i=0;i<pieces.Length;i++) {
            for (int j=currentMove;j<totalMoves;j++) {
                pieces[i].gameObject.GetComponent<PieceHandler>().SetActive(moves[j]);
            }
        }//Activate pieces

        int actCount=0;
        for(int i=0;i<4;i++) {
            if (pieces[i].gameObject.GetComponent<PieceHandler>().isActive) {
                actCount++;
            }
        }
        
        // No piece can use any roll, so the turn is marked as moved and passed on.
        if (actCount == 0) {
            PlayerPrefs.SetInt("turnMoved", 1);
            GameObject.Find("GameController").GetComponent<GameContoller>().ChangeTurn();
        }
        else {
            print("Activated pieces are: " + actCount);
        }
    }

    public void DisablePlayer()
    {
        //You cannot play now
        diceButton.GetComponent<DiceController>().SetDiceInteraction(false);
        for(int i=0;i<pieces.Length;i++) {
            pieces[i].gameObject.GetComponent<PieceHandler>().SetDeactive();
        }
    }
    /// <summary>
    /// Removes a roll equal to moveMade, tells the dice to drop it from its history and clears
    /// every piece's stored moves. Example: moves [6,3] with totalMoves 2 and moveMade 6 becomes
    /// [3,3] with totalMoves 1. It always returns -1.
    /// </summary>
    public int UpdateMoves(int moveMade) {

        for(int i=0;i<totalMoves;i++)
        {
            if(moves[i]==moveMade)
            {
                //redundant move found
                diceButton.GetComponent<DiceController>().UpdatePreviousTurns(moveMade);
                for (int j = i + 1; j < totalMoves; j++) {
                    moves[j - 1] = moves[j];
                }
                totalMoves--;
                i = 4;
                for(int j=0;j<4;j++) {
                    pieces[j].GetComponent<PieceHandler>().ClearMoves();
                }
            }
        }


        return -1;
    }
    /// <summary>
    /// Joins the given piece with the first other own piece at the same path index.
    /// </summary>
    public void MakeJoint(GameObject piece)
    {
        for (int i=0;i<4;i++)
        {
            if(pieces[i].GetComponent<PieceHandler>().pos==piece.GetComponent<PieceHandler>().pos && piece != pieces[i])
            {
                OnJointFormed(pieces[i]);
                OnJointFormed(piece);
                break;
            }
        }
    }
    private void OnJointFormed(GameObject jointPiece)
    {
        PieceHandler ph = jointPiece.GetComponent<PieceHandler>();
        ph.isJoint = true;
        ph.isSafe = true;
        // Off-centre x (beyond ±2) stacks the pair vertically, otherwise horizontally; pieceId 0
        // to 3 gives offsets of -0.3, -0.1, 0.1 and 0.3, so joined pieces sit side by side.
        if(ph.path[ph.pos].x<-2 || ph.path[ph.pos].x>2)
        {

            if (ph.pieceId == 0)
            {
                ph.transform.localPosition = new Vector2(ph.path[ph.pos].x, ph.path[ph.pos].y-0.3f);
            }
            else if (ph.pieceId == 1)
            {
                ph.transform.localPosition = new Vector2(ph.path[ph.pos].x, ph.path[ph.pos].y -0.1f);
            }
            else if (ph.pieceId == 2)
            {
                ph.transform.localPosition = new Vector2(ph.path[ph.pos].x, ph.path[ph.pos].y + 0.1f);
            }
            else if (ph.pieceId == 3)
            {
                ph.transform.localPosition = new Vector2(ph.path[ph.pos].x, ph.path[ph.pos].y + 0.3f);
            }
            
        }
        else
        {
            if(ph.pieceId == 0)
            {
                ph.transform.localPosition = new Vector2(ph.path[ph.pos].x - 0.3f, ph.path[ph.pos].y);
            }
            else if (ph.pieceId == 1)
            {
                ph.transform.localPosition = new Vector2(ph.path[ph.pos].x - 0.1f, ph.path[ph.pos].y );
            }
            else if (ph.pieceId == 2)
            {
                ph.transform.localPosition = new Vector2(ph.path[ph.pos].x+ 0.1f, ph.path[ph.pos].y );
            }
            else if (ph.pieceId == 3)
            {
                ph.transform.localPosition = new Vector2(ph.path[ph.pos].x+ 0.3f, ph.path[ph.pos].y );
            }
        }
    }
    /// <summary>
    /// Clears the joint and safe flags on the given piece and the first own piece sharing its path
    /// index.
    /// </summary>
    public void BreakJoint(GameObject piece)
    {
        for (int i = 0; i < 4; i++)
        {
            if (pieces[i].GetComponent<PieceHandler>().pos == piece.GetComponent<PieceHandler>().pos && piece != pieces[i])
            {
                pieces[i].GetComponent<PieceHandler>().isJoint = false;
                piece.GetComponent<PieceHandler>().isJoint = false;
                piece.GetComponent<PieceHandler>().isSafe = false;
                pieces[i].GetComponent<PieceHandler>().isSafe = false;
                break;
            }
        }
    }

    /// <summary>
    /// Checks the squares 1 to stepsToMove ahead of go against the coordinates of own joint pieces.
    /// Example: pos 10 and 3 steps checks path[11] to path[13]. pos + stepsToMove must stay inside
    /// go's path.
    /// </summary>
    public bool IsThereAJointInMyPath(GameObject go,int stepsToMove)
    {
        for(int i=0;i<4;i++)
        {
            PieceHandler jointPiece = pieces[i].GetComponent<PieceHandler>();
            PieceHandler ph = go.GetComponent<PieceHandler>();
            if(jointPiece.isJoint)
            {
                for(int j=1;j<=stepsToMove;j++)
                {
                    if(jointPiece.path[jointPiece.pos] == ph.path[ph.pos+j])
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns another own piece at the same path index, or null if there is none.
    /// </summary>
    public GameObject GetJointPiece(GameObject piece)
    {
        for(int i=0;i<4;i++)
        {
            if (pieces[i].GetComponent<PieceHandler>().pos == piece.GetComponent<PieceHandler>().pos && piece != pieces[i])
            {
                return pieces[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the first piece whose current square matches loc in x and y (z is ignored) and returns
    /// that piece's own result.
    /// </summary>
    public bool DestroyPiece(Vector3 loc)
    {
        for (int i=0;i<4;i++)
        {
            PieceHandler ph = pieces[i].gameObject.GetComponent<PieceHandler>();
            if (ph.path[ph.pos].x == loc.x && ph.path[ph.pos].y == loc.y)
            {
                bool destroyed = pieces[i].gameObject.GetComponent<PieceHandler>().DestroyPiece(ph.pos);
                print(destroyed);
                return destroyed;
            }
        }
        return false;
    }

    public void setCanGoHome()
    {
        print("Now I can Go home");
        for(int i=0;i<4;i++)
        {
            pieces[i].GetComponent<PieceHandler>().canGoHome = true;
        }
    }
    /// <summary>
    /// Asks GameContoller to capture at v, passing this player's tag.
    /// </summary>
    public bool DestroyApponant(Vector3 v)
    {
        bool destroyed = GameObject.Find("GameController").GetComponent<GameContoller>().DesrtroyPiece(v, tag);
        print(destroyed+"Returned!!!");
        return destroyed;
    }

    void Update()
    {
        
    }
}
