// The studio's own namespace. EggRaceData imports it but uses nothing from it (RaceTypes is global);
// this marker only lets the namespace exist.
namespace CyrolorCode
{
	internal static class NamespaceMarker
	{
	}
}
