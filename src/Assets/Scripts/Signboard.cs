/*
 * Drives one signboard, drawn either by a 3D renderer tinted through the "_TintColor" shader
 * property or by a GUITexture, and picks the path by whether a GUITexture is attached. Callers run
 * Init, then queue timed actions with the Add methods into a fixed table of 40 parallel-array
 * slots. Each frame, Update advances battiCount and fires every unfired slot whose start time has
 * passed. Fired actions start move, zoom or colour tweens, or fades, which later frames advance.
 * Loop slots rewind battiCount and re-arm later slots. IsPeriod and IsBattiEnd are raised for
 * outside code to poll.
 */
using UnityEngine;

public class Signboard : MonoBehaviour {
	public const int ACTION_NOP = -1;
	public const int ACTION_MOVE = 0;
	public const int ACTION_ZOOM = 1;
	public const int ACTION_COLOR = 2;
	public const int ACTION_FADE_IN = 3;
	public const int ACTION_FADE_OUT = 4;
	public const int ACTION_MATERIAL = 5;
	public const int ACTION_SOUND = 6;
	public const int ACTION_MUSIC = 7;
	public const int ACTION_PERIOD = 8;	//EndMessage
	public const int ACTION_END = 9;
	public const int ACTION_LABEL = 10;
	public const int ACTION_LOOP = 11;
	public enum MOVE_MODE {
		LERP,
		SMOOTH_STEP,
		SMOOTH_STEP_REVERSE,
	}
	
	/// <summary>
	/// Table capacity. Once all slots are used, GetEmptyIndex returns -1 and every Add method drops
	/// the action without notice.
	/// </summary>
	private const int MAX_BATTI = 40;		//内部データの最大数
	private const int MODE_NOP = 0;
	private const int MODE_FADE_IN = 1;
	private const int MODE_FADE_OUT = 2;
	
	/// <summary>
	/// Seconds since BattiReset, compared with each slot's batTime. Rewind and BattiLoop overwrite
	/// it.
	/// </summary>
	private float battiCount = 0;	//表示開始からのカウント
	private int[] batAct = new int[MAX_BATTI];	//動作種類
	/// <summary>
	/// True once a slot has fired. BattiLoop clears it again for slots at or after the loop target.
	/// </summary>
	private bool[] batFlag = new bool[MAX_BATTI];	//処理終了のオンオフ
	/// <summary>
	/// Holds the world or GUI target position for ACTION_MOVE, or the absolute target scale for
	/// ACTION_ZOOM.
	/// </summary>
	private Vector3[] batPos = new Vector3[MAX_BATTI];
	private Color[] batCol = new Color[MAX_BATTI];
	private float[] batTime = new float[MAX_BATTI];		//動作開始時間
	private float[] batTerm = new float[MAX_BATTI];		//動作時間
	/// <summary>
	/// Also holds the label text of ACTION_LABEL slots, which AddLoop searches.
	/// </summary>
	private string[] batName = new string[MAX_BATTI];	//マテリアル変更時の名前
	/// <summary>
	/// For MOVE it is the MOVE_MODE, for SOUND and MUSIC the clip, and for LOOP the index of the
	/// label slot to return to.
	/// </summary>
	private int[] batPara = new int[MAX_BATTI];	//狙いのソース番号//SE・BGM番号
	/// <summary>
	/// Remaining repeat count of a loop slot, where -1 means repeat forever.
	/// </summary>
	private int[] batLast = new int[MAX_BATTI];	//ループ処理のカウント数
	public bool IsPeriod = false;		//ピリオド演出中アラート
	public bool IsBattiEnd = false;		//看板演出終了アラート
	
	private float count = 0;		//経った時間
	private float term;				//表示時間
	/// <summary>
	/// A value of -1 keeps the board shown. Any other value counts down while mode is MODE_NOP and
	/// starts a one-second fade out when it reaches zero.
	/// </summary>
	private float remainTime;		//表示時間のカウンタ
	/// <summary>
	/// Fade state read by Update_3D and Update_GUI; count and term are its timer and duration.
	/// </summary>
	private int mode = MODE_NOP;	//実行モード
	private Material material;		//名等の看板が表示するマテリアル
	private Texture texture;		//GUI TEXTURE対応用
	private Vector3 size;			//3DModel Plane用のサイズ記憶変数
	private Vector3 posTarget;		//移動目標位置
	/// <summary>
	/// World extent of the camera view, computed by InitScreen and used as the 100% size by the fit
	/// methods.
	/// </summary>
	private Rect worldRect;			//フィット幅をワールドの情報で保存
	/// <summary>
	/// Texture width/height times sourceH/sourceW. For example, a 512x256 texture with a 1x1 source
	/// gives 2, and with a 2x1 source gives 1.
	/// </summary>
	private float aspectRatio = 1f;	//看板画像の比率
	/// <summary>
	/// Base scale (aspectRatio, 1, 1) from Init. The fit methods keep its proportions.
	/// </summary>
	private Vector3 actualScale;	//画像の本来の比率をしまっとく
	/// <summary>
	/// Reference scale that AddZoom multiplies and SetScale compounds. Only the fit and scale
	/// methods set it.
	/// </summary>
	private Vector3 defaultScale;	//ビルボードのデフォルトの大きさ	
	private TextAnchor anchor = TextAnchor.MiddleCenter;	//GUI配置
	
	//MOVE制御用
	private bool IsMove = false;
	private float moveCount;
	private Vector3 moveFr;
	private Vector3 moveTo;
	private float moveTerm;
	private MOVE_MODE moveMode;
	
	//ZOOM制御用
	private bool IsZoom = false;
	private float zoomCount;
	private Vector3 zoomFr;
	private Vector3 zoomTo;
	private float zoomTerm;
	
	//COLOR制御用
	private bool IsColor = false;
	private float colorCount;
	private Color colorFr;
	private Color colorTo;
	private float colorTerm;
	
	private void Start() {
		InitScreen();
	}
	
	private void Update() {
		//看板を使ったイベントの内部処理
		battiCount += Time.deltaTime;
		// Slots are scanned in index order, so actions due on the same frame fire in the order
		// their slots were filled.
		for (int i = 0; i < MAX_BATTI; ++i) {
			if (batAct[i] == ACTION_NOP || batFlag[i]) {
				continue;
			}
			//開始時間になったら実行に移る
			if (batTime[i] <= battiCount) {
				switch (batAct[i]) {
					case ACTION_MOVE:
					MoveTarget(batPos[i], batTerm[i], (MOVE_MODE)batPara[i]);
					break;
					
					case ACTION_ZOOM:
					ZoomTarget(batPos[i], batTerm[i]);
					break;
					
					case ACTION_COLOR:
					ColorChange(batCol[i], batTerm[i]);
					break;
					
					case ACTION_FADE_IN:
					FadeIn(batTerm[i]);
					break;
					
					case ACTION_FADE_OUT:
					FadeOut(batTerm[i]);
					break;
					
					case ACTION_MATERIAL:
					SetMaterial(batName[i]);
					break;
					
					case ACTION_SOUND:
					Sound.Play((Sound.CLIP)batPara[i]);
					break;
					
					case ACTION_MUSIC:
					Music.Cont((Music.CLIP)batPara[i]);
					break;
					
					case ACTION_PERIOD:
					IsPeriod = true;
					break;
					
					// Hiding the object stops Update, so no later slot fires until Init or Cont
					// runs.
					case ACTION_END:
					IsBattiEnd = true;
					gameObject.SetActive(false);
					enabled = false;
					break;
					
					// BattiLoop rewinds battiCount mid-scan, so the remaining slots in this pass
					// are tested against the rewound time.
					case ACTION_LOOP:
					BattiLoop(i);
					break;
				}
				// Loop slots stay unflagged so they fire each time the timeline passes them.
				// BattiLoop flags the slot itself once its count runs out.
				if (batAct[i] != ACTION_LOOP) {
					batFlag[i] = true;
				}
			}
		}
		
		//以下個別のアクション処理
		//移動
		if (IsMove) {
			moveCount += Time.deltaTime;
			float t;
			switch (moveMode) {
				case MOVE_MODE.LERP:
				// Vector3.Lerp clamps its parameter to [0,1], so overshooting moveCount holds the
				// target.
				transform.position = Vector3.Lerp(moveFr, moveTo, moveCount / moveTerm);
				break;
				
				case MOVE_MODE.SMOOTH_STEP:
				t = moveCount / moveTerm;
				transform.position = new Vector3(
					Mathf.SmoothStep(moveFr.x, moveTo.x, t),
					Mathf.SmoothStep(moveFr.y, moveTo.y, t),
					Mathf.SmoothStep(moveFr.z, moveTo.z, t)
				);
				break;
				
				case MOVE_MODE.SMOOTH_STEP_REVERSE:
				t = 1f - moveCount / moveTerm;
				transform.position = new Vector3(
					Mathf.SmoothStep(moveFr.x, moveTo.x, t),
					Mathf.SmoothStep(moveFr.y, moveTo.y, t),
					Mathf.SmoothStep(moveFr.z, moveTo.z, t)
				);
				break;
			}
			// The last frame's count usually passes the term, so the position is snapped to the
			// exact target.
			if (moveTerm <= moveCount) {
				transform.position = moveTo;
				IsMove = false;
			}
		}
		//倍率変更
		if (IsZoom) {
			zoomCount += Time.deltaTime;
			transform.localScale = Vector3.Lerp(zoomFr, zoomTo, zoomCount / zoomTerm);
			if (zoomTerm <= zoomCount) {
				transform.localScale = zoomTo;
				IsZoom = false;
			}
		}
		//カラー変更
		if (IsColor) {
			colorCount += Time.deltaTime;
			// The fades in Update_3D write the same property later in the frame, so a running fade
			// overrides this tween's result.
			gameObject.renderer.material.SetColor("_TintColor", Color.Lerp(colorFr, colorTo, colorCount / colorTerm));
			if (colorTerm <= colorCount) {
				gameObject.renderer.material.SetColor("_TintColor", colorTo);
				IsColor = false;
			}
		}
		
		//Guitextureの場合は判別してアップデート先を切り替え
		if (gameObject.guiTexture == null) {
			Update_3D();
		} else {
			Update_GUI();
		}
	}
	
	//看板の更新 3Dモデルを使用している場合
	private void Update_3D() {
		switch (mode) {
			case MODE_NOP:
			// The -1 sentinel set by FadeIn(trm) disables the display timer.
			if (remainTime == -1f) {
				break;
			}
			remainTime -= Time.deltaTime;
			if (remainTime <= 0f) {
				FadeOut(1f);
			}
			break;
			
			case MODE_FADE_IN:
			// Alpha is written before count advances, so the first frame shows alpha 0. It then
			// rises linearly to 0.5; for example, with a term of 2 and a count of 1, alpha is
			// 0.25.
			gameObject.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, (count / term) / 2f));
			count += Time.deltaTime;
			if (term <= count) {
				gameObject.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
				mode = MODE_NOP;
			}
			break;
			
			case MODE_FADE_OUT:
			gameObject.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f - ((count / term) / 2f)));
			count += Time.deltaTime;
			if (term <= count) {
				gameObject.renderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0));
				mode = MODE_NOP;
				// The renderer is switched off at the end of the fade, and only FadeIn turns it on
				// again.
				gameObject.renderer.enabled = false;
			}
			break;
		}
	}
	
	//看板の更新 GUIを使用している場合
	private void Update_GUI() {
		// Uses the same timing as Update_3D, but writes guiTexture.color and toggles
		// guiTexture.enabled.
		switch (mode) {
			case MODE_NOP:
			if (remainTime == -1f) {
				break;
			}
			remainTime -= Time.deltaTime;
			if (remainTime <= 0f) {
				FadeOut(1f);
			}
			break;
			
			case MODE_FADE_IN:
			guiTexture.color = new Color(0.5f, 0.5f, 0.5f, (count / term) / 2f);
			count += Time.deltaTime;
			if (term <= count) {
				guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
				mode = MODE_NOP;
			}
			break;
			
			case MODE_FADE_OUT:
			guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0.5f - ((count / term) / 2f));
			count += Time.deltaTime;
			if (term <= count) {
				guiTexture.color = new Color(0.5f, 0.5f, 0.5f, 0);
				mode = MODE_NOP;
				guiTexture.enabled = false;
			}
			break;
		}
	}
	
	//看板位置のリサイズ
	private void InitScreen() {
		// Projects the viewport corners (0,0) and (1,1) at a depth taken from the camera position:
		// its z for the XY plane, its y for the XZ plane. For XZ the rect height comes from the z
		// span. Other plane modes leave worldRect unchanged.
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		switch (MUI.planeMode) {
			case MUI.PLANE_XY:
			min = Camera.mainCamera.ViewportToWorldPoint(new Vector3(0, 0, Camera.mainCamera.transform.position.z));
			max = Camera.mainCamera.ViewportToWorldPoint(new Vector3(1, 1, Camera.mainCamera.transform.position.z));
			worldRect = new Rect(min.x, min.y, Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
			break;
			
			case MUI.PLANE_XZ:
			min = Camera.mainCamera.ViewportToWorldPoint(new Vector3(0, 0, Camera.mainCamera.transform.position.y));
			max = Camera.mainCamera.ViewportToWorldPoint(new Vector3(1, 1, Camera.mainCamera.transform.position.y));
			worldRect = new Rect(min.x, min.y, Mathf.Abs(max.x - min.x), Mathf.Abs(max.z - min.z));
			break;
		}
	}
	
	//看板の無効化
	public void Disable() {
		Init();
		gameObject.SetActive(false);
		enabled = false;
	}
	
	//看板の初期化
	public void Init() {
		Init(new Vector3(0, 0, -1), 1, 1);
	}
	public void Init(Vector3 pos) {
		Init(pos, 1, 1);
	}
	public void Init(int sourceW, int sourceH) {
		Init(new Vector3(0, 0, -1), sourceW, sourceH);
	}
	/// <summary>
	/// Both paths hide the board, so nothing shows until a FadeIn runs directly or from the queue.
	/// </summary>
	public void Init(Vector3 pos, int sourceW, int sourceH) {
		//UIの材質を判定して切り替える
		if (gameObject.guiTexture == null) {
			// This local reads the material's main texture and shadows the GUI texture field.
			Texture texture = renderer.material.GetTexture("_MainTex");
			if (texture != null) {
				aspectRatio = (float)texture.width / (float)texture.height;
				aspectRatio *= (float)sourceH / (float)sourceW;
			}
			// On the 3D path, pos is a viewport coordinate turned into a world point. The GUI path
			// uses it as given. The default pos is (0, 0, -1).
			transform.position = Camera.mainCamera.ViewportToWorldPoint(pos);
			gameObject.renderer.enabled = false;
		} else {
			if (this.texture != null) {
				aspectRatio = (float)this.texture.width / (float)this.texture.height;
				aspectRatio *= (float)sourceH / (float)sourceW;
			}
			transform.position = pos;
			guiTexture.enabled = false;
		}
		// Overwrites any earlier zoom. aspectRatio keeps its previous value when no texture was
		// found.
		this.actualScale = transform.localScale = new Vector3(aspectRatio, 1f, 1f);
		InitScreen();
		// Clears the action table, so actions must be queued after Init.
		BattiReset();
		gameObject.SetActive(true);
		enabled = true;
	}
	/// <summary>
	/// Only moves the clock. Fired flags are kept, so slots already fired do not repeat, and
	/// unfired ones fire when their time is reached.
	/// </summary>
	public void Rewind(float count) {
		battiCount = count;
	}
	/// <summary>
	/// Clears the queue and reactivates, but leaves position, scale, material and fade state as
	/// they were.
	/// </summary>
	public void Cont() {
		BattiReset();
		gameObject.SetActive(true);
		enabled = true;
	}
	
	//マテリアルを切り替えて見栄えを変更する
	public void SetMaterial(string materialName) {
		// Copies the material loaded from Material/Signboard, so tint changes affect only this
		// board.
		material = new Material(Resources.Load("Material/Signboard/" + materialName) as Material);
		renderer.material = material;
	}
	public void SetMaterial(Material mat) {
		material = new Material(mat);
		renderer.material = material;
	}
	
	/// <summary>
	/// GUI only. The loaded texture also supplies aspectRatio at the next Init.
	/// </summary>
	public void SetTexture(string textureName) {
		texture = Resources.Load("Texture/Signboard/" + textureName) as Texture;
		guiTexture.texture = texture;
	}
	
	//看板のフィットサイズ調整
	public void SetScaleFitX(float rate) {
		if (gameObject.guiTexture == null) {
			SetScaleFitX_3D(rate);
		} else {
			SetScaleFitX_GUI(rate);
		}
	}
	public void SetScaleFitY(float rate) {
		if (gameObject.guiTexture == null) {
			SetScaleFitY_3D(rate);
		} else {
			SetScaleFitY_GUI(rate);
		}
	}
	//フィットモードからスケールの再調整
	private void SetScaleFitX_3D(float rate) {
		float x, y = 0, z = 0;
		// Example on XY: a worldRect width of 10, rate 0.5 and actualScale (2,1,1) give x = 5 and
		// y = 2.5.
		x = worldRect.width * rate;
		switch (MUI.planeMode) {
			case MUI.PLANE_XY:
			y = actualScale.y * x / actualScale.x;
			z = 1;
			break;
			
			case MUI.PLANE_XZ:
			y = 1;
			z = actualScale.z * x / actualScale.x;
			break;
		}
		transform.localScale = defaultScale = new Vector3(x, y, z);
	}
	private void SetScaleFitY_3D(float rate) {
		float x = 0, z = 0, y = 0;
		y = worldRect.height * rate;
		switch (MUI.planeMode) {
			case MUI.PLANE_XY:
			x = actualScale.x * y / actualScale.y;
			z = 1;
			break;
			
			case MUI.PLANE_XZ:
			x = actualScale.x * y / actualScale.y;
			// On the XZ plane the computed height goes to z and y is fixed at 1.
			z = y;
			y = 1;
			break;
		}
		transform.localScale = defaultScale = new Vector3(x, y, z);
	}
	//フィットモードからスケールの再調整
	private void SetScaleFitX_GUI(float rate) {
		float x, y, z;
		x = rate;
		// A GUITexture scale is a fraction of the screen, so rate is used directly. The
		// width/height factor keeps the image aspect in pixels: actualScale (2,1,1), rate 0.5 and
		// a 16x9 view give y ≈ 0.444.
		y = actualScale.y * x / actualScale.x * (worldRect.width / worldRect.height);
		z = 1;
		transform.localScale = defaultScale = new Vector3(x, y, z);
	}
	private void SetScaleFitY_GUI(float rate) {
		float z, x, y;
		y = rate;
		x = actualScale.x * y / actualScale.y * (worldRect.height / worldRect.width);
		z = 1;
		transform.localScale = defaultScale = new Vector3(x, y, z);
	}
	//任意にスケール調整
	public void SetScale(Vector3 scl) {
		// Multiplies per axis and stores the result, so repeated calls compound.
		transform.localScale = defaultScale = Vector3.Scale(defaultScale, scl);
	}
	//画像サイズに合わせて看板を画面内に収まるようにスケール調整
	public void SetScaleAdjustInScreen(Vector2 play) {
		Vector3 scl = defaultScale;
		switch (MUI.planeMode) {
			case MUI.PLANE_XY:
			if (worldRect.width <= defaultScale.x) {
				scl.x = worldRect.width * (1f - play.x);
				float rate = scl.x / defaultScale.x;
				scl.y = defaultScale.y * rate;
			}
			if (worldRect.height <= defaultScale.y) {
				scl.y = worldRect.height * (1f - play.y);
				float rate = scl.y / defaultScale.y;
				scl.x = defaultScale.x * rate;
			}
			break;
		}
		if (worldRect.width <= defaultScale.x) {
			scl.x = worldRect.width * (1f - play.x);
			float rate = scl.x / defaultScale.x;
			scl.z = defaultScale.z * rate;
		}
		if (worldRect.height <= defaultScale.z) {
			scl.z = worldRect.height * (1f - play.y);
			float rate = scl.z / defaultScale.z;
			scl.x = defaultScale.x * rate;
		}
		transform.localScale = defaultScale = scl;
	}
	
	//GUITEXTURE用-----------------
	//特殊ビルボード拡縮の遠近感無視の所を補正する
	//相対指定してやらないとダメ
	public void SetPixelInset(Rect rct) {
		guiTexture.pixelInset = rct;
	}
	//アンカーに合わせて画面四端に看板の置く位置を移動
	public void SetAnchor(TextAnchor anc) {
		this.anchor = anc;
		Vector2 sca = InsetAdjustByAnchor();
		// Sets a zero-size inset offset by half the signed size from InsetAdjustByAnchor.
		guiTexture.pixelInset = new Rect(-sca.x / 2, -sca.y / 2, 0, 0);
	}
	//アンカーセットでinset値参照を調整する
	private Vector2 InsetAdjustByAnchor() {
		float x = 0;
		float y = 0;
		switch (anchor) {
			case TextAnchor.LowerCenter:
			x = 0;
			y = Screen.height * guiTexture.transform.localScale.y;
			break;
			
			case TextAnchor.LowerLeft:
			x = -Screen.width * guiTexture.transform.localScale.x;
			y = Screen.height * guiTexture.transform.localScale.y;
			break;
			
			case TextAnchor.LowerRight:
			x = Screen.width * guiTexture.transform.localScale.x;
			y = Screen.height * guiTexture.transform.localScale.y;
			break;
			
			case TextAnchor.MiddleLeft:
			x = -Screen.width * guiTexture.transform.localScale.x;
			y = 0;
			break;
			
			case TextAnchor.MiddleRight:
			x = Screen.width * guiTexture.transform.localScale.x;
			y = 0;
			break;
			
			case TextAnchor.UpperCenter:
			x = 0;
			y = -Screen.height * guiTexture.transform.localScale.y;
			break;
			
			case TextAnchor.UpperLeft:
			x = -Screen.width * guiTexture.transform.localScale.x;
			y = -Screen.height * guiTexture.transform.localScale.y;
			break;
			
			case TextAnchor.UpperRight:
			x = Screen.width * guiTexture.transform.localScale.x;
			y = -Screen.height * guiTexture.transform.localScale.y;
			break;
		}
		return new Vector2(x, y);
	}
	//-----------GUI
	
	//看板の動作を全て回す--------------------
	
	//看板の移動
	private void MoveTarget(Vector3 pos, float term, MOVE_MODE mode) {
		// A term of 0 jumps at once. Otherwise the move starts from the current position, so a new
		// move takes over a running one from wherever it is.
		if (term == 0) {
			transform.position = pos;
			return;
		}
		moveFr = transform.position;
		moveTo = pos;
		moveCount = 0;
		moveTerm = term;
		moveMode = mode;
		IsMove = true;
	}
	
	//看板のサイズ変更
	private void ZoomTarget(Vector3 scl, float term) {
		if (term == 0) {
			transform.localScale = scl;
			return;
		}
		// The start is the current scale, so a zoom replaces a running one without a jump.
		zoomFr = transform.localScale;
		zoomTo = scl;
		zoomCount = 0;
		zoomTerm = term;
		IsZoom = true;
	}
	
	//看板色変更処理
	private void ColorChange(Color col, float term) {
		if (term == 0) {
			gameObject.renderer.material.SetColor("_TintColor", col);
			return;
		}
		// The start tint is read back from the material, so the tween continues from whatever
		// colour is shown.
		colorFr = gameObject.renderer.material.GetColor("_TintColor");
		colorTo = col;
		colorCount = 0;
		colorTerm = term;
		IsColor = true;
	}
	
	//看板のフェードイン
	public void FadeIn(float trm) {
		FadeIn(trm, -1f);
	}
	/// <summary>
	/// trmDisp counts down only after the fade-in completes, because remainTime runs in MODE_NOP. A
	/// term of 0 shows the board at once at alpha 0.5.
	/// </summary>
	public void FadeIn(float trm, float trmDisp) {
		if (trm == 0) {
			if (gameObject.guiTexture == null) {
				gameObject.renderer.material.SetColor("_TintColor", new Color(.5f, .5f, .5f, .5f));
				gameObject.renderer.enabled = true;
			} else {
				guiTexture.color = new Color(.5f, .5f, .5f, .5f);
				guiTexture.enabled = true;
			}
			remainTime = trmDisp;
			return;
		}
		count = 0;
		mode = MODE_FADE_IN;
		term = trm;
		if (gameObject.guiTexture == null) {
			// On the GUI path the colour is not reset here. The first Update_GUI frame writes
			// alpha 0.
			gameObject.renderer.material.SetColor("_TintColor", Color.clear);
			gameObject.renderer.enabled = true;
		} else {
			guiTexture.enabled = true;
		}
		remainTime = trmDisp;
	}
	
	//看板のフェードアウト
	public void FadeOut(float trm) {
		// A term of 0 hides the board at once without changing mode. Otherwise the board stays
		// enabled until the fade finishes.
		if (trm == 0) {
			if (gameObject.guiTexture == null) {
				gameObject.renderer.material.SetColor("_TintColor", new Color(.5f, .5f, .5f, 0f));
				gameObject.renderer.enabled = false;
			} else {
				guiTexture.enabled = false;
			}
			return;
		}
		count = 0;
		mode = MODE_FADE_OUT;
		term = trm;
	}
	//---------------------------
	
	//看板バッティングリストを使った動作
	//看板の移動 time: 動作開始時間　term: 動作時間　pos: 目標位置
	public void AddMove(float time, float term, Vector3 pos, MOVE_MODE mode) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_MOVE;
		if (gameObject.guiTexture == null) {
			batPos[i] = Camera.mainCamera.ViewportToWorldPoint(pos);
		} else {
			batPos[i] = pos;
		}
		batTime[i] = time;
		batTerm[i] = term;
		batPara[i] = (int)mode;
	}
	public void AddMove(float time, float term, Vector3 pos) {
		AddMove(time, term, pos, MOVE_MODE.LERP);
	}
	//看板のサイズ変更 time: 動作開始時間　term: 動作時間　scl: 目標スケール
	public void AddZoom(float time, float term, Vector3 scl) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_ZOOM;
		// The target is captured from defaultScale when queued, so later SetScale calls don't
		// alter it.
		batPos[i] = new Vector3(defaultScale.x * scl.x, defaultScale.y * scl.y, defaultScale.z * scl.z);
		batTime[i] = time;
		batTerm[i] = term;
	}
	
	//看板のサイズ変更 time: 動作開始時間　term: 動作時間　scl: 目標スケール
	public void AddZoom(float time, float term, float scl) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_ZOOM;
		// Uniform form: for example, defaultScale (4,2,1) with scl 1.5 targets (6,3,1.5).
		batPos[i] = defaultScale * scl;
		batTime[i] = time;
		batTerm[i] = term;
	}
	//看板のカラー変更 time: 動作開始時間　term: 動作時間　col: 目標カラー
	public void AddColor(float time, float term, Color col) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_COLOR;
		batCol[i] = col;
		batTime[i] = time;
		batTerm[i] = term;
	}
	//看板のフェードイン time: 動作開始時間　term: 動作時間
	public void AddFadeIn(float time, float term) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_FADE_IN;
		batTime[i] = time;
		batTerm[i] = term;
	}
	//看板のフェードアウト time: 動作開始時間　term: 動作時間
	public void AddFadeOut(float time, float term) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_FADE_OUT;
		batTime[i] = time;
		batTerm[i] = term;
	}
	//看板のマテリアル変更 time: 動作開始時間　マテリアル名
	public void AddMaterial(float time, string materialName) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_MATERIAL;
		batTime[i] = time;
		// The material is only loaded when the slot fires.
		batName[i] = materialName;
	}
	//看板での効果音の発生 time: 事象発生のタイミング
	public void AddSound(float time, Sound.CLIP clp) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_SOUND;
		batTime[i] = time;
		batPara[i] = (int)clp;
	}
	//看板でのBGMの切換発生 time: 事象発生のタイミング
	public void AddMusic(float time, Music.CLIP clp) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_MUSIC;
		batTime[i] = time;
		batPara[i] = (int)clp;
	}
	//看板で演出のピリオドを打つかも time: いつ打つか
	public void AddPeriod(float time) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_PERIOD;
		batTime[i] = time;
	}
	//看板演出の終了 time: いつ終了させるか
	public void AddEnd(float time) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_END;
		batTime[i] = time;
	}
	//看板演出のラベルを設置する
	public void AddLabel(float time, string label) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		// A label slot performs nothing. Loops jump to its time.
		batAct[i] = ACTION_LABEL;
		batTime[i] = time;
		batName[i] = label;
	}
	//看板演出のループを行う
	public void AddLoop(float time, string label) {
		AddLoop(time, label, -1);
	}
	//看板演出のループ回数を制限してループを行う
	public void AddLoop(float time, string label, int times) {
		int i = GetEmptyIndex();
		if (i < 0) {
			return;
		}
		batAct[i] = ACTION_LOOP;
		batTime[i] = time;
		batLast[i] = times;
		//戻りたい所を指定する
		//名前の記録されている看板内部データ配列を走査して
		//ラベルを見つけて記録する
		for (int j = 0; j < MAX_BATTI; ++j) {
			if (label == batName[j]) {
				batPara[i] = j;
				return;
			}
		}
		print("No Label [ " + label + "] on Signboard");
	}
	
	/// <summary>
	/// Leaves the fade mode, position, scale and material untouched.
	/// </summary>
	public void BattiReset() {
		IsPeriod = false;
		IsBattiEnd = false;
		IsMove = false;
		IsZoom = false;
		IsColor = false;
		battiCount = 0;
		for (int i = 0; i < MAX_BATTI; ++i) {
			batAct[i] = ACTION_NOP;
			batPos[i] = Vector3.zero;
			batCol[i] = Color.clear;
			batTime[i] = 0;
			batTerm[i] = 0;
			batName[i] = string.Empty;
			batPara[i] = 0;
			batLast[i] = 0;
			batFlag[i] = false;
		}
	}
	
	public void BattiLoop(int idx) {
		//戻りたい所の時間を設定する
		battiCount = batTime[batPara[idx]];
		//次の項目以降の均等をすべて解除する
		int i;
		for (i = 0; i < MAX_BATTI; ++i) {
			if (batAct[i] == ACTION_NOP || batAct[i] == ACTION_LABEL) {
				continue;
			}
			// Slots earlier than the target stay fired. Slots at or after it, including this loop
			// slot, are re-armed, while labels stay flagged.
			if (batTime[i] < battiCount) {
				continue;
			}
			batFlag[i] = false;
		}
		//ループ回数を加味して抜けられるか判定
		if (batLast[idx] == -1) {
			return;
		} else {
			// The test runs before the decrement, so a count of n repeats n times and then flags
			// the slot.
			if (batLast[idx]-- <= 0) {
				batFlag[idx] = true;
				return;
			}
		}
	}
	
	//フレキシブルなインデックスを取得する
	private int GetEmptyIndex() {
		// Slots are never freed one by one, only all together by BattiReset.
		for (int i = 0; i < MAX_BATTI; ++i) {
			if (batAct[i] == ACTION_NOP) {
				return i;
			}
		}
		return -1;
	}
}
