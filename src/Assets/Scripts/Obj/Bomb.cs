/*
 * Removes the bomb as soon as its x/z position leaves the game field inset by half a unit per
 * side.
 */
using UnityEngine;

/// <summary>
/// ボム
/// </summary>
public class Bomb : MonoBehaviour {

	#region メンバ変数
	private Rect area;
	#endregion

	#region メソッド
	/// <summary>
	/// 初期化
	/// </summary>
	private void Start() {

		area = new Rect(Game.fieldRect.x + 0.5f, Game.fieldRect.y + 0.5f, Game.fieldRect.width - 1.0f, Game.fieldRect.height - 1.0f);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {

		// The world z position is tested as the rectangle's y.
		if(!area.Contains(new Vector2(transform.position.x, transform.position.z))){
			Destroy(gameObject);
		}
	}
	#endregion
}
