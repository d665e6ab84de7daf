using UnityEngine;

// Card of one egg: its picture and stats, and (unless told not to) the level it needs or its gold price.
// The card's visual root is child 0 and its Button sits under it, named after the egg ("Chicken No 1");
// the card's GameObject carries a UIPanel.
public class EggCardHandler : MonoBehaviour
{
	public UIButton Button;
	public UITexture EggPicture;
	public UILabel JumpLabel;
	public UILabel DamageLabel;
	public UILabel ArmorLabel;
	public GameObject LockedObject;
	public UILabel LevelNeededLabel;
	public GameObject PriceObject;
	public UILabel PriceLabel;

	private const float ComeInDistance = 800f;

	public int EggCardIndex { get; set; }
	public EggGuyData EggGuyInside { get; private set; }

	public void InitWithEgg(EggGuyData egg, bool showStatus = true)
	{
		EggGuyInside = egg;
		Button.name = egg.ToString();
		EggPicture.mainTexture = egg.EggTexture;
		JumpLabel.text = egg.Jump.ToString();
		DamageLabel.text = egg.Damage.ToString();
		ArmorLabel.text = egg.Armor.ToString();

		LockedObject.SetActive(showStatus && !egg.isUnlocked);
		LevelNeededLabel.text = string.Format(Localization.Get("NeedLevel"), egg.MinLvlRequared);
		PriceObject.SetActive(showStatus && egg.isUnlocked && !egg.isBought);
		PriceLabel.text = egg.Price.ToString();
	}

	public void StartComeInFromBelowAnimation()
	{
		Transform card = transform.GetChild(0);
		Vector3 place = card.localPosition;
		card.localPosition = place + Vector3.down * ComeInDistance;
		iTween.MoveTo(card.gameObject, iTween.Hash("position", place, "islocal", true, "time", 1f, "easetype", "easeOutCubic"));
	}

	public void EggBuyAnimation()
	{
		InitWithEgg(EggGuyInside);
		iTween.ScaleFrom(gameObject, Vector3.one * 1.3f, 0.5f);
	}
}
