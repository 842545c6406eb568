/*
 * Plays a coin icon animation by stepping through six frames of an eight-column texture strip at
 * sixteen frames per second.
 */
using UnityEngine;

/// <summary>
/// コインアイコン
/// </summary>
public class CoinMark : MonoBehaviour {

	#region メンバ変数
	private float count;
	#endregion

	#region メソッド
	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {

		int frm = (int)count;
		gameObject.renderer.material.mainTextureOffset = new Vector2(frm * 0.125f, 0.0f);
		gameObject.renderer.material.mainTextureScale = new Vector2(0.125f, 1.0f);

		count = (count + Time.deltaTime * 16.0f) % 6.0f;
	}
	#endregion
}
