/*
 * Drives the game through its scenes and text commands as a player would, and checks what appears
 * on screen, what is saved and what is printed. Each test gets a new instance whose constructor
 * resets the engine, points saved preferences at a fresh temporary file and captures the console,
 * so Logs sees only that test's lines; Dispose removes the file. Tests load the game scene and
 * advance time with "wait" commands or single Engine.Frame calls. PlayUntil and Aim catch balls on
 * the right segment, or on the wrong one when asked, until a condition holds.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Through the scenes and prefabs as example/ builds them, and its commands.
public class GameTests : IDisposable {

	/// <summary>
	/// Collects everything printed during the test and is filtered by Logs, so it must become the
	/// console output before the first command runs.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests() {
		Engine.Reset();
		// A new temporary file per test keeps a best saved by one test from being read by another.
		ObscuredPrefs.path = Path.GetTempFileName();
		Console.SetOut(output);
		Game.Register();
	}

	public void Dispose() => File.Delete(ObscuredPrefs.path);

	/// <summary>
	/// Loads the game scene by build index 1 and returns its objective component, which holds the
	/// menu, dialogs, music and swatches the tests inspect.
	/// </summary>
	static GameObjective Load() {
		SceneManager.LoadScene(1);
		return UnityEngine.Object.FindObjectOfType<GameObjective>();
	}

	static void Run(params string[] commands) {
		foreach (string command in commands) Game.Execute(command);
	}

	static Text Score() => GameObject.Find(GlobalVariables.NAME_TEXT_SCORE).GetComponent<Text>();
	/// <summary>
	/// The wheel's first four children, in order, are the segments; their colours become Color32 so
	/// that comparisons with ball colours and the palette arrays match exact byte values.
	/// </summary>
	static Color32[] Palette() => Enumerable.Range(0, 4).Select(i => (Color32)Wheel().GetChild(i).GetComponent<SpriteRenderer>().color).ToArray();
	static GameObject[] Balls() => GameObject.FindGameObjectsWithTag(GlobalVariables.TAG_BALL);
	static Transform Wheel() => GameObject.FindGameObjectWithTag(GlobalVariables.TAG_PLAYER).transform;
	static float Distance(GameObject ball) => (ball.transform.position - Wheel().position).magnitude;
	/// <summary>
	/// Lines are split on '\n' and kept when they start with the prefix; for example, "Speed:" is
	/// used to count spawns.
	/// </summary>
	string[] Logs(string start) => output.ToString().Split('\n').Where(l => l.StartsWith(start)).ToArray();

	// As a player would: a drag on the panel brings the segment of the nearest ball's colour (or,
	// when wrong, the next segment) to face up.
	static void Aim(bool wrong) {
		// The ball closest to the wheel is the next to catch; with no ball on the field there is
		// nothing to aim at.
		GameObject ball = Balls().OrderBy(Distance).FirstOrDefault();
		if (ball == null) return;
		int segment = Array.IndexOf(Palette(), (Color32)ball.GetComponent<SpriteRenderer>().color);
		if (wrong) segment = (segment + 1) % 4;
		// Gives the signed turn in [-180, 180) from the wheel's angle to -90 times the segment;
		// the +900 (two full turns plus 180) keeps the dividend positive before the modulo.
		// Example: segment 1 with the wheel at 0 gives 810 % 360 - 180 = -90.
		float turn = (-90 * segment - Wheel().rotation.eulerAngles.z + 900) % 360 - 180;
		// The drag is twice the angle because a panel drag of 60 turns the wheel 30 degrees; turns
		// under 0.01 degrees are skipped.
		if (Math.Abs(turn) > 0.01f) Run("drag Panel " + (2 * turn).ToString(CultureInfo.InvariantCulture));
	}

	static void PlayUntil(Func<bool> done, bool wrong = false) {
		// Each frame aims first and then advances 1/60 s; after 6000 frames, or 100 seconds of
		// game time, the test fails.
		for (int frame = 0; !done(); frame++) {
			Assert.True(frame < 6000, "no end in sight");
			Aim(wrong);
			Engine.Frame(1 / 60f);
		}
	}

	/// <summary>
	/// Sums the absolute differences over the four 0-255 channels, giving 0 for equal colours and
	/// at most 1020; used to tell whether one colour moved closer to another.
	/// </summary>
	static int Gap(Color a, Color b) {
		Color32 x = a, y = b;
		return Math.Abs(x.r - y.r) + Math.Abs(x.g - y.g) + Math.Abs(x.b - y.b) + Math.Abs(x.a - y.a);
	}

	[Fact]
	public void TheSplashLoadsTheGameAfterItsTime() {
		SceneManager.LoadScene(0);
		// At 9.3 s the splash is still active and 0.1 s later the game scene is, so the switch
		// falls in between.
		Run("wait 9.3");
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		Run("wait 0.1");
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.NotNull(GameObject.Find(GlobalVariables.NAME_MUI));
	}

	[Fact]
	public void TheNarioFallsAgainAndTheSwatchesEaseTowardTheNewestBall() {
		GameObjective game = Load();
		Run("wait 1");
		// After one second of falling, the height is checked to two decimal places.
		Assert.Equal(3.29f, game.nario.transform.position.y, 2);
		Run("wait 4.4");
		Assert.InRange(game.nario.transform.position.y, -10.14f, -9.8f);
		Run("wait 0.1");
		// Between 5.4 s and 5.5 s the figure goes from below about -9.8 to near the top again, so
		// it starts a new fall.
		Assert.InRange(game.nario.transform.position.y, 6.2f, 6.29f);

		Run("start");
		PlayUntil(() => Balls().Length > 0);
		Color ball = Balls()[0].GetComponent<SpriteRenderer>().color;
		// The swatch's distance from the first ball's colour is taken right after the spawn; half
		// a second later it must be strictly smaller.
		int gap = Gap(game.nextColor.color, ball);
		Run("wait 0.5");
		Assert.InRange(Gap(game.nextColor.color, ball), 0, gap - 1);
		Assert.Equal(game.nextColor.color, game.nextColor2.color);
		Assert.Equal(game.nextColor.color, game.nario.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void EachModeShowsItsNameAndItsBestAndAnOtherNumberChangesNothing() {
		string[] keys = { GlobalVariables.PREFERENCE_KEY_BESTSCORE, GlobalVariables.PREFERENCE_KEY_BESTHARD, GlobalVariables.PREFERENCE_KEY_BESTEXPERT, GlobalVariables.PREFERENCE_KEY_BESTIMPOSSIBLE };
		string[] names = { "Normal", "Hard", "Expert", "Impossible" };
		// Each difficulty gets a distinct best, 10 to 13, so a shown value identifies which key
		// was read.
		for (int i = 0; i < 4; i++) ObscuredPrefs.SetInt(keys[i], 10 + i);
		GameObjective game = Load();
		Run("wait 0.02");
		Text best = game.MUI.transform.GetChild(1).GetComponent<Text>();
		Assert.Equal("best: 10", best.text);
		for (int i = 0; i < 4; i++) {
			Run("mode " + i);
			Assert.Equal((names[i], "best: " + (10 + i)), (game.modeText.text, best.text));
		}
		// Mode 4 lies beyond the four difficulties, so the text and best stay those of mode 3.
		Run("mode 4");
		Assert.Equal(("Impossible", "best: 13"), (game.modeText.text, best.text));
	}

	[Fact]
	public void StartHidesTheMenuStartsTheBallsAndShowsTheTutorialTheFirstTimeOnly() {
		GameObjective game = Load();
		Run("wait 3");
		Assert.Empty(Balls());
		Run("start");
		Assert.Equal((false, true), (game.MUI.activeSelf, game.tutorial.activeSelf));
		// At 2.45 s the first ball is out while the tutorial still shows; 0.1 s later the tutorial
		// is gone.
		Run("wait 2.45");
		Assert.True(game.tutorial.activeSelf);
		Assert.NotEmpty(Balls());
		Run("wait 0.1");
		Assert.False(game.tutorial.activeSelf);
		// A second start from the menu does not show the tutorial again.
		Run("menu", "start");
		Assert.False(game.tutorial.activeSelf);
	}

	[Theory]
	[InlineData(0, 0.06f, 5.6f, 1.2f)]
	[InlineData(1, 0.3f, 6f, 1.2f)]
	[InlineData(2, 0.5f, 7f, 1f)]
	[InlineData(3, 0.8f, 7.5f, 0.75f)]
	public void BallsComeFromTheTopAndSpeedUpPerSpawnToTheModesBounds(int mode, float step, float maxSpeed, float minDelay) {
		Load();
		Run("wait 0.02", "mode " + mode, "start");
		PlayUntil(() => Balls().Length > 0);
		GameObject ball = Balls()[0];
		Assert.Equal(5, ball.transform.position.y);
		Assert.InRange(ball.transform.position.x, -5, 5);
		Assert.Contains((Color32)ball.GetComponent<SpriteRenderer>().color, GlobalVariables.ARRAY_COLOR32_COLORS);
		float distance = Distance(ball);
		Engine.Frame(1 / 60f);
		// In one 1/60 s frame the first ball comes closer by (4 + step) / 60, the speed after the
		// first increase; in mode 0 that is 4.06 / 60.
		Assert.Equal(distance - (4 + step) / 60, Distance(ball), 1e-4);

		// Enough spawns for both the speed, starting at 4, and the delay, starting at 2.5, to
		// reach their bounds, plus one more to show the clamp. Example, mode 0: max(1.6, 1.3) /
		// 0.06 = 26.7, rounded up to 27, plus 1 gives 28.
		int spawns = (int)MathF.Ceiling(Math.Max(maxSpeed - 4, 2.5f - minDelay) / step) + 1;
		PlayUntil(() => Logs("Speed:").Length == spawns);
		// A line like "Speed: 4.06  Instance: 2.44" splits into four words once empty parts are
		// dropped, so the speed is word 1 and the delay word 3.
		string[][] logs = Logs("Speed:").Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).ToArray();
		for (int i = 0; i < spawns; i++) {
			Assert.Equal(Math.Min(4 + step * (i + 1), maxSpeed), float.Parse(logs[i][1], CultureInfo.InvariantCulture), 3);
			Assert.Equal(Math.Max(2.5f - step * (i + 1), minDelay), float.Parse(logs[i][3], CultureInfo.InvariantCulture), 3);
		}
	}

	[Fact]
	public void ADragOnThePanelTurnsTheWheelAndNoOtherLineDoes() {
		Load();
		Run("wait 0.02", "drag Panel 60");
		Assert.Equal(30, Wheel().rotation.eulerAngles.z, 3);
		// None of these lines may turn the wheel or move the box, and exactly two of them must be
		// reported as not a command.
		Run("drag Box 60", "drag Nowhere 60", "spin 60");
		Assert.Equal(30, Wheel().rotation.eulerAngles.z, 3);
		Assert.Equal(new Vector3(0, -4), GameObject.Find("Box").transform.position);
		Assert.Equal(2, Logs("not a command here").Length);
	}

	[Fact]
	public void SoundMutesAndUnmutesTheMusic() {
		GameObjective game = Load();
		Run("wait 0.02", "sound");
		GameObject sound = GameObject.Find("DisableSound");
		GameObject off = sound.transform.GetChild(0).gameObject;
		// Muting sets the volume to 0, shows the off icon and fires trigger "d"; a second press
		// restores volume 1 and hides the icon.
		Assert.Equal((0f, true, "d"), (game.music.volume, off.activeSelf, sound.GetComponent<Animator>().trigger));
		Run("sound");
		Assert.Equal((1f, false), (game.music.volume, off.activeSelf));
	}

	[Fact]
	public void MenuShowsTheMenuAgainWithTheBest() {
		GameObjective game = Load();
		Run("wait 0.02", "start");
		// The best changes behind the game's back, so the menu must read it again when it
		// reappears.
		ObscuredPrefs.SetInt(GlobalVariables.PREFERENCE_KEY_BESTSCORE, 7);
		Run("menu");
		Assert.True(game.MUI.activeSelf);
		Assert.Equal("best: 7", game.MUI.transform.GetChild(1).GetComponent<Text>().text);
	}

	[Fact]
	public void TheLinksOpenTheirAddresses() {
		Load();
		Run("wait 0.02", "whatsapp", "discord");
		Assert.Equal(new[] { "OpenURL https://chat.whatsapp.com/EXAMPLE_INVITE", "OpenURL https://discord.gg/EXAMPLE_INVITE" }, Logs("OpenURL"));
	}

	[Fact]
	public void AMovingTouchMovesTheBoxForItsFrame() {
		Load();
		// A touch moving by (30, 10) takes the box from (0, -4) to (1.5, -3.5), 0.05 world units
		// per touch unit, and the two later waits leave it there.
		Run("wait 0.02", "touch 30 10", "wait 0.02", "wait 0.02");
		Assert.Equal(new Vector3(1.5f, -3.5f), GameObject.Find("Box").transform.position);
	}

	[Fact]
	public void ABallCaughtOnItsColourScoresAndBurstsIntoTenSpritesThatDriftOutAndGo() {
		Load();
		Run("wait 0.02", "start");
		PlayUntil(() => Score().text == "1");
		// One correct catch turns the score text to "1" and fires the "Up" trigger.
		Assert.Equal("Up", Score().GetComponent<Animator>().trigger);
		GameObject burst = GameObject.Find(GlobalVariables.RESOURCE_PARTICLE_SCORE + "(Clone)");
		Engine.Frame(1 / 60f);
		Transform[] sprites = Enumerable.Range(0, burst.transform.childCount).Select(burst.transform.GetChild).ToArray();
		// Each sprite's distance from the burst centre after one frame; a second later every
		// sprite must be farther out.
		float[] near = sprites.Select(t => (t.position - burst.transform.position).magnitude).ToArray();
		Run("wait 1");
		Assert.Equal(10, sprites.Length);
		Assert.All(Enumerable.Range(0, 10), i => Assert.True((sprites[i].position - burst.transform.position).magnitude > near[i]));
		Run("wait 4");
		// Compared with == rather than Assert.Null, so that a destroyed object counts as null.
		Assert.True(burst == null);
	}

	[Fact]
	public void EachDifficultyKeepsItsOwnBestAlsoAfterTheSceneIsLoadedAgain() {
		GameObjective game = Load();
		Run("wait 0.02", "mode 1", "start");
		PlayUntil(() => Score().text == "1");
		// The best from the mode 1 round must not show in mode 0; after the scene reloads, mode 1
		// still shows it.
		Run("mode 0");
		Assert.Equal("best: 0", game.MUI.transform.GetChild(1).GetComponent<Text>().text);
		game = Load();
		Run("wait 0.02", "mode 1");
		Assert.Equal("best: 1", game.MUI.transform.GetChild(1).GetComponent<Text>().text);
	}

	[Fact]
	public void ABallOnAnotherColourEndsTheRoundAndStartPlaysAgain() {
		GameObjective game = Load();
		Run("wait 0.02", "start");
		PlayUntil(() => Score().text == "1");
		// Aiming at the next segment makes the ball meet a wrong colour, which ends the round.
		PlayUntil(() => game.dialogGameOver.activeSelf, wrong: true);
		Assert.Equal(("best score: 1", "Show", true, 0.35f), (game.dialogGameOver.transform.GetChild(0).GetComponent<Text>().text,
			game.dialogGameOver.GetComponent<Animator>().trigger, game.recordIcon.activeSelf, game.music.volume));
		Assert.Empty(Balls());
		Run("wait 3");
		Assert.Empty(Balls());
		// Scoring after the round has ended leaves the text at "1".
		GlobalVariables.ScoreUp();
		Assert.Equal("1", Score().text);

		int spawns = Logs("Speed:").Length;
		Run("start");
		Assert.Equal((false, false, false, 1f), (game.dialogGameOver.activeSelf, game.tutorial.activeSelf, game.recordIcon.activeSelf, game.music.volume));
		PlayUntil(() => Logs("Speed:").Length > spawns);
		// The restart resets speed and delay to mode 0's first step: 4 + 0.06 and 2.5 - 0.06.
		Assert.Equal("Speed: 4.06  Instance: 2.44", Logs("Speed:").Last());
	}

	[Fact]
	public void AMutedRoundEndsSilentAndWithoutARecordWhenNoBestWasBeaten() {
		GameObjective game = Load();
		Run("wait 0.02", "sound", "start");
		PlayUntil(() => game.dialogGameOver.activeSelf, wrong: true);
		// Muted before the round, the volume stays 0 at its end; with no catch, the best stays 0
		// and no record icon shows.
		Assert.Equal((0f, false, "best score: 0"), (game.music.volume, game.recordIcon.activeSelf, game.dialogGameOver.transform.GetChild(0).GetComponent<Text>().text));
	}

	[Fact]
	public void AtFortyTheFieldClearsAndTheSecondPalettePlaysUntilTheRoundEnds() {
		GameObjective game = Load();
		Run("wait 0.02", "mode 3", "start");
		// Raises the score to 39, so one catch reaches 40.
		game.ScoreUp(39);
		PlayUntil(() => Score().text == "40");
		Engine.Frame(1 / 60f);
		Assert.Empty(Balls());
		Assert.Equal(GlobalVariables.ARRAY_COLOR32_COLORS2, Palette());
		int spawns = Logs("Speed:").Length;
		// No ball spawns for 1.95 s after the clear.
		Run("wait 1.95");
		Assert.Equal(spawns, Logs("Speed:").Length);
		PlayUntil(() => Balls().Length > 0);
		Assert.Contains((Color32)Balls()[0].GetComponent<SpriteRenderer>().color, GlobalVariables.ARRAY_COLOR32_COLORS2);
		PlayUntil(() => game.dialogGameOver.activeSelf, wrong: true);
		Assert.Equal(GlobalVariables.ARRAY_COLOR32_COLORS, Palette());
	}
}
