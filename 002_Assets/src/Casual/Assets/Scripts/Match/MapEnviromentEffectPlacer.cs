/*
 * Sets up map scenery at match start. It publishes the map material so other code can tint it, and
 * on devices that are not low-end it spawns an ambient particle effect on the main camera with a
 * 1-in-5 chance. It also mirrors front-row children horizontally for a connected non-master client
 * before marking them static.
 */
using UnityEngine;

public class MapEnviromentEffectPlacer : MonoBehaviour {
	
	public ParticleSystem EnviromentEffect;
	public GameObject FrontRow;
	
	public Material MyMapMaterial;
	public static Material MapMaterial;
	
	void Start() {
		MapMaterial = MyMapMaterial;
		if(Random.Range(0, 5) == 0 && StoreManager.IsLowEndDevice() == false) {
			ParticleSystem newEnviroment = EnviromentEffect.Spawn();
			newEnviroment.transform.parent = Camera.main.transform;
			newEnviroment.transform.localPosition = new Vector3(0f, 8f, 14f);
		}
		
		for(int i = 0 ; i < FrontRow.transform.childCount; ++i) {
			Transform child = FrontRow.transform.GetChild(i);
			if(NetworkManager.IsConnectedToPeer && !NetworkManager.IsMasterClient) {
				Vector3 scale = child.transform.localScale;
				scale.x *= -1;
				child.transform.localScale = scale;
			}
			
			child.gameObject.isStatic = true;
		}
	}
}
