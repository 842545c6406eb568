/*
 * Unit tests for single library scripts. Each test builds a bare scene through Play.Bare, which
 * restores the scripts' static fields and uses a new PlayerPrefs file. Prefabs, textures and text
 * assets are handed in through Resources.Register, and time moves with Engine.Run or Engine.Frame.
 * Touches and waits go through Play.Do, using the same commands the host reads. The tests then
 * assert positions, colours, GUI state and object lifetimes after known amounts of time. Because
 * the scripts share static state, the assembly attribute in Play.cs runs the tests one at a time.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	/// <summary>
	/// Registering the object takes it out of the scene as a prefab, so Placed and GameObject.Find
	/// count only the copies built from it.
	/// </summary>
	private static GameObject Prefab(string path, string name, params System.Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (System.Type type in components)
		{
			go.AddComponent(type);
		}
		Resources.Register(path, go);
		return go;
	}

	/// <summary>
	/// Chip 0 is Wall and chip 1 is Coin, so in the stage text '0' places a Wall, '1' a Coin and a
	/// space nothing. The closing frame lets the new component build the first stage.
	/// </summary>
	private static StageConstructer Constructer(int plane, string stage1st)
	{
		Play.Bare();
		StageConstructer sc = new GameObject("Stage").AddComponent<StageConstructer>();
		sc.ChipPrefab[0] = Prefab("Chip/Wall", "Wall");
		sc.ChipPrefab[1] = Prefab("Chip/Coin", "Coin");
		sc.PlaneMode = plane;
		sc.stage1st = stage1st == null ? null : new TextAsset(stage1st);
		Engine.Frame();
		return sc;
	}

	private static Vector3[] Placed(string name)
	{
		return Engine.Objects.Where(o => o.name == name).Select(o => o.transform.position).ToArray();
	}

	[Fact]
	public void StageConstructerBuildsATextStageInTheXYPlane()
	{
		// For "0 1" over " 10", the three columns are centred on x = -1, 0 and 1. In this plane
		// the first text line sits at y 0.5 and the second at 1.5.
		Constructer(0, "0 1\n 10");
		Assert.Equal(new[] { new Vector3(-1f, 0.5f, 0f), new Vector3(1f, 1.5f, 0f) }, Placed("Wall"));
		Assert.Equal(new[] { new Vector3(0f, 1.5f, 0f), new Vector3(1f, 0.5f, 0f) }.OrderBy(v => v.x), Placed("Coin").OrderBy(v => v.x));
		// stageEdge spans the cell centres, from (-1, 0.5) to (1, 1.5). stageNext reaches half a
		// cell further on each side.
		Assert.Equal(new Rect(-1f, 0.5f, 2f, 1f), StageConstructer.stageEdge);
		Assert.Equal(new Rect(-1.5f, 0f, 3f, 2f), StageConstructer.stageNext);

		// A short line and a last newline leave their cells empty.
		StageConstructer.Build(new TextAsset("1\n 1\n"));
		// The earlier Walls and Coins stay in place: the two new Coins bring the total to four,
		// while the Walls stay at two.
		Assert.Equal(2, Placed("Wall").Length);
		Assert.Equal(4, Placed("Coin").Length);
	}

	[Fact]
	public void StageConstructerReadsMapsAndBuildsThemInTheXZPlane()
	{
		// In the XZ plane the rows are centred on zero instead, so the two lines go to z = -0.5
		// and 0.5.
		Constructer(1, "0 1\n 10");
		Assert.Equal(new[] { new Vector3(-1f, 0f, -0.5f), new Vector3(1f, 0f, 0.5f) }, Placed("Wall"));
		Assert.Equal(new Rect(-1f, -0.5f, 2f, 1f), StageConstructer.stageEdge);
		int[,] built = StageConstructer.stage;

		// The maps are numbered from 0 in file order. Example: the third map, "0" over " 1",
		// becomes [column, row] = {{0, -1}, {-1, 1}}. An empty cell, including one past a short
		// line, is -1.
		StageConstructer.ReadData(new TextAsset(".Map\n11\n.Map\n0 1\n 10\n.Map\n0\n 1\n.End\n"));
		Assert.Equal(built, StageConstructer.GetStage(1));
		Assert.Equal(new[,] { { 1 }, { 1 } }, StageConstructer.GetStage(0));
		Assert.Equal(new[,] { { 0, -1 }, { -1, 1 } }, StageConstructer.GetStage(2));

		// Swapping chip 0 to the Coin prefab renamed Gold makes Build(1) put Gold objects where
		// the Walls stood.
		StageConstructer.SetChip(0, "Chip/Coin", "Gold");
		StageConstructer.Build(1);
		Assert.Equal(built, StageConstructer.stage);
		Assert.Equal(new[] { new Vector3(-1f, 0f, -0.5f), new Vector3(1f, 0f, 0.5f) }, Placed("Gold"));
	}

	[Fact]
	public void MioDownloadsAFileUrlSavesItAndReadsAPngSize()
	{
		string png = Path.GetTempFileName(), copy = Path.GetTempFileName();
		byte[] header = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 44, 0, 0, 0, 200, 8, 6, 0, 0, 0 };
		File.WriteAllBytes(png, header);
		// A file URL makes WWW read the bytes from disk, so no network is needed.
		string url = new System.Uri(png).AbsoluteUri;
		Assert.Equal(header, MIO.Download(url).bytes);
		MIO.DownloadSave(url, copy);
		Assert.Equal(header, File.ReadAllBytes(copy));
		// The texture's size is taken from the header's width and height fields.
		MIO.DownloadToTexture(url, out Texture2D tex);
		Assert.Equal(300, tex.width);
		Assert.Equal(200, tex.height);

		// A download that fails ends with its error and saves nothing over the file.
		string missing = new System.Uri(png + ".missing").AbsoluteUri;
		// Running on a task with a five-second limit turns a hang into a failure instead of a
		// stuck run.
		var failed = System.Threading.Tasks.Task.Run(() => MIO.DownloadSave(missing, copy));
		Assert.True(failed.Wait(5000));
		Assert.NotNull(failed.Result.error);
		Assert.Equal(header, File.ReadAllBytes(copy));
	}

	[Fact]
	public void InputTouchObjectSelectsTheColliderUnderTheFinger()
	{
		// Bare sets the camera 10 units up, looking straight down. The finger in the middle of the
		// screen therefore points at the ball below it.
		Play.Bare();
		new GameObject("Touch").AddComponent<InputTouchObject>();
		GameObject ball = new GameObject("Ball");
		ball.AddComponent<Collider>();
		ball.transform.position = new Vector3(0f, 0.5f, 0f);

		Play.Do("touch 240 400");
		// The Down field holds the object only in the frame the finger goes down. It is null again
		// once the finger just moves.
		Assert.Same(ball, InputTouchObject.selectedGameObject);
		Assert.Same(ball, InputTouchObject.selectedGameObjectDown);
		// The hit point is where the ray meets the collider: y 1, above the ball's centre at y
		// 0.5.
		Assert.Equal(new Vector3(0f, 1f, 0f), InputTouchObject.selectedHit);
		Play.Do("touch 241 400");
		Assert.Same(ball, InputTouchObject.selectedGameObject);
		Assert.Null(InputTouchObject.selectedGameObjectDown);
		Play.Do("touch 20 20");
		Assert.Null(InputTouchObject.selectedGameObject);
		Assert.Equal(Vector3.zero, InputTouchObject.selectedHit);
	}

	[Fact]
	public void SleepViewDimsAMovingBody()
	{
		// While the body moves, _Color is halved in every channel, for example 0.8 becomes 0.4 and
		// alpha 1 becomes 0.5. Only the alpha of _TintColor is halved, 0.8 becoming 0.4, and the
		// tint comes back once the body rests.
		Play.Bare();
		GameObject box = new GameObject("Box");
		box.AddComponent<Rigidbody>();
		box.AddComponent<Renderer>().material.SetColor("_Color", new Color(0.8f, 0.6f, 0.4f, 1f));
		box.renderer.material.SetColor("_TintColor", new Color(0.2f, 0.4f, 0.6f, 0.8f));
		box.AddComponent<SleepView>();
		Play.Do("wait 0.1");
		Assert.Equal(new Color(0.8f, 0.6f, 0.4f, 1f), box.renderer.material.GetColor("_Color"));
		box.rigidbody.velocity = new Vector3(1f, 0f, 0f);
		Play.Do("wait 0.1");
		Assert.Equal(new Color(0.4f, 0.3f, 0.2f, 0.5f), box.renderer.material.GetColor("_Color"));
		Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.4f), box.renderer.material.GetColor("_TintColor"));
		box.rigidbody.velocity = Vector3.zero;
		Play.Do("wait 0.1");
		Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.8f), box.renderer.material.GetColor("_TintColor"));
	}

	[Fact]
	public void SpriteStepsThroughItsFramesUntilStopped()
	{
		Play.Bare();
		GameObject go = new GameObject("Sprite");
		go.AddComponent<Renderer>();
		Sprite sprite = go.AddComponent<Sprite>();
		// A 2 by 2 grid gives each frame a quarter of the texture, hence the scale of 0.5 in both
		// directions.
		sprite.setTableByGrid(2, 2);
		sprite.setPatternPingpong(3, 0.1f);
		sprite.Play();
		Vector2[] seen = Enumerable.Range(0, 5).Select(i => { Engine.Run(0.1f); return go.renderer.material.mainTextureOffset; }).ToArray();
		// Ping-pong over three frames runs 0, 1, 2, 1, 0. Frame 0 sits at offset (0, 0.5), frame 1
		// at (0.5, 0.5) and frame 2 at (0, 0).
		Assert.Equal(new[] { new Vector2(0f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0f, 0f), new Vector2(0.5f, 0.5f), new Vector2(0f, 0.5f) }, seen);
		Assert.Equal(new Vector2(0.5f, 0.5f), go.renderer.material.mainTextureScale);
		sprite.Stop();
		Engine.Run(0.2f);
		// A running sprite would have moved on to frame 1 by now, so the unchanged offset shows
		// the stop held.
		Assert.Equal(new Vector2(0f, 0.5f), go.renderer.material.mainTextureOffset);
	}

	[Fact]
	public void AutoDestructRemovesASpentParticleObject()
	{
		Play.Bare();
		GameObject go = new GameObject("Spark");
		go.AddComponent<ParticleSystem>().duration = 0.5f;
		go.AddComponent<AutoDestruct>();
		// ParticleSystem.IsAlive compares the time since the object was made with its duration:
		// still alive at 0.4 s, past 0.5 s by 0.6 s.
		Engine.Run(0.4f);
		Assert.NotNull(GameObject.Find("Spark"));
		Engine.Run(0.2f);
		Assert.Null(GameObject.Find("Spark"));
	}

	[Fact]
	public void LocalizeLoadsEachLanguageColumnAndFooter()
	{
		Localize.LoadLanguageFile(SystemLanguage.Japanese);
		Assert.Equal("終了", Localize.GetText("Quit"));
		// The footer is empty in Japanese and "(Eng)" in English, which the Signboard material
		// names elsewhere end with.
		Assert.Equal(string.Empty, Localize.footer);
		Localize.LoadLanguageFile(SystemLanguage.English);
		Assert.Equal("Quit", Localize.GetText("Quit"));
		Assert.Equal("(Eng)", Localize.footer);

		// The primary file's line wins; a blank line, or one without the language's column, is passed over.
		Play.Bare();
		// The third column is the Japanese one. "Ranking,Scores" has no third column, so its
		// Japanese text comes from the other file.
		Resources.Register("Localize/Primary", new TextAsset("Quit,Exit,やめる\n\nRanking,Scores\n"));
		Localize.LoadLanguageFile(SystemLanguage.Japanese);
		Assert.Equal("やめる", Localize.GetText("Quit"));
		Assert.Equal("ランキング", Localize.GetText("Ranking"));
	}

	private static MUI Mui()
	{
		Play.Bare();
		MUI mui = new GameObject("MUI").AddComponent<MUI>();
		mui.Dpi = 96f;
		// The popup prefab needs a GUIText, which the popups and their shadow copies show.
		mui.popupPreFab = Prefab("PreFab/Text/Popup", "Popup", typeof(GUIText));
		mui.GaugePreFabBase = new GameObject("GaugeBase");
		mui.GaugePreFabBase.AddComponent<GUITexture>();
		mui.GaugePreFabDraw = new GameObject("GaugeDraw");
		mui.GaugePreFabDraw.AddComponent<GUITexture>();
		MUI.defaultScreenSize = new Vector2(480f, 800f);
		Engine.Frame();
		return mui;
	}

	[Fact]
	public void MuiPopupsRiseOrSlideAndGoAfterTheirTime()
	{
		Mui();
		// The rising popup starts at y 0.5 and is between 0.51 and 0.55 a second later. The side
		// popup drifts right and keeps its y.
		int up = MUI.SetPopup(new Vector2(0.5f, 0.5f), "Hi", 0.002f, 0);
		int side = MUI.SetPopupSide(new Vector2(0.5f, 0.5f), 0.2f, "Side", 0f, 0);
		GUIText rising = MUI.GetPopup(up);
		Assert.Equal("Hi", rising.text);
		Assert.Equal("<color=black>Hi</color>", rising.transform.GetChild(0).guiText.text);
		Engine.Run(1f);
		Assert.InRange(rising.transform.position.y, 0.51f, 0.55f);
		Assert.InRange(MUI.GetPopup(side).transform.position.x, 0.55f, 0.7f);
		Assert.Equal(0.5f, MUI.GetPopup(side).transform.position.y, 3);
		MUI.RemovePopup(side);
		Assert.Null(MUI.GetPopup(side));
		Engine.Run(1.5f);
		Assert.Null(MUI.GetPopup(up));
		// After 2.5 s in all, the rising popup is gone along with every object named Popup.
		Assert.Null(GameObject.Find("Popup"));
	}

	[Fact]
	public void MuiConsoleKeepsItsLimitAndScrolls()
	{
		Mui();
		GUIText console = new GameObject("TextConsole").AddComponent<GUIText>();
		// With a limit of 3, adding "d" pushes out "a". One second after consoleInit(1f), the
		// oldest line scrolls off.
		MUI.consoleInit(1f);
		foreach (string line in new[] { "a", "b", "c", "d" })
		{
			MUI.AddLine(line, 3);
		}
		Assert.Equal("b\nc\nd", console.text);
		Engine.Run(1.05f);
		Assert.Equal("c\nd", console.text);
		MUI.consoleReset();
		Assert.Equal(string.Empty, console.text);
	}

	[Fact]
	public void MuiGaugeDrawsTowardItsValue()
	{
		MUI mui = Mui();
		GUITexture draw = mui.GaugePreFabDraw.guiTexture;
		// The widths match value over maximum times 200: 50/100 of 200 gives 100, and after adding
		// 25, 75/100 of 200 gives 150.
		MUI.GaugeSet(50f, 100f, 200f);
		Engine.Run(0.5f);
		Assert.Equal(100f, draw.pixelInset.width, 1);
		MUI.GaugeAdd(25f);
		Engine.Run(0.5f);
		Assert.Equal(150f, draw.pixelInset.width, 1);
		MUI.GaugeOff();
		Assert.False(mui.GaugePreFabBase.activeSelf);
	}

	[Fact]
	public void MuiFadesFlashesShadowsAndFits()
	{
		Mui();
		MUI.FadeOut(1f, Color.red);
		Engine.Run(0.5f);
		Assert.True(MUI.IsFade);
		// Halfway through a one-second fade the overlay's alpha is 0.5, in the fade's colour.
		Assert.Equal(0.5f, GUI.color.a, 1);
		Assert.Equal(1f, GUI.color.r);

		MUI.FlashStart(1f, Color.blue);
		MUI.FlashStop();
		// The flash still runs 1.9 s after FlashStop and has ended by 2.1 s.
		Engine.Run(1.9f);
		Assert.True(MUI.IsFlash);
		Engine.Run(0.2f);
		Assert.False(MUI.IsFlash);

		GUIText text = new GameObject("Popup").AddComponent<GUIText>();
		MUI.ShadowTextSet(text, 0.002f);
		// The text itself takes the colour tag; its shadow child holds the same words in black.
		MUI.ShadowTextColor(text, "Hi", "red");
		Assert.Equal("<color=red>Hi</color>", text.text);
		Assert.Equal("<color=black>Hi</color>", text.transform.GetChild(0).guiText.text);

		Camera.main.orthographic = true;
		Camera.main.transform.eulerAngles = Vector3.zero;
		Assert.Equal(new Vector2(3f, 5f), MUI.GetFitRate(0.5f, 0.5f));
	}

	/// <summary>
	/// The Sound object is made first, so timeline sound events have something to play on. The
	/// Signboard is added after the frame that starts the other components.
	/// </summary>
	private static Signboard Board(params System.Type[] kind)
	{
		Play.Bare();
		new GameObject("Sound").AddComponent<Sound>();
		GameObject go = new GameObject("Board");
		foreach (System.Type type in kind)
		{
			go.AddComponent(type);
		}
		Engine.Frame();
		return go.AddComponent<Signboard>();
	}

	[Fact]
	public void SignboardOnAGuiTextureTakesTextureAnchorAndFades()
	{
		Signboard board = Board(typeof(GUITexture));
		Texture2D logo = new Texture2D(256, 128);
		Resources.Register("Texture/Signboard/Logo", logo);
		board.SetTexture("Logo");
		Assert.Same(logo, board.guiTexture.texture);
		board.Init(new Vector3(0.5f, 0.5f, 0f), 256, 128);
		board.SetAnchor(TextAnchor.LowerLeft);
		Assert.Equal(new Rect(240f, -400f, 0f, 0f), board.guiTexture.pixelInset);
		board.SetPixelInset(new Rect(1f, 2f, 3f, 4f));
		Assert.Equal(new Rect(1f, 2f, 3f, 4f), board.guiTexture.pixelInset);

		// A GUITexture's full alpha is 0.5, the default colour's alpha. The fade-in climbs to it
		// by 0.5 s, and the fade-out from 1 s ends at 0 and disables the texture.
		board.AddFadeIn(0f, 0.5f);
		board.AddFadeOut(1f, 0.5f);
		Engine.Run(0.3f);
		Assert.True(board.guiTexture.enabled);
		Assert.InRange(board.guiTexture.color.a, 0.1f, 0.4f);
		Engine.Run(0.4f);
		Assert.Equal(0.5f, board.guiTexture.color.a);
		Engine.Run(1f);
		Assert.Equal(0f, board.guiTexture.color.a);
		Assert.False(board.guiTexture.enabled);

		// A reverse move of 2 s is halfway back at 1 s.
		board.AddMove(0f, 2f, new Vector3(0.9f, 0.5f, 0f), Signboard.MOVE_MODE.SMOOTH_STEP_REVERSE);
		Engine.Run(1f);
		Assert.Equal(0.7f, board.transform.position.x, 2);

		// An instant fade-in shows the board for its display time, then fades it out.
		board.FadeIn(0f, 1f);
		Engine.Run(0.5f);
		Assert.Equal(0.5f, board.guiTexture.color.a);
		Engine.Run(1.6f);
		Assert.False(board.guiTexture.enabled);
	}

	[Fact]
	public void SignboardFitsItsScaleToTheScreenInTheXyPlane()
	{
		Signboard board = Board(typeof(Renderer));
		Camera.main.transform.position = new Vector3(0f, 0f, -10f);
		Camera.main.transform.eulerAngles = Vector3.zero;
		board.Init(new Vector3(0.5f, 0.5f, 10f));
		// Fitting to half the screen height with the board centred 10 units ahead gives 5.774 in x
		// and y; z stays 1.
		board.SetScaleFitY(0.5f);
		Assert.Equal(new Vector3(5.774f, 5.774f, 1f), Rounded(board.transform.localScale));

		board.SetScale(new Vector3(4f, 1f, 1f));
		board.SetScaleAdjustInScreen(new Vector2(0.1f, 0.1f));
		// A 4:1 scale and a 1:4 scale both keep their ratios while fitting into the screen, about
		// 6.235 by 1.559 and 2.598 by 10.392.
		Assert.Equal(new Vector2(6.235f, 1.559f), (Vector2)Rounded(board.transform.localScale));

		board.SetScaleFitY(0.5f);
		board.SetScale(new Vector3(1f, 4f, 1f));
		board.SetScaleAdjustInScreen(new Vector2(0.1f, 0.1f));
		Assert.Equal(new Vector2(2.598f, 10.392f), (Vector2)Rounded(board.transform.localScale));
	}

	private static Vector3 Rounded(Vector3 v)
	{
		return new Vector3((float)System.Math.Round(v.x, 3), (float)System.Math.Round(v.y, 3), (float)System.Math.Round(v.z, 3));
	}

	[Fact]
	public void SignboardTimelineColoursSwapsSoundsLoopsAndRewinds()
	{
		Signboard board = Board(typeof(Renderer));
		board.Init(new Vector3(0.5f, 0.5f, 5f));
		board.AddFadeIn(0f, 0.1f);
		// The colour goes to the material's _TintColor, and AddMaterial loads its name under
		// Material/Signboard/.
		board.AddColor(0f, 0.5f, Color.red);
		board.AddMaterial(0.2f, "Pause");
		board.AddSound(0.3f, Sound.CLIP.DECIDE);
		board.AddLabel(0.5f, "Loop");
		board.AddLoop(1f, "Loop", 2);
		board.AddEnd(1.2f);
		Engine.Run(0.6f);
		Assert.Equal(Color.red, board.renderer.material.GetColor("_TintColor"));
		Assert.Equal("Material/Signboard/Pause", board.renderer.material.name);
		Assert.True(GameObject.Find("Sound").GetComponents<AudioSource>()[(int)Sound.CLIP.DECIDE].isPlaying);
		// The count is checked after each jump back: a count of 2 goes back three times.
		Engine.Run(2f);
		// Jumps back happen at 1.0, 1.5 and 2.0 s, each to 0.5 on the timeline. The end at 1.2
		// therefore comes at 2.7 s, after this check at 2.6 s and before the next at 2.8 s.
		Assert.True(board.gameObject.activeSelf);
		Engine.Run(0.2f);
		Assert.True(board.IsBattiEnd);
		Assert.False(board.gameObject.activeSelf);

		// Cont makes the object active again and clears the end flag. Rewind then moves the
		// timeline to 4.9, so an end at 5 is passed within the next 0.2 s.
		board.Cont();
		Assert.True(board.gameObject.activeSelf);
		Assert.False(board.IsBattiEnd);
		board.AddEnd(5f);
		board.Rewind(4.9f);
		Engine.Run(0.2f);
		Assert.True(board.IsBattiEnd);
	}
}
