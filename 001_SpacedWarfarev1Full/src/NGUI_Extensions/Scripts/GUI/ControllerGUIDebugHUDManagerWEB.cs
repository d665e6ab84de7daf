/*
 * Draws an immediate-mode overlay with Unity's OnGUI that lets the user tune, while the game runs,
 * the settings of the HUDManagerWEB instance fetched once in Start, for visible and for invisible
 * targets. Update keeps a rolling frames-per-second figure that OnGUI prints in the bottom-left
 * corner. A top bar with Exit, the debug-panel toggle and Pause/Resume is drawn every pass, while
 * the tuning panel appears only while isDebugScreen is true. Pausing works through Time.timeScale,
 * which both PauseResumeGame and the Exit button write.
 */
using System;
using UnityEngine;
[Serializable]
public class ControllerGUIDebugHUDManagerWEB : MonoBehaviour
{
	/// <summary>
	/// Scene name handed to Application.LoadLevel by the Exit button.
	/// </summary>
	public	string	stringMainMenuToExit = "01 MainMenu";
	/// <summary>
	/// When true, OnGUI draws the tuning panel under the top bar; the Debug button flips it.
	/// </summary>
	public	bool	isDebugScreen;
	/// <summary>
	/// Tracks whether PauseResumeGame last set Time.timeScale to 0, and picks the Pause or Resume
	/// label.
	/// </summary>
	public	bool	isPaused;
	/// <summary>
	/// Cycled onto the visible-target settings by the left Change Texture button; it needs at least
	/// one entry, because the button indexes it and takes its length as a modulus.
	/// </summary>
	public	Texture2D[]	texturesVisible;
	/// <summary>
	/// Index of the texture the next click applies; it starts at 0, so the first click applies the
	/// first element.
	/// </summary>
	private	int	texturesVisibleSelected;
	public	Texture2D[]	texturesInvisible;
	private	int	texturesInvisibleSelected;
	private	HUDManagerWEB	managerHUD;
	/// <summary>
	/// How often, in seconds of Time.deltaTime, the shown FPS value is refreshed.
	/// </summary>
	private	float	updateInterval = 0.5f;
	/// <summary>
	/// Sum of per-frame rates (timeScale / deltaTime) in the current interval; frames counts how
	/// many were added.
	/// </summary>
	private	float	accum;
	private	int	frames;
	/// <summary>
	/// Starts at 0, so the very first Update publishes a reading taken from a single frame.
	/// </summary>
	private	float	timeleft;
	private	float	framePerSecond;
	public	GUISkin	skinSmallScreen;
	public	GUISkin	skinBigScreen;
	private	bool	isBigScreen;
	public	virtual	void	Start()
	{
		// Checked once, so resizing later keeps the skin chosen here.
		isBigScreen = (Screen.width > 500 ? true : false);
		// OnGUI reads and writes this instance on every pass, so all panel controls depend on this
		// lookup.
		managerHUD = HUDManagerWEB.GetInstance();
	}
	public	virtual	void	Update()
	{
		// With timeScale at 0 (paused) deltaTime is 0; returning here avoids dividing by zero and
		// leaves the last FPS reading frozen until play resumes.
		if ( Time.deltaTime == 0 ) return;
		timeleft -= Time.deltaTime;
		// Example: at timeScale 1 and deltaTime 0.02, each frame adds 50.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		// Example: about 25 frames of 0.02 s use up the half second, accum reaches 1250, and
		// framePerSecond becomes 1250 / 25 = 50; the counters then reset for the next interval.
		if ( ! ( timeleft > 0 ) )
		{
			framePerSecond = accum / frames;
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}
	public	virtual	void	OnGUI()
	{
		// The skin is set on every pass before anything is drawn, so all controls below use it.
		GUI.skin = ( ! isBigScreen ? skinSmallScreen : skinBigScreen );
		if ( isDebugScreen )
		{
			// Every Rect is a fraction of Screen.width and Screen.height, so the layout scales
			// with resolution; the left half (x up to 0.48) edits targetVisible, the right half (x
			// from 0.52) edits targetInvisible.
			GUI.Label(new Rect(Screen.width * 0, Screen.height * 0, Screen.width * 0.35f, Screen.height * 0.1f), "# Max Items to Target: " + managerHUD.maxItemsToShow);
			// Each click changes the count by exactly one.
			if ( GUI.Button(new Rect(Screen.width * 0.35f, Screen.height * 0.025f, Screen.width * 0.05f, Screen.height * 0.05f), "+") )
			{
				managerHUD.maxItemsToShow++;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.42f, Screen.height * 0.025f, Screen.width * 0.05f, Screen.height * 0.05f), "-") )
			{
				managerHUD.maxItemsToShow--;
			}
			GUI.Label(new Rect(Screen.width * 0, Screen.height * 0.1f, Screen.width * 0.5f, Screen.height * 0.09f), "----- Visible Targets -----");
			if ( GUI.Button(new Rect(Screen.width * 0, Screen.height * 0.2f, Screen.width * 0.48f, Screen.height * 0.09f), "Scale By Distance:" + ( ! managerHUD.targetVisible._scaleByDistance ? " OFF " : " ON ")) )
			{
				managerHUD.targetVisible._scaleByDistance = ! managerHUD.targetVisible._scaleByDistance;
			}
			if ( GUI.Button(new Rect(Screen.width * 0, Screen.height * 0.3f, Screen.width * 0.48f, Screen.height * 0.09f), "Scale Type:" + managerHUD.targetVisible._scaleType) )
			{
				// Wraps through the four ScaleType members: Exponential (3) + 1 = 4, and 4 % 4 = 0
				// brings it back to Linear.
				managerHUD.targetVisible._scaleType = ( ScaleType )( ( ( int )managerHUD.targetVisible._scaleType + 1 ) % 4 );
			}
			if ( GUI.Button(new Rect(Screen.width * 0, Screen.height * 0.4f, Screen.width * 0.48f, Screen.height * 0.09f), "Dynamic Colors:" + ( ! managerHUD.targetVisible._dynamicColors ? " OFF " : " ON ")) )
			{
				managerHUD.targetVisible._dynamicColors = ! managerHUD.targetVisible._dynamicColors;
			}
			if ( GUI.Button(new Rect(Screen.width * 0, Screen.height * 0.5f, Screen.width * 0.48f, Screen.height * 0.09f), "Reverse Scaling:" + ( ! managerHUD.targetVisible._reversedScaling ? " OFF " : " ON ")) )
			{
				managerHUD.targetVisible._reversedScaling = ! managerHUD.targetVisible._reversedScaling;
			}
			if ( GUI.Button(new Rect(Screen.width * 0, Screen.height * 0.6f, Screen.width * 0.48f, Screen.height * 0.09f), "Rotation Type:" + managerHUD.targetVisible._rotationType) )
			{
				// Wraps through the three RotationType members: RotateConstantly (2) + 1 = 3, and
				// 3 % 3 = 0 gives NoneRotating.
				managerHUD.targetVisible._rotationType = ( RotationType )( ( ( int )managerHUD.targetVisible._rotationType + 1 ) % 3 );
			}

			// Shows _boundDistance x and y; the +/- pair on the left edits x and the pair on the
			// right edits y, in steps of 1.
			GUI.Label(new Rect(Screen.width * 0.06f, Screen.height * 0.7f, Screen.width * 0.35f, Screen.height * 0.09f), managerHUD.targetVisible._boundDistance.x + " Distance " + managerHUD.targetVisible._boundDistance.y);
			if ( GUI.Button(new Rect(Screen.width * 0, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "+") )
			{
				managerHUD.targetVisible._boundDistance.x++;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.07f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "-") )
			{
				managerHUD.targetVisible._boundDistance.x--;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.35f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "+") )
			{
				managerHUD.targetVisible._boundDistance.y++;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.42f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "-") )
			{
				managerHUD.targetVisible._boundDistance.y--;
			}
			// Same layout as the distance row, but x and y move in steps of 0.1; being floats,
			// repeated steps can show rounding in this label.
			GUI.Label(new Rect(Screen.width * 0.06f, Screen.height * 0.8f, Screen.width * 0.35f, Screen.height * 0.09f), managerHUD.targetVisible._boundScale.x + " Scale " + managerHUD.targetVisible._boundScale.y);
			if ( GUI.Button(new Rect(Screen.width * 0, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "+") )
			{
				managerHUD.targetVisible._boundScale.x += 0.1f;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.07f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "-") )
			{
				managerHUD.targetVisible._boundScale.x -= 0.1f;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.35f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "+") )
			{
				managerHUD.targetVisible._boundScale.y += 0.1f;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.42f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "-") )
			{
				managerHUD.targetVisible._boundScale.y -= 0.1f;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.1f, Screen.height * 0.9f, Screen.width * 0.3f, Screen.height * 0.09f), "Change Texture") )
			{
				// Applies the current index and then advances it; with three textures, clicks
				// apply elements 0, 1, 2, 0 and so on.
				managerHUD.targetVisible._texture = texturesVisible[texturesVisibleSelected];
				texturesVisibleSelected = (texturesVisibleSelected + 1) % texturesVisible.Length;
			}

			// The right column repeats every left-column control against targetInvisible, with x
			// positions shifted by about half the screen.
			GUI.Label(new Rect(Screen.width * 0.5f, Screen.height * 0.1f, Screen.width * 0.5f, Screen.height * 0.09f), "----- Invisible Targets -----");
			if ( GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * 0.2f, Screen.width * 0.48f, Screen.height * 0.09f), "Scale By Distance:" + ( ! managerHUD.targetInvisible._scaleByDistance ? " OFF " : " ON ")) )
			{
				managerHUD.targetInvisible._scaleByDistance = ! managerHUD.targetInvisible._scaleByDistance;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * 0.3f, Screen.width * 0.48f, Screen.height * 0.09f), "Scale Type:" + managerHUD.targetInvisible._scaleType) )
			{
				managerHUD.targetInvisible._scaleType = ( ScaleType )( ( ( int )managerHUD.targetInvisible._scaleType + 1 ) % 4 );
			}
			if ( GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * 0.4f, Screen.width * 0.48f, Screen.height * 0.09f), "Dynamic Colors:" + ( ! managerHUD.targetInvisible._dynamicColors ? " OFF " : " ON ")) )
			{
				managerHUD.targetInvisible._dynamicColors = ! managerHUD.targetInvisible._dynamicColors;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * 0.5f, Screen.width * 0.48f, Screen.height * 0.09f), "Reverse Scaling:" + ( ! managerHUD.targetInvisible._reversedScaling ? " OFF " : " ON ")) )
			{
				managerHUD.targetInvisible._reversedScaling = ! managerHUD.targetInvisible._reversedScaling;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * 0.6f, Screen.width * 0.48f, Screen.height * 0.09f), "Rotation Type:" + managerHUD.targetInvisible._rotationType) )
			{
				managerHUD.targetInvisible._rotationType = ( RotationType )( ( ( int )managerHUD.targetInvisible._rotationType + 1 ) % 3 );
			}

			GUI.Label(new Rect(Screen.width * 0.58f, Screen.height * 0.7f, Screen.width * 0.35f, Screen.height * 0.09f), managerHUD.targetInvisible._boundDistance.x + " Distance " + managerHUD.targetInvisible._boundDistance.y);
			if ( GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "+") )
			{
				managerHUD.targetInvisible._boundDistance.x++;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.59f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "-") )
			{
				managerHUD.targetInvisible._boundDistance.x--;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.87f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "+") )
			{
				managerHUD.targetInvisible._boundDistance.y++;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.94f, Screen.height * 0.725f, Screen.width * 0.05f, Screen.height * 0.05f), "-") )
			{
				managerHUD.targetInvisible._boundDistance.y--;
			}
			GUI.Label(new Rect(Screen.width * 0.58f, Screen.height * 0.8f, Screen.width * 0.35f, Screen.height * 0.09f), managerHUD.targetInvisible._boundScale.x + " Scale " + managerHUD.targetInvisible._boundScale.y);

			if ( GUI.Button(new Rect(Screen.width * 0.52f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "+") )
			{
				managerHUD.targetInvisible._boundScale.x += 0.1f;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.59f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "-") )
			{
				managerHUD.targetInvisible._boundScale.x -= 0.1f;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.87f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "+") )
			{
				managerHUD.targetInvisible._boundScale.y += 0.1f;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.94f, Screen.height * 0.825f, Screen.width * 0.05f, Screen.height * 0.05f), "-") )
			{
				managerHUD.targetInvisible._boundScale.y -= 0.1f;
			}
			if ( GUI.Button(new Rect(Screen.width * 0.6f, Screen.height * 0.9f, Screen.width * 0.3f, Screen.height * 0.09f), "Change Texture") )
			{
				// Uses its own index and array, so cycling here does not move the visible-target
				// selection.
				managerHUD.targetInvisible._texture = texturesInvisible[texturesInvisibleSelected];
				texturesInvisibleSelected = (texturesInvisibleSelected + 1) % texturesInvisible.Length;
			}
		}

		// These top-bar buttons sit outside the isDebugScreen branch, so they are drawn on every
		// pass.
		if ( GUI.Button(new Rect(Screen.width * 0.91f, Screen.height * 0.01f, Screen.width * 0.08f, Screen.height * 0.09f), "Exit") )
		{
			// Time.timeScale carries over to the loaded scene, so it is reset first; leaving while
			// paused would otherwise open the menu frozen.
			Time.timeScale = 1;
			Application.LoadLevel(stringMainMenuToExit);
		}
		if ( GUI.Button(new Rect(Screen.width * 0.61f, Screen.height * 0.01f, Screen.width * 0.3f, Screen.height * 0.09f), "Debug:" + ( ! isDebugScreen ? " OFF " : " ON ")) )
		{
			isDebugScreen = ! isDebugScreen;
		}
		// The label names the action a click performs: Pause while running, Resume while paused.
		if ( GUI.Button(new Rect(Screen.width * 0.48f, Screen.height * 0.01f, Screen.width * 0.13f, Screen.height * 0.09f), ( ! isPaused ? " Pause " : " Resume ")) )
		{
			PauseResumeGame();
		}

		// Printed with two decimals; the value only changes once per update interval.
		GUI.Label(new Rect(Screen.width * 0, Screen.height * 0.93f, Screen.width * 0.1f, Screen.height * 0.07f), string.Format("{0:F2}", framePerSecond));
	}
	/// <summary>
	/// Flips isPaused and sets timeScale to 0 or 1 to match; two calls return to the starting
	/// state, and Update skips the zero-delta frames in between.
	/// </summary>
	public	virtual	void	PauseResumeGame()
	{
		isPaused = ! isPaused;
		Time.timeScale = ( ! isPaused ? 1 : 0 );
	}
	public	virtual	void	Main()
	{
	}
}
