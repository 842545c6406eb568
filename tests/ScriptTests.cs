/*
 * Unit checks of the standalone helpers: Ranking insertion and cut-off, Mathm segment crossing and
 * level-table building, Text parenthesis extraction, and MIO file and float-byte round trips. Each
 * fact builds its own objects and temp file, so no state is shared between them.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ScriptTests
{
	[Fact]
	public void RankingPlacesAScoreAndRefusesOneBelowAll()
	{
		Ranking ranking = new Ranking();
		// Init(10, 20000, 1000) fills ten rows from 20,000 down by 1,000, so index 5 holds 15,000,
		// the first score below 15,500.
		ranking.Init(10, 20000, 1000);
		Assert.Equal(5, ranking.GetOrder(15500));
		ranking.Add("Bob", 15500);
		Assert.Equal("Bob", ranking.board[5].name);
		Assert.Equal(15000, ranking.board[6].score);
		Assert.Equal(12000, ranking.board[9].score);

		// After the insert the lowest row is 12,000, so 10,000 places nowhere, GetOrder gives -1,
		// and Add leaves the board unchanged.
		Assert.Equal(-1, ranking.GetOrder(10000));
		ranking.Add("Low", 10000);
		Assert.Equal(12000, ranking.board[9].score);
		Assert.Equal(" 1st.Aglovale        20,000", ranking.GetLine(0));
	}

	[Fact]
	public void MathmCrossesSegmentsAndMakesLevelTables()
	{
		Assert.True(Mathm.CheckCrossingOver(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));
		Assert.False(Mathm.CheckCrossingOver(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1)));
		Vector2 cross = Mathm.GetCrossPoint(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0));
		Assert.Equal(1f, cross.x, 4);
		Assert.Equal(1f, cross.y, 4);

		Assert.Equal(new[] { 1, 1, 2, 2, 3, 3, 3, 3 }, Mathm.MakeLevelTable(8, 1, 3, 1, 2, 100, 1f));
		Assert.Equal(new[] { 1f, 2f, 1.5f, 2.2f, 1.6f }, Mathm.MakeLevelTable(5, 0.5f, 2.2f, 1f, 1, 2, 0.5f));
	}

	[Fact]
	public void TextTakesWhatIsInParentheses()
	{
		Assert.Equal("Tora", Text.GetInParenthesis("Cat(Tora)"));
	}

	[Fact]
	public void MioSavesLoadsAndConvertsFloats()
	{
		string file = Path.GetTempFileName();
		MIO.FileSave(file, new byte[] { 1, 2, 250 });
		Assert.Equal(new byte[] { 1, 2, 250 }, MIO.FileLoad(file));
		File.Delete(file);

		float[] floats = { 1.5f, -2.25f, 1e-3f };
		Assert.Equal(floats, MIO.ConvertBytesToFloats(MIO.ConvertFloatsToBytes(floats)));
	}
}
