/*
 * Runs the multiplayer session through Photon PUN: it keeps the client connected, lists and
 * filters rooms, creates or joins them, loads the game scene and keeps placed map objects in step
 * between players. A coroutine started in Start either reconnects or asks for the room list every
 * five seconds, and the list callback feeds RefreshRoomList. Joining a room pauses the message
 * queue and loads scene 1. OnLevelWasLoaded then rebuilds the map from the room's "map" property,
 * spawns the networked player and resumes the queue. The master client sends each newcomer the
 * compressed object list and its build permission. Object edits go to all clients as RPCs, and
 * each client finds the object by its recorded position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;
using UnityEngine;

public class PhotonController : Photon.MonoBehaviour {
	/// <summary>
	/// Serves both as the version string given to ConnectUsingSettings and as the room-name prefix,
	/// so rooms made with a different value are skipped by RefreshRoomList.
	/// </summary>
	private string hashRoom = "sl.V.1.04";
	/// <summary>
	/// Full Photon names, prefix included, of the rooms that passed the last refresh and filter;
	/// CreateRoom checks new names against this list.
	/// </summary>
	public List<string> RoomsNames = new List<string>();

	public const int MAX_PLAYERS = 20;
	private AsyncOperation async;
	/// <summary>
	/// Set in Start; PlayerAction and RoomsFilter reach this component and its PhotonView through
	/// it.
	/// </summary>
	public static PhotonController instance;

	public Transform playerPrefab;
	public Camera screenCamera;

	public string gameVersion;

	public string mapFromString;
	public RoomData roomData;
	/// <summary>
	/// Blocks a second JoinRoom while one is pending; OnJoinedRoom or OnPhotonJoinRoomFailed clears
	/// it.
	/// </summary>
	private bool _connectingToRoom;
	public GameObject tempActionPrefab;

	private void Start() {
		roomData.name = string.Empty;
		roomData.type = RoomType.Land;
		Debug.Log("LimitOfUnreliableCommands "+PhotonNetwork.networkingPeer.LimitOfUnreliableCommands);
		PhotonNetwork.BackgroundTimeout = 200f;
		PhotonNetwork.networkingPeer.DisconnectTimeout = 200000;
		PhotonNetwork.networkingPeer.WarningSize = 500;
		PhotonNetwork.networkingPeer.LimitOfUnreliableCommands = 500;
		Debug.Log("PhotonNetwork.networkingPeer.DisconnectTimeout "+PhotonNetwork.networkingPeer.DisconnectTimeout);
		instance = this;
		StartCoroutine(UpdateRoom());
		// Every RPC sent or received in this class goes through the PhotonView added here.
		gameObject.AddComponent<PhotonView>();
	}

	/// <summary>
	/// Waits 0.1 s, then every 5 s requests the room list when connected or starts a connection
	/// otherwise; it has no exit condition.
	/// </summary>
	private IEnumerator UpdateRoom() {
		yield return new WaitForSeconds(0.1f);

		while (true) {
			if (PhotonNetwork.connected) {
				PhotonNetwork.GetRoomList();
			} else {
				PhotonNetwork.ConnectUsingSettings(hashRoom);
			}
			yield return new WaitForSeconds(5);
		}
	}

	private void OnReceivedRoomListUpdate() {
		RefreshRoomList(false);
	}
	
	/// <summary>
	/// Rebuilds the list only while a listing panel is visible. Each name is split at its first
	/// underscore, so "sl.V.1.04_My_Land" gives the prefix "sl.V.1.04" and the shown name
	/// "My_Land". A missing "isBuild" counts as editable, and a missing "language" counts as
	/// English.
	/// </summary>
	public void RefreshRoomList(bool inGame) {
		if(Ngui.inst.RoomsPanel.Visible || Ngui.inst.LandsPanel.Visible || Ngui.inst.CreateRoomPanel.Visible || Ngui.inst.CardsPanel.Visible) {
			int count = 0;
			RoomInfo[] rooms = PhotonNetwork.GetRoomList();
			Ngui.inst.RoomsPanel.Units.Clear();
			RoomsNames.Clear();
			foreach (RoomInfo room in rooms) {
				string[] strings = room.Name.Split(new[] { '_' }, 2);
				if (hashRoom != strings[0]) continue;
				bool isEdit = true;
				if (room.CustomProperties["isBuild"] != null) {
					isEdit = bool.Parse((string)room.CustomProperties["isBuild"]);
				}
				string password = (string)room.CustomProperties["password"];
				string lan = "English";
				if(room.CustomProperties["language"] != null) {
					lan = (string) room.CustomProperties["language"];
				}
				count++;
				// The language filter is applied after parsing; "All" lets every language through.
				if(RoomsFilter.inst.filter.lan != "All" && RoomsFilter.inst.filter.lan != lan) {
					continue;
				}
				RoomsNames.Add(room.Name);
				Ngui.inst.RoomsPanel.Units.Add(new RoomUnit() {
					RoomName = room.Name,
					Name = strings[1],
					Date = strings[1],
					Users = room.playerCount + "/" + room.MaxPlayers,
					LanIcon = LanguageIcons.inst.GetRoomIcon(lan),
					IsPrivate = password !=null &&  password.Length >0,
					IsEdit = isEdit
				});
			}
		}
	}

	public void CreateRoom(string name,
	                       string password,
	                       bool isVisible = true,
	                       bool isBuild = true,
	                       int maxPlayers = MAX_PLAYERS) {
		// RoomsNames is refilled only when a listing panel is visible; otherwise the previous
		// contents are used for the clash check.
		RefreshRoomList(false);
		// On a clash with an existing full name or a bare name, a random suffix from 0 to 999 is
		// appended, so "Farm" becomes something like "Farm 417"; later entries are compared with
		// the renamed value.
		foreach (string roomName in RoomsNames) {
			string[] strings = roomName.Split('_');
			if(strings[0] + "_" + name == roomName || roomName == name) {
				name = name + " "+ UnityEngine.Random.Range(0, 1000);
			}
		}
		
		RoomOptions options = new RoomOptions() { IsOpen = true, IsVisible = isVisible};
				options.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable();
			
		options.CustomRoomProperties.Add("password", password);
		options.CustomRoomProperties.Add("isBuild", isBuild.ToString());
		// Starts empty; the master client adds one entry per joining player.
		options.CustomRoomProperties.Add("PlayersIsBuild", new ExitGames.Client.Photon.Hashtable());
		options.CustomRoomProperties.Add("language", Localization.language);

		// mapFromString must be valid Base64: Convert.FromBase64String throws on bad text or null,
		// and then no room is created.
		byte[] bytes = Convert.FromBase64String(mapFromString);
		
		options.CustomRoomProperties.Add("map", bytes);

		// The cast keeps only the low byte, so 300 becomes 44.
		options.MaxPlayers = (byte)maxPlayers;

		Debug.Log("Create room - name: "+ name
			+" isPrivate: "+(!string.IsNullOrEmpty(password))
			+" isBuild: "+isBuild);
		// The room name is stored as prefix, underscore, name, the form that RefreshRoomList and
		// OnJoinedRoom split apart again.
		PhotonNetwork.CreateRoom(hashRoom + "_" + name
		                         , options
		                         , TypedLobby.Default);

		// Clears the edit, chat and freeze flags and restores build permission before entering.
		PlayerController.inst.Reset();

		Ngui.inst.BanerPanel.Show(Localization.Get("MsgCreatingRoom"));
	}

	private IEnumerator UpdateScreen() {
		if (PhotonNetwork.room != null) {
			while (true) {
				if (PhotonNetwork.isMasterClient) {
				}
				yield return new WaitForSeconds(15);
			}
		}
	}

	/// <summary>
	/// Expects the full Photon name, as kept in RoomUnit.RoomName, not the shown name.
	/// </summary>
	public void ConnectToRoom(string roomName) {
		if (_connectingToRoom) return;
		_connectingToRoom = true;

		Debug.Log("PhotonController.ConnectToRoom: " + roomName);
		PhotonNetwork.JoinRoom(roomName);

		PlayerController.inst.Reset();

		Ngui.inst.BanerPanel.Show(Localization.Get("MsgJoinRoom"));
		Ngui.inst.RoomsPanel.Visible = false;
	}

	private void OnJoinedRoom() {
		_connectingToRoom = false;
		Debug.Log("PhotonController.OnJoinedRoom");

		// Holds incoming RPCs and instantiations while the scene loads; OnLevelWasLoaded turns the
		// queue back on after the map and player exist.
		PhotonNetwork.isMessageQueueRunning = false;


		StartCoroutine(LoadLevel());

		ChatHelper.instance.ResetChat();

		Ngui.inst.BanerPanel.Hide();

		// Shows only the text after the first underscore.
		Ngui.inst.LandsPanel.RoomName = PhotonNetwork.room.Name.Split(new[] { '_' }, 2)[1];
	}

	/// <summary>
	/// Every failure is reported with the room-full message; only the first element is logged.
	/// </summary>
	private void OnPhotonJoinRoomFailed(object[] codeAndMsg) {
		_connectingToRoom = false;

		if (codeAndMsg.Length > 0) {
			Debug.LogError(codeAndMsg[0]);
		}
		Ngui.inst.BanerPanel.Show(Localization.Get("MsgRoomFull"),null, true);
	}

	private IEnumerator LoadLevel() {
		// Loads scene index 1; the rest of the join runs in OnLevelWasLoaded when it finishes.
		async = Application.LoadLevelAsync(1);
		async.allowSceneActivation = true;
		
		yield return async;
	}

	public void LeaveRoom() {
		if (PhotonNetwork.room != null)
			PhotonNetwork.LeaveRoom();
	}

	/// <summary>
	/// Only the listed keys reach lobby RoomInfo, so "map" and "PlayersIsBuild" stay out of the
	/// room list, while RefreshRoomList relies on password, isBuild and language being listed here.
	/// </summary>
	private void OnCreatedRoom() {
		string[] roomPropsInLobby = { "hello", "password", "isBuild","language" };
		PhotonNetwork.room.SetPropertiesListedInLobby(roomPropsInLobby);
	}

	/// <summary>
	/// Inside the game scene this shows the save prompt instead of going to scene 0; in scene 0 it
	/// reloads the menu.
	/// </summary>
	private void OnLeftRoom() {
		Debug.Log("PhotonController.OnLeftRoom");
		if (Application.loadedLevel != 0) {
			Ngui.inst.HideGameUI();
			Ngui.inst.MsgSaveLandPanel.Visible = true;
		} else {
			Application.LoadLevel(0);
		}
	}

	/// <summary>
	/// Runs only on the master client. It sends the object list to the newcomer alone, records the
	/// room's isBuild value under a key such as "Player3", and then tells that player through
	/// SetCanBuild.
	/// </summary>
	private void OnPhotonPlayerConnected(PhotonPlayer player) {
		if (!PhotonNetwork.isMasterClient) return;

		byte[] byteArray = ObjectByte();

		Debug.Log("byteArrayObject "+ byteArray.Length);
		photonView.RPC("CreateObjectOnList", player, new object[] { byteArray });

		bool isBuild = bool.Parse((string)PhotonNetwork.room.CustomProperties["isBuild"]);
		
		ExitGames.Client.Photon.Hashtable table = PhotonNetwork.room.CustomProperties["PlayersIsBuild"] as ExitGames.Client.Photon.Hashtable;
		
		string playerKey = "Player"+player.ID;
		
		table.Add(playerKey,isBuild.ToString());
		// The whole table is written back as the property value, so all clients see the updated
		// map.
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "PlayersIsBuild", table } });

		photonView.RPC("SetCanBuild", player, isBuild);
	}

	/// <summary>
	/// Serialises the objects with MapSaver.WriteObject and compresses the bytes with CLZF2;
	/// CreateObjectOnList reverses both steps.
	/// </summary>
	private byte[] ObjectByte() {
		using(var stream = new System.IO.MemoryStream()) {
			using(var writer = new System.IO.BinaryWriter(stream)) {
				MapSaver.WriteObject(writer);
				stream.Position = 0;
				return CLZF2.Compress(stream.ToArray());
			}
		}
	}

	[PunRPC]
	private void SetCanBuild(bool value, PhotonMessageInfo info) {
		// Accepted only when the master client sent it.
		if (info.sender != PhotonNetwork.masterClient) return;
		PlayerController.inst.canBuild = value;
	}

	[PunRPC]
	private void ChangeCanBuild(bool value, PhotonMessageInfo info) {
		if (info.sender != PhotonNetwork.masterClient) return;
		// The banner appears only when the permission actually changes.
		if(PlayerController.inst.canBuild != value) {
			PlayerController.inst.canBuild = value;
			if(value) {
				Ngui.inst.BanerPanel.Show(Localization.Get("MsgCanBuild"), null, true);
			} else {
				Ngui.inst.BanerPanel.Show(Localization.Format("MsgBannedBuild",PhotonNetwork.masterClient), null, true);
			}
		}
	}

	[PunRPC]
	private void CreateObjectOnList(byte[] byteArray) {
		byte[] bytes = CLZF2.Decompress(byteArray);
		
		using(MemoryStream stream = new MemoryStream(bytes)) {
			using(System.IO.BinaryReader reader = new System.IO.BinaryReader(stream)) {
				int count = reader.ReadInt32();
				
				for(int i = 0; i < count; i++) {
					MapObject mo = new MapObject();
					mo.type = reader.ReadInt32();
					mo.position = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
					mo.rotation = reader.ReadInt32();
					
					CreateObjectInst(mo.type, mo.position, mo.rotation, false);
				}
			}
		}
	}

	[PunRPC]
	public void CreateObjectInst(int type, Vector3 pos, int rotation, bool isNew = false) {
		LoadAssetFromBundle loader = gameObject.AddComponent<LoadAssetFromBundle>();
		MapObjectAsset asset = MapObjectController.inst.mapObjectAssets[type];
		loader.QueueBundleDownload(asset.name, asset.name, 1);
		loader.baseURL = "http://bundles.example/shareland/AssetBundles/";
		loader.baseURL = "http://bundles.example/shareland/AssetBundles_Android/";
		AssetsData assetsData = new AssetsData() { type = type,
													pos = pos,
													rotation = rotation,
													callback = CreateObject,
													isNew = isNew};
		StartCoroutine(loader.DownloadAsset(assetsData));
	}

	/// <summary>
	/// Rotation is applied in degrees about Y only. The stored position later acts as the object's
	/// key for EditObject, RemoveObject and TakeUpObject.
	/// </summary>
	public void CreateObject(AssetsData asset) {
		Transform trans = asset.loader.InstantiateAsset().transform;
		trans.parent = MapObjectController.inst.gameObject.transform;
		trans.eulerAngles = new Vector3(0, asset.rotation, 0);
		trans.position = asset.pos;
		
		MapObject mobj = new MapObject();
		mobj.type = asset.type;
		mobj.position = asset.pos;
		mobj.rotation = asset.rotation;
		mobj.go = trans.gameObject;
		
		ReferenceMapObject reference = trans.gameObject.AddComponent<ReferenceMapObject>();
		
		reference.mo = mobj;
		
		PlayerActionData[] actionData = trans.GetComponentsInChildren<PlayerActionData>();
		
		// Each action's id is its index in GetComponentsInChildren order, which TakeUpObject uses
		// to look the action up again.
		for(int i = 0; i < actionData.Length; i++) {
			PlayerActionData data = actionData[i];
			PlayerAction action = data.gameObject.AddComponent<PlayerAction>();
			action.id = i;
			action.anim = data.anim;
			action.time = data.time;
		}
		
		MapObjectController.inst.AddObject(mobj);
		
		// A newly placed object becomes the one being edited, and the edit panel opens.
		if(asset.isNew) {
			MapObjectController.inst.isNew = true;
			MapObjectController.inst.editable = trans.gameObject;
			Ngui.inst.EditObjectPanel.Visible = true;
		}
	}

	[PunRPC]
	private void SendChatPrivateMessage(string text, PhotonMessageInfo info) {
		Debug.Log("PhotonController.SendChatMessage - " + photonView.viewID);

		// Private messages are passed with the flag set to true.
		ChatHelper.instance.AddMessage(info.sender.NickName, text, true);
	}

	[PunRPC]
	private void SendChatMessage(string text, PhotonMessageInfo info) {
		Debug.Log("PhotonController.SendChatMessage - " + photonView.viewID);

		ChatHelper.instance.AddMessage(info.sender.NickName, text);
	}

	/// <summary>
	/// Removes the player's build entry, writes the table back and asks every client to release the
	/// actions that player held.
	/// </summary>
	private void OnPhotonPlayerDisconnected(PhotonPlayer player) {
		ExitGames.Client.Photon.Hashtable table = PhotonNetwork.room.CustomProperties["PlayersIsBuild"] as ExitGames.Client.Photon.Hashtable;
		
		string playerKey = "Player"+player.ID;
		
		table.Remove(playerKey);
		PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "PlayersIsBuild", table } });
		
		photonView.RPC("ClearAllReferenceByPlayer",
		               PhotonTargets.All,
		               player.ID
		               );
	}

	/// <summary>
	/// The Ban RPC goes only to the target player, and that player acts on it only if the master
	/// client sent it.
	/// </summary>
	public void Banned(PhotonPlayer player) {
		photonView.RPC("Ban",player);
	}

	[PunRPC]
	private void Ban(PhotonMessageInfo info) {
		if (info.sender != PhotonNetwork.masterClient) return;
		PhotonNetwork.LeaveRoom();
		Debug.Log("IsBanned");
		Ngui.inst.BanerPanel.Show(Localization.Get("IsBanned"), null, true);
	}

	private void OnDisable() {
		PhotonNetwork.LeaveRoom();
	}

	public void EditObjectMethod() {
		Vector3 pos = MapObjectController.inst.editable.transform.position;
		// The rotation is rounded to whole degrees, so 89.6 becomes 90.
		int rot = Mathf.RoundToInt(Ngui.inst.EditObjectPanel.Rotation);
		// The previous position is sent so every client can find the object before it moved.
		Vector3 prevpos = MapObjectController.inst.editable.transform.GetComponent<ReferenceMapObject>().mo.position;
		instance.photonView.RPC("EditObject",
		                        PhotonTargets.All,
		                        pos,
		                        rot,
		                        prevpos
		                        );
	}

	[PunRPC]
	private void EditObject(Vector3 pos, int rot, Vector3 prevpos) {
		MapObjectController.inst.ApplyChange(prevpos, pos, rot);
	}

	public void RemoveObjectMethod() {
		Vector3 prevpos = MapObjectController.inst.editable.transform.GetComponent<ReferenceMapObject>().mo.position;
		instance.photonView.RPC("RemoveObject",
		                        PhotonTargets.All,
		                        prevpos
		                        );
	}

	[PunRPC]
	private void RemoveObject(Vector3 prevpos) {
		MapObjectController.inst.FindAndRemoveObject(prevpos);
	}

	[PunRPC]
	private void TakeUpObject(Vector3 prevpos, int actionID, int playerID) {
		MapObject mapObject = MapObjectController.inst.FindObject(prevpos);
		
		PlayerAction[] actions = mapObject.go.GetComponentsInChildren<PlayerAction>();
		
		PlayerAction action = actions[actionID];
		
		action.playerID = playerID;
	}

	[PunRPC]
	private void ClearAllReferenceByPlayer(int playerID) {
		Debug.Log("ClearAllReferenceByPlayer id: "+playerID);

		foreach(MapObject o in MapObjectController.inst.objectList) {
			PlayerAction[] actions = o.go.GetComponentsInChildren<PlayerAction>();

			foreach(var action in actions) {
				if(action.playerID == playerID) {
					action.enabled = false;
					action.playerID = -1;
					return;
				}
			}
		}
	}

	/// <summary>
	/// The menu panels come back only in scene 0.
	/// </summary>
	private void OnJoinedLobby() {
		Ngui.inst.BanerPanel.Visible = false;
		Debug.LogWarning("OnJoinedLobby");
		if (Application.loadedLevel == 0) {
			Ngui.inst.MenuPanel.Visible = true;
			Ngui.inst.MoneyPanel.Visible = true;
		}
	}

	private void OnDisconnectedFromPhoton() {
		Debug.Log("PhotonController.OnDisconnectedFromPhoton");
		// No disconnect banner is shown while the save prompt is open, or while the lands panel is
		// open and not loading.
		if(Ngui.inst.MsgSaveLandPanel.Visible || (Ngui.inst.LandsPanel.Visible && !Ngui.inst.LandsPanel.IsLoad)) return;
		Ngui.inst.BanerPanel.Show(Localization.Get("MsgDisconnectServer"), delegate { }, true);
	}

	/// <summary>
	/// With a room present, the map bytes are turned back into Base64 because LoadMap.Load takes a
	/// string. PhotonNetwork.Instantiate spawns the character by prefab name. Only the master
	/// client runs GameInitializer.
	/// </summary>
	private void OnLevelWasLoaded(int level) {
		if (PhotonNetwork.room != null) {
			PhotonNetwork.playerName = Ngui.inst.NamePanel.Name;
			byte[] bytes = (byte[])PhotonNetwork.room.CustomProperties["map"];
			string compressed = System.Convert.ToBase64String(bytes);
			LoadMap.Load(compressed);
			
			GameObject player = PlayerController.inst.GetCharacter(PlayerPrefs.GetString("PlayerAvatar", "Archer Girl v1.6"));
			PlayerController.inst.player = PhotonNetwork.Instantiate(player.name, Vector3.zero, Quaternion.identity, 0);

			StartCoroutine(PlayerController.inst.SpawnToPosition());

			PhotonNetwork.isMessageQueueRunning = true;

			StartCoroutine(UpdateScreen());

			Ngui.inst.JoysticPanel.Visible = true;
			Ngui.inst.JumpPanel.Visible = true;
			Ngui.inst.GamePanel.Visible = true;
			Ngui.inst.MoneyPanel.Visible = true;
			
			Ngui.inst.MenuPanel.Visible = false;
			Ngui.inst.RoomsPanel.Visible = false;
			Ngui.inst.EnterPasswordPanel.Visible = false;
			Ngui.inst.LandsPanel.Visible = false;
			Ngui.inst.SaveChamberPanel.Visible = false;
			if(PhotonNetwork.isMasterClient) {
				GameInitializer.inst.Starting();
			}
		}

		// Hides all in-game panels on returning to scene 0.
		if(level == 0) {
			Ngui.inst.JoysticPanel.Visible = false;
			Ngui.inst.JumpPanel.Visible = false;
			Ngui.inst.GamePanel.Visible = false;
			Ngui.inst.GameMenuPanel.Visible = false;
			Ngui.inst.EditObjectPanel.Visible = false;
			Ngui.inst.AnimsPanel.Visible = false;
			Ngui.inst.BanerPanel.Visible = false;
			Ngui.inst.BanPanel.Visible = false;
			Ngui.inst.InventoryPanel.Visible = false;
			Ngui.inst.NamePanel.Visible = false;
			Ngui.inst.LandsPanel.Visible = false;
			if(PhotonNetwork.connected) {
				Ngui.inst.MenuPanel.Visible = true;
				Ngui.inst.MoneyPanel.Visible = true;
			}
		}
	}

	public void Connect() {
		if(!PhotonNetwork.connected) {
			PhotonNetwork.ConnectUsingSettings(hashRoom);
		}
	}
	
	public void Disconect() {
		if(PhotonNetwork.connected) {
			PhotonNetwork.Disconnect();
		}
	}
}
