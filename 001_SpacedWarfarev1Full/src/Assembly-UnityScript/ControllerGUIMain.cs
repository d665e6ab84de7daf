/*
 * Draws the main menu as a column of buttons, one for each entry in mainMenuItems, sized as
 * fractions of the screen so the layout follows the resolution. A click sets isLoading and loads
 * that entry's scene. After that, OnGUI draws only a centred "Loading..." label, so a second load
 * cannot start.
 */
using System;
using UnityEngine;

[Serializable]
public class MainMenuItem
{
	public string titleOfButton;

	public string nameOfScene;
}
[Serializable]
public class ControllerGUIMain : MonoBehaviour
{
	public GUISkin skinSmallScreen;

	public GUISkin skinBigScreen;

	private bool isBigScreen;

	private bool isLoading;

	private float marginFromLeftRatio = 0.1f;

	private float marginFromTopRatio = 0.09f;

	private float marginBetweenButtonRatio = 0.095f;

	private float widthOfButtonRatio = 0.8f;

	private float heightOfButtonRatio = 0.07f;

	public MainMenuItem[] mainMenuItems;

	private MainMenuItem mainMenuItem;

	public void Start()
	{
		// The skin is chosen once at start: screens wider than 500 pixels use skinBigScreen.
		isBigScreen = ((Screen.width > 500) ? true : false);
	}

	public void OnGUI()
	{
		GUI.skin = ((!isBigScreen) ? skinSmallScreen : skinBigScreen);
		if (!isLoading)
		{
			for (int i = 0; i < mainMenuItems.Length; i++)
			{
				mainMenuItem = mainMenuItems[i];
				// The top of button i sits at (marginFromTopRatio + i * marginBetweenButtonRatio)
				// of the height. For example, the third button on a 600-pixel screen starts at
				// (0.09 + 0.19) * 600 = 168.
				if (GUI.Button(new Rect(Screen.width * marginFromLeftRatio, Screen.height * (marginFromTopRatio + i * marginBetweenButtonRatio), Screen.width * widthOfButtonRatio, Screen.height * heightOfButtonRatio), mainMenuItem.titleOfButton))
				{
					isLoading = true;
					Application.LoadLevel(mainMenuItem.nameOfScene);
				}
			}
		}
		else
		{
			GUI.Label(new Rect(Screen.width * 0.4f, Screen.height * 0.45f, Screen.width * 0.2f, Screen.height * 0.1f), "Loading...");
		}
	}

	public virtual void Main()
	{
	}
}
