// The namespace of this folder. EggSuperPowerController imports it but uses nothing from it;
// this marker only lets the namespace exist.
namespace Assets.Scripts
{
	internal static class NamespaceMarker
	{
	}
}
