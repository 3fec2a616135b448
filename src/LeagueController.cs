/*
 * Opens and closes the league panel by scaling it with iTween. The panel opens only while the
 * profile level is below 4, and closing scales it to zero without deactivating it.
 */
using UnityEngine;

public class LeagueController : MonoBehaviour {



	public GameObject leaguePanel;
	public float aniTime = 1f;

	// Use this for initialization
	void Start()
	{

	}

	void AnimateWhileEnabeling(GameObject obj)
	{
		iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.one,
			"time", aniTime,
			"easetype", iTween.EaseType.easeOutBounce));
	}
	void AnimateWhileDisabling(GameObject obj)
	{
		iTween.ScaleTo(obj, iTween.Hash("scale", Vector3.zero,
			"time", aniTime,
			"easetype", iTween.EaseType.easeOutBounce));
	}
	public void EnterLeague()
	{
		if (PlayerProfile.pProfile.level < 4)
		{
			AnimateWhileEnabeling(leaguePanel);
		}
	}
	public void CloseLeaguePanel()
	{
		AnimateWhileDisabling(leaguePanel);
	}

	// Update is called once per frame
	void Update()
	{

	}
}
