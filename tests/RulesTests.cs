/*
 * Checks gameplay rules by loading the "_gameplay" scene and testing the score panel, the tunnel
 * walls, treasure placement and the seeded random source. Tests that depend on a mode set the
 * static PlayerMovement.game_type before Host.Load, so the scene is built for that mode. Randomish
 * is tested without a scene by comparing number sequences from equal and different seeds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesTests
{
	[Fact]
	public void ScoreCountsFromAFirstBaselineWithBoostAndBonusAndKeepsTheBestOnRespawn()
	{
		Host.Load("_gameplay");
		var panel = TextScorePanel.Instance;
		panel.Respawn();
		// The first distance after a respawn only sets the baseline, so 40 scores nothing.
		panel.SetDistance(40);
		Assert.Equal(0, panel.score());
		panel.SetDistance(42);
		panel.SetBoost(3);
		panel.SetDistance(44);
		panel.BumpScore(2);
		// The expected total is written in three parts, 2 + 6 + 6, covering the two distance steps
		// and the bump under boost 3.
		Assert.Equal(2 + 6 + 6, panel.score());
		panel.Respawn();
		Assert.Equal("0m", panel.GetComponent<Text>().text);
		panel.SetDistance(10);
		panel.SetDistance(11);
		// The second run gains only 11 - 10 = 1, so the max label must still show the earlier best
		// of 14.
		panel.Respawn();
		Assert.Equal("max: 14m", panel.high_score_text.text);
	}

	[Theory]
	[InlineData(PlayerMovement.GAMETYPE_ZEN, 300000)]
	[InlineData(PlayerMovement.GAMETYPE_ZENSHORT, 20)]
	[InlineData(PlayerMovement.GAMETYPE_ARCADE, 300000)]
	public void TunnelIsOpenAtTheStartAndEndsAtTheLevelsLength(int mode, float metres)
	{
		PlayerMovement.game_type = mode;
		Host.Load("_gameplay");
		var walls = GameObject.Find("Walls").GetComponent<WallController>();
		var wall0 = GameObject.Find("Wall0").GetComponent<Wall>();
		// Both heights at index 1 are checked to three decimals against values shifted by -0.5,
		// which gives 0.35 for the top and -0.4 for the bottom.
		Assert.Equal(0.85f - 0.5f, wall0.get_top(1).y, 3);
		Assert.Equal(0.1f - 0.5f, wall0.get_bot(1).y, 3);
		// The metres are divided by 0.6 and compared at zero decimal places, so 20 metres expects
		// about 33.
		Assert.Equal(metres / 0.6f, walls.GetMaxLevelX(), 0);
	}

	[Fact]
	public void ArcadeTunnelIsNarrowerThanZen()
	{
		float Narrowest(int mode)
		{
			PlayerMovement.game_type = mode;
			Host.Load("_gameplay");
			// Takes the smallest top-minus-bottom gap over indices 1 to 33 across every wall in
			// the scene.
			return UnityEngine.Object.FindObjectsOfType<Wall>().Min(w => Enumerable.Range(1, 33).Min(i => w.get_top(i).y - w.get_bot(i).y));
		}
		Assert.True(Narrowest(PlayerMovement.GAMETYPE_ARCADE) < Narrowest(PlayerMovement.GAMETYPE_ZEN));
	}

	// x + 37 = 42 falls at a wall's start, where the treasure once read the off-screen corner point.
	[Theory]
	[InlineData(5f)]
	[InlineData(12.3f)]
	public void TreasureLandsInsideTheCaveWhereverItsXFalls(float player_x)
	{
		PlayerMovement.game_type = PlayerMovement.GAMETYPE_ZEN;
		Host.Load("_gameplay");
		var walls = GameObject.Find("Walls").GetComponent<WallController>();
		walls.player.transform.position = new Vector3(player_x, 0, 0);
		walls.move_treasure();
		Assert.True(GameplayTests.InCave(walls.treasure.transform.position));
	}

	[Fact]
	public void SameDayAndSeedGiveTheSameNumbersInRange()
	{
		Randomish.UpdateSeedDate();
		int day = Randomish.seed_date;
		// A second call on the same day must leave seed_date unchanged.
		Randomish.UpdateSeedDate();
		Assert.Equal(day, Randomish.seed_date);
		Assert.True(day >= 0);
		Randomish a = new Randomish(1), b = new Randomish(1), c = new Randomish(2);
		var xs = Enumerable.Range(0, 100).Select(i => a.next_x(2, 3)).ToArray();
		Assert.Equal(xs, Enumerable.Range(0, 100).Select(i => b.next_x(2, 3)));
		Assert.NotEqual(xs, Enumerable.Range(0, 100).Select(i => c.next_x(2, 3)));
		// The upper bound of 2.9999 checks that next_x never reaches 3. The next line checks the
		// same for next_i(0, 3), which must stay within 0 to 2.
		Assert.All(xs, x => Assert.InRange(x, 2, 2.9999f));
		Assert.All(Enumerable.Range(0, 100).Select(i => a.next_i(0, 3)), i => Assert.InRange(i, 0, 2));
	}
}
