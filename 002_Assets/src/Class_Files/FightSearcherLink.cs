/// <summary>
/// Publishes the inspector-set handler through the static VersusHandle once Start runs.
/// </summary>
public class FightSearcherLink : Singleton<FightSearcherLink>
{
	public VersusMainHandler VersusHandleL;

	public static VersusMainHandler VersusHandle;

	private void Start()
	{
		VersusHandle = VersusHandleL;
	}
}
