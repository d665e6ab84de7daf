/// <summary>
/// What a race card shows: locked by level, to be bought, bought (with or without a chosen egg), or coming soon.
/// </summary>
public enum EggItemStatus
{
	Locked,
	UnlockedNotBought,
	/// <summary>
	/// Both CharacterSelection values mean the race is already bought.
	/// </summary>
	CharacterSelectionNothingSelected,
	/// <summary>
	/// Bought, with an egg chosen.
	/// </summary>
	CharacterSelectionSelected,
	ComingSoon
}
