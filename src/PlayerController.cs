/*
 * Holds the local character and the flags that decide whether it may move or build. In the menu
 * scene it shows a preview avatar at instPivot. In a room, PhotonController replaces player with a
 * networked instance, and SpawnToPosition places it once map chunks exist. Animations are sent to
 * all clients through the character's NetworkCharacter view.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour {
	public static PlayerController inst;
	public Transform instPivot;
	public GameObject player;
	public string[] anims;
	public string[] characters;
	public bool isEdit;
	public bool enterChat;
	private bool _isFreeze;
	public bool isFreeze {
		get {
			return _isFreeze;
		}
		// Needs FPSInputController, CharacterMotor, BotControlScript and Rigidbody on player;
		// freezing turns off input and makes the body kinematic.
		set {
			_isFreeze = value;
			player.GetComponent<FPSInputController>().enabled = !value;
			player.GetComponent<CharacterMotor>().enabled = !value;
			player.GetComponent<BotControlScript>().enabled = !value;
			player.GetComponent<Rigidbody>().isKinematic = value;
		}
	}
	public PlayerAction curAction;
	private bool _canBuild = true;
	public bool canMove {
		get {
			// Movement is blocked while chatting, editing or frozen; canBuild also requires the
			// master client's permission.
			return !enterChat && !isEdit && !_isFreeze;
		}
	}
	public bool canBuild {
		get {
			return _canBuild && canMove;
		}
		set {
			_canBuild = value;
		}
	}

	public void Reset() {
		isEdit = false;
		canBuild = true;
		enterChat = false;
		// Writes the field directly, so none of the setter's component changes happen.
		_isFreeze = false;
	}

	void Start() {
		inst = this;
		InstantiatePlayer(PlayerPrefs.GetString("PlayerAvatar", "Archer Girl v1.6"));
	}

	public GameObject GetCharacter(string nameChar) {
		// The path is "Resources/" plus the name, inside a Resources folder.
		return Resources.Load<GameObject>("Resources/" + nameChar);
	}

	public void InstantiatePlayer(string id) {
		if(player!=null)
			Destroy(player);
		player = (GameObject)Instantiate(GetCharacter(id));
		// The preview avatar has no physics body or collider.
		Destroy(player.GetComponent<Rigidbody>());
		Destroy(player.GetComponent<Collider>());
		RefreshPlayerTransform();
		PlayerPrefs.SetString("PlayerAvatar", id);
		// Sets the transform now and once more shortly after.
		Invoke("RefreshPlayerTransform", 0.001f);
	}

	private void RefreshPlayerTransform() {
		player.transform.position = instPivot.position;
		player.transform.rotation = instPivot.rotation;
	}

	public void UpdatePlayers() {
		Ngui.inst.PlayerPanel.Players.Clear();
		for(var i = 0; i < characters.Length;i++) {
			GameObject character = GetCharacter(characters[i]);
			Ngui.inst.PlayerPanel.Players.Add(new PlayerUnit() { Name = character.transform.name,
																 GameObj = character.gameObject,
																 Id = i});
		}
	}

	void OnLevelWasLoaded(int level) {
		if(level == 0 && player==null) {
			InstantiatePlayer(PlayerPrefs.GetString("PlayerAvatar", "Archer Girl v1.6"));
		}
	}

	/// <summary>
	/// Waits one frame at a time until the map spans more than one chunk in x, then starts at the
	/// grid centre. For example, size (4,1,6) gives (2,0,3) times Chunk.SIZE, with y placed 2 above
	/// the highest point there. A random spawner object overrides this.
	/// </summary>
	public IEnumerator SpawnToPosition() {
		Map map = Map.instance;
		Vector3i size = ComputeSize(map);
		while(size.x <= 1) {
			yield return null;
			size = ComputeSize(map);
		}
		Vector3i pos = (size / 2).Mul(Chunk.SIZE);
		pos.y = map.GetMaxY(pos.x, pos.z) + 2;
		player.transform.position = pos;
		GameObject[] spawners = MapObjectController.inst.GetObjectsByType(MapObjectController.inst.idSpawner);
		if(spawners.Length>0) {
			int ran = Random.Range(0,spawners.Length);
			player.transform.position = spawners[ran].transform.position;
			player.transform.rotation = spawners[ran].transform.rotation;
		}
	}

	/// <summary>
	/// Each axis is the highest chunk coordinate plus one, so chunks 0 to 3 give 4; an empty grid
	/// gives (1,1,1).
	/// </summary>
	static Vector3i ComputeSize(Map map) {
		Vector3i max = Vector3i.zero;
		foreach (Chunk chunk in map.grid.chunks) {
			if (chunk == null) continue;
			max = Vector3i.Max(max, chunk.position);
		}
		return max + Vector3i.one;
	}

	void Update() {
		if(PhotonNetwork.inRoom) {
			// IsAnim stays true only while Animator layer 0 is in the state named curPlayingAnim.
			if(curPlayingAnim.Length!= 0) {
				Ngui.inst.GamePanel.IsAnim = player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(curPlayingAnim);
			}
		}
	}
	
	private string curPlayingAnim = string.Empty;

	/// <summary>
	/// Starting any animation releases the current action locally, with Reset only and no
	/// broadcast.
	/// </summary>
	public void PlayAnim(string anim) {
		if(curAction != null) {
			curAction.Reset();
			curAction = null;
		}
		
		if(PhotonNetwork.inRoom) {
			player.GetComponent<NetworkCharacter>().photonView.RPC(
				"PlayAnim",
				PhotonTargets.All,
				anim);
			
			curPlayingAnim = anim;
			Ngui.inst.GamePanel.IsAnim = true;
		}
	}

	public void StopAnim() {
		// Sends "Idle" to everyone, then clears the tracked animation.
		PlayAnim("Idle");
		curPlayingAnim = string.Empty;
		Ngui.inst.GamePanel.IsAnim = false;
	}
}
