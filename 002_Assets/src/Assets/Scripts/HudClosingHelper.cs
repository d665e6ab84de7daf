/*
 * Shows HudComonent when a match starts and hides it when one ends. It subscribes in Start and
 * unsubscribes in OnDestroy, so a destroyed instance leaves both events.
 */
using UnityEngine;

public class HudClosingHelper : Singleton < HudClosingHelper >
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
