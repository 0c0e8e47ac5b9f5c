/*
 * Links a scene object back to its MapObject record.
 */
using UnityEngine;

public class ReferenceMapObject : MonoBehaviour 
{

	public MapObject mo;

}
