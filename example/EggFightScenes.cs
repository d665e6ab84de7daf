// Egg Fight's scenes (002), built in code as their scene files would hold them. Build order as the game's
// Scenes enum: the loading scene (with the managers that live across scenes), the main menu, the fight.
using UnityEngine;

public static partial class EggFightScenes
{
	public const string Loading = "LoadingFromMenuToGame", Menu = "MainMenu01", Game = "GameScene01";

	public static void Register()
	{
		Player.RegisterScene(Loading, BuildLoading);
		Player.RegisterScene(Menu, BuildMenu);
		Player.RegisterScene(Game, BuildGame);
	}
}
