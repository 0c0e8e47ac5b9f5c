/*
 * Each frame, turns this object to face the main camera's heading, keeping it upright.
 */
using UnityEngine;

public class NameRotator : MonoBehaviour {
	
	
	// Update is called once per frame
	void Update () {
	
		transform.eulerAngles = new Vector3(0, Camera.main.transform.eulerAngles.y, 0);
	}
}
