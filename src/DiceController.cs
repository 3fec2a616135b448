/*
 * Handles the 2D dice button of a local game. A tap while the button is enabled greys it out,
 * picks a result (random 1 to 6, or the TestDice text when a TestPanel exists), stores it in the
 * "dice" preference and starts the 3D roll. When that animation ends, OnAnimationComplete shows
 * the face, records it in the row of previous rolls and passes it to GameContoller.Play.
 * UpdatePreviousTurns removes a roll once it has been used.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiceController : MonoBehaviour {

	public Sprite[] diceSides;

	int num;

	/// <summary>
	/// Number of rolls shown in previousTurns and stored in preTurns, which is also the next free
	/// slot.
	/// </summary>
	int turnNum;

	public int[] preTurns;

	bool isDiceActive;

	public GameObject testPanel;
	public GameObject diceParent;
	public GameObject dice3D;
	public GameObject []previousTurns;
	public Text testDice;
	// Use this for initialization
	void Start () {
		turnNum  = 0;
		preTurns = new int[4];
		PlayerPrefs.SetInt("dice",-1);
		ClearPreviousTurns();
	}

	void Vibrate () {
		if (SettingsManager.settings.vibrate)
		{
			Handheld.Vibrate ();
		}
	}

	public void SetDiceInteraction(bool interaction)
	{
		SpriteRenderer r = GetComponent<SpriteRenderer>();
		SpriteRenderer r2 =diceParent.GetComponentInParent<SpriteRenderer>();
		
		isDiceActive = interaction;

		if(interaction)
		{
			r.color= r2.color = new Color32(255,255,255,255);
			Vibrate();
		}
		else
		{
			r.color= r2.color= new Color32(100,100,100,255);
			
		}
	}

	void OnMouseDown()
	{
		print ("Dice Clicked");

		if (isDiceActive)
		{
		 	// Disabled first, so a second tap cannot start another roll while this one animates.
		 	SetDiceInteraction(false);

			testPanel = GameObject.Find("TestPanel");
			if (testPanel == null)
			{
				// The upper bound is exclusive for ints, so this gives 1 to 6.
				num = Random.Range(1, 7);
			}
			else
			{

			    if (testPanel != null)
			        testDice = GameObject.Find("TestDice").GetComponent<Text>();
				
				num = int.Parse(testDice.text);
			}

			PlayerPrefs.SetInt("dice",num);
			RotateDice(num);
						
		}

	}

	public void OnAnimationComplete()
	{
		if (num < 7 && num > 0)
		{
			GetComponent<SpriteRenderer>().sprite = diceSides[num - 1];
			previousTurns[turnNum].GetComponent<SpriteRenderer>().sprite = diceSides[num - 1];
			preTurns[turnNum] = num;
			turnNum++;
		}

		GameObject.Find("GameController").GetComponent<GameContoller>().Play(num);

	}

	void RotateDice(int num)
	{
		dice3D.GetComponent<Dice3DController>().RotateDice(num, gameObject);
	}

	public void ClearPreviousTurns()
	{
		for (int i = 0; i < 3; i++)
		{
			previousTurns[i].GetComponent<SpriteRenderer>().sprite = null;

			preTurns[i] = 0;
		}
		turnNum = 0;
	}

	/// <summary>
	/// Removes the first stored roll equal to turnMoved and shifts later ones left; for example,
	/// [6,6,3] used with 6 becomes [6,3], and the third sprite is cleared.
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
				break;
			}
		}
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
	// Update is called once per frame
	void Update () {
		
	}
}
