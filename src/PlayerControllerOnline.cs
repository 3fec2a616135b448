using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The online twin of PlayerController: holds one seat's four pieces and the dice rolls still to be
/// spent this turn, and hands control back to GameContollerOnline when no piece can move or the
/// player has finished. Rolls, chat and turns reach every client through commands and the
/// currentTurn SyncVar.
/// </summary>
public class PlayerControllerOnline : NetworkBehaviour
{
    public GameObject[] pieces = new GameObject[4];
    int pieceCount;

    int id;
    public int partnerId;
    public int messagePanelId;
    public bool isOriented;
    public bool isFinished = false;
    public int rank = -1;
    public new string name;

    /// <summary>
    /// The seat whose turn it is; a repeated turn comes as turn + player count, so that it is a
    /// change too. -1 until the first turn.
    /// </summary>
    [SyncVar(hook = "OnTurnChange")]
    public int currentTurn = -1;

    int[] moves;
    int currentMove;
    int totalMoves;

    GameContollerOnline GetGameController()
    {
        return GameObject.Find("GameController").GetComponent<GameContollerOnline>();
    }

    DiceControllerOnline GetDice()
    {
        return GetComponentInChildren<DiceControllerOnline>();
    }

    public void AddPiece(GameObject piece)
    {
        pieces[pieceCount++] = piece;
    }

    public void SetId(int playerId)
    {
        id = playerId;
        messagePanelId = playerId;
    }

    public void UpdatePartnerId(int partner)
    {
        partnerId = partner;
    }

    public int GetRank() {
        return rank;
    }
    public string GetName() {
        return name;
    }

    /// <summary>
    /// Turns the player, with its pieces, to these angles; a repeated call gives the same result.
    /// </summary>
    public void RotatePlayer(Vector3 angles)
    {
        transform.rotation = Quaternion.Euler(angles);
    }

    public void ToggleDice(bool interactive)
    {
        GetDice().SetDiceInteraction(interactive);
    }

    [Command]
    public void CmdUpdateDice(int num)
    {
        RpcUpdateDice(num);
    }
    /// <summary>
    /// -2 is the undo that DiceControllerOnline.UndoGameControllerCall sends.
    /// </summary>
    [ClientRpc]
    void RpcUpdateDice(int num)
    {
        if (num == -2)
            GetDice().UndoPrevious();
        else
            GetDice().SetDice(num);
    }

    [Command]
    public void CmdSendMessage(string msg)
    {
        RpcSendMessage(msg);
    }
    [ClientRpc]
    void RpcSendMessage(string msg)
    {
        GetGameController().ShowChatMessage(id, msg);
    }

    public void UpdateMove(int turn)
    {
        CmdUpdateMove(turn);
    }
    [Command]
    void CmdUpdateMove(int turn)
    {
        currentTurn = turn;
    }

    /// <summary>
    /// Each client hands the turn to its game controller as a seat index. Outside team mode a
    /// finished player's turn is passed on; in team mode it still rolls, for its partner.
    /// </summary>
    void OnTurnChange(int turn)
    {
        GameContollerOnline gc = GetGameController();
        int seat = turn % gc.pCount;
        if (seat != id)
            return;
        gc.ChangeTurn(seat);
        if (isFinished && PlayerPrefs.GetInt("isTeamMode") != 1)
        {
            PlayerPrefs.SetInt("repeatTurn", 0);
            PlayerPrefs.SetInt("turnMoved", 1);
            gc.ChangeTurn();
            return;
        }
        GetDice().DummyClearAll();
        ToggleDice(true);
    }

    /// <summary>
    /// The dice countdown ran out: the dice is rolled as a tap does.
    /// </summary>
    public void PlayRandom()
    {
        GetDice().DoTheThing();
    }

    /// <summary>
    /// The piece countdown ran out: one of the movable pieces, chosen at random, makes its first
    /// allowed move.
    /// </summary>
    public void MoveRandom()
    {
        List<PieceHandlerOnline> movable = new List<PieceHandlerOnline>();
        for (int i = 0; i < pieces.Length; i++)
        {
            if (pieces[i].GetComponent<PieceHandlerOnline>().isActive)
                movable.Add(pieces[i].GetComponent<PieceHandlerOnline>());
        }
        if (movable.Count > 0)
            movable[Random.Range(0, movable.Count)].DoTheThing(0);
    }

    public void MakeTurn(int[] numbers, int count)
    {
        currentMove = 0;
        totalMoves = count;
        moves = numbers;
        ActivatePieces();
    }

    /// <summary>
    /// In mode 2 one finished piece ends the game for this player, otherwise all four must be
    /// finished.
    /// </summary>
    bool IsGameOver() {
        int count = 0;
        for (int i = 0; i < 4; i++) {
            if (pieces[i].GetComponent<PieceHandlerOnline>().isFinished) {
                count++;
            }
        }
        if (count > 0) {
            int mode = PlayerPrefs.GetInt("mode");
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
            GetGameController().FinishGame(id);
            return;
        }
        for (int i = 0; i < pieces.Length; i++) {
            for (int j = currentMove; j < totalMoves; j++) {
                pieces[i].GetComponent<PieceHandlerOnline>().SetActive(moves[j]);
            }
        }

        int actCount = 0;
        for (int i = 0; i < 4; i++) {
            if (pieces[i].GetComponent<PieceHandlerOnline>().isActive) {
                actCount++;
            }
        }

        if (actCount == 0) {
            PlayerPrefs.SetInt("turnMoved", 1);
            GetGameController().ChangeTurn();
        }
        else {
            print("Activated pieces are: " + actCount);
            // Each roll still to be played gets its own countdown, after which MoveRandom plays it.
            GetGameController().ResetTimer(TimerType.Piece);
            GetGameController().StartTimer();
        }
    }

    public void DisablePlayer()
    {
        GetDice().SetDiceInteraction(false);
        for (int i = 0; i < pieces.Length; i++) {
            pieces[i].GetComponent<PieceHandlerOnline>().SetDeactive();
        }
    }

    /// <summary>
    /// Removes the first roll equal to moveMade, shifting later rolls left; always returns -1.
    /// </summary>
    public int UpdateMoves(int moveMade) {
        for (int i = 0; i < totalMoves; i++)
        {
            if (moves[i] == moveMade)
            {
                GetDice().UpdatePreviousTurns(moveMade);
                for (int j = i + 1; j < totalMoves; j++) {
                    moves[j - 1] = moves[j];
                }
                totalMoves--;
                for (int j = 0; j < 4; j++) {
                    pieces[j].GetComponent<PieceHandlerOnline>().ClearMoves();
                }
                break;
            }
        }
        return -1;
    }

    /// <summary>
    /// Pairs the piece with the first other own piece on the same path index; both become joint
    /// and safe.
    /// </summary>
    public bool MakeJoint(GameObject piece)
    {
        GameObject other = GetJointPiece(piece);
        if (other == null)
            return false;
        OnJointFormed(other);
        OnJointFormed(piece);
        return true;
    }
    /// <summary>
    /// Spreads joined pieces by their place among the player's pieces, -0.3 to 0.3, vertically
    /// outside the band -2..2 of x and horizontally inside it, as PlayerController does.
    /// </summary>
    private void OnJointFormed(GameObject jointPiece)
    {
        PieceHandlerOnline ph = jointPiece.GetComponent<PieceHandlerOnline>();
        ph.isJoint = true;
        ph.isSafe = true;
        float offset = -0.3f + 0.2f * System.Array.IndexOf(pieces, jointPiece);
        Vector3 square = ph.path[ph.pos];
        if (square.x < -2 || square.x > 2)
            ph.transform.localPosition = new Vector2(square.x, square.y + offset);
        else
            ph.transform.localPosition = new Vector2(square.x + offset, square.y);
    }
    public void BreakJoint(GameObject piece)
    {
        GameObject other = GetJointPiece(piece);
        if (other != null)
        {
            other.GetComponent<PieceHandlerOnline>().isJoint = false;
            piece.GetComponent<PieceHandlerOnline>().isJoint = false;
            piece.GetComponent<PieceHandlerOnline>().isSafe = false;
            other.GetComponent<PieceHandlerOnline>().isSafe = false;
        }
    }

    /// <summary>
    /// Compares board positions, not indices, since each piece walks its own path.
    /// </summary>
    public bool IsThereAJointInMyPath(GameObject go, int stepsToMove)
    {
        PieceHandlerOnline ph = go.GetComponent<PieceHandlerOnline>();
        for (int i = 0; i < 4; i++)
        {
            PieceHandlerOnline jointPiece = pieces[i].GetComponent<PieceHandlerOnline>();
            if (jointPiece.isJoint)
            {
                for (int j = 1; j <= stepsToMove; j++)
                {
                    if (jointPiece.path[jointPiece.pos] == ph.path[ph.pos + j])
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public GameObject GetJointPiece(GameObject piece)
    {
        for (int i = 0; i < 4; i++)
        {
            if (pieces[i].GetComponent<PieceHandlerOnline>().pos == piece.GetComponent<PieceHandlerOnline>().pos && piece != pieces[i])
            {
                return pieces[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches by x and y only; only the first piece at that spot is asked to be destroyed.
    /// </summary>
    public bool DestroyPiece(Vector3 loc)
    {
        for (int i = 0; i < 4; i++)
        {
            PieceHandlerOnline ph = pieces[i].GetComponent<PieceHandlerOnline>();
            if (ph.path[ph.pos].x == loc.x && ph.path[ph.pos].y == loc.y)
            {
                return ph.DestroyPiece(ph.pos);
            }
        }
        return false;
    }

    public void setCanGoHome()
    {
        print("Now I can Go home");
        for (int i = 0; i < 4; i++)
        {
            pieces[i].GetComponent<PieceHandlerOnline>().canGoHome = true;
        }
    }

    public bool DestroyApponant(Vector3 v)
    {
        return GetGameController().DesrtroyPiece(v, tag);
    }
}
