/*
 * Orbit camera that circles a target using mouse deltas and scroll zoom, then pulls itself in
 * front of any map block between the target and the camera. The angles and distance are static, so
 * all instances share them.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour {
	
	public Transform target;
	public static float distance = 10.0f;
	public float distanceMin = 1f;
	public float xSpeed = 250.0f;
	public float ySpeed = 120.0f;

	public float smooth = 40;
	
	public static float y = 0.0f;
	public static float x = 0.0f;
	
	public float yMinLimit = -20f;
	public float yMaxLimit = 80f;
	
	void Start () {
		var cullDistances = new float[32];
		// Layer 10 is culled beyond 15 units; zero entries keep the camera's far clip plane.
		cullDistances[10] = 15;
		
		Camera.main.layerCullDistances = cullDistances;
		Camera.main.layerCullSpherical = true;

		y = transform.eulerAngles.x;
		
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;
	}

	Ray ray;

	void OnDrawGizmos ()
	{
		if (!Application.isPlaying) return;

		Gizmos.color = Color.cyan;
		Gizmos.DrawRay(ray);


		float distance = 10;

		if (MapRayIntersection.Raycast(Map.instance, ray, ref distance))
		{
			Vector3 point = ray.GetPoint(distance);
			Gizmos.color = Color.blue;
			Gizmos.DrawSphere(point, 0.2f);
		}
	}
	
	void Update() {

		if (target) {

			float scroll = Input.GetAxis("Mouse ScrollWheel");
			// Each scroll unit moves three units closer, e.g. scroll 0.1 takes 10 to 9.7, never
			// below distanceMin.
			distance = Mathf.Max(distance - scroll * 3, distanceMin);

			x += (FPSInputController.mDelta.x * xSpeed) * Time.deltaTime;
			y -= (FPSInputController.mDelta.y * ySpeed) * Time.deltaTime;
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			
			Quaternion rotation = Quaternion.Euler(y, x, 0);
			Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + target.position + new Vector3(0, 2, 0);

            // do raycast manualy


		    ray = new Ray();

            ray.origin = target.position + new Vector3(0, 2, 0);

            // This is the rotation from the previous frame, because the new one is assigned only
            // below.
            ray.direction = transform.rotation * Vector3.back;

            ray.direction.Normalize();

            float dist = distance;

			if (MapRayIntersection.Raycast(Map.instance, ray, ref dist))
		    {
		        // A block hit within the zoom distance places the camera at the hit point, so the
		        // block cannot hide the target.
		        position = ray.GetPoint(dist);
		    }

            
			transform.rotation = rotation;
		    transform.position = position;

		}
	}
	
	static float ClampAngle ( float angle ,   float min ,   float max ) {
		// Wraps by at most one full turn, then clamps; e.g. 100 with limits -20 to 80 becomes 80.
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
}
