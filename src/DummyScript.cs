using UnityEngine;
using UnityEngine.Networking;


/// <summary>
/// Holds a match count and a network manager but has no behaviour.
/// </summary>
public class DummyScript : MonoBehaviour
{

    int matchCount;
    NetworkManager manager;
    // Update is called once per frame
    void Update()
    {

    }
}
