// Egg Fight's scene "Loading" (see EggFightScenes.cs).
using UnityEngine;

public static partial class EggFightScenes
{
	static void BuildLoading() { }
}
