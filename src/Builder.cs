using UnityEngine;

/// <summary>
/// Builds where the player taps: a ray from the main camera through the touch, marched through
/// the map's blocks.
/// </summary>
public class Builder : MonoBehaviour {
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
		Vector3i cell = Cell(ray.GetPoint(hit) - ray.direction * 0.01f);
		Map.instance.SetBlock(selectedBlock, cell);
		Debug.Log("Builder: " + selectedBlock.name + " put at " + cell);
	}

	public void RemoveBlock() {
		Ray ray;
		float hit;
		if (!Aim(out ray, out hit)) return;
		Vector3i cell = Cell(ray.GetPoint(hit) + ray.direction * 0.01f);
		Map.instance.SetBlock(null, cell);
		Debug.Log("Builder: block removed at " + cell);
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
