/*
 * A GUITexture button that swaps between release and push textures. SetArea must run first.
 * CallEveryFrame then shows or hides the button and returns true once on a click inside it or
 * while Menu is held, and it stays latched until Release.
 */
using UnityEngine;

public class Button: MonoBehaviour {
	
	public Texture2D		texturePush;
	public Texture2D		textureRelease;
	
	bool		buttonValue;
	Rect		area;
	Vector2		size;
	float		maxSize;
	TextAnchor 	anchor = TextAnchor.MiddleCenter;
	
	public void SetArea(Vector2 ps, Vector2 sz, TextAnchor an, float cm){
		
		size = sz;
		anchor = an;
		maxSize = cm;

		// Release runs first so the area below is measured from the released inset.
		Release();
		
		// Converts to viewport units to match ScreenToViewportPoint; x 0.5, inset x -100 and width
		// 200 on an 800-pixel screen give x 0.375 and width 0.25.
		area = new Rect(gameObject.transform.position.x + gameObject.guiTexture.pixelInset.x/Screen.width,
						gameObject.transform.position.y + gameObject.guiTexture.pixelInset.y/Screen.height, 
						gameObject.guiTexture.pixelInset.width/Screen.width,
						gameObject.guiTexture.pixelInset.height/Screen.height);
	}
	
	public bool CallEveryFrame(bool enabled) {
		
		gameObject.guiTexture.enabled = enabled;
		
		if(!gameObject.guiTexture.enabled){ return false; }

		if(buttonValue){
			return false;
		}
		
		if(Input.GetMouseButtonDown(0)){
			
			Vector2 point = Camera.mainCamera.ScreenToViewportPoint( Input.mousePosition );
			
			if(area.Contains(point)){
				Push();
				return true;
			}
		}
		if(Input.GetKey(KeyCode.Menu)){
			Push();
			return true;
		}
		return false;
	}
	
	public void Push(){

		gameObject.guiTexture.texture		= texturePush;
		gameObject.guiTexture.pixelInset	= MUI.GetGuiPixelInsetAdjustH((int)size.y, anchor, maxSize);
		buttonValue = true;
	}
	public void Release(){

		gameObject.guiTexture.texture		= textureRelease;
		gameObject.guiTexture.pixelInset	= MUI.GetGuiPixelInsetAdjustH((int)size.y, anchor, maxSize);
		gameObject.guiTexture.enabled		= true;
		buttonValue = false;
	}
}
