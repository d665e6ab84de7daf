/*
 * Sets up a store card from a store item. The price text depends on the sponsor, an unavailable
 * item gets a disabled overlay, and the colours and icons follow the sponsor and the gold or
 * energy pack type. An unavailable item without a video sponsor starts a countdown that is
 * rewritten every second until the card is disabled, when OnDisable cancels it. A promoted card
 * also shows the amount multiplied by StoreManager.PromotionMultiplier.
 */
using System;
using UnityEngine;

public class StoreCardHandler : StoreCardInterface {
	public GameObject DisabledObject;
	public UILabel DisabledText;	
	public UISprite Background;	
	public UISprite BigIcon;
	public UISprite SmallIcon;
	public UISprite SponsorIcon;
	public UILabel AmonthLabel;
	public UILabel PriceLabel;	
	
	public UISprite PromotionSprite;
	public UILabel PromotionLabel;	
	public GameObject PromotionObject;
	
	void OnDisable(){
		CancelInvoke();	
	}
	
	/// <summary>
	/// The item goes into the inherited StoreItemInside first, because UpdateDisabledTime reads it
	/// later on every tick.
	/// </summary>
	public void InitWithStoreItem(StoreManager.StoreItemObject item , bool promotion = false){
		this.PromotionActive = promotion;
		this.StoreItemInside = item;
		
		// Only unsponsored items show a real formatted price. FacebookFriend shows a per-invite
		// label, and every other sponsor shows a free label.
		if(item.Sponsor == StoreManager.StoreItemObject.SponsorType.None){
			PriceLabel.text = StoreItemInside.GetFormatedPrice();
		}else{
			if(item.Sponsor == StoreManager.StoreItemObject.SponsorType.FacebookFriend)
				PriceLabel.text =  Localization.Get("Per invite");
			else
				PriceLabel.text =  Localization.Get("Free");
		}
		// Everyplay items show a fixed no-video text. Other unavailable items start a reshare
		// countdown at once and repeat it every second.
		if(!item.Available){
			DisabledObject.SetActive(true);
			if(item.Sponsor == StoreManager.StoreItemObject.SponsorType.Everyplay){
				DisabledText.text = Localization.Get("NoVideoLeft");
            }
            else
            {
				InvokeRepeating("UpdateDisabledTime",0,1);
            }
		}		
		
		AmonthLabel.text = item.Amonth + "";
		
		switch(item.Sponsor){
			case StoreManager.StoreItemObject.SponsorType.Everyplay: 
				SponsorIcon.spriteName = "IconEveryplay"; 
				Background.color = Singleton<StoreHandler>.Instance.EveryplayCardColor; 
				break;
			case StoreManager.StoreItemObject.SponsorType.Facebook: 
				SponsorIcon.spriteName = "IconFacebook"; 
				Background.color = Singleton<StoreHandler>.Instance.FacebookCardColor; 
				break;
			case StoreManager.StoreItemObject.SponsorType.FacebookFriend: 
				SponsorIcon.spriteName = "IconFacebook";                 
				Background.color = Singleton<StoreHandler>.Instance.FacebookCardColor; 
				break;
			case StoreManager.StoreItemObject.SponsorType.Twitter: 
				SponsorIcon.spriteName = "IconTwitter"; 
				Background.color = Singleton<StoreHandler>.Instance.TwitterCardColor; 
				break;				
			// Unsponsored items hide the sponsor icon. Their background is the gold colour for
			// gold packs and the energy colour for any other type.
			default: 
				SponsorIcon.enabled = false; 
				if(StoreItemInside.Type == StoreManager.StoreItemObject.StoreItemType.GoldPack)
					Background.color = Singleton<StoreHandler>.Instance.GoldCardColor;
				else
					Background.color = Singleton<StoreHandler>.Instance.EnergyCardColor; 
				break;				
		}
		
		BigIcon.spriteName = item.ImageSpriteName;
		
		// Types other than GoldPack and EnergyPack leave SmallIcon and the amount colour as they
		// were.
		switch(StoreItemInside.Type){
			case StoreManager.StoreItemObject.StoreItemType.GoldPack: SmallIcon.spriteName = "01IconCoin"; AmonthLabel.color = Singleton<StoreHandler>.Instance.GoldFontColor; break;
			case StoreManager.StoreItemObject.StoreItemType.EnergyPack: SmallIcon.spriteName = "01IconEnergy"; AmonthLabel.color = Singleton<StoreHandler>.Instance.EnergyFontColor; break;
		}

		PromotionObject.SetActive(promotion);
		if(promotion){
			// The promoted amount is the base amount times the multiplier; for example, 100 with a
			// multiplier of 2 shows 200.
			PromotionLabel.text = (item.Amonth * StoreManager.PromotionMultiplier) + "";
			PromotionSprite.spriteName = StoreItemInside.Type == StoreManager.StoreItemObject.StoreItemType.GoldPack? "01IconCoin":"01IconEnergy" ;		
		}		
		
		// Resizes BigIcon to the native size of the sprite it was just given.
		BigIcon.MakePixelPerfect();
	}
	
	void UpdateDisabledTime(){		
		// Hours come from TotalHours, so spans longer than a day keep adding hours. For example, 1
		// day 2 h 5 min 9 s shows 26:05:09.
		TimeSpan ts = StoreItemInside.DaysLeftForReshare;
		DisabledText.text = Localization.Get("ShareLater") + "\n" + ((int) ts.TotalHours).ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
	}	
}
