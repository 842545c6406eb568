// The host's part: the scene and the prefabs that Unity's .unity and .prefab files would hold, built in code.
using UnityEngine;

/// <summary>
/// Builds the game's scene in code. Build resets the engine and fixes the screen at 480 x 800. It
/// then registers each prefab under a resource path, so that later Resources.Load calls with that
/// path find it. Last it makes the objects the game uses from the start, ending with the Game
/// object. Make adds components in the order given; Prefab builds on it to set a given tag and
/// register the object; Button builds on Prefab to place it at a viewport point.
/// </summary>
public static class Scene
{
	private static readonly string[] cats = { "Tora", "Hime", "Mike", "Mayu", "Moja" };
	private static readonly string[] fortunes = { "Health", "Money", "Love", "Job", "Bad" };

	// Resets the engine and builds the game's scene on a 480 x 800 screen at 96 dpi.
	public static void Build()
	{
		// Reset clears the registered resources, so it has to come before every Prefab call below.
		Engine.Reset();
		Screen.width = 480;
		Screen.height = 800;
		Screen.dpi = 96f;

		Prefab("PreFab/Signboard/Signboard_XZ", "Signboard_XZ", null, typeof(Signboard), typeof(Renderer));
		Button("Quit", new Vector3(1f, 0.93f, 0f));
		Button("Menu", new Vector3(0f, 0.07f, 0f));
		Button("Help", new Vector3(1f, 0.07f, 0f));
		Prefab("PreFab/Bomb", "Bomb", "Piece", typeof(Bomb), typeof(AudioSource), typeof(Renderer), typeof(Collider));
		Prefab("PreFab/Treasure", "Treasure", "Piece", typeof(CoinMark), typeof(AudioSource), typeof(Renderer), typeof(Collider));
		Prefab("PreFab/Enemy", "Enemy", "Enemy", typeof(Enemy), typeof(Renderer), typeof(Collider));
		Prefab("PreFab/Enemy/TuskU", "TuskU", "Tusk", typeof(Tusk), typeof(Renderer));
		Prefab("PreFab/Enemy/TuskD", "TuskD", "Tusk", typeof(Renderer));
		Prefab("PreFab/Grass", "Grass", "Grass", typeof(Grass), typeof(Renderer));
		foreach (string cat in cats)
		{
			// Each cat's name is registered twice, under CatMark and under CatJump, so one name
			// has two separate resource paths.
			Prefab("PreFab/CatMark/" + cat, cat, "Cat", typeof(CatMark), typeof(AudioSource), typeof(Renderer), typeof(Collider));
			Prefab("PreFab/CatJump/" + cat, cat, "Jump", typeof(Cat), typeof(Renderer));
		}
		foreach (string particle in new[] { "GetTreasure", "Explosion", "SaveCat", "BloodPool" })
		{
			Prefab("PreFab/Particle/" + particle, particle, null, typeof(ParticleSystem), typeof(AutoDestruct));
		}
		for (int i = 0; i < fortunes.Length; i++)
		{
			// For i = 2 this gives _2_Love, registered at PreFab/Fortune/CatMark/_2_Love and at
			// PreFab/Fortune/Icon/_2_Love.
			string name = "_" + i + "_" + fortunes[i];
			Prefab("PreFab/Fortune/CatMark/" + name, name, "Fortune", typeof(GUITexture));
			Prefab("PreFab/Fortune/Icon/" + name, name, "Fortune", typeof(GUITexture));
		}
		Prefab("PreFab/Fortune/Gauge", "Gauge", "Fortune", typeof(GUITexture));
		foreach (string text in new[] { "Popup", "TextRemain", "TextStage", "TextScore", "TextVersion" })
		{
			Prefab("PreFab/Text/" + text, text, null, typeof(GUIText));
		}

		GameObject camera = Make("Main Camera", typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 10f, 0f);
		// Pitched 90 degrees about X, the camera ten units up looks straight down on the XZ plane.
		camera.transform.eulerAngles = new Vector3(90f, 0f, 0f);

		GameObject mui = Make("MUI", typeof(MUI), typeof(ScreenFit));
		mui.GetComponent<MUI>().Dpi = 96f;
		// This load finds the Popup text prefab only because the loop above registered it first.
		mui.GetComponent<MUI>().popupPreFab = Resources.Load("PreFab/Text/Popup") as GameObject;

		Make("Sound", typeof(Sound));
		Make("Music", typeof(Music));
		Make("Signboard", typeof(Signboard), typeof(Renderer));
		Make("Floor", typeof(Renderer));
		Make("BG", typeof(Renderer));
		Make("RemainIcon", typeof(GUITexture)).transform.position = new Vector3(0.06f, 0.96f, 0f);
		Make("TextRemain", typeof(GUIText)).transform.position = new Vector3(0.12f, 0.96f, 0f);
		Make("TextStage", typeof(GUIText)).transform.position = new Vector3(0.5f, 0.96f, 0f);
		Make("TextScore", typeof(GUIText)).transform.position = new Vector3(0.98f, 0.96f, 0f);
		Make("TextVersion", typeof(GUIText)).transform.position = new Vector3(0.02f, 0.02f, 0f);

		GameObject finger = Make("Finger", typeof(Finger), typeof(Collider));
		finger.transform.position = new Vector3(100f, 100f, 100f);

		Game game = Make("Game", typeof(Game)).GetComponent<Game>();
		game.skin = new GUISkin { font = new Font() };
		game.curObj = finger;
	}

	/// <summary>
	/// Each type gets one AddComponent call, in the order given; with no types the object is bare.
	/// </summary>
	private static GameObject Make(string name, params System.Type[] components)
	{
		GameObject go = new GameObject(name);
		foreach (System.Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	private static void Prefab(string path, string name, string tag, params System.Type[] components)
	{
		GameObject go = Make(name, components);
		// A null tag keeps the tag the new object already has.
		go.tag = tag ?? go.tag;
		Resources.Register(path, go);
	}

	private static void Button(string name, Vector3 viewport)
	{
		// The global:: prefix is needed because inside this method the bare name Button would mean
		// the method itself, not the component class.
		Prefab("PreFab/Button/" + name, name, null, typeof(global::Button), typeof(GUITexture));
		(Resources.Load("PreFab/Button/" + name) as GameObject).transform.position = viewport;
	}
}
