/*
 * Shows up to two win markers per player and loads the current map's versus atlas texture into a
 * material. Start draws the initial state and subscribes UpdateWins to MatchEnd. OnDestroy
 * unsubscribes and clears the texture, so neither the handler nor the texture outlives this
 * object. In endless mode the listed objects are hidden.
 */
using UnityEngine;

public class MatchCountShowHandler : Singleton<MatchCountShowHandler>{
	
	public GameObject Player1Win1;
	public GameObject Player1Win2;
	
	public GameObject Player2Win1;
	public GameObject Player2Win2;
	
	public ProfileBarController PlayerHealthBar;
	public ProfileBarController PlayerHealthBarRed;
	
	public ProfileBarController PlayerSuperBar;
	
	public ProfileBarController OpponentHealthBar;
	public ProfileBarController OpponentHealthBarRed;
	
	public ProfileBarController OpponentSuperBar;
	
	public string[] MapVersusAtlasNames;
	
	public Material VersusAtlasMatarial;
	
	public GameObject[] EndlessModeToCloseObj;
	
	void Start () {
		UpdateWins();
		GameEventManager.MatchEnd += UpdateWins;
		// The atlas name is picked by current map index, so MapVersusAtlasNames needs an entry for
		// every map index.
		VersusAtlasMatarial.mainTexture = Resources.Load(MapVersusAtlasNames[Singleton<MapManager>.Instance.CurrentMapIndex]) as Texture;
		
		if (MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
		{
			foreach(GameObject go in EndlessModeToCloseObj)
			{
				go.SetActive(false);
			}
		}
	}
	
	void OnDestroy() {
		VersusAtlasMatarial.mainTexture = null;
		GameEventManager.MatchEnd -= UpdateWins;
	}
	
	void UpdateWins() {
		Player1Win1.SetActive(MatchManager.Instance.Player1WinCount >= 1);
		Player1Win2.SetActive(MatchManager.Instance.Player1WinCount >= 2);
		Player2Win1.SetActive(MatchManager.Instance.Player2WinCount >= 1);
		Player2Win2.SetActive(MatchManager.Instance.Player2WinCount >= 2);
	}
}
