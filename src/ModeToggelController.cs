/*
 * Keeps the three game-mode toggles exclusive and stores the chosen index in the "mode"
 * preference, which the game scene reads; Start resets it to 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ModeToggelController : MonoBehaviour {

	public Toggle[] modes;
	public GameObject[] panel;
	public Color notActive, active;

	// Use this for initialization
	void Start () {
		PlayerPrefs.SetInt("mode",0);	
	}

	public void UpdateMode(int toggle)
	{
		
		
		if (modes[toggle].isOn)
		{
			panel[toggle].GetComponent<Image>().color = active;
			// The selected toggle is locked so it cannot be switched off, while the other two are
			// re-enabled and their panels tinted inactive.
			modes[toggle].interactable = false;
			PlayerPrefs.SetInt("mode", toggle);
			if (toggle == 0)
			{
				panel[1].gameObject.GetComponent<Image>().color = notActive;
				panel[2].gameObject.GetComponent<Image>().color = notActive;
				modes[1].interactable = modes[2].interactable = true;

			}
			if (toggle == 1)
			{
				panel[0].gameObject.GetComponent<Image>().color = notActive;
				panel[2].gameObject.GetComponent<Image>().color = notActive;
				modes[0].interactable = modes[2].interactable = true;
			}
			if (toggle == 2)
			{
				panel[0].gameObject.GetComponent<Image>().color = notActive;
				panel[1].gameObject.GetComponent<Image>().color = notActive;
				modes[1].interactable = modes[0].interactable = true;
			}

		}
	}


	
	void Update () {
		
	}
}
