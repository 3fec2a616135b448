/*
 * Runs one player's dice in online play. A click while the dice is active (OnMouseDown, then
 * DoTheThing) picks a value and sends it with CmdUpdateDice. SetDice stores a value and starts the
 * 3D roll. OnAnimationComplete then shows the face, records it in the turn history and, for the
 * local player, starts an undo countdown that Update drains before calling Play(num) on the game
 * controller. The undo methods, UpdatePreviousTurns and the roll path all share num, turnNum,
 * preTurns and previousTurns.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DiceControllerOnline : MonoBehaviour
{

    /// <summary>
    /// Indexed with num - 1, so entry 0 is the face for 1 and entry 5 the face for 6.
    /// </summary>
    public Sprite[] diceSides;

    //Used for changing dice
    public int num;
    /// <summary>
    /// Number of rolls held in the history, which is also the slot the next roll is written to.
    /// </summary>
    public int turnNum;
    /// <summary>
    /// Roll values matching the sprites in previousTurns, with 0 marking an empty slot.
    /// </summary>
    public int[] preTurns;

    public bool isDiceActive;

    GameObject testPanel;
    public GameObject diceParent;
    public GameObject dice3D;
    public GameObject[] previousTurns;
    public bool isLocalPlayer;
    Text testDice;
    Image undoImage;

    /// <summary>
    /// -1 means no undo countdown is running; 0 makes Update drain undoImage.
    /// </summary>
    int counterFlag;
    // Use this for initialization
    void Start()
    {
        testPanel = GameObject.Find("TestPanel");
        if (testPanel != null)
        {
            testDice = GameObject.Find("TestDice").GetComponentInParent<Text>();
        }
        turnNum = 0;
        preTurns = new int[4];

        // -1 under "dice" marks that no roll has been made yet.
        PlayerPrefs.SetInt("dice", -1);
        counterFlag = -1;
        // Needs a GameController object with GameContollerOnline in the scene when Start runs.
        undoImage = GameObject.Find("GameController").GetComponent<GameContollerOnline>().undoImage;
        for (int i = 0; i < 3; i++)
        {
        }
        isLocalPlayer = GetComponentInParent<PlayerControllerOnline>().isLocalPlayer;
    }
    /// <summary>
    /// Clears the first three history slots, both the sprite and the value, and restarts filling at
    /// slot 0.
    /// </summary>
    public void DummyClearAll()
    {
        for (int i = 0; i < 3; i++)
        {
            previousTurns[i].GetComponent<SpriteRenderer>().sprite = null;
            preTurns[i] = 0;
        }
        turnNum = 0;
    }

    void Vibrate() {
        if (SettingsManager.settings.vibrate)
        {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// Inactive dice are tinted grey (100,100,100); active ones go back to white, and the vibration
    /// tells the player it is their turn.
    /// </summary>
    public void SetDiceInteraction(bool interaction)
    {
        isDiceActive = interaction;
        SpriteRenderer sp = GetComponent<SpriteRenderer>();
        SpriteRenderer sp2 = diceParent.GetComponentInParent<SpriteRenderer>();
        if (interaction)
        {
            sp.color = new Color32(255, 255, 255, 255);
            sp2.color = new Color32(255, 255, 255, 255);
            Vibrate();
        }
        else {
            sp.color = new Color32(100, 100, 100, 255);
            sp2.color = new Color32(100, 100, 100, 255);
        }
    }

    /// <summary>
    /// Only stores the value and starts the 3D roll; the sprite and history change later, in
    /// OnAnimationComplete.
    /// </summary>
    public void SetDice(int dice) {
        num = dice;
        RotateDice(num);
    }
    System.Collections.IEnumerator LateCall()
    {
        yield return new WaitForSeconds(1);
        {
            if (num < 7 && num > 0)
            {
                this.GetComponent<SpriteRenderer>().sprite = diceSides[num - 1];
                previousTurns[turnNum].GetComponent<SpriteRenderer>().sprite = diceSides[num - 1];
                preTurns[turnNum] = num;
                turnNum = (turnNum + 1) % 3;
                
                UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
            }
        }
    }

    /// <summary>
    /// Does nothing unless the dice is active; it is switched off straight away, so a second click
    /// cannot roll again before interaction is turned back on.
    /// </summary>
    public void DoTheThing()
    {
        if (isDiceActive)
        {
            GameObject.Find("GameController").GetComponent<GameContollerOnline>().ResetTimer(TimerType.Dice);
            print("Hell yeah");
            SetDiceInteraction(false);
            testPanel = GameObject.Find("TestPanel");
            if (testPanel == null)
            {
                // Range's integer upper bound is exclusive, so this gives 1 to 6.
                num = UnityEngine.Random.Range(1, 7);
            }
            else
            {
                if (testPanel != null)
                {
                    testDice = GameObject.Find("TestDice").GetComponent<Text>();
                }
               // With the test panel present, the roll is whatever the TestDice text holds;
               // Int32.Parse throws if that text is not a number.
               num = Int32.Parse(testDice.text);
            }
            // In team mode, a player who has finished sends the roll through the partner's player
            // object instead of their own.
            if (PlayerPrefs.GetInt("isTeamMode") == 1 && GetComponentInParent<PlayerControllerOnline>().isFinished)
            {
                int partnerId = GetComponentInParent<PlayerControllerOnline>().partnerId;
                PlayerControllerOnline pc = GameObject.Find("GameController").GetComponent<GameContollerOnline>().GetPartner(partnerId).GetComponent<PlayerControllerOnline>();
                pc.CmdUpdateDice(num);
            }
            else
            {
                GetComponentInParent<PlayerControllerOnline>().CmdUpdateDice(num);
            }
            PlayerPrefs.SetInt("dice", num);
        }
    }

    void OnMouseDown()
    {
        DoTheThing();
    }

    /// <summary>
    /// Runs when the UndoPrevious shrink animation ends: empties the slot, resets its scale and,
    /// for the local player, rolls again at once.
    /// </summary>
    public void OnUndoComplete()
    {
        print("call OnUndoComplete");
        previousTurns[turnNum].GetComponent<SpriteRenderer>().sprite = null;
        previousTurns[turnNum].transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
        if (GetComponentInParent<PlayerControllerOnline>().isLocalPlayer)
        {
            print("If Part");
            SetDiceInteraction(true);
            isDiceActive = true;
            for (int i = 0; i < 1000; i++)
            {
            }
            previousTurns[turnNum].transform.localScale = new Vector3(0.15f, 0.15f, 0.15f);
            DoTheThing();
        }
        else
        {
            print("Else Part");
        }
    }

    /// <summary>
    /// Moves turnNum back to the last recorded slot and animates it from scale 0.3 down to zero
    /// over one second, after which OnUndoComplete is called on this object.
    /// </summary>
    public void UndoPrevious()
    {
        turnNum--;
        Vector3 v = previousTurns[turnNum].transform.localScale;
        previousTurns[turnNum].transform.localScale = Vector3.zero;
        iTween.ScaleFrom(previousTurns[turnNum], iTween.Hash("scale", new Vector3(0.3f, 0.3f, 0.3f), "easetype", iTween.EaseType.linear, "time", 1f, "oncomplete", "OnUndoComplete", "islocal", true, "oncompletetarget", this.gameObject));//scale update
    }

    /// <summary>
    /// Appends the rolled face to the history and shows it on the dice. For the local player it
    /// also fills the undo image and sets counterFlag to 0, so Update counts down to Play(num).
    /// </summary>
    public void OnAnimationComplete()
    {
        if (num < 7 && num > 0)
        {
            this.GetComponent<SpriteRenderer>().sprite = diceSides[num - 1];
            previousTurns[turnNum].GetComponent<SpriteRenderer>().sprite = diceSides[num - 1];
            preTurns[turnNum] = num;
            turnNum = turnNum + 1;
        }
        if (GetComponentInParent<PlayerControllerOnline>().isLocalPlayer)
        {
            if (num == 6)
            {
                Vibrate();
            }
            undoImage.fillAmount = 1;
            counterFlag = 0;
        }
    }

    private void RotateDice(int num)
    {
        dice3D.GetComponent<Dice3DController>().RotateDice(num, this.gameObject);
    }

    /// <summary>
    /// For the local player, stops the countdown before Play is reached and sends -2 through
    /// CmdUpdateDice.
    /// </summary>
    public void UndoGameControllerCall()
    {
        if (GetComponentInParent<PlayerControllerOnline>().isLocalPlayer)
        {
            undoImage.fillAmount = 0;
            counterFlag = -1;
            GetComponentInParent<PlayerControllerOnline>().CmdUpdateDice(-2);
        }
    }
    /// <summary>
    /// Returns the array itself, so callers see and can change its entries.
    /// </summary>
    public int[] GetRemainingMoves()
    {
        return preTurns;
    }

    /// <summary>
    /// Removes the first recorded roll equal to turnMoved and shifts later values and sprites left.
    /// Example: preTurns [6,6,3] with turnNum 3 and turnMoved 6 becomes [6,3,0] with turnNum 2. If
    /// nothing matches, nothing changes.
    /// </summary>
    public void UpdatePreviousTurns(int turnMoved)
    {
        for (int i = 0; i < turnNum; i++)
        {
            if (turnMoved == preTurns[i])
            {
                for (int j = i + 1; j < turnNum; j++)
                {
                    preTurns[j - 1] = preTurns[j];
                    previousTurns[j - 1].GetComponent<SpriteRenderer>().sprite = previousTurns[j].GetComponent<SpriteRenderer>().sprite;
                }
                turnNum--;
                previousTurns[turnNum].GetComponent<SpriteRenderer>().sprite = null;
                preTurns[turnNum] = 0;
                return;
            }
        }
    }

    public void add()
    {
        int a = System.Int32.Parse(testDice.text);
        a++;
        testDice.text = "" + a;
    }

    /// <summary>
    /// Test helpers that step the TestDice number; subtract stops at 0.
    /// </summary>
    public void subtract()
    {
        int a = Int32.Parse(testDice.text);
        if (a > 0)
            a--;
        testDice.text = "" + a;
    }

    /// <summary>
    /// Drains 0.5 per second, so a full image empties in about two seconds and then calls Play with
    /// the current roll.
    /// </summary>
    void Update()
    {
        if (counterFlag != -1)
        { undoImage.fillAmount -= 0.5f * Time.deltaTime;
            if (undoImage.fillAmount == 0)
            {
                counterFlag = -1;
                GameObject.Find("GameController").GetComponent<GameContollerOnline>().Play(num);
            }
        }
    }

}
