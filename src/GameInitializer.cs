using UnityEngine;

/// <summary>
/// On the master, brings back the objects saved with the map of the room.
/// </summary>
public class GameInitializer : MonoBehaviour {
	public static GameInitializer inst;

	void Awake() {
		inst = this;
	}

	public void Starting() {
		foreach (MapObject mo in MapLoader.objects)
			PhotonController.instance.CreateObjectInst(mo.type, mo.position, mo.rotation, false);
	}
}
