/*
 * A spot on a placed map object that one player can occupy. Apply claims it for the local player,
 * moves the character onto it, plays its animation and broadcasts the claim with TakeUpObject.
 * Cancel stops the animation and broadcasts the release. playerID holds the occupant and is -1
 * when the spot is free.
 */
using UnityEngine;

public class PlayerAction : MonoBehaviour {
	public float time;
	public bool isBusy {
		get {
			return playerID >= 0;
		}
	}
	private float _timer;
	public int id;
	public string anim = "Sleep";
	public int playerID = -1;

	void Start() {
		// Stays disabled until Apply, so Update's timer runs only while the spot is occupied.
		enabled = false;
	}

	void Update() {
		// A time of zero or less means no limit; with 5, Cancel fires once 5 seconds have built
		// up.
		if(time <= 0)
			return;
		_timer += Time.deltaTime;
		if(_timer >= time)
			Cancel();
	}

	public void Reset() {
		enabled = false;
		playerID = -1;
	}

	public void Cancel() {
		PlayerController.inst.StopAnim();
		// Reset runs before the RPC, so the broadcast carries playerID -1 and every client marks
		// the spot free.
		Reset();
		PlayerController.inst.isFreeze = false;
		// The parent must carry ReferenceMapObject, whose position identifies the object on other
		// clients.
		ReferenceMapObject parent = transform.parent.GetComponent<ReferenceMapObject>();
		
		PhotonController.instance.photonView.RPC("TakeUpObject",
		                                         PhotonTargets.All,
		                                         parent.mo.position,
		                                         id,
		                                         playerID
		                                         );
	}

	public void Apply() {
		playerID = PhotonNetwork.player.ID;
		
		ReferenceMapObject parent = transform.parent.GetComponent<ReferenceMapObject>();
		
		PhotonController.instance.photonView.RPC("TakeUpObject",
		                                         PhotonTargets.All,
		                                         parent.mo.position,
		                                         id,
		                                         playerID
		                                         );
		
		GameObject me = PlayerController.inst.player;
		me.transform.position = transform.position;
		me.transform.rotation = transform.rotation;
		
		if(anim != null && anim.Length > 0) {
			PlayerController.inst.PlayAnim(anim);
			
			PlayerController.inst.curAction = this;
			PlayerController.inst.isFreeze = true;
		}
		
		_timer = 0;
		
		enabled = true;
	}


}
