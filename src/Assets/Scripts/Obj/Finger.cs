/*
 * Handles what the finger's trigger collider touches, sorted by tag or object name. A cat is
 * rescued with a popup, jump and save effects and fortune points, and a bomb explodes, burns grass
 * and ends the game. A treasure pays out points shown in a popup, and an enemy starts the damage
 * sequence. Each branch flashes the screen in its own color and plays sounds through the shared
 * Game, MUI and Sound classes.
 */
using UnityEngine;

/// <summary>
/// 指
/// </summary>
public class Finger : MonoBehaviour {

	#region メソッド
	/// <summary>
	/// 初期化
	/// </summary>
	private void Start() {

	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {

	}

	/// <summary>
	/// 当たり判定
	/// </summary>
	private void OnTriggerEnter(Collider other) {

		if(other.tag == "Cat"){
			MUI.SetPopup(Camera.main.WorldToViewportPoint(other.gameObject.transform.position), "Thank you!", 0.002f, 0); // 吹き出し
			GameObject jump = null;
			int type = -1;
			// The five cat names map to indexes 0 to 4 into the jump prefabs and fortune types;
			// any other name leaves jump null and type −1.
			switch(other.name){
			case "Cat(Tora)":
				jump = Instantiate(Game.PfCatJump[0]) as GameObject;
				type = 0;
				break;
			case "Cat(Hime)":
				jump = Instantiate(Game.PfCatJump[1]) as GameObject;
				type = 1;
				break;
			case "Cat(Mike)":
				jump = Instantiate(Game.PfCatJump[2]) as GameObject;
				type = 2;
				break;
			case "Cat(Mayu)":
				jump = Instantiate(Game.PfCatJump[3]) as GameObject;
				type = 3;
				break;
			case "Cat(Moja)":
				jump = Instantiate(Game.PfCatJump[4]) as GameObject;
				type = 4;
				break;
			}
			jump.transform.position = other.gameObject.transform.position;
			GameObject save = Instantiate(Game.PfSaveCat) as GameObject;
			save.transform.position = other.gameObject.transform.position;
			Destroy(other.gameObject);
			Sound.Play(Sound.CLIP.RESCUE);
			MUI.FlashStart(1.0f, Color.blue);
			MUI.FlashStop();
			// Destroy takes effect at the end of the frame, so the object can still be renamed
			// here.
			other.gameObject.name = "Cat(Death)"; // 死亡モード
			Game.RescueCat();
			Game.FortuneAddPoint(type); // 幸せゲージ
		}
		// 爆弾
		else if(other.name == "Bomb"){
			// Touching a bomb within 2 seconds of the finger going down while Game is in MODE_BACK
			// counts as hitting the edge rather than the bomb.
			if(Game.termFingerDown <= 2.0f && Game.mode == Game.MODE_BACK){
				Game.gameoverCause = Game.CAUSE_EDGE;
			}
			else{
				Game.gameoverCause = Game.CAUSE_BOMB;
			}
			MUI.FlashStart(1.0f, Color.red);
			MUI.FlashStop();
			Instantiate(Game.PfExplosion, other.gameObject.transform.position + new Vector3(0.0f, 1.0f, 0.0f), new Quaternion());
			Game.GrassBurn(other.gameObject.transform.position);
			Sound.Play(Sound.CLIP.EXPLOSION);
			Destroy(other.gameObject);
			Sound.Play(Sound.CLIP.DAMAGE);
			Game.ToGameOver();
		}
		// 宝箱
		else if(other.name == "Treasure"){
			other.gameObject.name = "Treasure(Get)"; // 取得モード
			MUI.FlashStart(1.0f, Color.yellow);
			GameObject cash = Instantiate(Game.PfGetTreasure) as GameObject;
			cash.transform.position = other.gameObject.transform.position;
			MUI.FlashStop();
			Sound.Play(Sound.CLIP.TREASURE_GET);
			int point = Game.TreasureGet();
			// Thousands separators are added, so 12345 shows as $12,345.
			MUI.SetPopup(Camera.main.WorldToViewportPoint(other.gameObject.transform.position), "GET! $" + point.ToString("#,##0"), 0.002f, 0); // 吹き出し
			Destroy(other.gameObject);
		}
		// 敵
		else if(other.name == "Enemy"){
			Game.gameoverCause = Game.CAUSE_ENEMY;
			MUI.FlashStart(1.0f, Color.magenta);
			MUI.FlashStop();
			Sound.Play(Sound.CLIP.MONSTER);
			// The enemy itself is not destroyed; a tusk effect is spawned at its position before
			// damage is applied.
			GameObject tusk = Instantiate(Resources.Load("PreFab/Enemy/TuskU")) as GameObject;
			tusk.transform.position = other.transform.position;
			Sound.Play(Sound.CLIP.DAMAGE);
			Game.ToDamage();
		}
	}
	#endregion
}
