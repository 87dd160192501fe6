/*
 * Registers one builder per level name with Engine, and each builder creates its level's objects
 * through Make when that level loads. GamePlay wires the goat's scripts to a camera, a hidden
 * score popup and sound objects. It lays out the ground pieces, puts a chaser over each plane with
 * its chase switched off, and hangs each obstacle under a group whose tag names its kind. GameOver
 * makes the screen's objects and hands them to GameOverScript's fields, putting buttons under
 * parents so that hiding a parent hides its buttons.
 */
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Builds the levels' objects in code, with the names, tags, parents and components that the
/// scripts look up. Ground pieces lie 20 units apart along x; the player stands 0.6 above them.
/// </summary>
public static class Levels {
	/// <summary>
	/// Piece i goes to x = 20 × i, so Terrain is at 0, Plane1 at 20 and tunnelCheck at 120.
	/// </summary>
	public static readonly string[] grounds = { "Terrain", "Plane1", "Plane2", "Plane3", "Plane4", "Plane5", "tunnelCheck" };
	/// <summary>
	/// Chaser i goes to x = 20 × i + 20, over ground i + 1: Dachschund1 is over Plane1 and cu_cat3
	/// over Plane3. Names starting with cu_cat get the tag cat, the rest dog.
	/// </summary>
	public static readonly string[] chasers = { "Dachschund1", "Dachschund2", "cu_cat3", "cu_cat4", "Dachschund5" };

	public static void Register () {
		Engine.builders["GamePlay"] = GamePlay;
		Engine.builders["Game Over"] = GameOver;
		Engine.builders["MainMenu"] = () => { };
	}

	/// <summary>
	/// A root object gets z 0 and a child gets z 10. A ray from a root camera's ScreenPointToRay
	/// starts at z 0 and runs along +z, so it enters a child's box, while a root box around z 0
	/// holds the ray's origin and is not hit.
	/// </summary>
	public static GameObject Make (string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null, bool box = true, bool active = true) {
		GameObject g = new GameObject (name) { tag = tag, activeSelf = active };
		g.transform.position = new Vector3 (x, y, parent == null ? 0 : 10);
		g.transform.parent = parent?.transform;
		if (box)
			g.AddComponent<Collider> ();
		return g;
	}

	static void GamePlay () {
		Camera camera = Make ("Camera", box: false).AddComponent<Camera> ();
		GameObject goat = Make ("Goat", y: 0.6f);
		goat.AddComponent<Animation> ();
		goat.AddComponent<Lion> ().cam1 = camera;
		goat.AddComponent<GoatAnimationSwitcher> ().RandomAnimationNames = new[] { new AnimationClip { name = "idle2" }, new AnimationClip { name = "eat" } };
		GameObject popup = Make ("ScorePopup", box: false);
		popup.AddComponent<Renderer> ().enabled = false;
		popup.AddComponent<TextMesh> ();
		goat.AddComponent<CatCollisionScript> ().scoreObject = popup;
		for (int i = 0; i < grounds.Length; i++)
			Make (grounds[i], 20 * i).GetComponent<Collider> ().size = new Vector3 (10, 0.2f, 10);
		Make ("Tunnel", y: 5, tag: "tunnel");
		Make ("barkSound", box: false).AddComponent<AudioSource> ();
		Make ("catSound", box: false).AddComponent<AudioSource> ();
		for (int i = 0; i < chasers.Length; i++) {
			GameObject chaser = Make (chasers[i], 20 * i + 20, 30, chasers[i].StartsWith ("cu_cat") ? "cat" : "dog");
			navigation chase = chaser.AddComponent<navigation> ();
			chase.destination = goat.transform;
			chase.enabled = false;
			chaser.AddComponent<NavMeshAgent> ().enabled = false;
			chaser.AddComponent<Animation> ();
			chaser.AddComponent<AudioSource> ();
		}
		// The first cat chases now; its waypoint walk comes back when it lets go of the player.
		Way_Points walk = GameObject.Find ("cu_cat3").AddComponent<Way_Points> ();
		walk.waypoints = new[] { Make ("CatPoint1", 60, 40, box: false).transform, Make ("CatPoint2", 40, 40, box: false).transform };
		walk.enabled = false;
		string[,] obstacles = { { "dustbin", "Dustbin", "Hurdle" }, { "coins", "Coin", "Hurdle" }, { "carrot", "Carrot_01", "Enemy" }, { "decoItem", "Vase", "Enemy" } };
		for (int i = 0; i < obstacles.GetLength (0); i++)
			Make (obstacles[i, 1], 20 * i, -30, obstacles[i, 2], Make (obstacles[i, 0] + "Group", 20 * i, -30, obstacles[i, 0], box: false));
		Make ("Timer", box: false).AddComponent<GameTimer> ();
	}

	static void GameOver () {
		GameObject camera = Make ("Main Camera", tag: "MainCamera", box: false);
		camera.AddComponent<Camera> ();
		camera.AddComponent<AudioSource> ();
		GameOverScript screen = Make ("GameOverScreen", box: false).AddComponent<GameOverScript> ();
		screen.camera = camera;
		screen.removeads = Make ("removeads", 700, 420);
		screen.crash = Make ("crash", box: false, active: false);
		screen.timeUp = Make ("timeUp", box: false, active: false);
		screen.levelComplete = Make ("LevelComplete", box: false);
		screen.loading = Make ("loading", box: false, active: false);
		screen.buttons = Make ("buttons", box: false);
		screen.restartButton = Make ("restart", 200, 100, parent: screen.buttons);
		screen.mainMenuButton = Make ("mainMenu", 400, 100, parent: screen.buttons);
		screen.nextButton = Make ("next", 600, 100, parent: screen.buttons);
		// The dialog starts inactive, so its three buttons cannot be found until it is shown.
		screen.dialog = Make ("dialog", box: false, active: false);
		screen.dialogYesButton = Make ("yes", 300, 240, parent: screen.dialog);
		screen.dialogNoButton = Make ("no", 400, 240, parent: screen.dialog);
		screen.dialogFeedbackButton = Make ("feedback", 500, 240, parent: screen.dialog);
		screen.levelTxt = Text ("levelTxt").gameObject;
		screen.timeTxt = Text ("timeTxt").gameObject;
		screen.earningTxt = Text ("earningTxt").gameObject;
		screen.totalEarningTxt = Text ("totalEarningTxt").gameObject;
		screen.scoreFinal = Text ("scoreFinal");
		screen.scoreFinal_total = Text ("scoreFinal_total");
		screen.levelCompleteClip = new AudioClip { name = "levelComplete" };
		screen.gameOverClip = new AudioClip { name = "gameOver" };
		screen.clciksound = new AudioClip { name = "click" };
	}

	static TextMesh Text (string name) => Make (name, box: false).AddComponent<TextMesh> ();
}
