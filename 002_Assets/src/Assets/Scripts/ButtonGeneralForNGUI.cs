/*
 * Turns NGUI press and click callbacks into game events. Each flag set in the inspector raises its
 * own GameEventManager trigger, so one button can fire several. shouldWorkOnPress picks whether
 * they fire on press-down or on click.
 */
using UnityEngine;

public class ButtonGeneralForNGUI : MonoBehaviour 
{
	
	public bool isButtonJump = false;
	
	public bool 	isButtonLeft = false;
	
	public bool 	isButtonRight = false;

	
	/// <summary>
	/// When true, only OnPress fires the events; when false, only OnClick does, so one touch never
	/// fires them twice.
	/// </summary>
	public bool 	shouldWorkOnPress = true;
	
	void OnClick ()
	{
		if(!shouldWorkOnPress){
			if(isButtonJump)
			{
				Debug.Log("Jump Button Clicked");
				GameEventManager.TriggerJumpClicked();
			}
		
			if(isButtonLeft)
			{
				Debug.Log("Left Button Clicked");
				GameEventManager.TriggerLeftButtonClicked();
			}
		
			if(isButtonRight)
			{
				Debug.Log("Right Button Clicked");
				GameEventManager.TriggerRightButtonClicked();
			}
		}
		else{
		}
	}

	void OnPress (bool isDown)
	{
		if(isDown && shouldWorkOnPress){
			if(isButtonJump)
			{
				GameEventManager.TriggerJumpClicked();
			}
		
			if(isButtonLeft)
			{
				GameEventManager.TriggerLeftButtonClicked();
			}
		
			if(isButtonRight)
			{
				GameEventManager.TriggerRightButtonClicked();
			}
		}
		else {
		}
	}
}
