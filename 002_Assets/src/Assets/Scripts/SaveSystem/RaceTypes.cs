/// <summary>
/// The egg races. The order is the one of the race-indexed lists (e.g. FightTextController's super power
/// sounds) and of the saved EggRaceData.RaceType; the names are the races' Localization keys.
/// </summary>
public enum RaceTypes
{
	Chicken,
	Duck,
	Chameleon,
	Parrot,
	Penguin,
	Owl,
	Snake
}
