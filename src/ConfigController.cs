/*
 * Two button handlers switch scenes by build index: PlayGame loads index 2 and Quit loads index 0.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class ConfigController : MonoBehaviour {

	// Use this for initialization
	void Start () {

    }
	
	public void PlayGame()
    {
        SceneManager.LoadScene(2);
    }

    public void Quit()
    {
        SceneManager.LoadScene(0);
    }

    void Update () {
		
	}
}
