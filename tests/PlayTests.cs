/*
 * End-to-end tests that start the whole game with Play.Start on a chosen PlayerPrefs file and
 * Random.seed. Each drives the game with the host's commands and reads the text that Host.Screen
 * prints. Targets are found by tag and name, and Play.TouchAt turns their world positions into
 * screen touches. Some tests pass the same PlayerPrefs file to a second Play.Start, to check what
 * a new run keeps: the tutorial flag, the ranking and the fortune already read. Assertions check
 * the screen's gui, text, see, grass and hear lines, as well as objects in the scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	private static int Named(string name)
	{
		// Treasures already taken and cats already rescued are renamed, so Play.Tagged leaves them
		// out of this count.
		return Play.Tagged("Piece").Count(o => o.name == name);
	}

	[Fact]
	public void StageStartsWithTheTutorialOnlyTheFirstTime()
	{
		// The path names no file yet, so the first run starts with empty PlayerPrefs.
		string prefs = Play.NewPrefs();
		Play.Start(prefs);
		string screen = Play.Do("wait 1", "click Face Mode", "click Game Start", "wait 0.5");
		Assert.Contains("Material/Signboard/Tutorial/Face(Eng)", screen);
		Assert.Contains("text: STAGE-1\ntext: $0", screen);
		Assert.Contains("text: 1/1", screen);
		Assert.Equal(1, Named("Bomb"));
		Assert.Equal(1, Named("Treasure"));
		Assert.Single(Play.Tagged("Cat"));
		// The seen flag is already written to the file while the tutorial is still up.
		Assert.Contains("Already Play Face", File.ReadAllText(prefs));

		// A tap right away leaves the tutorial up. Only a tap made after more time has passed
		// closes it.
		screen = Play.Do("touch 240 400", "release");
		Assert.Contains("Tutorial/Face(Eng)", screen);
		screen = Play.Do("wait 1.5", "touch 240 400", "release", "wait 2");
		Assert.DoesNotContain("Tutorial/Face(Eng)", screen);

		// The second run reads the same file, so the flag skips the tutorial and goes straight to
		// the start sign.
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
		// A finger held down bends the nearby blades, so the grass line no longer reads 0 tilted.
		Assert.DoesNotContain(", 0 tilted", Play.Do("touch 240 400", "touch 250 420"));
		// Each blade near the finger leans less the farther it stands, whichever way.
		Vector3 finger = GameObject.Find("Finger").transform.position;
		Assert.All(GameObject.FindGameObjectsWithTag("Grass").Where(o => Vector3.Distance(o.transform.position, finger) < 1f), o =>
		{
			Vector3 lean = o.transform.eulerAngles - new Vector3(60f, 0f, 0f);
			// Example: a blade 0.5 units from the finger leans 30 × (1 − 0.5) = 15 degrees away
			// from 60 degrees.
			Assert.Equal(30f * (1f - Vector3.Distance(o.transform.position, finger)), lean.magnitude, 2);
		});
		Play.TouchAt(Play.Tagged("Cat")[0]);
		string screen = Play.Do("wait 0.1");
		Assert.Contains("text: Thank you!", screen);
		Assert.Contains("text: 0/1", screen);
		Assert.Single(GameObject.FindGameObjectsWithTag("Jump"));
		Assert.Contains("Material/Signboard/StageClear", screen);
		Assert.Contains("gui: TREASURE:0 / 1\n0%", screen);
		// Two seconds later every blade stands straight again.
		Assert.Contains(", 0 tilted", Play.Do("wait 2"));

		// The finger has to be lifted before the Next Stage button. Stage 2 then holds two bombs,
		// two treasures and two cats.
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
		// Touching a piece takes it at once, without a release.
		Play.TouchAt(Play.Tagged("Piece").First(o => o.name == "Treasure"));
		string screen = Play.Do("wait 0.1");
		Assert.Contains("text: GET! $500", screen);
		Assert.Contains("text: $500", screen);

		Play.TouchAt(Play.Tagged("Cat")[0]);
		screen = Play.Do("wait 0.1");
		Assert.Contains("Material/Signboard/Perfect", screen);
		// Taking every treasure is perfect, which adds a $1,000 bonus to the $500 treasure.
		Assert.Contains("gui: TREASURE:1 / 1\n100%\nPERFECT! + $1,000", screen);
		Assert.Contains("text: $1,500", screen);

		Play.Do("release", "click Next Stage", "wait 0.1");
		Play.TouchAt(Play.Tagged("Piece").First(o => o.name == "Treasure"));
		Play.TouchAt(Play.Tagged("Piece").First(o => o.name == "Treasure"));
		screen = Play.Do("wait 0.1");
		Assert.Contains("text: GET! $1,000", screen);
		// The $1,500 from stage 1 grows by $500 and then $1,000 for the two treasures, and the
		// popup shows the last of them.
		Assert.Contains("text: $3,000", screen);
	}

	[Fact]
	public void FaceModeEnemyChasesAndLiftingTheFingerEndsTheGame()
	{
		Play.Start(seed: 3);
		Play.StartGame("Face Mode");
		// The enemy appears on the side away from a finger put down near the lower left.
		Play.Do("touch 100 150");
		Vector3 enemy = GameObject.Find("Enemy").transform.position;
		Assert.True(enemy.x > 0 && enemy.z > 0);
		Play.Do("touch 100 160");
		// Moving the finger a little brings the enemy closer than it was.
		Assert.True(Vector3.Distance(GameObject.Find("Enemy").transform.position, GameObject.Find("Finger").transform.position) < Vector3.Distance(enemy, GameObject.Find("Finger").transform.position));

		// In Face mode, lifting the finger ends the game with the Drag hint.
		string screen = Play.Do("release", "wait 0.1");
		Assert.Contains("Material/Signboard/GameOver", screen);
		Assert.Contains("Material/Signboard/Hint/Drag(Eng)", screen);
		Assert.Contains("[Retry]", screen);
	}

	[Fact]
	public void EnemyTouchShowsTusksAndBloodThenTheGameIsOver()
	{
		Play.Start(seed: 3);
		Play.StartGame("Face Mode");
		// The finger is put near the top right and left there. The loop waits up to four seconds
		// for the enemy to reach it.
		string screen = Play.Do("touch 440 760");
		for (int i = 0; i < 40 && !screen.Contains("see: TuskU(Clone)"); i++)
		{
			screen = Play.Do("wait 0.1");
		}
		Assert.Contains("see: BloodPool(Clone) particles", screen);
		Assert.Contains("see: TuskD(Clone)", screen);
		// The tusks and blood show before the game-over sign. The sign follows within four
		// seconds, by which time the tusks are gone.
		Assert.DoesNotContain("GameOver", screen);
		screen = Play.Do("wait 4");
		Assert.Contains("Material/Signboard/GameOver", screen);
		Assert.Contains("Material/Signboard/Hint/Enemy(Eng)", screen);
		Assert.DoesNotContain("Tusk", screen);
	}

	[Fact]
	public void BombExplodesBurnsTheGrassAndEndsTheGame()
	{
		Play.Start(seed: 4);
		Play.StartGame("Face Mode");
		// With seed 4 a bomb can be touched directly, and that burns the grass and ends the game.
		Play.TouchAt(Play.Tagged("Piece").First(o => o.name == "Bomb"));
		string screen = Play.Do("wait 0.1");
		Assert.Contains("see: Explosion(Clone) particles", screen);
		Assert.Contains("Material/GrassBurnt", screen);
		Assert.Contains("Material/Signboard/Hint/Bomb(Eng)", screen);
		Assert.Equal(0, Named("Bomb"));
	}

	[Fact]
	public void BackModeHidesThePiecesWhichSoundNearTheFinger()
	{
		Play.Start(seed: 3);
		string screen = Play.StartGame("Back Mode");
		Assert.DoesNotContain("see: Bomb", screen);
		Assert.DoesNotContain("see: Cat(", screen);
		Assert.DoesNotContain("see: Treasure", screen);

		GameObject cat = Play.Tagged("Cat")[0];
		// The touch lands 1.5 units to one side of the cat, whichever side faces x = 0. That is
		// near enough to hear the cat, and the hear line gives its name and pitch.
		screen = Play.TouchAt(cat.transform.position + new Vector3(cat.transform.position.x < 0 ? 1.5f : -1.5f, 0f, 0f));
		Assert.Contains(cat.name + " " + cat.audio.pitch.ToString("0.00"), screen);
		// In Back mode lifting the finger neither ends the game nor brings out an enemy.
		screen = Play.Do("release", "wait 0.5");
		Assert.DoesNotContain("GameOver", screen);
		Assert.Null(GameObject.Find("Enemy"));

		Play.TouchAt(cat);
		screen = Play.Do("release", "wait 0.1");
		Assert.Contains("Material/Signboard/StageClear", screen);
		// Clearing the stage reveals the hidden pieces.
		Assert.Contains("see: Bomb", screen);

		Play.Do("click Next Stage", "wait 0.1");
		Play.TouchAt(Play.Tagged("Piece").First(o => o.name == "Bomb"));
		screen = Play.Do("release", "wait 0.1");
		// In Back mode a bomb ends the game with the Edge hint, and the hidden pieces are shown.
		Assert.Contains("Material/Signboard/Hint/Edge(Eng)", screen);
		Assert.Contains("see: Treasure", screen);
	}

	[Fact]
	public void HighScoreTakesANameWhichTheRankingKeeps()
	{
		string prefs = Play.NewPrefs();
		// Ten saved scores from 100 down to 91, in the file's key, type and value lines. A score
		// of 500 beats them all and takes first place.
		File.WriteAllText(prefs, string.Concat(Enumerable.Range(0, 10).Select(i => "Ranking_Score_0" + i.ToString("00") + "\ti\t" + (100 - i) + "\n")));
		Play.Start(prefs, seed: 3);
		Play.StartGame("Face Mode");
		Play.TouchAt(Play.Tagged("Piece").First(o => o.name == "Treasure"));
		string screen = Play.Do("release", "wait 0.1");
		Assert.Contains("Material/Signboard/HighScore", screen);
		Assert.Contains("gui:  1st. | <> | 500.", screen);
		// The name row is filled from the typed text, and the "!" does not appear in it.
		Assert.Contains("gui:  1st. | <Bob> | 500.", Play.Do("type Bob!", "wait 0.1"));
		Play.Do("click Title Back", "wait 0.1");
		// Going back to the title writes the new name and score to the file under the first
		// ranking slot.
		Assert.Contains("Ranking_Name_000\ts\tBob", File.ReadAllText(prefs));
		Assert.Contains("Ranking_Score_000\ti\t500", File.ReadAllText(prefs));

		Play.Start(prefs);
		screen = Play.Do("wait 1", "click Face Mode", "click Ranking", "wait 0.1");
		Assert.Contains("gui:  1st. | Bob | 500.", screen);
		Assert.Contains("gui:  2nd. | Aglovale | 100.", screen);
	}

	[Fact]
	public void ScoreBelowTheTenthShowsNoNameRow()
	{
		Play.Start(seed: 3);
		Play.StartGame("Face Mode");
		// Lifting the finger at once ends the game with no score. That cannot enter a full
		// ranking, so only Retry appears.
		string screen = Play.Do("touch 100 150", "release", "wait 0.1");
		Assert.Contains("[Retry]", screen);
		Assert.DoesNotContain("HighScore", screen);
		// The slider's own markup begins with '<', so it is removed before checking that no name
		// row is drawn.
		Assert.DoesNotContain("<", screen.Replace("<slider", string.Empty));
		Assert.Contains("text: 1/1\ntext: STAGE-1", Play.Do("click Retry", "wait 0.1"));
	}

	[Fact]
	public void PauseContinuesOrGivesUp()
	{
		Play.Start(seed: 3);
		Play.StartGame("Face Mode");
		// A tap in the lower-left corner opens the pause screen.
		string screen = Play.Do("touch 20 20", "release", "wait 0.1");
		Assert.Contains("Material/Signboard/Pause", screen);
		Assert.Contains("gui: [Continue]\ngui: [Give Up]", screen);
		// Continuing after the release does not end the game, though in Face mode a lifted finger
		// otherwise does.
		screen = Play.Do("click Continue", "wait 0.5");
		Assert.DoesNotContain("Pause", screen);
		Assert.Contains("text: STAGE-1", screen);
		Assert.DoesNotContain("GameOver", screen);

		Play.Do("touch 20 20", "release", "wait 0.1");
		Assert.Contains("[Face Mode]", Play.Do("click Give Up", "wait 0.1"));
	}

	[Fact]
	public void HelpShowsTheTutorialUntilATapAfterTwoSeconds()
	{
		Play.Start(seed: 3);
		Play.StartGame("Back Mode");
		// A tap at (460, 90) changes no scene. The help opens only from the lower-right corner, at
		// (460, 20).
		Play.Do("touch 460 90", "release", "wait 0.1");
		Assert.Equal(Game.SCENE_GAME, Game.scene);
		string screen = Play.Do("touch 460 20", "release", "wait 0.1");
		Assert.Contains("Material/Signboard/Tutorial/Back(Eng)", screen);
		// A tap right away keeps the help open; one made two seconds later returns to the game.
		Play.Do("touch 240 400", "release");
		Assert.Equal(Game.SCENE_HELP, Game.scene);
		Play.Do("wait 2", "touch 240 400", "release");
		Assert.Equal(Game.SCENE_GAME, Game.scene);
	}

	[Fact]
	public void FreeModeReadsTheDailyFortuneOnceADay()
	{
		string prefs = Play.NewPrefs();
		Play.Start(prefs, seed: 3);
		string screen = Play.StartGame("Free Mode");
		Assert.Empty(Play.Tagged("Piece"));
		Assert.DoesNotContain("STAGE", screen);
		Assert.DoesNotContain("$", screen);
		// Free mode has no pieces or money, nine cats and five fortune gauges, one per cat type.
		Assert.Equal(9, Play.Tagged("Cat").Length);
		GameObject[] gauges = GameObject.FindGameObjectsWithTag("Fortune").Where(o => o.name == "Gauge(Clone)").ToArray();
		Assert.Equal(5, gauges.Length);
		Assert.Contains("icon: _0_Health(Clone)", screen);
		Assert.Contains("icon: _4_Bad(Clone)", screen);

		while (!screen.Contains("%"))
		{
			GameObject cat = Play.Tagged("Cat")[0];
			// The cat's type is the index of the name in its parentheses within Game.catName. The
			// same index picks its gauge.
			int type = System.Array.IndexOf(Game.catName, Text.GetInParenthesis(cat.name));
			float width = gauges[type].guiTexture.pixelInset.width;
			GameObject[] before = Play.Tagged("Cat");
			screen = Play.TouchAt(cat);
			Assert.True(gauges[type].guiTexture.pixelInset.width > width);
			// Rescued cats are replaced until there are nine again. Each new one appears at least
			// 2 units from the finger.
			while (Play.Tagged("Cat").Length < 9)
			{
				Play.Do("wait 0.02");
			}
			Vector3 finger = GameObject.Find("Finger").transform.position;
			Assert.All(Play.Tagged("Cat").Except(before), o => Assert.True(Vector3.Distance(o.transform.position, finger) >= 2f));
		}
		screen = Play.Do("release", "wait 0.1");
		// Once the fortune is read, five percentage lines are shown, one per gauge.
		Assert.Equal(5, screen.Split('\n').Count(l => l.StartsWith("text: ") && l.EndsWith("%")));
		Assert.Matches("Material/Signboard/Fortune/(Health|Money|Love|Job|Bad)\\(Eng\\)", screen);

		// The second run on the same file shows the Closed sign. Touching a cat there makes no
		// fortune objects.
		Play.Start(prefs, seed: 3);
		screen = Play.StartGame("Free Mode");
		Assert.Contains("Material/Signboard/Closed(Eng)", screen);
		Assert.DoesNotContain("Gauge", screen);
		Play.TouchAt(Play.Tagged("Cat")[0]);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Fortune"));
	}
}
