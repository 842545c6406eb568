/*
 * Drives the title screen through Play, which starts the scene with an optional prefs file and
 * language and returns a text dump of the screen after running a list of commands. The facts cover
 * board and button layout per mode, grass slider persistence, per-mode ranking lists, the quit
 * dialog and Japanese text. Each fact starts with Play.Start, and facts that need saved state pass
 * a fresh file from NewPrefs.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void TitleShowsBoardsModesAndTheirButtons()
	{
		Play.Start();
		string screen = Play.Do("wait 1");
		Assert.Contains("Material/Signboard/Title(Eng)", screen);
		Assert.Contains("Material/Signboard/Mode/ModeSelect(Eng)", screen);
		Assert.Contains("text: ver 1.30", screen);
		Assert.Contains("gui: [Face Mode]\ngui: [Back Mode]\ngui: [Free Mode]", screen);
		Assert.Contains("<slider", screen);
		Assert.DoesNotContain("[Game Start]", screen);
		// Host.Do rejects a missing argument or one with a unit suffix, echoing the bad text after
		// the message.
		Assert.Equal("not a number: ", Host.Do("touch"));
		Assert.Equal("not a number: 1s", Host.Do("wait 1s"));

		screen = Play.Do("click Face Mode", "wait 0.1");
		Assert.Contains("Mode/SelectedModeFace(Eng)", screen);
		Assert.Contains("[Game Start]", screen);
		Assert.Contains("[Ranking]", screen);

		screen = Play.Do("click Free Mode", "wait 0.1");
		Assert.Contains("Mode/SelectedModeFree(Eng)", screen);
		Assert.Contains("[Game Start]", screen);
		Assert.DoesNotContain("[Ranking]", screen);
	}

	[Fact]
	public void GrassSettingIsSavedAndComesBack()
	{
		string prefs = Play.NewPrefs();
		Play.Start(prefs);
		// A fresh prefs file shows the default 067; sliding to 0.25 shows 100 and writes
		// GrassDensity as a float entry, which the restart below reads back.
		Assert.Contains("Grass | 067", Play.Do("wait 1"));
		Assert.Contains("Grass | 100 | <slider 0.25>", Play.Do("slide 0.25", "wait 0.1"));
		Assert.Contains("GrassDensity\tf\t0.25", File.ReadAllText(prefs));

		Play.Start(prefs);
		Assert.Contains("Grass | 100", Play.Do("wait 1"));
	}

	[Fact]
	public void RankingListsTenRowsPerModeAndGoesBack()
	{
		string prefs = Play.NewPrefs();
		// Only the first Face Mode row is seeded; the other Face rows and the whole Back Mode
		// board keep their defaults.
		File.WriteAllText(prefs, "Ranking_Name_000\ts\tZed\nRanking_Score_000\ti\t30000\n");
		Play.Start(prefs);
		string screen = Play.Do("wait 1", "click Face Mode", "click Ranking", "wait 0.1");
		Assert.Contains("gui:  1st. | Zed | 30,000.", screen);
		Assert.Contains("gui:  2nd. | Agravain | 19,000.", screen);
		Assert.Contains("gui: 10th. | Galahad | 11,000.", screen);

		screen = Play.Do("click Back", "click Back Mode", "click Ranking", "wait 0.1");
		Assert.Contains("gui:  1st. | Aglovale | 20,000.", screen);
		Assert.Contains("gui: 10th. | Galahad | 15,500.", screen);
		Assert.Contains("[Face Mode]", Play.Do("click Back", "wait 0.1"));
	}

	[Fact]
	public void SystemMenuOpensFromKeysAndTheQuitButton()
	{
		Play.Start();
		Play.Do("wait 1");
		foreach (string key in new[] { "Escape", "Menu", "Home" })
		{
			string screen = Play.Do("key " + key);
			Assert.Contains("gui: Quit the game?\ngui: [Quit] | [Cancel]", screen);
			screen = Play.Do("click Cancel", "wait 0.1");
			Assert.DoesNotContain("Quit the game?", screen);
			Assert.Contains("[Face Mode]", screen);
		}
		// The press at 460,770 followed by release reaches the quit button, which opens the same
		// dialog as the keys.
		Assert.Contains("Quit the game?", Play.Do("touch 460 770", "release"));
		Assert.False(Application.quitRequested);
		Play.Do("click Quit");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void JapaneseTakesTheThirdColumnAndDropsEng()
	{
		Play.Start(language: SystemLanguage.Japanese);
		string screen = Play.Do("wait 1", "click 表情モード", "wait 0.1");
		Assert.Contains("[ゲームスタート]", screen);
		Assert.Contains("草 | 067", screen);
		// Japanese drops the (Eng) suffix, so each material path is followed directly by its
		// position text.
		Assert.Contains("Material/Signboard/Title at", screen);
		Assert.Contains("Mode/SelectedModeFace at", screen);
	}
}
