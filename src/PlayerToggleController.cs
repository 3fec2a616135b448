/*
 * Stores the selected player count as the toggle index plus two, so toggles 0, 1 and 2 give 2, 3
 * and 4 players, and shows the third and fourth player entries to match. Start sets the count to 2
 * by default.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerToggleController : MonoBehaviour {

	public Toggle[] toggles;
	public GameObject[] players;
	
	public int red,blue,green,yellow;

	// Use this for initialization
	void Start () {
		
		PlayerPrefs.SetInt("playerCount",2);
		
	}
	
	
	public void UpdateSelection(int toggle)
	{
		
		
		if (toggles[toggle].isOn)
		{
			
			// Locking the chosen toggle keeps one option selected at all times.
			toggles[toggle].interactable = false;
			PlayerPrefs.SetInt("playerCount", toggle+2);
			if (toggle == 0)
			{
				players[2].SetActive(false);
				players[3].SetActive(false);
				toggles[1].interactable = toggles[2].interactable = true;

			}
			if (toggle == 1)
			{
				players[2].SetActive(true);
				players[3].SetActive(false);
				toggles[0].interactable = toggles[2].interactable = true;
			}
			if (toggle == 2)
			{
				players[2].SetActive(true);
				players[3].SetActive(true);
				toggles[1].interactable = toggles[0].interactable = true;
			}

		}
		
	}

	void Update () {
		
	}
}
