/*
 * Holds the room-list language filter and keeps its buttons in step: the button named after the
 * chosen language is disabled and the others are enabled. Choosing a language refreshes the room
 * list.
 */
using UnityEngine;

public class FilterData {
	public string lan = "All";
}
public class RoomsFilter : MonoBehaviour {
    public static RoomsFilter inst {
		get; private set;
	}
	
	public FilterData filter {
		get; private set;
	}
	
	void Awake() {
		// The first instance keeps the static reference and creates the filter.
		if(inst!=null)
			return;
		inst = this;
		filter = new FilterData();
		filter.lan = "All";
	}

	UIButton[] lanButtons;

	public void Refresh() {
		OnChangeLan(filter.lan);
	}

	public void OnChangeLan(string lan) {
		lanButtons = GetComponentsInChildren<UIButton>();
		foreach(UIButton b in lanButtons) {
			// Buttons are matched by GameObject name, so each must be named exactly as a language
			// value or "All".
			if(b.gameObject.name == lan) {
				b.state = UIButtonColor.State.Disabled;
				b.GetComponent<Collider>().enabled = false;
			} else {
				b.state = UIButtonColor.State.Normal;
				b.GetComponent<Collider>().enabled = true;
			}
		}
		filter.lan = lan;
		if(PhotonController.instance != null)
			PhotonController.instance.RefreshRoomList(false);
	}
}
