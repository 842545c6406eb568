/*
 * Tints the material by physics state. The colours read in Start are restored while the rigidbody
 * sleeps. While it is awake, _Color is halved with an alpha of 0.5 and _TintColor drops to half
 * its alpha.
 */
using UnityEngine;

public class SleepView : MonoBehaviour
{
	Color defaultColor;
	Color defaultTintColor;
	
	// Use this for initialization
	void Start (){
		// Reading renderer.material gives this renderer its own material instance, so objects that
		// share the material are not tinted.
		if( renderer.material.HasProperty ("_Color") ){
			defaultColor = renderer.material.GetColor ("_Color");
		}
		if( renderer.material.HasProperty ("_TintColor") ){
			defaultTintColor = renderer.material.GetColor ("_TintColor");
		}
	}
	// Update is called once per frame
	void Update (){
		
		if( rigidbody.IsSleeping() ){
			if( renderer.material.HasProperty ("_Color") ){
				renderer.material.SetColor( "_Color", defaultColor );
			}
			if( renderer.material.HasProperty ("_TintColor") ){
				renderer.material.SetColor( "_TintColor", defaultTintColor );
			}
		}else{
			if( renderer.material.HasProperty ("_Color") ){
				renderer.material.SetColor( "_Color", 
					new Color(defaultColor.r/2, defaultColor.g/2, defaultColor.b/2, 0.5f ) );
			}
			if( renderer.material.HasProperty ("_TintColor") ){
				renderer.material.SetColor( "_TintColor", 
					new Color(defaultTintColor.r, defaultTintColor.g, defaultTintColor.b, defaultTintColor.a /2 ) );
			}
		}
	}
}
