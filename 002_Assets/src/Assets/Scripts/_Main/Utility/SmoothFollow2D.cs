using UnityEngine;

/// <summary>
/// The fight camera (the game's version of the wiki's SmoothFollow2D): once the match has started it
/// follows the middle of the two eggs in x and y, catching up in about CameraReaction seconds.
/// A super power can hold it still for a while (StopFollowTarget / StartFollowTarget).
/// </summary>
public class SmoothFollow2D : MonoBehaviour
{
	public float CameraReaction = 0.3f;

	public bool isMatchStarted;

	private static bool followTarget = true;

	private bool offsetTaken;

	private Vector3 offset;

	public static void StopFollowTarget()
	{
		followTarget = false;
	}

	public static void StartFollowTarget()
	{
		followTarget = true;
	}

	private void Start()
	{
		followTarget = true;
	}

	private void LateUpdate()
	{
		if (!isMatchStarted || !followTarget)
		{
			return;
		}
		GameManager game = Singleton<GameManager>.Instance;
		Vector3 middle = (game.EggObjectUser.transform.position + game.EggObjectOpponent.transform.position) / 2f;
		if (!offsetTaken)
		{
			offset = transform.position - middle;
			offsetTaken = true;
		}
		Vector3 goal = middle + offset;
		goal.z = transform.position.z;
		transform.position = Vector3.Lerp(transform.position, goal, Time.deltaTime / CameraReaction);
	}
}
