/*
 * Base for store cards: holds the shown item, which only subclasses can set, and a promotion flag.
 */
using UnityEngine;
							 
public class StoreCardInterface : MonoBehaviour {
	
	public StoreManager.StoreItemObject StoreItemInside{get; protected set;}
	public bool PromotionActive = false;
}
