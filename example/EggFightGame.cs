// Egg Fight's scene "Game" (see EggFightScenes.cs).
using UnityEngine;

public static partial class EggFightScenes
{
	static void BuildGame() { }
}
