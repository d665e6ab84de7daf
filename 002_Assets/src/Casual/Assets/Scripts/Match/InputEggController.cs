/*
 * Turns player input into dive-and-kick jumps on the EggController of this object's parent. The
 * control scheme is fixed, so the control-name and change-control statics return a constant or do
 * nothing. Awake publishes the instance those statics use, and ControllerIsPaused suppresses all
 * input.
 */
using UnityEngine;

public class InputEggController : MonoBehaviour
{
	/// <summary>
	/// Enabled controls
	/// </summary>
    public enum EggControlType
    {
        diveAndKick,
        SwipeAndKick,
        TapToScreen,
        NAN
    }

    public EggControlType CurrentControl
    {
        get
        {
            return EggControlType.diveAndKick;
        }
    }
	
	// Fixed Dive and Kick
	private const EggControlType currentControlType = EggControlType.diveAndKick;
	
	private EggController eggControllerToControl;

	public static InputEggController instance = null;
	
	private int lastTouchId = -1;
	public static bool ControllerIsPaused = false;
	
	void Awake()
	{
		instance = this;
	}

	private void Start()
	{
        eggControllerToControl = transform.parent.GetComponent<EggController>();
	}
	
	void OnDestroy()
	{
	}

	private void Update()
	{
		if(ControllerIsPaused) return;
		JumpControlOnUpdate();
	}
	
	public static string GetCurrentControlName()
	{
		if (instance)
		{
			return instance._GetCurrentControlName();
		}
		else
		{
			return string.Empty;
		}
	}
	
	private string _GetCurrentControlName()
	{
		return "Dive & Kick";
	}
	
	public static void ChangeControl()
	{
		if (instance)
		{
			instance._ChangeControl();
		}
	}
	
	private void _ChangeControl()
	{
	}
	
	private void JumpControlOnUpdate()
	{
		// Touch takes priority: only the first touch that began this frame jumps, with screen x
		// mapped to -1..1 (left edge -1, centre 0, right edge 1). With no touches, Space jumps
		// using the Horizontal axis, which has the same range.
		if (Input.touchCount > 0)
		{
			foreach (var touch in Input.touches)
			{
				if (touch.phase == TouchPhase.Began)
				{
					// Calculate horizontal position on screen space position
					var xPosition = (touch.position.x * 2f) / Screen.width - 1f;
					eggControllerToControl.makeJumpForDiveKick(xPosition);
					break;
				}
			}
		}
		else if (Input.GetKeyDown(KeyCode.Space))
		{
			float xAxisInput = Input.GetAxis("Horizontal");
			eggControllerToControl.makeJumpForDiveKick(xAxisInput);			
		}
	}
}
