using UnityEngine;

/// <summary>
/// Builds where the player taps: a ray from the main camera through the touch, marched through
/// the map's blocks. Each block put or removed goes to every player by an RPC on Builder's own
/// PhotonView; the master keeps the room's "map" property current for later joiners.
/// </summary>
public class Builder : Photon.MonoBehaviour {
	public const float DISTANCE = 100f;
	public static Builder instance;
	Block selectedBlock;

	void Awake() {
		instance = this;
	}

	public Block GetSelectedBlock() {
		return selectedBlock;
	}

	public void SetSelectedBlock(Block block) {
		selectedBlock = block;
	}

	bool Aim(out Ray ray, out float hit) {
		ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		hit = DISTANCE;
		return MapRayIntersection.Raycast(Map.instance, ray, ref hit);
	}

	static Vector3i Cell(Vector3 point) {
		return new Vector3i(Mathf.FloorToInt(point.x), Mathf.FloorToInt(point.y), Mathf.FloorToInt(point.z));
	}

	/// <summary>
	/// Puts the selected block in the free cell before the hit face.
	/// </summary>
	public void CreateBlock() {
		Ray ray;
		float hit;
		if (selectedBlock == null || !Aim(out ray, out hit)) return;
		int index = 0;
		while (index < BlockSet.instance.Count && BlockSet.instance.GetBlock(index) != selectedBlock) index++;
		photonView.RPC("SetBlock", PhotonTargets.All, (Vector3)Cell(ray.GetPoint(hit) - ray.direction * 0.01f), index);
	}

	public void RemoveBlock() {
		Ray ray;
		float hit;
		if (!Aim(out ray, out hit)) return;
		photonView.RPC("SetBlock", PhotonTargets.All, (Vector3)Cell(ray.GetPoint(hit) + ray.direction * 0.01f), -1);
	}

	/// <summary>
	/// Puts block index into the cell at position, or empties it for an index with no block.
	/// </summary>
	[PunRPC]
	void SetBlock(Vector3 position, int index) {
		Block block = BlockSet.instance.GetBlock(index);
		Vector3i cell = Cell(position);
		Map.instance.SetBlock(block, cell);
		Debug.Log(block == null ? "Builder: block removed at " + cell : "Builder: " + block.name + " put at " + cell);
		if (PhotonNetwork.isMasterClient) {
			ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
			properties["map"] = MapSaver.Export(BlockSet.instance, Map.instance);
			PhotonNetwork.room.SetCustomProperties(properties);
		}
	}

	public void CreateObject() {
		Ray ray;
		float hit;
		if (Aim(out ray, out hit))
			MapObjectController.inst.CreateObject(ray.GetPoint(hit));
	}

	public void MoveObject(GameObject go) {
		Ray ray;
		float hit;
		if (Aim(out ray, out hit))
			go.transform.position = ray.GetPoint(hit);
	}
}
