using UnityEngine;

/// <summary>
/// Shows chat lines in ChatPanel and sends its InputText to everyone, or to the private partner.
/// </summary>
public class ChatHelper : MonoBehaviour {
	public static ChatHelper instance;
	PhotonPlayer privatePlayer;

	void Start() {
		instance = this;
	}

	/// <summary>
	/// A line typed and not yet sent stops the player's moving and building.
	/// </summary>
	void Update() {
		PlayerController.inst.enterChat = !string.IsNullOrEmpty(Ngui.inst.ChatPanel.InputText);
	}

	public void ResetChat() {
		privatePlayer = null;
		Ngui.inst.ChatPanel.InputText = string.Empty;
		Ngui.inst.ChatPanel.Reset();
	}

	public void AddMessage(string name, string text, bool isPrivate = false) {
		Ngui.inst.ChatPanel.Units.Add(new ChatUnit { Text = (isPrivate ? "(private) " : "") + name + ": " + text });
	}

	public void SelectPrivate(PhotonPlayer player) {
		privatePlayer = player;
	}

	public void Send() {
		string text = Ngui.inst.ChatPanel.InputText;
		if (string.IsNullOrEmpty(text)) return;
		if (privatePlayer != null) {
			PhotonController.instance.photonView.RPC("SendChatPrivateMessage", privatePlayer, text);
			AddMessage(PhotonNetwork.playerName, text, true);
		} else {
			PhotonController.instance.photonView.RPC("SendChatMessage", PhotonTargets.All, text);
		}
		Ngui.inst.ChatPanel.InputText = string.Empty;
	}
}
