/*
 * Serializable HUD settings: targets by tag or object, one marker setup for visible and one for
 * invisible targets, each switchable.
 */
using System;
using UnityEngine;

[Serializable]
public class HUDConfiguration
{
	public string[] targetTags;

	public HUDObject[] targetObjects;

	public HUDTargetWEB targetVisible;

	public HUDTargetWEB targetInvisible;

	public bool isVisibleHUDAvailable = true;

	public bool isInvisibleHUDAvailable = true;

	public int maxItemsToShow = 1;
}
