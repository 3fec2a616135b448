/*
 * Animates the 3D die for a roll: RotateDice records the result and the caller, then spins the die
 * for one second while a scale-up to 300 chains into RevertBack's half-second scale back to 190.
 * OnCompleteAnimation then snaps the die to the face for the result and hands control back to the
 * caller's DiceController or DiceControllerOnline.
 */
using UnityEngine;

public class Dice3DController : MonoBehaviour {

	GameObject callerDice;
	Vector3[] rotations;
	int dice;
	void Start () {
		transform.eulerAngles = Vector3.zero;
		InitRotations();
	}
	
	void InitRotations()
	{
		// Euler angles per face, indexed by the result minus one; any axis not assigned stays 0.
		rotations = new Vector3[6];

		rotations[0].x =-90;
		rotations[1].y =-90;
		rotations[2].y =180;
		rotations[3].y =0;
		rotations[4].y =90;
		rotations[5].x =90;

	}

	public void RevertBack()
	{
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", new Vector3(190f,190f,190f),
			"easetype",iTween.EaseType.linear,
			"time",0.5f,
			"oncomplete", "OnCompleteAnimation"
		));

	}

	public void OnCompleteAnimation()
	{
		// Only 1 to 6 have a face; another test value keeps the spin's rotation and is still passed on.
		if(dice > 0 && dice < 7)
			transform.eulerAngles = rotations[dice-1];

		if(callerDice.GetComponent<DiceController>() != null)
			callerDice.GetComponent<DiceController>().OnAnimationComplete();
		else
			callerDice.GetComponent<DiceControllerOnline>().OnAnimationComplete();
	}
	public void RotateDice(int num, GameObject caller)
	{
		int numOfRandomRotations = 5;
		
		callerDice = caller;
		
		dice = num;
		
		// Random.Range(5,10) gives 5 to 9, so x spins 2250 to 4050 degrees, and y is always 0.
		iTween.RotateTo(gameObject, iTween.Hash(
			"rotation", new Vector3(Random.Range(5,10)*numOfRandomRotations*90,Random.Range(5,10)*numOfRandomRotations*0,45),
			"time",1f,
			"easetype",iTween.EaseType.linear
		));
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", new Vector3(300f,300f,300f),
			"time",0.5f,
			"easetype",iTween.EaseType.linear,
			"oncomplete", "RevertBack"
		));
		

	}

	void Update () {
		
	}
}
