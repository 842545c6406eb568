/*
 * Runs the whole game from one MonoBehaviour whose static fields hold a scene state machine: Start
 * sizes the floor to the screen's physical size, builds the field rectangle, texts, buttons,
 * ranking boards and prefabs, and Update reaches the title after a few warm-up frames. Update
 * routes touch input by scene, and OnGUI draws immediate-mode menus for pause, stage clear, game
 * over, title and ranking. Transitions go through the To* methods, which set scene, destroy tagged
 * objects and queue Signboard animations. While a finger is down, curObj follows it, blowing
 * nearby grass, playing the sounds of cats and pieces in hearing range and, in face mode,
 * summoning an enemy. Rankings, grass density, the last fortune date and first-play flags persist
 * in PlayerPrefs.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Values held in the static scene field; Update and OnGUI both switch on it to pick per-frame
	/// logic and GUI.
	/// </summary>
	public const int SCENE_GAME = 0;
	public const int SCENE_PAUSE = 1;
	public const int SCENE_HELP = 2;
	public const int SCENE_CLEAR = 3;
	public const int SCENE_TITLE = 4;
	public const int SCENE_DAMAGE = 5;
	public const int SCENE_GAMEOVER = 6;
	public const int SCENE_RANKING = 7;

	/// <summary>
	/// Mode values index modeName and, for face and back only, the two-entry ranking array; the
	/// title hides the ranking button for free mode.
	/// </summary>
	public const int MODE_FACE = 0;
	public const int MODE_BACK = 1;
	public const int MODE_FREE = 2;

	/// <summary>
	/// Selects the hint picture ToGameOver shows; the initial value -1 matches no case and leaves
	/// the hint name empty.
	/// </summary>
	public const int CAUSE_ENEMY = 0;
	public const int CAUSE_DRAG = 1;
	public const int CAUSE_BOMB = 2;
	public const int CAUSE_EDGE = 3;

	/// <summary>
	/// Density is the grid spacing GrassInit uses, so a larger value means fewer, larger tufts; the
	/// title shows it inverted as 0-100, e.g. 0.25 shows 100, 1.0 shows 000 and the default 0.5
	/// shows 067.
	/// </summary>
	private const float MIN_GRASS_DENSITY = 0.25f;
	private const float MAX_GRASS_DENSITY = 1.0f;
	private const float DEFAULT_GRASS_DENSITY = 0.5f;

	/// <summary>
	/// Hearing range for bombs, treasures and cats is 480 / MUI.dpi clamped to this range, e.g. dpi
	/// 96 gives 5 and dpi 120 gives 4.
	/// </summary>
	private const float MIN_HEAR_DISTANCE = 3f;
	private const float MAX_HEAR_DISTANCE = 5f;

	/// <summary>
	/// The first treasure taken in a stage pays the base and each later one the increment more
	/// (500, 1000, 1500, ...); a perfect stage also pays treasureLimit * base * 2.
	/// </summary>
	private const int TREASURE_PRICE_BASE = 500;
	private const int TREASURE_PRICE_UP = 500;

	private const int MAX_FORTUNE_POINT = 100;						// 占い完了に必要なポイント数（クリアした猫匹数の累積）
	/// <summary>
	/// MakeProbabilityTable reruns whenever the fortune total is a multiple of this, which within a
	/// cap of 100 happens only once, at 80 points.
	/// </summary>
	private const int FORTUNE_RATE_CHANGE_INTERVAL = 80;			// 確率テーブルを変化させるポイント数
	private const int MAX_RANKING_ORDER = 10;

	/// <summary>
	/// Update skips this many frames and calls ToTitle on the last one: the post-decrement hits
	/// zero on the fifth frame, and from the sixth the counter is negative and normal updating
	/// runs.
	/// </summary>
	private int warmUpFrame = 5;

	/// <summary>
	/// Marker that follows the finger at height 0.5; it is parked at (100,100,100) whenever no
	/// finger is down.
	/// </summary>
	public GameObject curObj;

	/// <summary>
	/// Mapped once in Start to mode and IsVisible; a string other than Face, Back or Free leaves
	/// both as they were.
	/// </summary>
	public string Mode = string.Empty;
	private static float version = 1.3f;

	public static int scene;
	/// <summary>
	/// Seconds spent in the damage scene; ToDamage zeroes it and Update_Damage ends the scene at 4.
	/// </summary>
	private static float countScene;
	public static int gameoverCause = -1;
	/// <summary>
	/// Accumulates seconds the finger has been held; FingerUp resets it to zero.
	/// </summary>
	public static float termFingerDown = 0f;

	public static int mode;

	private static GUIText txtVersion;

	/// <summary>
	/// Entry 0 is the scene's Signboard used for main headings, help and fortune results; entries 1
	/// and 2 are instantiated copies used for the high-score or closed banner and for mode-select
	/// or hint pictures.
	/// </summary>
	private static Signboard[] scrSignboard = new Signboard[3];

	private static GameObject objFloor;
	/// <summary>
	/// Last touch point in world space; the parked value (100,100,100) means no finger was down on
	/// the previous frame.
	/// </summary>
	private Vector3 befPos;
	private float lastSoundTime;

	/// <summary>
	/// Floor footprint on the ground plane: x spans world x and y spans world z, centred on the
	/// floor with width and height taken from its scale.
	/// </summary>
	public static Rect fieldRect;
	private float blankLength;

	public static Material grassMat;
	public static Material burntMat;

	private int stage = 1;

	private static GUIText txtStage;

	private static GameObject objRemain;
	private static GUIText txtRemain;

	/// <summary>
	/// catLimit is the number of cats placed this stage and catRemain the count still on the field
	/// after the last refresh.
	/// </summary>
	private static int catRemain;
	private static int catLimit;

	/// <summary>
	/// treasureLimit counts treasures spawned this stage and treasureCount those still on the
	/// field; both stay zero in free mode.
	/// </summary>
	private static int treasureLimit;
	private static int treasureCount;

	private static GUIText txtScore;

	public GUISkin skin;

	private float grassDensity = DEFAULT_GRASS_DENSITY;

	private static Button quitButton;
	private static Button menuButton;
	private static Button helpButton;

	public static Object PfGetTreasure;
	public static Object PfExplosion;
	public static Object PfSaveCat;

	public static Material MtStageClear;
	public static Material MtPerfect;
	
	public static string[] modeName = { "Face", "Back", "Free" };
	
	public static string[] catName = { "Tora", "Hime", "Mike", "Mayu", "Moja" };
	public static string[] catFortune = { "Health", "Money", "Love", "Job", "Bad" };
	public static float[] catVoicePitch = { 0.8f, 2f, 1.5f, 1.2f, 1f };

	/// <summary>
	/// One slot per fortune point mapping a random index to a cat type, so a type's share of slots
	/// is its spawn chance.
	/// </summary>
	private static int[] catTable = new int[MAX_FORTUNE_POINT];

	private static GUITexture[] GTexFortuneCats = new GUITexture[5];
	private static GUITexture[] GTexFortuneIcon = new GUITexture[5];
	private static GUITexture[] GTexFortuneGauge = new GUITexture[5];

	/// <summary>
	/// Points collected per cat type in free mode; their total is capped at MAX_FORTUNE_POINT and
	/// the largest share decides the fortune.
	/// </summary>
	private static int[] ptsFortune = new int[5];
	private static int ptsFortuneTotal = 0;
	private static bool fortuneClosed = false;

	/// <summary>
	/// One board per ranked mode, indexed by mode for face and back.
	/// </summary>
	private static Ranking[] ranking = new Ranking[2];

	private static int score = 0;
	private int titleSelectMode;
	/// <summary>
	/// rankOrder is the board position ToGameOver got for the score; the code treats a negative
	/// value as no rank.
	/// </summary>
	private static bool IsRankIn = false;
	private static int rankOrder;
	private static string inputName = string.Empty;

	/// <summary>
	/// Whether cats and pieces render; true in face mode, hidden during play in back and free modes
	/// and shown again by ChangeDisplay at game over or clear in back mode.
	/// </summary>
	private static bool IsVisible = true;

	public static GameObject[] PfCatJump = new GameObject[5];
	
	void Start()
	{
		MUI.planeMode = MUI.PLANE_XZ;
		MUI.defaultScreenSize = new Vector2(480f, 800f);
		MUI.FadeIn(1000, Color.white);

		Localize.LoadLanguageFile();

		grassMat = Resources.Load("Material/Grass") as Material;
		burntMat = Resources.Load("Material/GrassBurnt") as Material;

		scrSignboard[0] = GameObject.Find("Signboard").GetComponent("Signboard") as Signboard;

		scrSignboard[1] = (Instantiate(Resources.Load("PreFab/Signboard/Signboard_XZ")) as GameObject).GetComponent("Signboard") as Signboard;
		scrSignboard[2] = (Instantiate(Resources.Load("PreFab/Signboard/Signboard_XZ")) as GameObject).GetComponent("Signboard") as Signboard;

		objFloor = GameObject.Find("Floor");
		
		// Floor is 11.25 by 20 units for a 480x800 screen at 96 dpi and scales with screen size
		// over dpi, so 960x1600 at 192 dpi still gives 11.25 by 20.
		float sizeX = 11.25f * (96 / MUI.dpi) * Screen.width / 480;
		float sizeZ = 20f * (96 / MUI.dpi) * Screen.height / 800;
		
		objFloor.transform.localScale = new Vector3(sizeX, 1f, sizeZ);
		
		// Margin kept around the floor when fitting the camera, 0.5 unit at the reference size and
		// scaled the same way.
		blankLength = 0.5f * (96 / MUI.dpi) * Screen.width / 480;
		fieldRect = new Rect(objFloor.transform.position.x - objFloor.transform.localScale.x / 2, objFloor.transform.position.z - objFloor.transform.localScale.z / 2, objFloor.transform.localScale.x, objFloor.transform.localScale.z);
		
		// 表情モード == 0, 背中モード == 1, 自由モード == 2
		switch (Mode)
		{
			case "Face":
				mode = MODE_FACE;
				IsVisible = true;
				break;
			case "Back":
				mode = MODE_BACK;
				IsVisible = false;
				break;
			case "Free":
				mode = MODE_FREE;
				IsVisible = false;
				break;
		}
		
		// Fits the view to the floor plus the margin on every side.
		ScreenFit.Setup(new Vector3(-sizeX / 2 - blankLength, 0f, -sizeZ / 2 - blankLength), new Vector3(sizeX / 2 + blankLength, 0f, sizeZ / 2 + blankLength), string.Empty);

		MUI.GuiFontSizeAutoFit(skin, 24f);
		MUI.SetPopupSize(MUI.GetGuiPixelH(24));

		objRemain = GameObject.Find("RemainIcon");

		txtRemain = GameObject.Find("TextRemain").guiText;
		txtRemain.fontSize = MUI.GetGuiPixelH(32);
		MUI.ShadowTextSet(txtRemain, 0.003f);
		
		txtStage = GameObject.Find("TextStage").guiText;
		txtStage.fontSize = MUI.GetGuiPixelH(32);
		MUI.ShadowTextSet(txtStage, 0.003f);

		txtScore = GameObject.Find("TextScore").guiText;
		txtScore.fontSize = MUI.GetGuiPixelH(32);
		MUI.ShadowTextSet(txtScore, 0.003f);
		
		txtVersion = GameObject.Find("TextVersion").guiText;
		txtVersion.fontSize = MUI.GetGuiPixelH(16);
		MUI.ShadowTextSet(txtVersion, 0.002f);

		quitButton = (Instantiate(Resources.Load("PreFab/Button/Quit")) as GameObject).GetComponent("Button") as Button;
		// Positions are in the 480x800 reference layout: quit top right, menu bottom left, help
		// bottom right.
		quitButton.SetArea(new Vector2(MUI.defaultScreenSize.x - 64f, MUI.defaultScreenSize.y - 64f), new Vector2(64f, 64f), TextAnchor.UpperRight, 1.5f);

		menuButton = (Instantiate(Resources.Load("PreFab/Button/Menu")) as GameObject).GetComponent("Button") as Button;
		menuButton.SetArea(new Vector2(0f, 0f), new Vector2(64f, 64f), TextAnchor.LowerLeft, 1.5f);
		
		helpButton = (Instantiate(Resources.Load("PreFab/Button/Help")) as GameObject).GetComponent("Button") as Button;
		helpButton.SetArea(new Vector2(MUI.defaultScreenSize.x - 64f, 0f), new Vector2(64f, 64f), TextAnchor.LowerRight, 1.5f);
		
		// Two boards of MAX_RANKING_ORDER rows each, created before LoadConfig writes saved names
		// and scores into their rows.
		ranking[0] = new Ranking();
		ranking[0].Init(MAX_RANKING_ORDER, 20000, 1000);

		ranking[1] = new Ranking();
		ranking[1].Init(MAX_RANKING_ORDER, 20000, 500);

		PfCatJump[0] = Resources.Load("PreFab/CatJump/Tora") as GameObject;
		PfCatJump[1] = Resources.Load("PreFab/CatJump/Hime") as GameObject;
		PfCatJump[2] = Resources.Load("PreFab/CatJump/Mike") as GameObject;
		PfCatJump[3] = Resources.Load("PreFab/CatJump/Mayu") as GameObject;
		PfCatJump[4] = Resources.Load("PreFab/CatJump/Moja") as GameObject;

		PfGetTreasure = Resources.Load("PreFab/Particle/GetTreasure") as GameObject;
		PfExplosion = Resources.Load("PreFab/Particle/Explosion") as GameObject;
		PfSaveCat = Resources.Load("PreFab/Particle/SaveCat") as GameObject;

		MtStageClear = Resources.Load("Material/Signboard/StageClear") as Material;
		MtPerfect = Resources.Load("Material/Signboard/Perfect") as Material;

		MakeFontCache();
		// Also registered as the rebuild callback so the glyphs are requested again whenever the
		// font texture is rebuilt.
		txtScore.font.textureRebuildCallback = MakeFontCache;

		LoadConfig();
	}

	private void MakeFontCache()
	{
		// Requests every glyph the dynamic texts can show at their current sizes so they are
		// already in the font texture when first drawn.
		txtVersion.font.RequestCharactersInTexture("ver.0123456789", txtVersion.fontSize, txtVersion.fontStyle);
		txtRemain.font.RequestCharactersInTexture("0123456789/", txtRemain.fontSize, txtRemain.fontStyle);
		txtStage.font.RequestCharactersInTexture("0123456789STAGE-", txtStage.fontSize, txtStage.fontStyle);
		txtScore.font.RequestCharactersInTexture("0123456789$,", txtScore.fontSize, txtScore.fontStyle);

		skin.font.RequestCharactersInTexture("0123456789TREASURE:PERFECT!+$/%,", skin.label.fontSize, skin.label.fontStyle);
		MUI.popupObj.font.RequestCharactersInTexture("0123456789GET!,$Thankyou!", MUI.popupObj.fontSize, MUI.popupObj.fontStyle);

		Localize.MakeFontCache(skin.font, skin.label.fontSize, skin.label.fontStyle);
		Localize.MakeFontCache(skin.font, skin.button.fontSize, skin.button.fontStyle);
	}
	
	void Update()
	{
		// Device back, menu and home keys open the quit dialog from any scene unless a dialog is
		// already open.
		if (Input.GetKeyDown(KeyCode.Menu) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
		{
			if (!MUI.IsDialog)
			{
				ToSystemMenu();
				return;
			}
		}

		if (0 < warmUpFrame--)
		{
			if (warmUpFrame == 0)
			{
				ToTitle();
			}
			
			return;
		}

		if (MUI.IsDialog)
			return;

		// Pause ignores every button and input; help only waits for a tap; damage runs its timer
		// and then falls through to the button and touch checks.
		switch (scene)
		{
			case SCENE_PAUSE:
				return;
			case SCENE_HELP:
				Update_Help();
				return;
			case SCENE_DAMAGE:
				Update_Damage();
				break;
		}

		// Each button is passed true only in the scene where it applies: quit on the title, menu
		// and help during play.
		if (quitButton.CallEveryFrame(scene == SCENE_TITLE ? true : false))
		{
			ToSystemMenu();
			return;
		}
		
		if (menuButton.CallEveryFrame(scene == SCENE_GAME ? true : false))
		{
			ToPause();
			return;
		}
		
		if (helpButton.CallEveryFrame(scene == SCENE_GAME ? true : false))
		{
			ToHelp();
			return;
		}

		// Holding the button calls FingerDown every frame and releasing calls FingerUp every
		// frame, so FingerUp's work must tolerate repeated calls.
		if (scene == SCENE_GAME)
		{
			if (Input.GetMouseButton(0))
			{
				FingerDown();
			}
			else
			{
				FingerUp();
			}
		}
	}

	private void Update_Help()
	{
		// IsPeriod is expected after the AddPeriod queued by ToHelp, so a tap before the help
		// board has finished arriving is ignored.
		if (Input.GetMouseButtonUp(0) && scrSignboard[0].IsPeriod)
		{
			Sound.Play(Sound.CLIP.CANCEL);

			helpButton.Release();
			scene = SCENE_GAME;

			scrSignboard[0].BattiReset();
			// Shrinks the help board toward the lower right while fading it out, then ends its
			// animation.
			scrSignboard[0].AddMove(0f, 1f, new Vector3(0.9f, 0.1f, 5), Signboard.MOVE_MODE.SMOOTH_STEP);
			scrSignboard[0].AddZoom(0f, 1f, 0f);
			scrSignboard[0].AddFadeOut(0.6f, 0.4f);
			scrSignboard[0].AddEnd(2f);
		}
	}

	private void Update_Damage()
	{
		countScene += Time.deltaTime;
		
		// After 4 seconds the tusks and the blood pool are removed before switching to the
		// game-over scene under a red fade.
		if (4f <= countScene)
		{
			foreach (GameObject o in GameObject.FindGameObjectsWithTag("Tusk"))
			{
				Destroy(o);
			}
			
			Destroy(GameObject.Find("BloodPool(Clone)"));

			ToGameOver();
			MUI.FadeIn(1f, Color.red);
		}
	}
	
	void OnGUI()
	{
		GUI.skin = skin;
		
		// While a dialog is open only the dialog is drawn and updated; DialogUpdate returns the
		// pressed index, 0 for Quit and 1 for Cancel per the list set in ToSystemMenu.
		if (MUI.IsDialog)
		{
			switch(MUI.dialogKey)
			{
				case "SystemMenu":
					switch (MUI.DialogUpdate())
					{
						case 0:
							Application.Quit();
							quitButton.Release();
							return;
						case 1:
							Sound.Play(Sound.CLIP.CANCEL);
							quitButton.Release();
							break;
					}
					break;
			}
			return;
		}
		
		switch (scene)
		{
			case SCENE_PAUSE:
				OnGUI_Pause();
				break;
			case SCENE_CLEAR:
				OnGUI_StageClear();
				break;
			case SCENE_GAMEOVER:
				OnGUI_GameOver();
				break;
			case SCENE_TITLE:
				OnGUI_Title();
				break;
			case SCENE_RANKING:
				OnGUI_Ranking();
				break;
		}
	}
	
	private void OnGUI_StageClear()
	{
		GUI.skin.label.alignment = TextAnchor.MiddleCenter;

		// Collected treasures are limit minus remaining, e.g. 3 spawned with 1 left shows 2 / 3
		// and 67%.
		float perTreasure = ((float)(treasureLimit - treasureCount) / (float)treasureLimit) * 100f;
		string resultTxt = "TREASURE:" + (treasureLimit - treasureCount).ToString() + " / " + treasureLimit.ToString() + "\n" + perTreasure.ToString("##0") + "%";
		
		if (treasureCount == 0)
		{
			// Repeats the bonus ToStageClear already added, e.g. 3 treasures show + $3,000.
			resultTxt += "\n" + "PERFECT! + $" + (treasureLimit * TREASURE_PRICE_BASE * 2).ToString("#,##0");
		}
		
		GUI.Box(MUI.GetGuiRect(0.2f, 0.5f, 0.6f, 0.2f), string.Empty);
		GUI.Label(MUI.GetGuiRect(0.2f, 0.5f, 0.6f, 0.2f), resultTxt);
		
		if (GUI.Button(MUI.GetGuiRect(0.25f, 0.25f, 0.5f, 0.05f), Localize.GetText("NextStage")))
		{
			scrSignboard[0].Disable();
			ToStageStart(stage + 1);
		}
	}
	
	private void OnGUI_GameOver()
	{
		if (GUI.Button(MUI.GetGuiRect(0.05f, 0.5f, 0.4f, 0.05f), Localize.GetText("Retry")))
		{
			// Both exits submit the current name and score to the mode's board and save before
			// leaving.
			ranking[mode].Add(inputName, score);
			SaveConfig();

			Sound.Play(Sound.CLIP.DECIDE);
			ToGameStart(mode);
		}

		if (GUI.Button(MUI.GetGuiRect(0.55f, 0.5f, 0.4f, 0.05f), Localize.GetText("TitleBack")))
		{
			ranking[mode].Add(inputName, score);
			SaveConfig();

			Sound.Play(Sound.CLIP.DECIDE);
			ToTitle();
		}

		// The name row appears only when ToGameOver found a rank.
		if (IsRankIn && 0 <= rankOrder)
		{
			GUI.BeginGroup(MUI.GetGuiRect(0.125f / 2, 0.4f, 0.875f, 0.8f));
			GUILayout.BeginHorizontal("box");
			GUI.skin.label.alignment = TextAnchor.MiddleRight;
			GUILayout.Label(ranking[mode].GetLineOrder(rankOrder) + ".", GUILayout.MinWidth(MUI.GetGuiPixelW(80)));
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			inputName = GUILayout.TextField(inputName, GUILayout.MinWidth(MUI.GetGuiPixelW(160)));
			// Strips anything but letters, digits and spaces each GUI pass, so pasted or typed
			// symbols vanish immediately.
			inputName = System.Text.RegularExpressions.Regex.Replace(inputName, @"[^a-zA-Z0-9 ]", string.Empty);
			GUI.skin.label.alignment = TextAnchor.MiddleRight;
			GUILayout.Label(score.ToString("#,##0") + ".", GUILayout.MinWidth(MUI.GetGuiPixelW(160)));
			GUILayout.EndHorizontal();
			GUI.EndGroup();
		}
	}
	
	private void OnGUI_Pause()
	{
		if (GUI.Button(MUI.GetGuiRect(0.05f, 0.45f, 0.4f, 0.05f), Localize.GetText("Continue")))
		{
			Sound.Play(Sound.CLIP.DECIDE);
			menuButton.Release();
			scrSignboard[0].Disable();
			scene = SCENE_GAME;
		}
		
		if (GUI.Button(MUI.GetGuiRect(0.55f, 0.45f, 0.4f, 0.05f), Localize.GetText("GiveUp")))
		{
			Sound.Play(Sound.CLIP.DECIDE);
			ToTitle();
		}
	}
	
	private void OnGUI_Title()
	{
		// titleSelectMode is -1 after ToTitle, so no mode is highlighted until one is tapped; a
		// change swaps the mode picture and plays the cursor sound.
		int selMode = GUI.Toolbar(MUI.GetGuiRect(0.05f, 0.6f, 0.9f, 0.05f), titleSelectMode, new string[] { Localize.GetText("FaceMode"), Localize.GetText("BackMode"), Localize.GetText("FreeMode") });
		if (titleSelectMode != selMode)
		{
			titleSelectMode = selMode;
			
			scrSignboard[2].SetMaterial("Mode/SelectedMode" + modeName[titleSelectMode] + Localize.footer);
			scrSignboard[2].Init(new Vector3(0.5f, 0.35f, 5f), 512, 328);
			scrSignboard[2].SetScaleFitY(0.4f);
			scrSignboard[2].AddFadeIn(0f, 0f);
			
			Sound.Play(Sound.CLIP.CURSOR);
		}
		
		// Start and ranking buttons appear only once a mode has been picked.
		if (titleSelectMode != -1)
		{
			if (GUI.Button(MUI.GetGuiRect(0.05f, 0.15f, 0.4f, 0.05f), Localize.GetText("GameStart")))
			{
				Sound.Play(Sound.CLIP.DECIDE);
				ToGameStart(titleSelectMode);
			}

			if (titleSelectMode != MODE_FREE)
			{
				if (GUI.Button(MUI.GetGuiRect(0.55f, 0.15f, 0.4f, 0.05f), Localize.GetText("Ranking")))
				{
					Sound.Play(Sound.CLIP.DECIDE);
					ToRanking();
				}
			}
		}

		float befGrassDensity = grassDensity;

		GUI.BeginGroup(MUI.GetGuiRect(0.45f, 0.06f, 0.55f, 0.5f));
		
		GUI.skin.box.alignment = TextAnchor.MiddleLeft;
		GUILayout.BeginHorizontal("box");
		{
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUILayout.Label(Localize.GetText("Grass"), GUILayout.MinWidth(MUI.GetGuiPixelW(60)));
			GUI.skin.label.alignment = TextAnchor.MiddleRight;
			// Shows density inverted on a 0-100 scale so a denser field reads higher.
			GUILayout.Label((100f - ((grassDensity - MIN_GRASS_DENSITY) * 100f / (MAX_GRASS_DENSITY - MIN_GRASS_DENSITY))).ToString("000"), GUILayout.MinWidth(MUI.GetGuiPixelW(60)));
			GUI.skin.horizontalSlider.alignment = TextAnchor.MiddleRight;
			grassDensity = GUILayout.HorizontalSlider(grassDensity, MIN_GRASS_DENSITY, MAX_GRASS_DENSITY, GUILayout.MinWidth(MUI.GetGuiPixelW(100)));
		}
		GUILayout.EndHorizontal();

		GUI.EndGroup();

		// Saves only when the slider moved; the new spacing takes effect the next time GrassInit
		// runs, after ToTitle has destroyed the old grass.
		if (befGrassDensity != grassDensity)
		{
			PlayerPrefs.SetFloat("GrassDensity", grassDensity);
			PlayerPrefs.Save();
		}
	}

	private void OnGUI_Ranking()
	{
		GUI.BeginGroup(MUI.GetGuiRect(0.125f / 2, 0.83f, 0.875f, 0.8f));
		
		for (int i = 0; i < MAX_RANKING_ORDER; i++)
		{
			GUILayout.BeginHorizontal("box");
			GUI.skin.label.alignment = TextAnchor.MiddleRight;
			// Board follows the mode last chosen on the title toolbar.
			GUILayout.Label(ranking[titleSelectMode].GetLineOrder(i) + ".", GUILayout.MaxWidth(MUI.GetGuiPixelW(80)));
			GUI.skin.label.alignment = TextAnchor.MiddleLeft;
			GUILayout.Label(ranking[titleSelectMode].board[i].name, GUILayout.MaxWidth(MUI.GetGuiPixelW(160)));
			GUI.skin.label.alignment = TextAnchor.MiddleRight;
			GUILayout.Label(ranking[titleSelectMode].board[i].score.ToString("#,##0") + ".", GUILayout.MaxWidth(MUI.GetGuiPixelW(160)));
			GUILayout.EndHorizontal();
		}
		
		GUI.EndGroup();

		if (GUI.Button(MUI.GetGuiRect(0.25f, 0.1f, 0.5f, 0.05f), Localize.GetText("Back")))
		{
			Sound.Play(Sound.CLIP.CANCEL);
			ToTitle();
		}
	}

	private void ToTitle()
	{
		scene = SCENE_TITLE;
		// Clears the toolbar selection so the player must pick a mode again.
		titleSelectMode = -1;

		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Piece"))
		{
			Destroy(o);
		}

		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Cat"))
		{
			Destroy(o);
		}

		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Enemy"))
		{
			Destroy(o);
		}
		
		// Grass is destroyed only here, which forces the next game start to rebuild it at the
		// current density.
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Grass"))
		{
			Destroy(o);
		}
		
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Jump"))
		{
			Destroy(o);
		}

		FortuneDestroy();
		DispCatDisable();

		objFloor.renderer.enabled = false;
		txtStage.gameObject.SetActive(false);
		txtScore.gameObject.SetActive(false);

		scrSignboard[1].Disable();
		
		MUI.ShadowText(txtVersion, "ver " + version.ToString("0.00"));
		txtVersion.gameObject.SetActive(true);

		MUI.BgAdjustToFullScreen("BG");

		Music.Stop(Music.CLIP.ENEMY);
		Music.Stop(Music.CLIP.GAME_OVER);
		Music.Cont(Music.CLIP.TITLE);
		
		scrSignboard[0].SetMaterial("Title" + Localize.footer);
		scrSignboard[0].Init(new Vector3(0.5f, 1.15f, 5f));
		scrSignboard[0].SetScaleFitY(0.35f);
		scrSignboard[0].AddFadeIn(0f, 1f);
		
		// Title board drops into place, then from second 1 zooms in and out, looping back to the
		// label indefinitely.
		scrSignboard[0].AddMove(0f, 1.5f, new Vector3(0.5f, 0.8f, 5), Signboard.MOVE_MODE.SMOOTH_STEP);
		scrSignboard[0].AddLabel(1f, "Loop");
		scrSignboard[0].AddZoom(1f, 0.25f, 1.1f);
		scrSignboard[0].AddZoom(1.25f, 0.25f, 1f);
		scrSignboard[0].AddLoop(5f, "Loop", -1);

		scrSignboard[2].SetMaterial("Mode/ModeSelect" + Localize.footer);
		scrSignboard[2].Init(new Vector3(0.5f, 0.35f, 5f), 512, 328);
		scrSignboard[2].SetScaleFitY(0.4f);
		scrSignboard[2].AddFadeIn(0f, 1f);
		
		MUI.FadeIn(1f, Color.white);
	}
	
	private void ToGameStart(int startMode)
	{
		// Stays in the title scene until ToStageStart switches to play at the end of this method.
		scene = SCENE_TITLE;
		mode = startMode;

		MakeFontCache();

		scrSignboard[0].Disable();
		scrSignboard[1].Disable();
		scrSignboard[2].Disable();

		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Piece"))
		{
			Destroy(o);
		}
		
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Cat"))
		{
			Destroy(o);
		}
		
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Enemy"))
		{
			Destroy(o);
		}

		// A retry from game over keeps the existing grass and only resets it in ToStageStart;
		// grass is built here after a visit to the title.
		if (GameObject.FindGameObjectWithTag("Grass") == null)
		{
			GrassInit();
		}

		GameObject.Find("BG").renderer.enabled = false;

		txtVersion.gameObject.SetActive(false);

		Music.Stop(Music.CLIP.TITLE);
		
		objFloor.renderer.enabled = true;

		// Ranked modes show score, remaining cats and stage; free mode shows the fortune gauges
		// instead.
		if (mode != MODE_FREE)
		{
			txtScore.gameObject.SetActive(true);
			txtRemain.gameObject.SetActive(true);
			txtStage.gameObject.SetActive(true);
		}
		else
		{
			FortuneReady();
		}
		
		scrSignboard[0].SetMaterial("GameStart");
		scrSignboard[0].Init(new Vector3(0.5f, 0.45f, 5f));
		scrSignboard[0].SetScaleFitX(0.7f);
		scrSignboard[0].AddFadeIn(0f, 0.2f);
		
		scrSignboard[0].AddMove(0f, 0.5f, new Vector3(0.5f, 0.5f, 5f), Signboard.MOVE_MODE.SMOOTH_STEP);
		scrSignboard[0].AddZoom(1f, 0.5f, 0.9f);
		scrSignboard[0].AddFadeOut(1f, 0.5f);
		scrSignboard[0].AddEnd(1.5f);

		// Zero resets the score rather than adding nothing.
		ScoreAdd(0);
		// Must precede ToStageStart because CatAdd picks cat types from catTable.
		MakeProbabilityTable();
		ToStageStart(1);
		
		menuButton.Release();
		helpButton.Release();

		MUI.FadeIn(1f, Color.white);
	}
	
	public static void ToDamage()
	{
		Music.Stop(Music.CLIP.ENEMY);
		scene = SCENE_DAMAGE;
		countScene = 0f;
	}

	public static void ToGameOver()
	{
		// The music cue waits 1.5 seconds in back and free modes and starts at once in face mode.
		float musicDelay = mode != MODE_FACE ? 1.5f : 0f;

		scene = SCENE_GAMEOVER;

		// Back mode reveals the hidden cats and pieces on the game-over screen.
		if (mode == MODE_BACK)
		{
			ChangeDisplay(true);
		}

		Music.Stop(Music.CLIP.ENEMY);
		rankOrder = ranking[mode].GetOrder(score);

		scrSignboard[0].SetMaterial("GameOver");
		scrSignboard[0].Init(new Vector3(0.5f, 0.7f, 5f));
		scrSignboard[0].SetScaleFitX(0.6f);
		scrSignboard[0].AddFadeIn(0f, 1f);
		scrSignboard[0].AddMove(0f, 1.5f, new Vector3(0.5f, 0.6f, 5), Signboard.MOVE_MODE.SMOOTH_STEP);
		
		string hintPic = string.Empty;
		
		switch (gameoverCause)
		{
			case CAUSE_ENEMY:
				hintPic = "Enemy";
				break;
			case CAUSE_DRAG:
				hintPic = "Drag";
				break;
			case CAUSE_BOMB:
				hintPic = "Bomb";
				break;
			case CAUSE_EDGE:
				hintPic = "Edge";
				break;
		}
		
		scrSignboard[2].SetMaterial("Hint/" + hintPic + Localize.footer);
		scrSignboard[2].Init(new Vector3(0.5f, 0.25f, 5f));
		scrSignboard[2].SetScaleFitX(0.9f);
		scrSignboard[2].AddFadeIn(0f, 1f);
		
		// A ranked score plays the high-score tune and shows the banner; otherwise the game-over
		// tune plays.
		if (0 <= rankOrder)
		{
			scrSignboard[0].AddMusic(musicDelay, Music.CLIP.HIGH_SCORE);

			scrSignboard[1].SetMaterial("HighScore");
			scrSignboard[1].Init(new Vector3(0.5f, 1f, 5f));
			scrSignboard[1].SetScaleFitX(0.6f);
			scrSignboard[1].AddFadeIn(0f, 1f);
			scrSignboard[1].AddMove(0f, 1.5f, new Vector3(0.5f, 0.8f, 5), Signboard.MOVE_MODE.SMOOTH_STEP);

			IsRankIn = true;
		}
		else
		{
			scrSignboard[0].AddMusic(musicDelay, Music.CLIP.GAME_OVER);
			IsRankIn = false;
		}
	}
	
	private static void ToRanking()
	{
		scene = SCENE_RANKING;
		
		scrSignboard[1].Disable();
		scrSignboard[2].Disable();
		
		scrSignboard[0].SetMaterial("Ranking" + Localize.footer);
		scrSignboard[0].Init(new Vector3(0.5f, 0.9f, 5f));
		scrSignboard[0].SetScaleFitY(0.13f);
		scrSignboard[0].AddFadeIn(0f, 1f);
	}
	
	private static void ToPause()
	{
		scene = SCENE_PAUSE;
		
		scrSignboard[0].SetMaterial("Pause");
		scrSignboard[0].Init(new Vector3(0.5f, 0.6f, 5f));
		scrSignboard[0].SetScaleFitX(0.6f);
		scrSignboard[0].AddFadeIn(0f, 0.5f);
		
		scrSignboard[0].AddLabel(1f, "Loop");
		scrSignboard[0].AddZoom(1f, 0.25f, 1.1f);
		scrSignboard[0].AddZoom(1.25f, 0.25f, 1f);
		// Pulses the pause board from second 1 and loops indefinitely until another Init replaces
		// its animation.
		scrSignboard[0].AddLoop(1.5f, "Loop", -1);
		
		Sound.Play(Sound.CLIP.PAUSE);
	}

	private void ToHelp()
	{
		scene = SCENE_HELP;
		scrSignboard[0].SetMaterial("Tutorial/" + modeName[mode] + Localize.footer);
		scrSignboard[0].Init(new Vector3(0.5f, 0.45f, 5f));
		scrSignboard[0].SetScaleFitX(0.95f);
		// Stretched vertically, then kept within the screen with a 5% margin.
		scrSignboard[0].SetScale(new Vector3(1f, 1.5f, 1.5f));
		scrSignboard[0].SetScaleAdjustInScreen(new Vector2(0.05f, 0.05f));
		scrSignboard[0].AddFadeIn(0f, 0.2f);
		
		scrSignboard[0].AddMove(0f, 0.5f, new Vector3(0.5f, 0.5f, 5f), Signboard.MOVE_MODE.SMOOTH_STEP);
		scrSignboard[0].AddZoom(1f, 0.5f, 0.95f);
		// Marks the point Update_Help waits for before a tap can close the help.
		scrSignboard[0].AddPeriod(2f);

		Sound.Play(Sound.CLIP.PAUSE);
	}

	private void ToSystemMenu()
	{
		Sound.Play(Sound.CLIP.PAUSE);
		// Pushes the quit button so it looks pressed while the dialog is open; both dialog
		// outcomes release it.
		quitButton.Push();

		MUI.DialogSetup("SystemMenu", Localize.GetText("QuitMenu"), "SystemMenu", new string[] { Localize.GetText("Quit"), Localize.GetText("Cancel") });
	}
	
	private void ToStageStart(int stg)
	{
		stage = stg;
		scene = SCENE_GAME;

		// Parks the marker so nothing it touches reacts while the stage is rebuilt.
		curObj.transform.position = new Vector3(100, 100, 100);
		Music.Stop(Music.CLIP.GAME_OVER);

		MUI.ShadowText(txtStage, "STAGE-" + stage.ToString());
		
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Piece"))
		{
			// Destroy takes effect at the end of the frame, so renaming first makes name checks
			// run earlier in the frame, such as DispCatRefresh skipping Cat(Death) below, ignore
			// the old objects.
			o.name = "x";
			Destroy(o);
		}
		
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Cat"))
		{
			o.name = "Cat(Death)";
			Destroy(o);
		}
		
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Enemy"))
		{
			o.name = "x";
			Destroy(o);
		}
		
		if (mode != MODE_FREE)
		{
			// One bomb per stage number at random inside the field; pitch rises across them, e.g.
			// stage 4 gives 0.5, 0.75, 1.0 and 1.25.
			for (int i = 0; i < stg; i++)
			{
				GameObject o = Instantiate(Resources.Load("PreFab/Bomb")) as GameObject;
				o.name = "Bomb";
				o.transform.position = new Vector3(Random.Range(fieldRect.xMin + 0.5f, fieldRect.xMax - 0.5f), 0.5f, Random.Range(fieldRect.yMin + 0.5f, fieldRect.yMax - 0.5f));
				o.audio.pitch = 0.5f + (i * (1f / (float)stg));
				o.audio.maxDistance = Mathf.Clamp(480 / MUI.dpi, MIN_HEAR_DISTANCE, MAX_HEAR_DISTANCE);
			}
		}
		
		int catNumber;
		
		if (mode == MODE_FREE)
		{
			// Free mode gets one cat per 25 square units, at least one, e.g. an 11.25 by 20 field
			// gives 9.
			catNumber = Mathf.Max(1, (int) (fieldRect.width * fieldRect.height / 25f));
		}
		else
		{
			// Integer division: stage 1 has 1 cat, stages 2 and 3 have 2, stages 4 and 5 have 3.
			catNumber = 1 + (stg / 2);
		}
		
		print("CatNumber = " + catNumber.ToString());
		
		catLimit = 0;
		
		for (int i = 0; i < catNumber; i++)
		{
			// A zero exclusion point has y 0, so CatAdd skips its distance test and always places
			// the cat here.
			CatAdd(Vector3.zero);
			catLimit++;
		}

		catRemain = catLimit;
		
		treasureLimit = 0;

		if (mode != MODE_FREE)
		{
			// Same count as cats in ranked modes; pitch steps by 1 / (1 + stg / 2), e.g. stage 3
			// gives 0.8 and 1.2.
			for (int i = 0; i < 1 + (stg / 2); i++)
			{
				GameObject o = Instantiate(Resources.Load("PreFab/Treasure")) as GameObject;
				o.name = "Treasure";
				o.transform.position = new Vector3(Random.Range(fieldRect.xMin + 0.5f, fieldRect.xMax - 0.5f), 0.5f, Random.Range(fieldRect.yMin + 0.5f, fieldRect.yMax - 0.5f));
				o.audio.pitch = 0.8f + (i * 1f / (1f + (stg / 2f)));
				o.audio.maxDistance = Mathf.Clamp(480 / MUI.dpi, MIN_HEAR_DISTANCE, MAX_HEAR_DISTANCE);
				treasureLimit++;
			}
		}

		treasureCount = treasureLimit;

		curObj.transform.position = befPos = new Vector3(100, 100, 100);

		GrassReset();
		DispCatRefresh();
		// Only face mode shows cats and pieces during play.
		ChangeDisplay(mode == MODE_FACE ? true : false);
		
		// A per-mode flag makes the help appear automatically the first time each mode is played.
		string playstatus = "Already Play " + modeName[mode];
		
		if (PlayerPrefs.HasKey(playstatus) == false)
		{
			ToHelp();
			PlayerPrefs.SetInt(playstatus, 1);
			PlayerPrefs.Save();
		}
	}
	
	private static void ToStageClear()
	{
		scene = SCENE_CLEAR;
		Music.Stop(Music.CLIP.ENEMY);
		Sound.Play(Sound.CLIP.STAGE_CLEAR);
		
		// No treasure left means a perfect clear, worth treasureLimit * base * 2, e.g. 2 treasures
		// add 2,000.
		if (treasureCount == 0)
		{
			ScoreAdd(treasureLimit * TREASURE_PRICE_BASE * 2);
			Music.Play(Music.CLIP.PERFECT);
		}
		
		// Stage-clear board pulses from second 1 and loops indefinitely.
		scrSignboard[0].SetMaterial(treasureCount != 0 ? MtStageClear : MtPerfect);
		scrSignboard[0].Init(new Vector3(0.5f, 0.72f, 5f));
		scrSignboard[0].SetScaleFitX(0.6f);
		scrSignboard[0].AddFadeIn(0f, 0.5f);
		scrSignboard[0].AddMove(0f, 1f, new Vector3(0.5f, 0.75f, 5), Signboard.MOVE_MODE.SMOOTH_STEP);
		scrSignboard[0].AddLabel(1f, "Loop");
		scrSignboard[0].AddZoom(1f, 0.25f, 1.1f);
		scrSignboard[0].AddZoom(1.25f, 0.25f, 1f);
		scrSignboard[0].AddLoop(1.5f, "Loop", -1);
		
		if (mode == MODE_BACK)
		{
			ChangeDisplay(true);
		}
	}

	/// <summary>
	/// Toggles rendering and particle emission together for every piece and cat.
	/// </summary>
	private static void ChangeDisplay(bool flgDsp)
	{
		IsVisible = flgDsp;

		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Piece"))
		{
			o.renderer.enabled = IsVisible;

			if (o.GetComponent("ParticleSystem") != null)
			{
				(o.GetComponent("ParticleSystem") as ParticleSystem).enableEmission = IsVisible;
			}
		}

		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Cat"))
		{
			o.renderer.enabled = IsVisible;

			if (o.GetComponent("ParticleSystem") != null)
			{
				(o.GetComponent("ParticleSystem") as ParticleSystem).enableEmission = IsVisible;
			}
		}
	}

	private void FingerDown()
	{
		Vector3 mousePos = Input.mousePosition;
		// Projects the touch onto the world at depth 9.5 from the camera; the marker is then
		// pinned to height 0.5.
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y, 9.5f));
		curObj.transform.position = new Vector3(pos.x, 0.5f, pos.z);

		// In face mode one enemy named Enemy spawns at the field corner opposite the touch
		// quadrant, e.g. a touch at x -2, z -3 spawns it at (xMax, yMax); enePos.y carries the
		// world z.
		if (mode == MODE_FACE && GameObject.Find("Enemy") == null)
		{
			Vector2 enePos = Vector2.zero;
			
			if (pos.x <= 0 && pos.z <= 0) { enePos = new Vector3(fieldRect.xMax, fieldRect.yMax); }
			else if (0 < pos.x && pos.z <= 0) { enePos = new Vector3(fieldRect.xMin, fieldRect.yMax); }
			else if (pos.x <= 0 && 0 < pos.z) { enePos = new Vector3(fieldRect.xMax, fieldRect.yMin); }
			else if (0 < pos.x  && 0 < pos.z) { enePos = new Vector3(fieldRect.xMin, fieldRect.yMin); }
			
			GameObject obj = Instantiate(Resources.Load("PreFab/Enemy"), new Vector3(enePos.x, 0.5f, enePos.y), new Quaternion(0, 0, 0, 1)) as GameObject;
			obj.name = "Enemy";
		}
		
		if (mode == MODE_FREE)
		{
			// Free mode refills the field up to catLimit; CatAdd refuses spots within 2 units of
			// the finger, and a refusal is retried on the next frame.
			if (catRemain < catLimit && CatAdd(curObj.transform.position))
			{
				catRemain++;
			}
		}

		bool isGrassHit = false;
		
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Grass"))
		{
			if (Vector3.Distance(curObj.transform.position, o.transform.position) < 1f)
			{
				Grass grs = o.GetComponent("Grass") as Grass;
				grs.Blow(curObj.transform.position);

				isGrassHit = true;
			}
		}

		if (isGrassHit)
		{
			// The grass sound plays only if the touch moved at least 0.05 since the last frame and
			// 0.5 s have passed since the last one; it picks one of six consecutive clips.
			if (0.05f <= Vector3.Distance(befPos, pos) && 0.5f < Time.time - lastSoundTime)
			{
				Sound.Play(Sound.CLIP.GRASS + Random.Range(0, 6));
				lastSoundTime = Time.time;
			}
		}

		// Cats and pieces play their looping sound while the finger is inside their hearing range
		// and stop once it leaves.
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Cat"))
		{
			if (Vector3.Distance(curObj.transform.position, o.transform.position) < o.audio.maxDistance)
			{
				if (!o.audio.isPlaying)
				{
					o.audio.Play();
				}
			}
			else
			{
				if (o.audio.isPlaying)
				{
					o.audio.Stop();
				}
			}
		}
		
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Piece"))
		{
			if (Vector3.Distance(curObj.transform.position, o.transform.position) < o.audio.maxDistance)
			{
				if (!o.audio.isPlaying)
				{
					o.audio.Play();
				}
			}
			else
			{
				if (o.audio.isPlaying)
				{
					o.audio.Stop();
				}
			}
		}
		
		termFingerDown += Time.deltaTime;
		befPos = pos;
	}
	
	private void FingerUp()
	{
		// The parked position has y 100, so this fires only on the frame of release while befPos
		// still holds the last touch point: lifting the finger in face mode ends the game with the
		// drag cause.
		if (mode == MODE_FACE && befPos.y < 1f)
		{
			gameoverCause = CAUSE_DRAG;
			MUI.FlashStart(1f, Color.red);
			MUI.FlashStop();
			Sound.Play(Sound.CLIP.DAMAGE);
			ToGameOver();
		}

		curObj.transform.position = befPos = new Vector3(100f, 100f, 100f);
		termFingerDown = 0f;
	}

	public static int TreasureGet()
	{
		// Recounts pieces named Treasure still present, so the price depends on how many are gone.
		treasureCount = 0;

		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Piece"))
		{
			if (o.name == "Treasure")
			{
				treasureCount++;
			}
		}

		// With 3 spawned, two still present pays 500, one present 1000, none present 1500.
		int price = TREASURE_PRICE_BASE + ((treasureLimit - treasureCount - 1) * TREASURE_PRICE_UP);
		ScoreAdd(price);
		return price;
	}

	private void GrassInit()
	{
		int grassCount = 0;

		// Tuft scale grows with spacing relative to the minimum, e.g. spacing 0.5 gives scale (1,
		// 2, 2) so sparse grass still covers the floor.
		float density = grassDensity / MIN_GRASS_DENSITY;
		Vector3 scale = new Vector3(density / 2f, density, density);

		// Steps a grid over the field at the density spacing, jittering each tuft by up to half a
		// step and clamping it inside the field; an 11.25 by 20 field at 0.5 gives roughly 23 by
		// 41 tufts.
		for (float x = fieldRect.xMin; x <= fieldRect.xMax; x += grassDensity)
		{
			for (float y = fieldRect.yMin; y <= fieldRect.yMax; y += grassDensity)
			{
				GameObject o = Instantiate(Resources.Load("PreFab/Grass")) as GameObject;
				o.name = "Grass";
				o.transform.localScale = scale;
				o.transform.position = new Vector3(Mathf.Clamp(x + Random.Range(-grassDensity / 2f, grassDensity / 2f), fieldRect.xMin, fieldRect.xMax), 0.5f, Mathf.Clamp(y + Random.Range(-grassDensity / 2f, grassDensity / 2f), fieldRect.yMin, fieldRect.yMax));
				grassCount++;
			}
		}
		
		Dbg.AddLog("GRASS", grassCount.ToString());
	}

	private void GrassReset()
	{
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Grass"))
		{
			// Undoes GrassBurn's material and lets each Grass restore its own state for the new
			// stage.
			o.renderer.material = grassMat;
			
			Grass grs = o.GetComponent("Grass") as Grass;
			grs.Reset();
		}
	}
	
	public static void GrassBurn(Vector3 pos)
	{
		// Burn centre is shifted half a unit toward positive z, and every tuft within 1.5 units of
		// it turns burnt.
		pos += new Vector3(0f, 0f, 0.5f);

		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Grass"))
		{
			if (Vector3.Distance(pos, o.transform.position) < 1.5f)
			{
				o.renderer.material = burntMat;
			}
		}
	}
	
	private static bool CatAdd(Vector3 posExc)
	{
		Vector3 posCat = new Vector3(Random.Range(fieldRect.xMin + 0.5f, fieldRect.xMax - 0.5f), 0.5f, Random.Range(fieldRect.yMin + 0.5f, fieldRect.yMax - 0.5f));

		// An exclusion point at height 0.5 is a real touch position, and a cat landing within 2
		// units of it is refused; other heights disable the test.
		if (posExc.y == 0.5f && Vector3.Distance(posExc, posCat) < 2f)
		{
			return false;
		}
		
		// A uniform slot in catTable gives each type a chance equal to its share of slots.
		int catType = catTable[Random.Range(0, MAX_FORTUNE_POINT)];

		GameObject o = Instantiate(Resources.Load("PreFab/CatMark/" + catName[catType])) as GameObject;
		o.name = "Cat(" + catName[catType] + ")";
		o.transform.position = posCat;
		o.audio.pitch = catVoicePitch[catType];
		o.audio.maxDistance = Mathf.Clamp(480 / MUI.dpi, MIN_HEAR_DISTANCE, MAX_HEAR_DISTANCE);
		o.renderer.enabled = IsVisible;

		return true;
	}

	private static void MakeProbabilityTable()
	{
		// Starts even at 20 each; the weights always sum to MAX_FORTUNE_POINT so they fill
		// catTable exactly.
		int[] probability = { 20, 20, 20, 20, 20 };

		if (mode == MODE_FREE)
		{
			// Free mode makes ten random transfers of weight between types; source and target may
			// coincide, and an empty source moves nothing.
			for (int i = 0; i < 10; i++)
			{
				int src = Random.Range(0, 5);
				int dst = Random.Range(0, 5);
				int move;
		
				if (i != 9)
				{
					move = Random.Range(0, probability[src]);
				}
				else
				{
					// The tenth transfer moves nearly all of the source's weight, leaving it
					// between 1 and 5 when it held at least 5, so one type ends clearly rarer.
					move = Random.Range(Mathf.Max(0, probability[src] - 5), probability[src]);
				}
		
				probability[src] -= move;
				probability[dst] += move;
			}
		}

		int j = 0;

		// Fills slots in type order: a type with weight w takes w consecutive slots, at least one
		// because the count is checked after decrementing; with even weights, slots 0-19 are type
		// 0, 20-39 type 1 and so on.
		for (int i = 0; i < catTable.Length; i++)
		{
			catTable[i] = j;
			probability[j]--;

			if (probability[j] <= 0)
			{
				j++;
			}
		}
	}

	public static int DispCatRefresh()
	{
		// The remaining icon is shown only in ranked modes; the count text is still updated in
		// every mode.
		if (mode != MODE_FREE)
		{
			objRemain.SetActive(true);
		}

		objRemain.guiTexture.pixelInset = MUI.GetGuiPixelInsetAdjustH(32, TextAnchor.MiddleCenter, 100);

		int catNow = 0;
		
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Cat"))
		{
			// Skips cats ToStageStart renamed for deferred destruction so they are not counted in
			// the same frame.
			if (o.name != "Cat(Death)")
			{
				catNow++;
			}
		}

		MUI.ShadowText(txtRemain, catNow.ToString() + "/" + catLimit.ToString());
		
		return catNow;
	}

	public static void DispCatDisable()
	{
		objRemain.SetActive(false);
		txtRemain.gameObject.SetActive(false);
	}

	public static void RescueCat()
	{
		catRemain = DispCatRefresh();

		// Clears the stage when no live cats remain during play in a ranked mode; free mode never
		// clears.
		if (catRemain <= 0 && scene == SCENE_GAME && mode != MODE_FREE)
		{
			ToStageClear();
		}
	}
	
	public static void ScoreAdd(int sco)
	{
		// Zero acts as a reset, so an amount of 0 can never simply be added.
		if (sco == 0)
		{
			score = 0;
		}

		score += sco;

		MUI.ShadowText(txtScore, "$" + score.ToString("#,##0"));
	}

	public static void FortuneReady()
	{
		// The fortune runs once per calendar day: if the saved date equals today the closed banner
		// shows and no points will count.
		string lastDate = PlayerPrefs.GetString("LastFortuneDate");
		if (lastDate == System.DateTime.Today.ToString())
		{
			scrSignboard[1].SetMaterial("Closed" + Localize.footer);
			scrSignboard[1].Init(new Vector3(0.3f, 0.9f, 5));
			scrSignboard[1].SetScaleFitX(0.5f);
			scrSignboard[1].AddFadeIn(0f, 1f);
			scrSignboard[1].AddFadeOut(2f, 1f);
			
			fortuneClosed = true;
			return;
		}
		
		fortuneClosed = false;
		// Today is recorded as soon as the fortune starts, so quitting partway still uses up the
		// day.
		lastDate = System.DateTime.Today.ToString();
		PlayerPrefs.SetString("LastFortuneDate", lastDate);
		PlayerPrefs.Save();
		
		for (int i = 0; i < GTexFortuneGauge.Length; i++)
		{
			GameObject o = Instantiate(Resources.Load("PreFab/Fortune/CatMark/_" + i.ToString() + "_" + catFortune[i])) as GameObject;
			GTexFortuneCats[i] = o.guiTexture;

			o = Instantiate(Resources.Load("PreFab/Fortune/Icon/_" + i.ToString() + "_" + catFortune[i])) as GameObject;
			GTexFortuneIcon[i] = o.guiTexture;

			o = Instantiate(Resources.Load("PreFab/Fortune/Gauge")) as GameObject;
			GTexFortuneGauge[i] = o.guiTexture;
		}
		
		for (int i = 0; i < GTexFortuneCats.Length; i++)
		{
			// Rows stack down from the top left, 0.035 of the screen apart, each with cat, icon
			// and gauge.
			GTexFortuneCats[i].gameObject.transform.position = new Vector2(0.03f, 0.98f - (i * 0.035f));
			GTexFortuneCats[i].pixelInset = MUI.GetGuiPixelInsetAdjustH(32, TextAnchor.MiddleCenter, 100);
			
			GTexFortuneIcon[i].gameObject.transform.position = new Vector2(0.08f, 0.98f - (i * 0.035f));
			GTexFortuneIcon[i].pixelInset = MUI.GetGuiPixelInsetAdjustH(32, TextAnchor.MiddleCenter, 100);
			
			GTexFortuneGauge[i].gameObject.transform.position = new Vector2(0.12f, 0.98f - (i * 0.035f));
			GTexFortuneGauge[i].pixelInset = MUI.GetGuiPixelInset(8, 16, TextAnchor.MiddleCenter);
			
			ptsFortune[i] = 0;
		}
		
		ptsFortuneTotal = 0;
	}
	
	public static void FortuneDestroy()
	{
		// Also removes the percentage texts, which FortuneAddPoint tags Fortune on completion.
		foreach (GameObject o in GameObject.FindGameObjectsWithTag("Fortune"))
		{
			Destroy(o);
		}
	}
	
	public static void FortuneAddPoint(int num)
	{
		if (mode != MODE_FREE)
			return;
		
		if (fortuneClosed)
			return;
		
		// Points stop counting once the total reaches the cap.
		if (MAX_FORTUNE_POINT <= ptsFortuneTotal)
			return;

		ptsFortune[num]++;
		ptsFortuneTotal++;

		// Gauge width is 8 pixels plus up to 400 reference pixels in proportion to the type's
		// points, e.g. 25 points adds a quarter of 400.
		GTexFortuneGauge[num].pixelInset = new Rect(GTexFortuneGauge[num].pixelInset.x, GTexFortuneGauge[num].pixelInset.y, 8f + MUI.GetGuiPixelW(400) * (ptsFortune[num] / 100f), MUI.GetGuiPixelH(16));
		Dbg.AddLog("POINT", ptsFortuneTotal.ToString());

		// Reshuffles the cat spawn weights at 80 points so the last stretch draws from a different
		// mix.
		if (ptsFortuneTotal % FORTUNE_RATE_CHANGE_INTERVAL == 0)
		{
			MakeProbabilityTable();
		}
		
		if (ptsFortuneTotal == MAX_FORTUNE_POINT)
		{
			float fortunePer = 0f;
			int fortuneResult = -1;
			float per;
			
			for (int i = 0; i < 5; i++)
			{
				per = ((float)(ptsFortune[i]) / (float)(ptsFortuneTotal)) * 100f;
				GUIText txtPer = MUI.Print(new Vector2(0.99f, 0.98f - (i * 0.035f)), per.ToString("##0") + "%", TextAnchor.MiddleRight);
				txtPer.tag = "Fortune";

				// The largest share wins and ties go to the later type because of the <= test;
				// since shares are at least 0, a result is always chosen.
				if (fortunePer <= per)
				{
					fortunePer = per;
					fortuneResult = i;
				}
			}
			
			Sound.Play(Sound.CLIP.CHEER);
	
			scrSignboard[0].SetMaterial("Fortune/" + catFortune[fortuneResult] + Localize.footer);
			scrSignboard[0].Init(new Vector3(0.5f, 0.7f, 5f));
			scrSignboard[0].SetScaleFitY(0.05f);
			scrSignboard[0].AddFadeIn(0f, 1f);
			// The result board flies to the right end of the winning type's row and then pulses
			// indefinitely.
			scrSignboard[0].AddMove(0f, 1f, new Vector3(0.8f, 0.98f - (fortuneResult * 0.035f), 5), Signboard.MOVE_MODE.SMOOTH_STEP);
			scrSignboard[0].AddLabel(1f, "Loop");
			scrSignboard[0].AddZoom(1f, 0.25f, 1.1f);
			scrSignboard[0].AddZoom(1.25f, 0.25f, 1f);
			scrSignboard[0].AddLoop(1.5f, "Loop", -1);
		}
	}
	
	private void Reset_Save()
	{
		// Key全削除にしないと、スコアーが残る
		for (int line = 0; line < ranking.Length; line++)
		{
			for (int i = 0; i < ranking[line].board.Length; i++)
			{
				// Keys join the board index and a two-digit row, e.g. board 1 row 3 gives
				// Ranking_Name_103.
				PlayerPrefs.DeleteKey("Ranking_Name_" + line.ToString() + i.ToString("00"));
				PlayerPrefs.DeleteKey("Ranking_Score_" + line.ToString() + i.ToString("00"));
			}
		}
		
		PlayerPrefs.DeleteKey("LastFortuneDate");
		PlayerPrefs.Save();
	}
	
	private void SaveConfig()
	{
		for (int line = 0; line < ranking.Length; line++)
		{
			for (int i = 0; i < ranking[line].board.Length; i++)
			{
				// Writes every row of both boards, not only the one that changed.
				PlayerPrefs.SetString("Ranking_Name_" + line.ToString() + i.ToString("00"), ranking[line].board[i].name);
				PlayerPrefs.SetInt("Ranking_Score_" + line.ToString() + i.ToString("00"), ranking[line].board[i].score);
			}
		}

		PlayerPrefs.Save();
	}

	private void LoadConfig()
	{
		// Missing keys leave the current density and the boards' Init values untouched.
		if (PlayerPrefs.HasKey("GrassDensity"))
		{
			grassDensity = PlayerPrefs.GetFloat("GrassDensity");
		}
		
		for (int line = 0; line < ranking.Length; line++)
		{
			for (int i = 0; i < ranking[line].board.Length; i++)
			{
				string key = "Ranking_Name_" + line.ToString() + i.ToString("00");
				if (PlayerPrefs.HasKey(key))
				{
					ranking[line].board[i].name = PlayerPrefs.GetString(key);
				}

				key = "Ranking_Score_" + line.ToString() + i.ToString("00");
				if (PlayerPrefs.HasKey(key))
				{
					ranking[line].board[i].score = PlayerPrefs.GetInt(key);
				}
			}
		}
	}
}
