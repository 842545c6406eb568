/*
 * Makes a cat icon face alternately one way and the other by mirroring its texture every third of
 * a second; offset 1 with scale −1 draws the same image flipped.
 */
using UnityEngine;

/// <summary>
/// 猫アイコン
/// </summary>
public class CatMark : MonoBehaviour {

	#region メンバ変数
	private float count;
	#endregion

	#region メソッド
	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {

		if(count % 1.0f <= 0.5f){
			gameObject.renderer.material.mainTextureOffset = new Vector2(0.0f, 0.0f);
			gameObject.renderer.material.mainTextureScale = new Vector2(1.0f, 1.0f);
		}
		else{
			gameObject.renderer.material.mainTextureOffset = new Vector2(1.0f, 0.0f);
			gameObject.renderer.material.mainTextureScale = new Vector2(-1.0f, 1.0f);
		}

		count = (count + Time.deltaTime * 1.5f) % 1.0f;
	}
	#endregion
}
