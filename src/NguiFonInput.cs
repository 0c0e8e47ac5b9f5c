/*
 * Turns presses, drags and pinches on a background widget into building actions and camera
 * control. A short press with little movement does one of three things: it moves the edited
 * object, selects a map object under the pointer, or removes or creates blocks through Builder.
 * Holding longer than 0.5 s without horizontal input removes blocks instead. While a press is
 * held, Update smooths the pointer, writes its lead into FPSInputController.mDelta and sums
 * movement in deltaTouch to tell taps from drags. Two touches switch to pinch mode, which changes
 * MouseOrbit.distance.
 */
using UnityEngine;

public class NguiFonInput : MonoBehaviour {

	public float deltaFingerDistance;
	private float deltaTouch;
	bool isPressing;
	float mainPosX;
	float mainPosY;
	float timeClick;
	bool	removeCube;
	bool	scroll;
	float	oldDist;
	
	void OnPress(bool isPressed)
	{
		// Input is ignored unless the game panel is shown or an object is being edited.
		if(!Ngui.inst.GamePanel.Visible && MapObjectController.inst.editable == null) return;
		if (isPressed) 
		{
			isPressing = true;
			deltaTouch = 0;
		} 
		else{
			isPressing = false;
			// A release counts as a tap only if this press caused no long-press removal or pinch
			// and its summed movement stayed under 2.
			if(!removeCube && !scroll && (PlayerController.inst.canBuild || MapObjectController.inst.editable != null) && deltaTouch < 2)
			{
				if(MapObjectController.inst.editable != null)
				{
					Builder.instance.MoveObject(MapObjectController.inst.editable);
				}
				else
				{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit, 100f)){

						Debug.Log("gameObject " + hit.collider.gameObject.name);
					GameObject gameObject = hit.collider.gameObject;
					var refObj = 	
						gameObject.GetComponent<ReferenceMapObject>();

					if(refObj != null){
						Ngui.inst.SelectedObjectPanel.selected = gameObject;
						Ngui.inst.SelectedObjectPanel.Visible = true;
					}

					else if(gameObject != null
					        && gameObject.transform.parent != null){
						var refObj2 = 	
							gameObject.transform.parent.GetComponent<ReferenceMapObject>();
						if(refObj2 != null){
							Ngui.inst.SelectedObjectPanel.selected = gameObject.transform.parent.gameObject;
							Ngui.inst.SelectedObjectPanel.Visible = true;

						}
					}


				}
				// else Create Block
				else if(MapObjectController.inst.currentBlock >= 0)
				{
					// REMOVE_BLOCK removes and any other non-negative value creates an object.
					// Negative values fall through to CreateBlock.
					if(MapObjectController.inst.currentBlock == MapObjectController.REMOVE_BLOCK)
					{
						Builder.instance.RemoveBlock();
					}
					else
					{
						Builder.instance.CreateObject();
					}

				}
				else if(Builder.instance != null){
					Builder.instance.CreateBlock();
				}
				}
			}


			// Zero marks the smoothed position as unset, so the next press seeds it from the
			// pointer.
			mainPosX = 0;
			mainPosY = 0;

			removeCube = false;
		}
	}


	void Update(){
		
		if(!Ngui.inst.GamePanel.Visible) return;
		if(isPressing && !scroll){

			bool isWorks = Input.GetAxis("Horizontal") != 0;
			
			// After 0.5 s held, one removal fires. timeClick then resets, so the removal repeats
			// about every 0.5 s while the press is held.
			if(timeClick > 0.5 && !isWorks){
				removeCube = true;

				
				timeClick = 0;
				//RemoveCube
				if(Builder.instance && PlayerController.inst.canBuild)
				{
					Builder.instance.RemoveBlock();
				}
			}


			// The drag steers only while the joystick and horizontal axis are idle.
			if(FPSInputController.inputJostic == Vector2.zero && !isWorks){
				
				if(mainPosX == 0) mainPosX = Input.mousePosition.x;
				else
					mainPosX = Mathf.Lerp( mainPosX, Input.mousePosition.x,Time.deltaTime * 5);

				if(mainPosY == 0) mainPosY = Input.mousePosition.y;
				else
					mainPosY= Mathf.Lerp( mainPosY, Input.mousePosition.y,Time.deltaTime * 5);

				if(timeClick > 0.1){
					// The delta is the pointer's lead over its smoothed position times dt/7. For
					// example, a 70 px lead at dt 0.02 gives 0.2. Nothing is sent for the first
					// 0.1 s.
					FPSInputController.mDelta.x = (-mainPosX + Input.mousePosition.x) * Time.deltaTime / 7;
					FPSInputController.mDelta.y = (-mainPosY + Input.mousePosition.y) * Time.deltaTime / 7;

					deltaTouch += Mathf.Abs(FPSInputController.mDelta.x) + Mathf.Abs(FPSInputController.mDelta.y);
				}

			}
			else{

				FPSInputController.mDelta = Vector2.zero;

			}

		}
		if(!isPressing || scroll)
		{
			FPSInputController.mDelta = Vector2.zero;
			timeClick = 0;
		}
		else {
			// timeClick advances only while the press is tap-like or already removing, so a drag
			// cannot start a removal.
			if(deltaTouch < 1 || removeCube)
			{
				timeClick += Time.deltaTime;
			}
		}

		if(Input.touchCount == 2)
		{
			scroll = true;
			float dist = 0;
			float curDist = Vector2.Distance(Input.GetTouch(0).position,Input.GetTouch(1).position);
			// When either finger has just landed, the baseline snaps to the current spread, so the
			// pinch starts at zero.
			if(Input.GetTouch(0).phase== TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)
			{
				oldDist = curDist;
				dist = 0;
			}

			oldDist = Mathf.Lerp(oldDist, curDist,Time.deltaTime);
			// dist is positive while the fingers close in, which lowers MouseOrbit.distance. The
			// result is clamped to the range 1 to 40.
			dist = oldDist - curDist;


			// The zoom applies only when the touches carry finger ids 0 and 1, in that order.
			if(Input.GetTouch(0).fingerId == 0)
				if(Input.GetTouch(1).fingerId == 1)
			{
				
				MouseOrbit.distance = Mathf.Clamp(MouseOrbit.distance - dist * Time.deltaTime* 0.05f, 1, 40);
			}
		}
		else{scroll=false;}
	}
}
