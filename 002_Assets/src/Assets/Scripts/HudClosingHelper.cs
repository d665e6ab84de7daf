using UnityEngine;

public class HudCloseingHelper : Singleton < HudCloseingHelper >
{
    public GameObject HudComonent;

	// Use this for initialization
	void Start () 
	{
		GameEventManager.MatchStarted += HandleMatchStarted;
        GameEventManager.MatchEnd += HandleMatchEnd;
	}

	void HandleMatchEnd()
	{
        HudComonent.SetActive(false);           
	}

    void HandleMatchStarted()
    {
        HudComonent.SetActive(true);
    }

    void OnDestroy()
    {
        GameEventManager.MatchStarted -= HandleMatchStarted;
        GameEventManager.MatchEnd -= HandleMatchEnd;
    }
	
}
