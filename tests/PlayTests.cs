using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	private static int Named(string name)
	{
		return Play.Tagged("Piece").Count(o => o.name == name);
	}

	[Fact]
	public void StageStartsWithTheTutorialOnlyTheFirstTime()
	{
		string prefs = Play.NewPrefs();
		Play.Start(prefs);
		string screen = Play.Do("wait 1", "click Face Mode", "click Game Start", "wait 0.5");
		Assert.Contains("Material/Signboard/Tutorial/Face(Eng)", screen);
		Assert.Contains("text: STAGE-1\ntext: $0", screen);
		Assert.Contains("text: 1/1", screen);
		Assert.Equal(1, Named("Bomb"));
		Assert.Equal(1, Named("Treasure"));
		Assert.Single(Play.Tagged("Cat"));
		Assert.Contains("Already Play Face", File.ReadAllText(prefs));

		screen = Play.Do("touch 240 400", "release");
		Assert.Contains("Tutorial/Face(Eng)", screen);
		screen = Play.Do("wait 1.5", "touch 240 400", "release", "wait 2");
		Assert.DoesNotContain("Tutorial/Face(Eng)", screen);

		Play.Start(prefs);
		screen = Play.Do("wait 1", "click Face Mode", "click Game Start", "wait 0.3");
		Assert.Contains("Material/Signboard/GameStart", screen);
		Assert.DoesNotContain("Tutorial", screen);
	}

	[Fact]
	public void RescuingTheLastCatClearsTheStage()
	{
		Play.Start(seed: 3);
		Play.StartGame("Face Mode");
		Assert.DoesNotContain(", 0 tilted", Play.Do("touch 240 400", "touch 250 420"));
		Play.TouchAt(Play.Tagged("Cat")[0]);
		string screen = Play.Do("wait 0.1");
		Assert.Contains("text: Thank you!", screen);
		Assert.Contains("text: 0/1", screen);
		Assert.Single(GameObject.FindGameObjectsWithTag("Jump"));
		Assert.Contains("Material/Signboard/StageClear", screen);
		Assert.Contains("gui: TREASURE:0 / 1\n0%", screen);
		Assert.Contains(", 0 tilted", Play.Do("wait 2"));

		screen = Play.Do("release", "click Next Stage", "wait 0.1");
		Assert.Contains("text: STAGE-2", screen);
		Assert.Contains("text: 2/2", screen);
		Assert.Equal(2, Named("Bomb"));
		Assert.Equal(2, Named("Treasure"));
	}

	[Fact]
	public void TreasuresPayMoreEachAndAllOfThemArePerfect()
	{
		Play.Start(seed: 3);
		Play.StartGame("Face Mode");
		Play.TouchAt(Play.Tagged("Piece").First(o => o.name == "Treasure"));
		string screen = Play.Do("wait 0.1");
		Assert.Contains("text: GET! $500", screen);
		Assert.Contains("text: $500", screen);

		Play.TouchAt(Play.Tagged("Cat")[0]);
		screen = Play.Do("wait 0.1");
		Assert.Contains("Material/Signboard/Perfect", screen);
		Assert.Contains("gui: TREASURE:1 / 1\n100%\nPERFECT! + $1,000", screen);
		Assert.Contains("text: $1,500", screen);

		Play.Do("release", "click Next Stage", "wait 0.1");
		Play.TouchAt(Play.Tagged("Piece").First(o => o.name == "Treasure"));
		Play.TouchAt(Play.Tagged("Piece").First(o => o.name == "Treasure"));
		screen = Play.Do("wait 0.1");
		Assert.Contains("text: GET! $1,000", screen);
		Assert.Contains("text: $3,000", screen);
	}
}
