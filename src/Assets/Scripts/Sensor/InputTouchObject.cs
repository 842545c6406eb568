/*
 * Each frame, while the left mouse button is held, casts a ray of up to 100 units from the main
 * camera through the cursor. The object hit and the hit point go into static fields that other
 * code reads.
 */
using UnityEngine;

public class InputTouchObject : MonoBehaviour {
	
	public static GameObject selectedGameObject;
	public static GameObject selectedGameObjectDown;
	public static Vector3    selectedHit;
	
	void Update()
	{
		if ( !Input.GetMouseButton(0) ) {
			selectedGameObject = selectedGameObjectDown = null;
			selectedHit = Vector3.zero;
			return;
		}
		
		Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
		
		RaycastHit hit;
		if ( Physics.Raycast(ray, out hit, 100) ) 
		{
			selectedGameObject = hit.collider.gameObject;
			// selectedGameObjectDown is set only on the frame the press begins, so it is seen for
			// one frame per press.
			if ( Input.GetMouseButtonDown(0) ) {
				selectedGameObjectDown = hit.collider.gameObject;
			}else{
				selectedGameObjectDown = null;
			}
			selectedHit = hit.point;
		} else {
			selectedGameObject = null;
			selectedGameObjectDown = null;
			selectedHit = Vector3.zero;
		}
	}
}
