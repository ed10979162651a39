using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerInputPower : MonoBehaviour 
{
	public PlayerObject playerObject = null;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{

	} // void Update ()

	/// <summary>
	/// There is no null check here, so playerObject must be assigned before the first press.
	/// </summary>
	public void MtOnPressBegin()
	{
		playerObject.OnPowerSkillTriggered();
	}
}
