using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

/// <summary>
/// Empty behaviour; it has no effect when attached to an object.
/// </summary>
public class ButtonDice : MonoBehaviour {
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
