/*
 * Plays a short scripted effect. Start spawns a second tusk and a blood-pool particle. Update
 * drives both tusks from opposite offsets to a shared centre at height 4 within half a second, and
 * after three seconds it calls MUI.FadeOut with red once.
 */
using UnityEngine;

public class Tusk : MonoBehaviour
{
	GameObject objTusk;
	
	float count;
	bool	WasFadeOut;
	
	Vector3 posCenter;
	Vector3[] posStart = new Vector3[2]; 

	void Start (){
		
		objTusk =  Instantiate(Resources.Load("PreFab/Enemy/TuskD")) as GameObject;
		
		posCenter = new Vector3(transform.position.x, 4, transform.position.z);
		posStart[0] = posCenter + new Vector3(1, 0, 2);
		posStart[1] = posCenter + new Vector3(-1, 0, -2);
		
		transform.eulerAngles = new Vector3(0,30,0);
		objTusk.transform.eulerAngles = new Vector3(0,30,0);
		
		GameObject par = Instantiate(Resources.Load("PreFab/Particle/BloodPool")) as GameObject;
		par.transform.position = new Vector3(transform.position.x, 5, transform.position.z);
	}
	
	// Update is called once per frame
	void Update ()
	{
		count+=Time.deltaTime;
		if (count<0.5f) {
			// Quadratic ease-in, t = count²/0.25; at 0.25 s the tusks are a quarter of the way in.
			transform.position = Vector3.Lerp(posStart[0], posCenter, Mathf.Pow(count,2)/Mathf.Pow(0.5f,2));
			objTusk.transform.position = Vector3.Lerp(posStart[1], posCenter, Mathf.Pow(count,2)/Mathf.Pow(0.5f,2));
		} else {
			transform.position = posCenter;
			objTusk.transform.position = posCenter;
		}
		if (3<=count && !WasFadeOut) {
			MUI.FadeOut(1, Color.red);
			WasFadeOut = true;
		}
		
	}
}
