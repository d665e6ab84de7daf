/// <summary>
/// The scenes in build order: the value is the scene's build index (Application.loadedLevel).
/// </summary>
public enum Scenes
{
	LoadingFromMenuToGame,	// "LoadingFromMenuToGame", the first scene, with the managers
	MainMenu,				// "MainMenu01"
	GameScene				// "GameScene01"
}
