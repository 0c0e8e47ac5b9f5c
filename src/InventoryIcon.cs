using UnityEngine;

/// <summary>
/// The inventory button's icon: the remove icon, the chosen object's image or the selected
/// block's icon.
/// </summary>
public class InventoryIcon : MonoBehaviour {
	public static InventoryIcon instance;
	public UIScrollView scrollView;
	public Texture2D icon;

	void Awake() {
		instance = this;
	}

	public void RefreshIcon() {
		int current = MapObjectController.inst.currentBlock;
		if (current == MapObjectController.REMOVE_BLOCK)
			icon = MapObjectController.inst.removeIcon;
		else if (current >= 0)
			icon = MapObjectController.inst.mapObjectAssets[current].image;
		else
			icon = BlockSetHelper.GetBlockIcon(Builder.instance.GetSelectedBlock());
	}
}
