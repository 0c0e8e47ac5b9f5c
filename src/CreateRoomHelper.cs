using UnityEngine;

/// <summary>
/// Handler of the build toggle of the room creation panels.
/// </summary>
public class CreateRoomHelper : MonoBehaviour {
	public static CreateRoomHelper inst;

	void Awake() {
		inst = this;
	}

	public void OnChangeBuildToggle(bool value) {
		Ngui.inst.CreateRoomPanel.CanBuild = value;
		Ngui.inst.CardsPanel.CanBuild = value;
	}
}
