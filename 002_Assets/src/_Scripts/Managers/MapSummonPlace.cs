// Marker in GameScene01: MapManager puts the arena map under this object.
public class MapSummonPlace : Singleton<MapSummonPlace>
{
}
