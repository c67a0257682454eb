// The host: plays Unity's part at run time. It registers the two build scenes and the prefabs, as
// the editor's assets would hold them, loads scene 0, then runs one command a line from standard
// input until it ends.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Registration has to come first: LoadScene(0), called outside a frame, builds the scene at once
// by calling the builder registered for index 0, and an index with no builder throws from the
// dictionary.
Game.Register();
SceneManager.LoadScene(0);
// Each line is one command, and the loop ends when standard input closes and ReadLine gives null;
// frames run only when a wait command asks for them.
for (string line; (line = Console.ReadLine()) != null;) Game.Execute(line);

public static class Game {

	public static void Register() {
		SceneManager.Register(0, () => Make("STARTGAME").AddComponent<STARTGAME>());
		SceneManager.Register(1, BuildGame);
		// The ball is built as a live object, and Resources.Register then takes it out of the
		// scene, so it gets no frames or triggers of its own and serves only as a template for
		// clones.
		GameObject ball = Make(GlobalVariables.RESOURCE_BALL);
		ball.tag = GlobalVariables.TAG_BALL;
		ball.AddComponent<SpriteRenderer>();
		// This radius of 0.25 plus a segment's default of 0.5 gives 0.75, the centre distance
		// below which a ball and a segment begin to touch.
		ball.AddComponent<CircleCollider2D>().radius = 0.25f;
		ball.AddComponent<Ball>();
		Resources.Register(GlobalVariables.RESOURCE_BALL, ball);
		Resources.Register(GlobalVariables.RESOURCE_PARTICLE_SCORE, Make(GlobalVariables.RESOURCE_PARTICLE_SCORE).AddComponent<ParticleScore>().gameObject);
		Resources.Register(GlobalVariables.RESOURCE_SPRITEBALL, Make(GlobalVariables.RESOURCE_SPRITEBALL).AddComponent<SpriteRenderer>().gameObject);
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0) {
		GameObject go = new GameObject(name);
		// parent?.transform passes null for a root object, and worldPositionStays false keeps the
		// local values; the position set next is local, so x and y count from the parent.
		go.transform.SetParent(parent?.transform, false);
		go.transform.localPosition = new Vector3(x, y);
		return go;
	}

	// Scene 1, the game: the wheel at (0, -2), the balls' top anchor above it at (0, 5). A ball comes
	// in at most 36 degrees off the vertical, so the segment facing up is the nearest and met first.
	static void BuildGame() {
		GameObjective game = Make("GameObjective").AddComponent<GameObjective>();
		GameObject menu = Make(GlobalVariables.NAME_MUI);
		Make("Title", menu, 0, 3).AddComponent<Text>().text = "TURN THE WHEEL";
		Make("Best", menu, 0, 2).AddComponent<Text>();
		game.modeText = Make("Mode", menu, 0, 1).AddComponent<Text>();
		game.modeText.text = GlobalVariables.DIFFICULT_NORMAL;
		game.nextColor = Make("NextColor", menu, 2, 1).AddComponent<RawImage>();
		game.nario = Make("Nario", menu, 0, 6.29f);
		for (int i = 0; i < 3; i++) Make("NarioPart" + i, game.nario, i - 1, 0).AddComponent<SpriteRenderer>();
		Make("Ornament", menu, -2, 4).AddComponent<Rotate>();
		Make("Ornament2", menu, 2, 4).AddComponent<AutoRotate>();

		game.dialogGameOver = Make(GlobalVariables.NAME_DIALOG_GAMEOVER, null, 0, 1);
		game.dialogGameOver.AddComponent<Animator>();
		Make("BestScore", game.dialogGameOver).AddComponent<Text>();
		// It is built while active and then switched off, so GameObject.Find and the player loop
		// pass over it and its BestScore child, and the status line prints no game over.
		game.dialogGameOver.SetActive(false);
		game.recordIcon = Make("RecordIcon", null, 2, 1);
		game.recordIcon.AddComponent<SpriteRenderer>();
		game.recordIcon.SetActive(false);
		game.tutorial = Make("Tutorial", null, 0, 2);
		game.nextColor2 = Make("NextColor2", game.tutorial, 0, -1).AddComponent<SpriteRenderer>();
		game.tutorial.SetActive(false);

		game.top = Make("Top", null, 0, 5);
		game.left = Make("Left", null, -3, 0);
		game.right = Make("Right", null, 3, 0);
		game.bottom = Make("Bottom", null, 0, -5);
		Text score = Make(GlobalVariables.NAME_TEXT_SCORE, null, 0, 4).AddComponent<Text>();
		score.text = "0";
		score.gameObject.AddComponent<Animator>();
		GameObject sound = Make("DisableSound", null, 3, 4);
		sound.AddComponent<Animator>();
		Make("SoundOff", sound).AddComponent<Text>().text = "sound off";
		// GetChild(0) is SoundOff, the only child of DisableSound, so the label starts hidden.
		sound.transform.GetChild(0).gameObject.SetActive(false);
		game.music = Make("Music").AddComponent<AudioSource>();

		// The segments go round counter-clockwise from the one facing up, in the palette's order.
		GameObject wheel = Make("Wheel", null, 0, -2);
		wheel.tag = GlobalVariables.TAG_PLAYER;
		// Each segment becomes the wheel's next child, so children 0 to Length - 1 are the
		// segments, and the Trail made after them gets index Length.
		for (int i = 0; i < GlobalVariables.ARRAY_COLOR32_COLORS.Length; i++) {
			// Segment i sits 90·(i+1) degrees round, one unit from the wheel's centre: i = 0 gives
			// 90°, local (0, 1) and world (0, -1); i = 1 gives 180° and local (-1, 0).
			float angle = (90 + 90 * i) * MathF.PI / 180;
			GameObject segment = Make("Segment" + i, wheel, MathF.Cos(angle), MathF.Sin(angle));
			segment.tag = GlobalVariables.TAG_COLOR;
			segment.AddComponent<SpriteRenderer>().color = GlobalVariables.ARRAY_COLOR32_COLORS[i];
			segment.AddComponent<CircleCollider2D>();
		}
		Make("Trail", wheel).AddComponent<TrailRenderer>();
		// GetChild(4) is the Trail only when the palette holds four colours, because the segments
		// fill indices 0 to Length - 1.
		Make("Panel").AddComponent<TouchInput>().trail = wheel.transform.GetChild(4).gameObject;
		GameObject box = Make("Box", null, 0, -4);
		box.AddComponent<MoveControl>();
		box.AddComponent<TouchInput2>().box = box;
	}

	/// <summary>
	/// InvariantCulture makes the point the decimal separator whatever the machine's locale, and
	/// NumberStyles.Float also accepts a sign and an exponent, such as -1.5e1.
	/// </summary>
	static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

	public static void Execute(string line) {
		// RemoveEmptyEntries lets any run of spaces separate words; a blank line gives no words,
		// takes the empty case and falls to default.
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// This is null in scene 0, which holds only STARTGAME, so every command that needs the
		// game is refused there with the not-a-command line.
		GameObjective game = UnityEngine.Object.FindObjectOfType<GameObjective>();
		switch (word.Length == 0 ? "" : word[0]) {
			case "wait" when word.Length == 2 && Number(word[1], out float seconds):
				// It runs round(seconds × 60) frames of 1/60 s: wait 0.5 gives 30 frames and wait
				// 0.01 rounds 0.6 up to one, while zero or a negative time runs none but still
				// prints the status line.
				for (int i = (int)MathF.Round(seconds * 60); i > 0; i--) Engine.Frame(1 / 60f);
				break;
			case "start" when game != null: game.ResetOrStart(); break;
			case "menu" when game != null: game.MainMenu(); break;
			case "sound" when game != null: game.SwitchSound(); break;
			case "whatsapp" when game != null: game.WhatsApp(); break;
			case "discord" when game != null: game.Discord(); break;
			case "mode" when game != null && word.Length == 2 && int.TryParse(word[1], out int mode): game.SetDifficult = mode; break;
			case "drag" when word.Length == 3 && GameObject.Find(word[1]) != null && Number(word[2], out float dx):
				// Every IDragHandler on the named active object gets one drag with a purely
				// horizontal delta of dx; an inactive or unknown name fails the Find guard.
				foreach (IDragHandler handler in GameObject.Find(word[1]).GetComponents<IDragHandler>()) handler.OnDrag(new PointerEventData { delta = new Vector2(dx, 0) });
				break;
			case "touch" when word.Length == 3 && Number(word[1], out float x) && Number(word[2], out float y):
				// The touch is only stored here: the next frame that runs sees it and then clears
				// it, so it acts in the first frame of a later wait.
				Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(x, y) } };
				break;
			case "show":
				// Show leaves out inactive objects and everything under them, and the return skips
				// the status line.
				foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) Show(root, "");
				return;
			default:
				Console.WriteLine($"not a command here: {line}");
				return;
		}
		// The status line follows every accepted command. The wheel's tag is found only in scene
		// 1, so scene 0 prints just the time and the scene, and the menu and game-over marks
		// appear only while those objects are active, since Find sees active objects alone.
		GameObject wheel = GameObject.FindGameObjectWithTag(GlobalVariables.TAG_PLAYER);
		Console.WriteLine($"{line}: {Time.time:F2} s, scene {SceneManager.GetActiveScene().buildIndex}" + (wheel == null ? "" :
			$", score {GameObject.Find(GlobalVariables.NAME_TEXT_SCORE).GetComponent<Text>().text}, wheel at {wheel.transform.rotation.eulerAngles.z:F1}°, " +
			$"{GameObject.FindGameObjectsWithTag(GlobalVariables.TAG_BALL).Length} balls, music {GameObject.Find("Music").GetComponent<AudioSource>().volume}" +
			(GameObject.Find(GlobalVariables.NAME_MUI) != null ? ", menu" : "") + (GameObject.Find(GlobalVariables.NAME_DIALOG_GAMEOVER) != null ? ", game over" : "")));
	}

	static void Show(GameObject go, string indent) {
		// An object switched off by itself hides its whole subtree. Position and rotation are
		// world values, and each component prints through its ToString.
		if (!go.activeSelf) return;
		Console.WriteLine($"{indent}{go.name} at {go.transform.position}, turned {go.transform.rotation.eulerAngles}" +
			string.Concat(go.GetComponents<Component>().Select(c => "; " + c)));
		for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, indent + "  ");
	}
}
