using UnityEngine;

[System.Serializable()]
public class ControllerGUIDebugHUDManager : MonoBehaviour
{

	/// <summary>
	/// This is the scene name passed to Application.LoadLevel on Exit, so it must match a scene
	/// included in the build.
	/// </summary>
	public string stringMainMenuToExit = "01 MainMenu";

	public bool isDebugScreen;

	public bool isPaused;

	//Variables used to change the target textures.
	public Texture2D[] texturesVisible;
	
	/// <summary>
	/// This is the index of the next texture to apply. It wraps at texturesVisible.Length.
	/// </summary>
	private int texturesVisibleSelected;

	//Another set of textures to be shown in invisible zone
	public Texture2D[] texturesInvisible;

	/// <summary>
	/// This is the index of the next texture to apply. It wraps at texturesInvisible.Length.
	/// </summary>
	private int texturesInvisibleSelected;
	//--------------------------------

	//Local variable that can be available for user to select the style for GUI Skin
	public GUISkin skinSmallScreen;
	public GUISkin skinBigScreen;
	/// <summary>
	/// Decided once in Start from the width in pixels. A later resize or rotation does not change
	/// the chosen skin.
	/// </summary>
	private bool isBigScreen;

	/// <summary>
	/// Every debug control edits entry 0 of hudConfigurationList only, so that list must hold at
	/// least one configuration.
	/// </summary>
	private HUDManager managerHUD;

	//Debug variables
	private float updateInterval = 0.5F;
	
	private float accum = 0; // FPS accumulated over the interval
	
	private int frames = 0; // Frames drawn over the interval
	
	/// <summary>
	/// This starts at 0, so the first Update closes an interval right away and shows a one-frame
	/// reading before the regular 0.5 s cadence begins.
	/// </summary>
	private float timeleft; // Left time for current interval
	
	private float framePerSecond; // Current FPS

	// Use this for initialization
	void Start ()
	{
	
		//This function helps to check the current screen size, and then
		//-> bigger screens (like ipads and tablets) will have a Default GUI Skin to be displayed.
		isBigScreen = Screen.width > 500 ? true : false;

		//Update the variable that holds the current HUD manager configuration 
		managerHUD = HUDManager.GetInstance();
	}

	// Update is called once per frame
	void Update ()
	{

		//Sample FPS getter.
		if(Time.deltaTime == 0) return;
		// While paused, timeScale is 0, so scaled deltaTime is 0 and the early return above skips
		// sampling. The shown FPS stays at its last value until play resumes.
		timeleft -= Time.deltaTime;
		// Each frame adds its own rate scaled by timeScale, so the result is the mean of per-frame
		// rates rather than frames divided by elapsed time. For example, frames of 0.02 s and 0.04
		// s add 50 and 25, giving 37.5 rather than 33.3.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		
		if(timeleft <= 0)
		{
			//Compute the FPS count here...
			framePerSecond = (accum/frames);
			
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	
	}

	/// <summary>
	/// OnGUI runs several times per frame, once for each GUI event. GUI.Button returns true only on
	/// the click event, so each toggle below flips once per click and not once per pass.
	/// </summary>
	void OnGUI()
	{

		//Check the size of the screen and
		//then call the proper skin based on that.
		GUI.skin = !isBigScreen ? skinSmallScreen : skinBigScreen;

		//Check if the debug tools are available
		if(isDebugScreen)
		{
			

			//Max items to target
			GUI.Label(new Rect(Screen.width * 0, Screen.height * 0, Screen.width * 0.35f, Screen.height * 0.1f), "# Max Items to Target: " + managerHUD.hudConfigurationList[0].maxItemsToShow);
			//Increment the number of count for max items
			if(GUI.Button(new Rect(Screen.width * 0.35f, Screen.height * 0.025f, Screen.width * 0.05f, Screen.height * 0.05f), "+"))
			{
				// No bound is applied, so repeated clicks move the count freely in either
				// direction, including below zero.
				managerHUD.hudConfigurationList[0].maxItemsToShow++;
			}
			//Decrement the number of count for max items
			if(GUI.Button(new Rect(Screen.width * 0.42f, Screen.height * 0.025f, Screen.width * 0.05f, Screen.height * 0.05f), "-"))
			{
				managerHUD.hudConfigurationList[0].maxItemsToShow--;
			}

			//
			//------------ Target visible --------------
			//

			GUI.Label(new Rect(Screen.width * 0, Screen.height * (0.1f), Screen.width * 0.5f, Screen.height * 0.09f), "----- Visible Targets -----");

			//Change between scale by distance variable
			if(GUI.Button(new Rect(Screen.width * 0, Screen.height * (0.2f), Screen.width * 0.48f, Screen.height * 0.09f), "Scale By Distance:" + (!managerHUD.hudConfigurationList[0].targetVisible._scaleByDistance ? " OFF " : " ON ")))
			{
				managerHUD.hudConfigurationList[0].targetVisible._scaleByDistance = !managerHUD.hudConfigurationList[0].targetVisible._scaleByDistance;
			}

			//Change the index for Scale type.
			if(GUI.Button(new Rect(Screen.width * 0, Screen.height * (0.3f), Screen.width * 0.48f, Screen.height * 0.09f), "Scale Type:" + managerHUD.hudConfigurationList[0].targetVisible._scaleType))
			{
				int oldID = (int)managerHUD.hudConfigurationList[0].targetVisible._scaleType;
				// The cycle only visits values 0 to 3 and wraps from 3 back to 0. The divisor must
				// match the number of consecutive ScaleType values starting at 0.
				managerHUD.hudConfigurationList[0].targetVisible._scaleType = (ScaleType)(((oldID + 1) % 4));
			}

			//Change between dynamic colors variable
			if(GUI.Button(new Rect(Screen.width * 0, Screen.height * (0.4f), Screen.width * 0.48f, Screen.height * 0.09f), "Dynamic Colors:" + (!managerHUD.hudConfigurationList[0].targetVisible._dynamicColors ? " OFF " : " ON ")))
			{
				managerHUD.hudConfigurationList[0].targetVisible._dynamicColors = !managerHUD.hudConfigurationList[0].targetVisible._dynamicColors;
			}

			//Change between reversed scaling variable
			if(GUI.Button(new Rect(Screen.width * 0, Screen.height * (0.5f), Screen.width * 0.48f, Screen.height * 0.09f), "Reverse Scaling:" + (!managerHUD.hudConfigurationList[0].targetVisible._reversedScaling ? " OFF " : " ON ")))
			{
				managerHUD.hudConfigurationList[0].targetVisible._reversedScaling = !managerHUD.hudConfigurationList[0].targetVisible._reversedScaling;
			}

			//Change the index for Rotation type.
			if(GUI.Button(new Rect(Screen.width * 0, Screen.height * (0.6f), Screen.width * 0.48f, Screen.height * 0.09f), "Rotation Type:" + managerHUD.hudConfigurationList[0].targetVisible._rotationType))
			{
				int oldID = (int)managerHUD.hudConfigurationList[0].targetVisible._rotationType;
				// The cycle only visits values 0 to 2 and wraps from 2 back to 0. The divisor must
				// match the number of consecutive RotationType values starting at 0.
				managerHUD.hudConfigurationList[0].targetVisible._rotationType = (RotationType)(((oldID + 1) % 3));
			}

			GUI.Label(new Rect(Screen.width * 0.06f, Screen.height * (0.7f), Screen.width * 0.35f, Screen.height * 0.09f), managerHUD.hudConfigurationList[0].targetVisible._boundDistance.x + " Distance " + managerHUD.hudConfigurationList[0].targetVisible._boundDistance.y);
			
			//Adjust minimum distance boundary
			if(GUI.Button(new Rect(Screen.width * 0, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "+"))
			{
				// In _boundDistance, x is the minimum and y is the maximum. These buttons do not
				// keep x at or below y.
				managerHUD.hudConfigurationList[0].targetVisible._boundDistance.x += 1;
			}
			if(GUI.Button(new Rect(Screen.width * 0.07f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "-"))
			{
				managerHUD.hudConfigurationList[0].targetVisible._boundDistance.x -= 1;
			}
			
			//Adjust maximum distance boundary
			if(GUI.Button(new Rect(Screen.width * 0.35f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "+"))
			{
				managerHUD.hudConfigurationList[0].targetVisible._boundDistance.y += 1;
			}
			if(GUI.Button(new Rect(Screen.width * 0.42f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "-"))
			{
				managerHUD.hudConfigurationList[0].targetVisible._boundDistance.y -= 1;
			}
			

			GUI.Label(new Rect(Screen.width * 0.06f, Screen.height * (0.8f), Screen.width * 0.35f, Screen.height * 0.09f), managerHUD.hudConfigurationList[0].targetVisible._boundScale.x + " Scale " + managerHUD.hudConfigurationList[0].targetVisible._boundScale.y);

			//Adjust minimum scale boundary
			if(GUI.Button(new Rect(Screen.width * 0, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "+"))
			{
				// Steps of 0.1 accumulate float rounding, so the label can show values such as
				// 0.3000001 after a few clicks.
				managerHUD.hudConfigurationList[0].targetVisible._boundScale.x += 0.1f;
			}
			if(GUI.Button(new Rect(Screen.width * 0.07f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "-"))
			{
				managerHUD.hudConfigurationList[0].targetVisible._boundScale.x -= 0.1f;
			}
			
			//Adjust maximum scale boundary
			if(GUI.Button(new Rect(Screen.width * 0.35f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "+"))
			{
				managerHUD.hudConfigurationList[0].targetVisible._boundScale.y += 0.1f;
			}
			if(GUI.Button(new Rect(Screen.width * 0.42f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "-"))
			{
				managerHUD.hudConfigurationList[0].targetVisible._boundScale.y -= 0.1f;
			}

			//Change the texture of the current target
			if(GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.9f, Screen.width * 0.3f, Screen.height * 0.09f), "Change Texture"))
			{
				// The texture at the current index is applied first and the index advances
				// afterward, so the first click applies element 0. The array needs at least one
				// entry for this indexing and the modulo below.
				managerHUD.hudConfigurationList[0].targetVisible._texture = texturesVisible[texturesVisibleSelected];
				texturesVisibleSelected = (texturesVisibleSelected + 1) % texturesVisible.Length;
			}
				
			//
			//------------ Target invisible ------------
			//
				
			GUI.Label(new Rect(Screen.width * 0.5f, Screen.height * (0.1f), Screen.width * 0.5f, Screen.height * 0.09f), "----- Invisible Targets -----");
				
			//Change between scale by distance variable
			if(GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * (0.2f), Screen.width * 0.48f, Screen.height * 0.09f), "Scale By Distance:" + (!managerHUD.hudConfigurationList[0].targetInvisible._scaleByDistance ? " OFF " : " ON ")))
			{
				managerHUD.hudConfigurationList[0].targetInvisible._scaleByDistance = !managerHUD.hudConfigurationList[0].targetInvisible._scaleByDistance;
			}
				
			//Change the index for Scale type.
			if(GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * (0.3f), Screen.width * 0.48f, Screen.height * 0.09f), "Scale Type:" + managerHUD.hudConfigurationList[0].targetInvisible._scaleType))
			{
				int oldID = (int)managerHUD.hudConfigurationList[0].targetInvisible._scaleType;
				managerHUD.hudConfigurationList[0].targetInvisible._scaleType = (ScaleType)(((oldID + 1) % 4));
			}
				
			//Change between dynamic colors variable
			if(GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * (0.4f), Screen.width * 0.48f, Screen.height * 0.09f), "Dynamic Colors:" + (!managerHUD.hudConfigurationList[0].targetInvisible._dynamicColors ? " OFF " : " ON ")))
			{
				managerHUD.hudConfigurationList[0].targetInvisible._dynamicColors = !managerHUD.hudConfigurationList[0].targetInvisible._dynamicColors;
			}
				
			//Change between reversed scaling variable
			if(GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * (0.5f), Screen.width * 0.48f, Screen.height * 0.09f), "Reverse Scaling:" + (!managerHUD.hudConfigurationList[0].targetInvisible._reversedScaling ? " OFF " : " ON ")))
			{
				managerHUD.hudConfigurationList[0].targetInvisible._reversedScaling = !managerHUD.hudConfigurationList[0].targetInvisible._reversedScaling;
			}
				
			//Change the index for Rotation type.
			if(GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * (0.6f), Screen.width * 0.48f, Screen.height * 0.09f), "Rotation Type:" + managerHUD.hudConfigurationList[0].targetInvisible._rotationType))
			{
				int oldID = (int)managerHUD.hudConfigurationList[0].targetInvisible._rotationType;
				managerHUD.hudConfigurationList[0].targetInvisible._rotationType = (RotationType)(((oldID + 1) % 3));
			}
				
			GUI.Label(new Rect(Screen.width * 0.58f, Screen.height * (0.7f), Screen.width * 0.35f, Screen.height * 0.09f), managerHUD.hudConfigurationList[0].targetInvisible._boundDistance.x + " Distance " + managerHUD.hudConfigurationList[0].targetInvisible._boundDistance.y);
				
			//Adjust minimum distance boundary
			if(GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "+"))
			{
				// In _boundDistance, x is the minimum and y is the maximum. These buttons do not
				// keep x at or below y.
				managerHUD.hudConfigurationList[0].targetInvisible._boundDistance.x += 1;
			}
			if(GUI.Button(new Rect(Screen.width * 0.59f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "-"))
			{
				managerHUD.hudConfigurationList[0].targetInvisible._boundDistance.x -= 1;
			}
			
			//Adjust maximum distance boundary
			if(GUI.Button(new Rect(Screen.width * 0.87f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "+"))
			{
				managerHUD.hudConfigurationList[0].targetInvisible._boundDistance.y += 1;
			}
			if(GUI.Button(new Rect(Screen.width * 0.94f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "-"))
			{
				managerHUD.hudConfigurationList[0].targetInvisible._boundDistance.y -= 1;
			}
			
			
			GUI.Label(new Rect(Screen.width * 0.58f, Screen.height * (0.8f), Screen.width * 0.35f, Screen.height * 0.09f), managerHUD.hudConfigurationList[0].targetInvisible._boundScale.x + " Scale " + managerHUD.hudConfigurationList[0].targetInvisible._boundScale.y);
				
			//Adjust minimum scale boundary
			if(GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "+"))
			{
				managerHUD.hudConfigurationList[0].targetInvisible._boundScale.x += 0.1f;
			}
			if(GUI.Button(new Rect(Screen.width * 0.59f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "-"))
			{
				managerHUD.hudConfigurationList[0].targetInvisible._boundScale.x -= 0.1f;
			}
			
			//Adjust maximum scale boundary
			if(GUI.Button(new Rect(Screen.width * 0.87f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "+"))
			{
				managerHUD.hudConfigurationList[0].targetInvisible._boundScale.y += 0.1f;
			}
			if(GUI.Button(new Rect(Screen.width * 0.94f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "-"))
			{
				managerHUD.hudConfigurationList[0].targetInvisible._boundScale.y -= 0.1f;
			}
				
			//Change the texture of the current target
			if(GUI.Button(new Rect(Screen.width * 0.6f, Screen.height * 0.9f, Screen.width * 0.3f, Screen.height * 0.09f), "Change Texture"))
			{
				// The texture at the current index is applied first and the index advances
				// afterward, so the first click applies element 0. The array needs at least one
				// entry for this indexing and the modulo below.
				managerHUD.hudConfigurationList[0].targetInvisible._texture = texturesInvisible[texturesInvisibleSelected];
				texturesInvisibleSelected = (texturesInvisibleSelected + 1) % texturesInvisible.Length;
			}
		}

		//Exit button
		if(GUI.Button(new Rect(Screen.width * 0.91f, Screen.height * 0.01f, Screen.width * 0.08f, Screen.height * 0.09f), "Exit"))
		{
			// timeScale is global and survives a scene load. Resetting it here keeps the menu
			// scene from starting frozen when the game was exited while paused.
			Time.timeScale = 1;
			Application.LoadLevel(stringMainMenuToExit);
		}

		//Switch debug button
		if(GUI.Button(new Rect(Screen.width * 0.61f, Screen.height * 0.01f, Screen.width * 0.3f, Screen.height * 0.09f), "Debug:" + (!isDebugScreen ? " OFF " : " ON ")))
		{
			isDebugScreen = !isDebugScreen;
		}

		//Pause-Resume game button
		if(GUI.Button(new Rect(Screen.width * 0.48f, Screen.height * 0.01f, Screen.width * 0.13f, Screen.height * 0.09f), (!isPaused ? " Pause " : " Resume ")))
		{
			PauseResumeGame();
		}

		//Display FPS
		GUI.Label(new Rect(Screen.width * 0.0f, Screen.height * 0.93f, Screen.width * 0.10f, Screen.height * 0.07f), string.Format("{0:F2}",framePerSecond));
	}

	/// <summary>
	/// Use this function to switch between pause and play option.
	/// </summary>
	public void PauseResumeGame()
	{
		isPaused = !isPaused;
		// This only scales game time. OnGUI keeps running, so the Resume button still responds
		// while timeScale is 0.
		Time.timeScale = (isPaused ? 0 : 1);
	}
}
