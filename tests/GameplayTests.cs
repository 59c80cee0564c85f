/*
 * Plays the gameplay level frame by frame through the host and checks the diver's motion and
 * breath, the oxygen respawn, cave recycling, the treasure burst, the score, the wall flash and
 * the moving scenery. Each test first sets the static game mode that PlayerMovement reads, and
 * Host.Load then wipes the world and builds the level anew. The diver moves forward 4 units a
 * second, so positions follow from the seconds played.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameplayTests
{
	static void Play(int mode)
	{
		PlayerMovement.game_type = mode;
		Host.Load("_gameplay");
	}

	static Transform Player => GameObject.Find("Player").transform;

	static WallController Walls => GameObject.Find("Walls").GetComponent<WallController>();

	/// <summary>
	/// Steps at most seconds × 30 frames, stopping as soon as done holds, and fails if it never
	/// does.
	/// </summary>
	static void PlayUntil(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++)
			PlayerLoop.Step(1 / 30f);
		Assert.True(done());
	}

	// Whether a point of the world lies between the walls, at the wall point of its x.
	public static bool InCave(Vector3 p)
	{
		return UnityEngine.Object.FindObjectsOfType<Wall>().Any(w => {
			// Maps x to a wall point from 1 to 33 spread over the 14-unit width: the wall's centre
			// gives 0.5 × 32 + 1 = 17 and its left edge gives 1. Point heights are scaled by the
			// wall's height of 20.
			int i = (int)Math.Round(((p.x - w.transform.position.x) / 14 + 0.5f) * 32) + 1;
			return i >= 1 && i <= 33 && p.y < w.get_top(i).y * 20 && p.y > w.get_bot(i).y * 20;
		});
	}

	[Fact]
	public void ZenShortCaveIsRecycledAheadAndOpensOutPastItsEnd()
	{
		Play(PlayerMovement.GAMETYPE_ZENSHORT);
		var wall0 = GameObject.Find("Wall0").GetComponent<Wall>();
		Assert.Equal(0.75f, wall0.get_top(1).y - wall0.get_bot(1).y, 3);
		Assert.Equal(20 / 0.6f, Walls.GetMaxLevelX(), 2);
		Host.Command("wait 4");
		Assert.Null(GameObject.Find("Treasure"));
		Assert.Null(GameObject.Find("Whale"));
		Assert.True(GameObject.Find("Wall3").GetComponent<Wall>().get_top(17).y > 1);
		Host.Command("wait 3");
		// The diver has gone about 28 units, so Wall0, now behind it, has been moved to 84 = 70 +
		// 14, one width past where the last wall began.
		Assert.Equal(84, wall0.transform.position.x);
		Assert.True(wall0.get_top(17).y > 100);
	}

	[Fact]
	public void DiverRisesOnSpaceSinksOtherwiseWithBreathAndStartsAgainWithoutOxygen()
	{
		Play(PlayerMovement.GAMETYPE_ZEN);
		Host.Command("hold Space 1");
		// Load's frame and 30 held frames move x by about 4.13, which precision 0 rounds to 4; y
		// rises 3 in that second, less the 0.1 it sank in the first frame.
		Assert.Equal(4, Player.position.x, 0);
		Assert.True(Player.position.y > 2.5f);
		Assert.Equal(Player.position.x, Camera.main.transform.position.x);
		Assert.Equal("breath_in", MenuTests.Sources()[1].clip.name);
		// A second of sinking at 3 units a second takes y from about 2.9 to about -0.1, and the
		// released key plays breath_out.
		Host.Command("wait 1");
		Assert.True(Player.position.y < 0);
		Assert.Equal("breath_out", MenuTests.Sources()[1].clip.name);
		// About 59 s have now played, under the 60 s of oxygen, so the diver is far ahead; the
		// next second runs the oxygen out, and Respawn puts him back at the start.
		Host.Command("wait 57");
		Assert.True(Player.position.x > 200);
		Host.Command("wait 1");
		Assert.True(Player.position.x < 10);
	}

	[Fact]
	public void TreasureIsGrabbedOnceBurstsAndIsPlacedAheadInTheCave()
	{
		Play(PlayerMovement.GAMETYPE_ZEN);
		var treasure = Walls.treasure;
		Assert.True(InCave(treasure.transform.position));
		Host.Command("hold Space 0.5");
		PlayUntil(() => MenuTests.Sources()[2].isPlaying, 1);
		Assert.Equal("grab", MenuTests.Sources()[2].clip.name);
		int score = TextScorePanel.Instance.score();
		treasure.gameObject.SendMessage("OnTriggerEnter2D", null);
		Assert.Equal(score, TextScorePanel.Instance.score());
		float grabbed = Time.time;
		Host.Command("wait 0.1");
		// The test expects a 0.15 s burst: after 0.1 s t ≈ 0.67, so scale ≈ 0.5 + 4.5 × 0.67 ≈ 3.5
		// and alpha ≈ 0.33.
		float t = (Time.time - grabbed) / 0.15f;
		Assert.Equal(Mathf.Lerp(0.5f, 5, t), treasure.transform.localScale.x, 3);
		Assert.Equal(1 - t, treasure.renderer.color.a, 3);
		Host.Command("wait 0.1");
		Assert.Equal(1, treasure.transform.localScale.x);
		Assert.Equal(1, treasure.renderer.color.a);
		Assert.True(treasure.transform.position.x > Player.position.x + 20);
		Assert.True(InCave(treasure.transform.position));
		score = TextScorePanel.Instance.score();
		treasure.gameObject.SendMessage("OnTriggerEnter2D", null);
		Assert.Equal(score + 10, TextScorePanel.Instance.score());
	}

	[Fact]
	public void ScoreGrowsWithMetresAndBonusAndFlashesOnABump()
	{
		Play(PlayerMovement.GAMETYPE_ZEN);
		float start = Player.position.x;
		Host.Command("wait 2");
		// At 0.6 metres a unit, truncated: 60 frames move 8 units, which reads 4m.
		int metres = (int)((Player.position.x - start) * 0.6f);
		Assert.Equal(metres + "m", MenuTests.Label("Score"));
		Walls.player.GetComponent<PlayerMovement>().BumpOxygen();
		Assert.Equal(metres + 10 + "m", MenuTests.Label("Score"));
		Host.Command("wait 0.1");
		// Blue drops to 0 at a bump, where the colour is yellow, and is back to 1 (white) within
		// 0.4 s.
		Assert.InRange(GameObject.Find("Score").GetComponent<Text>().color.b, 0.2f, 0.5f);
		Host.Command("wait 0.3");
		Assert.Equal(1, GameObject.Find("Score").GetComponent<Text>().color.b);
	}

	[Theory]
	[InlineData(PlayerMovement.GAMETYPE_ZEN)]
	[InlineData(PlayerMovement.GAMETYPE_ARCADE)]
	public void WallContactFlashesTheWallsAndEndsTheRunInArcade(int mode)
	{
		Play(mode);
		// Waits up to 5 s for a wall contact to turn the shared material's red above 0.5; only in
		// arcade does the diver then respawn near x 0 and leave a high score reading "max: ".
		PlayUntil(() => Walls.wall_material.GetColor("_Color").r > 0.5f, 5);
		Assert.Equal(mode == PlayerMovement.GAMETYPE_ARCADE, Player.position.x < 1);
		Assert.Equal(mode == PlayerMovement.GAMETYPE_ARCADE, MenuTests.Label("HighScore").StartsWith("max: "));
		Host.Command("wait 0.5");
		Assert.Equal(0.01f, Walls.wall_material.GetColor("_Color").r);
	}

	[Fact]
	public void WhaleWrecksAndFishSchoolAreMovedAhead()
	{
		Play(PlayerMovement.GAMETYPE_ZEN);
		var whale = GameObject.Find("Whale").transform;
		var wrecks = GameObject.Find("Shapes").GetComponent<ShapeController>().wrecks;
		float whale_x = whale.position.x;
		float fish_x = Walls.fish_school.transform.position.x;
		Assert.True(whale_x > 100);
		Assert.Single(wrecks, w => w.activeSelf);
		Assert.True(fish_x > Player.position.x + 17);
		PlayUntil(() => whale.position.x < whale_x - 1, 40);
		PlayUntil(() => whale.position.x > Player.position.x + 90, 20);
		PlayUntil(() => wrecks.Single(w => w.activeSelf).transform.position.x > Player.position.x, 20);
		Assert.True(Walls.fish_school.transform.position.x > fish_x + 100);
	}

	[Fact]
	public void EscapeReturnsToTheMenu()
	{
		Play(PlayerMovement.GAMETYPE_ZEN);
		// Escape queues the menu during the key's frame, and the wait lets the load happen.
		Host.Command("key Escape");
		Host.Command("wait 0.1");
		Assert.Equal("_menu", Application.loadedLevelName);
	}
}
