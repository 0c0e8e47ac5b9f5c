/*
 * Keeps one networked character in step over Photon. Start splits on ownership: the local owner
 * becomes the orbit camera's target and gets its input components, while remote copies lose
 * physics and input and get a floating name label plus an entry in the players-name panel.
 * OnPhotonSerializeView writes position, rotation and two animator floats, and reads them back in
 * the same order. Update then eases remote copies toward the received pose, and OnDestroy removes
 * the name entry added in Start.
 */
using UnityEngine;

public class NetworkCharacter : Photon.MonoBehaviour {
	/// <summary>
	/// Target pose last read from the stream; Update eases remote copies toward it.
	/// </summary>
	Vector3 	correctPlayerPos = Vector3.zero;
	Quaternion	correctPlayerRot = Quaternion.identity;

 	Animator anim;
	
	public Transform namePrefab;
	NameUnit _nameUnit;

	void Awake()
	{
		anim = GetComponent<Animator> ();
		
	}
	// Use this for initialization
	void Start () 
	{
		if(photonView.isMine)
		{
			MouseOrbit orbit = Camera.main.GetComponent<MouseOrbit>();
			orbit.target = transform;
			MouseOrbit.x = 180f;
			MouseOrbit.y = 30f;

			transform.GetComponent<FPSInputController>().enabled = true;
			transform.GetComponent<CharacterMotor>().enabled = true;
		}
		else
		{
			// Remote copies move only by received poses, so their physics body and collider are
			// removed and their input scripts are turned off.
			Destroy(transform.GetComponent<Rigidbody>());
			Destroy(transform.GetComponent<Collider>());
			transform.GetComponent<FPSInputController>().enabled = false;
			transform.GetComponent<CharacterMotor>().enabled = false;
			transform.GetComponent<BotControlScript>().enabled = false;

			if(photonView.owner != null)
			{
				Transform nameLabel = Instantiate(namePrefab) as Transform;
				nameLabel.parent = transform;
				// The label is a child placed 2.2 units above the pivot, so it follows the
				// character.
				nameLabel.localPosition = new Vector3(0f,2.2f,0);
				nameLabel.GetComponent<TextMesh>().text = photonView.owner.NickName;
				
				// Position starts at zero and is refreshed every frame in Update while this copy
				// lives.
				_nameUnit = new NameUnit(){ Name = photonView.owner.NickName, Position = Vector3.zero };
				Ngui.inst.PlayersNamePanel.Units.Add(_nameUnit);
			}

		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// No interpolation runs in scene 0.
		if(Application.loadedLevel == 0)
		{
			
			return;
		}
		
		if(!photonView.isMine)
		{

			
			// A factor of deltaTime*5 closes about 5*dt of the gap per frame, for example about 8%
			// at 60 fps, so remote motion is smoothed instead of snapped.
			transform.position = Vector3.Lerp(transform.position, correctPlayerPos, Time.deltaTime * 5);
			transform.rotation = Quaternion.Lerp(transform.rotation, correctPlayerRot, Time.deltaTime * 5);
			if(_nameUnit != null)
				_nameUnit.Position = transform.position;
		}
	}

	void OnDestroy()
	{
		if(_nameUnit != null)
			Ngui.inst.PlayersNamePanel.Units.Remove(_nameUnit);
	}
	
 
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{ 
		// The reads must mirror this write order exactly: position, rotation, Speed, Direction.
		// Changing one side alone makes the casts read the wrong values.
		if(stream.isWriting)
		{
			// Network player, send my position
			stream.SendNext(transform.position);
			stream.SendNext(transform.rotation);

			stream.SendNext(anim.GetFloat("Speed"));
			stream.SendNext(anim.GetFloat("Direction"));
			
		}
		else
		{
			// Receive other player position
			correctPlayerPos = (Vector3)stream.ReceiveNext();
			correctPlayerRot = (Quaternion)stream.ReceiveNext();

			anim.SetFloat("Speed",(float)stream.ReceiveNext());
			anim.SetFloat("Direction",(float)stream.ReceiveNext());
		}
	}
	
	
	/// <summary>
	/// Plays the named Animator state. The parameter hides the anim field, which is why the
	/// Animator is fetched again here.
	/// </summary>
	[PunRPC]
	public void PlayAnim(string anim)
	{
		GetComponent<Animator>().Play(anim);
	}
}
