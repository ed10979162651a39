/*
 * Passes touch begin, hold and release events to the assigned PlayerObject, tapping with this
 * component's configured element and lane. Each handler does nothing while playerObject is null.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerInputNormal : MonoBehaviour 
{
	public GameElement inputElement = GameElement.RED;
	public int inputLane = 0; // 0, 1, 2
	public PlayerObject playerObject = null;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{

	} // void Update ()

	public void MtOnPressBegin()
	{
		if(playerObject != null)
		{
			playerObject.OnTap(inputElement, inputLane);
		}
	}

	public void MtOnPress()
	{
		if(playerObject != null)
		{
			playerObject.OnHold();
		}
	}

	public void MtOnRelease(bool isOverObj)
	{
		if(playerObject != null)
		{
			playerObject.OnRelease();
		}
	}
}
