/*
 * Fills the fight screen's two avatar slots once at start. Ours comes from FacebookManager's
 * picture and full name. The opponent's comes from the current opponent's picture and first name.
 * In Endless mode the opponent slot shows OfflineOpponentIcons at index 6 and a localized name
 * instead.
 */
using UnityEngine;

public class FightAvatarHandler : MonoBehaviour {
    public UITexture AvatarOpponent;
    public UITexture AvatarUs;
    public UILabel LabelOpponent;
    public UILabel LabelUs;

    // Use this for initialization
    void Start() 
    {
        AvatarUs.mainTexture = FacebookManager.ProfilePic;
        LabelUs.text = FacebookManager.FullName;

        OpponentHolder opponent = Singleton<OpponentManager>.Instance.CurrentOpponent;
        if (MatchManager.CurrentGameMode == MatchManager.GameType.Endless)
        {
	        AvatarOpponent.mainTexture = Singleton<OpponentManager>.Instance.OfflineOpponentIcons[6];	
			LabelOpponent.text = Localization.Get("EndlessProfileName");
		}
		else
		{
	        AvatarOpponent.mainTexture = opponent.ProfilePic;	
			LabelOpponent.text = opponent.FirstName;
		}
        
    }     
}
