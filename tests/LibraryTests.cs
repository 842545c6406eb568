using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LibraryTests
{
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
		Constructer(0, "0 1\n 10");
		Assert.Equal(new[] { new Vector3(-1f, 0.5f, 0f), new Vector3(1f, 1.5f, 0f) }, Placed("Wall"));
		Assert.Equal(new[] { new Vector3(0f, 1.5f, 0f), new Vector3(1f, 0.5f, 0f) }.OrderBy(v => v.x), Placed("Coin").OrderBy(v => v.x));
		Assert.Equal(new Rect(-1f, 0.5f, 2f, 1f), StageConstructer.stageEdge);
		Assert.Equal(new Rect(-1.5f, 0f, 3f, 2f), StageConstructer.stageNext);
	}

	[Fact]
	public void StageConstructerReadsMapsAndBuildsThemInTheXZPlane()
	{
		Constructer(1, "0 1\n 10");
		Assert.Equal(new[] { new Vector3(-1f, 0f, -0.5f), new Vector3(1f, 0f, 0.5f) }, Placed("Wall"));
		Assert.Equal(new Rect(-1f, -0.5f, 2f, 1f), StageConstructer.stageEdge);
		int[,] built = StageConstructer.stage;

		StageConstructer.ReadData(new TextAsset(".Map\n11\n.Map\n0 1\n 10\n.End\n"));
		Assert.Equal(built, StageConstructer.GetStage(1));
		Assert.Equal(new[,] { { 1 }, { 1 } }, StageConstructer.GetStage(0));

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
		string url = new System.Uri(png).AbsoluteUri;
		Assert.Equal(header, MIO.Download(url).bytes);
		MIO.DownloadSave(url, copy);
		Assert.Equal(header, File.ReadAllBytes(copy));
		MIO.DownloadToTexture(url, out Texture2D tex);
		Assert.Equal(300, tex.width);
		Assert.Equal(200, tex.height);
	}

	[Fact]
	public void InputTouchObjectSelectsTheColliderUnderTheFinger()
	{
		Play.Bare();
		new GameObject("Touch").AddComponent<InputTouchObject>();
		GameObject ball = new GameObject("Ball");
		ball.AddComponent<Collider>();
		ball.transform.position = new Vector3(0f, 0.5f, 0f);

		Play.Do("touch 240 400");
		Assert.Same(ball, InputTouchObject.selectedGameObject);
		Assert.Same(ball, InputTouchObject.selectedGameObjectDown);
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
		sprite.setTableByGrid(2, 2);
		sprite.setPatternPingpong(3, 0.1f);
		sprite.Play();
		Vector2[] seen = Enumerable.Range(0, 5).Select(i => { Engine.Run(0.1f); return go.renderer.material.mainTextureOffset; }).ToArray();
		Assert.Equal(new[] { new Vector2(0f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0f, 0f), new Vector2(0.5f, 0.5f), new Vector2(0f, 0.5f) }, seen);
		Assert.Equal(new Vector2(0.5f, 0.5f), go.renderer.material.mainTextureScale);
		sprite.Stop();
		Engine.Run(0.2f);
		Assert.Equal(new Vector2(0f, 0.5f), go.renderer.material.mainTextureOffset);
	}

	[Fact]
	public void AutoDestructRemovesASpentParticleObject()
	{
		Play.Bare();
		GameObject go = new GameObject("Spark");
		go.AddComponent<ParticleSystem>().duration = 0.5f;
		go.AddComponent<AutoDestruct>();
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
		Assert.Equal(string.Empty, Localize.footer);
		Localize.LoadLanguageFile(SystemLanguage.English);
		Assert.Equal("Quit", Localize.GetText("Quit"));
		Assert.Equal("(Eng)", Localize.footer);
	}
}
