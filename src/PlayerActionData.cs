/*
 * Holds the time and animation, set in the Inspector, that are copied onto the PlayerAction
 * created for this child.
 */
using UnityEngine;

public class PlayerActionData : MonoBehaviour {
	public float time;
	public string anim = "Sleep";
}
