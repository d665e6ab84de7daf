// Egg Fight's scene "Menu" (see EggFightScenes.cs).
using UnityEngine;

public static partial class EggFightScenes
{
	static void BuildMenu() { }
}
