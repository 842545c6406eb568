/*
 * During the game scene, the enemy chases the Finger object while its y is below 1, and circles
 * its last chase point while y is at or above 1. The enemy music plays and speeds up during the
 * chase and pauses while circling. Its pitch also multiplies the chase speed cap.
 */
using UnityEngine;

/// <summary>
/// 敵
/// </summary>
public class Enemy : MonoBehaviour {

	#region 定数
	private const float
		WAIT_TIME = 0.5f,
		MAX_RADIUS = 1.0f;
	#endregion

	#region メンバ変数
	/// <summary>
	/// ターゲット
	/// </summary>
	private GameObject target;
	private Vector3
		posCenter;
	private float
		count,
		countTurn,
		speed;
	private Vector3
		velo = Vector3.zero;
	private float maxSpeed = 10.0f;
	#endregion

	#region メソッド
	/// <summary>
	/// 初期化
	/// </summary>
	private void Start() {

		target = GameObject.Find("Finger");
		speed = maxSpeed * (100.0f / MUI.dpi) * (Screen.width / 480.0f);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {

		if(Game.scene != Game.SCENE_GAME){
			return;
		}
		if(1.0f <= target.transform.position.y){
			// The radius stays 0 for WAIT_TIME seconds, then grows to MAX_RADIUS, since count is
			// capped at 1.5.
			transform.position = posCenter + new Vector3(Mathf.Sin(countTurn) * Mathf.Max(0.0f, count - WAIT_TIME),
														 0.0f,
														 Mathf.Cos(countTurn) * Mathf.Max(0.0f, count - WAIT_TIME));
			count = Mathf.Min(count + Time.deltaTime * 1.0f, WAIT_TIME + MAX_RADIUS);
			countTurn += Time.deltaTime * 1.5f;
			Music.Pause(Music.CLIP.ENEMY);
		}
		else{
			if(!Music.music[(int)Music.CLIP.ENEMY].isPlaying){
				Music.Play(Music.CLIP.ENEMY);
				Music.music[(int)Music.CLIP.ENEMY].pitch = 1.0f;
			}
			// Pitch rises 0.01 per second up to 1.5, so after 50 s of chasing the speed cap
			// reaches one and a half times speed.
			float pit = Mathf.Min(1.5f, Music.music[(int)Music.CLIP.ENEMY].pitch + Time.deltaTime * 0.01f);
			Music.music[(int)Music.CLIP.ENEMY].pitch = pit;
			Dbg.AddLog("PITCH", Music.music[(int)Music.CLIP.ENEMY].pitch.ToString());
			transform.position = posCenter = Vector3.SmoothDamp(transform.position, target.transform.position, ref velo, 0.1f, speed * Music.music[(int)Music.CLIP.ENEMY].pitch, Time.deltaTime);
			// Resetting both counters makes the next circling phase start with the wait again.
			count = countTurn = 0.0f;
		}
	}
	#endregion
}
