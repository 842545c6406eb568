using UnityEngine;

/// <summary>
/// Needs a ParticleSystem on the same object; destroys the object once it is no longer alive.
/// </summary>
public class AutoDestruct : MonoBehaviour {
	
	ParticleSystem par;
	// Use this for initialization
	void Start (){
		par = gameObject.GetComponent("ParticleSystem") as ParticleSystem;
	}
	
	// Update is called once per frame
	void Update (){
		if( !par.IsAlive() ){
			Destroy(gameObject);
		}
	}
}
