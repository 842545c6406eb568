/*
 * Animates a rescued cat: it rises from its start point to five units up while growing to double
 * scale, then hops sideways off screen and destroys itself. Start picks the exit point, speeds and
 * material. Update runs the two-phase state machine kept in mode, with count as the 0–1 progress
 * of the current phase.
 */
using UnityEngine;

/// <summary>
/// 猫
/// </summary>
public class Cat : MonoBehaviour {

	#region 定数
	private const int
		MODE_JUMP = 0,
		MODE_STEP = 1;
	#endregion

	#region メンバ変数
	/// <summary>
	/// 動作モード
	/// </summary>
	private int mode;
	private float
		count;
	private Vector3
		posStart,
		posJump,
		posFinal,
		nowPos;
	private float
		jumpPower = 1.0f,
		walkSpeed = 1.0f;
	private Material
		mat;
	#endregion

	#region メソッド
	/// <summary>
	/// 初期化
	/// </summary>
	private void Start() {

		float x, z;
		Vector3 fieldMin = Camera.mainCamera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 4.0f));
		Vector3 fieldMax = Camera.mainCamera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 4.0f));
		// Cats in the left quarter of the view exit right, those in the right quarter exit left,
		// and others pick a side at random; the exit is two units past the edge.
		if(transform.position.x < fieldMin.x + (fieldMax.x - fieldMin.x) * 0.25f){
			x = fieldMax.x + 2.0f;
		}
		else if(fieldMin.x + (fieldMax.x - fieldMin.x) * 0.75f < transform.position.x){
			x = fieldMin.x - 2.0f;
		}
		else{
			x = (Random.Range(0, 2) == 0)? fieldMax.x + 2.0f: fieldMin.x - 2.0f;
		}
		z = Mathf.Clamp(transform.position.z + Random.Range(-2.0f, 2.0f), fieldMin.z, fieldMax.z);
		// The first four characters of the object's name select the run material, which is
		// instantiated as a separate copy; names shorter than four characters make Substring
		// throw.
		string nm = gameObject.name.Substring(0, 4);
		mat = Instantiate(Resources.Load("Material/CatRun/" + nm)) as Material;
		posStart = transform.position;
		posJump = posStart + new Vector3(Random.Range(-0.1f, 0.1f), 5.0f, -0.5f);
		posFinal = new Vector3(x, 5.0f, z);
		mode = MODE_JUMP;
		count = 0.0f;
		walkSpeed = Random.Range(0.05f, 0.1f);
		jumpPower = Random.Range(4.0f, 6.0f);

	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {

		switch(mode){
		case MODE_JUMP: // ジャンプ
			nowPos = Vector3.Lerp(posStart, posJump, count);
			// This parabola is 0 at count 0 and 1 and peaks at 0.25 at count 0.5, so z bulges by
			// up to one unit mid-jump.
			float z = Mathf.Pow(0.5f, 2) - Mathf.Pow(count - 0.5f, 2);
			transform.position = new Vector3(nowPos.x, nowPos.y, nowPos.z + z * 4.0f);
			transform.localScale = Vector3.Lerp(new Vector3(1.0f, 1.0f, 1.0f), new Vector3(2.0f, 2.0f, 2.0f), count);
			count += Time.deltaTime * 1.0f;
			if(1.0f <= count){
				transform.position = nowPos = posJump;
				transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
				mode = MODE_STEP;
				count = 0.0f;
				renderer.material = mat;
				// A negative x scale mirrors the sprite when the exit lies at or to the right of
				// the current x.
				if(0.0f <= posFinal.x - nowPos.x){
					renderer.material.mainTextureScale = new Vector2(-0.5f, 1.0f);
				}
			}
			break;
		case MODE_STEP: // 歩き
			// The step is walkSpeed units per frame, not per second; the equality test works
			// because MoveTowards returns the target exactly once it is within reach.
			nowPos = Vector3.MoveTowards(nowPos, posFinal, walkSpeed);
			if(nowPos == posFinal){
				Destroy(gameObject);
			}
			else{
				float y = Mathf.Pow(0.5f, 2) - Mathf.Pow(count - 0.5f, 2);
				transform.position = new Vector3(nowPos.x, nowPos.y, nowPos.z + y * jumpPower);
				// The first half of each hop shows one half of the texture and the second half the
				// other, giving a two-frame run.
				if(count % 1.0f <= 0.5f){
					renderer.material.mainTextureOffset = new Vector2(0.0f, 0.0f);
				}
				else{
					renderer.material.mainTextureOffset = new Vector2(0.5f, 0.0f);
				}
				// Count advances 1.5 per second and wraps to [0, 1), so each hop lasts about 0.67
				// s and rises at most 0.25 × jumpPower.
				count = (count + Time.deltaTime * 1.5f) % 1.0f;
			}
			break;
		}
	}
	#endregion
}
