/*
 * Tilts a grass blade away from the point passed to Blow. It then eases the blade back to its
 * resting 60-degree tilt and disables itself when done.
 */
using UnityEngine;

public class Grass : MonoBehaviour {
	
	const float DEFAULT_ANGLE_X = 60.0f;
	const float DEFAULT_ANGLE_Z = 0.0f;
	const float INFLUENCE_DISTANCE = 1.0f;
	Vector3 standardRot = new Vector3(DEFAULT_ANGLE_X, 0.0f, DEFAULT_ANGLE_Z);
	Vector3 startRot;
	float recoverySpeed;
	
	float count = -1;
	
	void Update() {
		if (-1 < count) {
			float x = Mathf.LerpAngle(startRot.x, standardRot.x, count);
			float z = Mathf.LerpAngle(startRot.z, standardRot.z, count);
			
			// A recoverySpeed of 0.8 to 1.2 per second makes the return take roughly 0.83 to 1.25
			// seconds.
			count += Time.deltaTime * recoverySpeed;
			transform.eulerAngles = new Vector3(x,0,z);
			if (1 < count) {
				count = -1;
				enabled = false;
			}
			return;
		}
		enabled = false;
	}
	
	public void Blow(Vector3 pos) {
		enabled = true;
		Vector3 direction = pos - transform.position;
		float directionX = direction.normalized.x;
		float directionZ = direction.normalized.z;
		
		float distance = Vector3.Distance(pos, transform.position);
		if (INFLUENCE_DISTANCE < distance) {
			return;
		}
		// The tilt falls linearly from 30 degrees at the blade to none at one unit. Example: a
		// point 0.5 units along +x gives an angle of 15 and euler angles of (60, 0, 15).
		float angle = (30.0f * (1.0f - distance))/INFLUENCE_DISTANCE;
		float angleX = DEFAULT_ANGLE_X - directionZ*angle;
		float angleZ = DEFAULT_ANGLE_Z + directionX*angle;
		transform.eulerAngles = new Vector3(angleX, 0,angleZ);
		startRot = new Vector3(angleX, 0,angleZ);
		recoverySpeed = Random.Range(0.8f,1.2f);
		count = 0;
	}
	
	public void Reset(){
		transform.eulerAngles = standardRot;
		count = -1;
		enabled = false;
	}
}
