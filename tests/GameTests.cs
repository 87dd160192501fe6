/*
 * Checks the scripts in the GamePlay and Game Over levels by driving the stub engine directly.
 * Each test moves the goat, sends it collision or trigger messages, steps frames, sets saved
 * values or clicks buttons, then asserts on components, saved values and the loaded level. The
 * constructor rebuilds GamePlay and runs its first frame, so every test starts from the same
 * scene. The screen tests load Game Over after that.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// The engine's state is static: the tests run one at a time, each on a freshly loaded level.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests {
	GameObject goat;

	/// <summary>
	/// xUnit builds a new instance for each test. So this resets the saved values and the time
	/// scale (a hit leaves it at 0.5) before rebuilding the level, and the frame runs every
	/// script's Start.
	/// </summary>
	public GameTests () {
		PlayerPrefs.DeleteAll ();
		Time.timeScale = 1;
		Levels.Register ();
		Engine.Load ("GamePlay");
		goat = GameObject.Find ("Goat");
		Engine.Frame ();
	}

	static T Get<T> (string name) => GameObject.Find (name).GetComponent<T> ();

	static void Frames (int count) {
		for (int i = 0; i < count; i++)
			Engine.Frame ();
	}

	/// <summary>
	/// Debug.Log writes to Console here, so swapping Console.Out captures the ad and OpenURL logs.
	/// The finally restores it even when the action throws.
	/// </summary>
	static string Output (Action action) {
		StringWriter output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		try {
			action ();
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	void Touch (string name, string message = "OnCollisionEnter") => goat.SendMessage (message, new Collision (Get<Collider> (name)));

	/// <summary>
	/// One frame lets the goat's Update cast its ray onto the new ground.
	/// </summary>
	void Stand (string ground) {
		goat.transform.position = new Vector3 (GameObject.Find (ground).transform.position.x, 0.6f, 0);
		Engine.Frame ();
	}

	static void Chasing (string chaser, bool running, string animation) {
		Assert.Equal (running, Get<navigation> (chaser).enabled);
		Assert.Equal (running, Get<NavMeshAgent> (chaser).enabled);
		Assert.Equal (animation, Get<Animation> (chaser).playing);
	}

	static void Camera (CameraClearFlags flags, float fieldOfView) {
		Assert.Equal (flags, Get<Camera> ("Camera").clearFlags);
		Assert.Equal (fieldOfView, Get<Lion> ("Goat").cam1.fieldOfView);
	}

	static void Screen (string state) {
		PlayerPrefs.SetString ("GameOver", state);
		Engine.Load ("Game Over");
		Engine.Frame ();
	}

	static void Click (string name) {
		Transform button = GameObject.Find (name).transform;
		Engine.Click (button.position.x, button.position.y);
	}

	static bool Shown (string name) => GameObject.Find (name) != null;

	[Fact]
	public void TouchingAPlaneRunsItsChaserAndLeavingStopsIt () {
		// Plane1's chaser is Dachschund1 and Plane3's is cu_cat3, each placed over its plane by
		// Levels.
		Touch ("Plane1");
		Touch ("Plane3");
		Chasing ("Dachschund1", true, "Run");
		Chasing ("cu_cat3", true, "A_run");
		Touch ("Plane1", "OnCollisionExit");
		Touch ("Plane3", "OnCollisionExit");
		Chasing ("Dachschund1", false, "Idle");
		Chasing ("cu_cat3", false, "A_eat");
	}

	[Fact]
	public void StandingOnAPlaneSoundsOnceUntilTerrainStopsEveryChaser () {
		// Moving from Plane1 to Plane2 plays the bark once, not once per plane.
		Stand ("Plane1");
		Stand ("Plane2");
		Assert.Equal (1, Get<AudioSource> ("barkSound").played);
		Chasing ("Dachschund2", true, "Run");
		Stand ("Terrain");
		Camera (CameraClearFlags.Depth, 60);
		Chasing ("Dachschund1", false, "Scratching");
		Chasing ("Dachschund2", false, "Scratching");
		Stand ("Plane4");
		Assert.Equal (1, Get<AudioSource> ("catSound").played);
		Chasing ("cu_cat4", true, "A_run");
		Stand ("tunnelCheck");
		Camera (CameraClearFlags.Skybox, 30);
	}

	[Fact]
	public void TunnelCollisionAndTriggersSetTheCamera () {
		Touch ("Tunnel");
		Camera (CameraClearFlags.Skybox, 30);
		goat.SendMessage ("OnTriggerEnter", Get<Collider> ("Terrain"));
		Camera (CameraClearFlags.Depth, 60);
		goat.SendMessage ("OnTriggerEnter", Get<Collider> ("tunnelCheck"));
		Camera (CameraClearFlags.Skybox, 30);
	}

	[Fact]
	public void ObstaclesAwardByParentTagInAPopupThatRisesFadesAndGoes () {
		// The Dustbin's group is tagged dustbin, which awards 10.
		Touch ("Dustbin");
		GameObject popup = GameObject.Find ("ScorePopup(Clone)");
		Assert.Equal ("idle1", goat.GetComponent<Animation> ().playing);
		Assert.Equal ("10", popup.GetComponent<TextMesh> ().text);
		Assert.True (popup.GetComponent<Renderer> ().enabled);
		Assert.Equal (0.5f, Time.timeScale);
		// The hit set Time.timeScale to 0.5, so 100 frames make 1 scaled second; the checks below
		// compare to 3 decimal places.
		Frames (100);
		Assert.Equal (0.4f, popup.transform.localScale.x, 3);
		Assert.Equal (1f, popup.transform.position.y, 3);
		Assert.Equal (0f, popup.GetComponent<Renderer> ().alpha, 3);
		Touch ("Carrot_01");
		Assert.Equal ("25", Engine.objects.FindLast (g => g.name == "ScorePopup(Clone)").GetComponent<TextMesh> ().text);
		Assert.Equal ("Untagged", GameObject.Find ("Carrot_01").tag);
		// At 0.5, 205 frames make 2.05 scaled seconds, past the removal of the carrot and of both
		// popups.
		Frames (205);
		Assert.Null (GameObject.Find ("Carrot_01"));
		Assert.Null (GameObject.Find ("ScorePopup(Clone)"));
	}

	[Fact]
	public void ARepeatedHitOnTheSameColliderAwardsNothingNew () {
		Touch ("Coin");
		Touch ("Coin");
		Assert.Single (Engine.objects.FindAll (g => g.name == "ScorePopup(Clone)"));
	}

	[Fact]
	public void AnUnknownParentTagKeepsTheLastAward () {
		// The Bench's parent is tagged bench, which names no award kind, and the last popup still
		// shows 20, the Coin's award.
		Levels.Make ("Bench", tag: "Hurdle", parent: Levels.Make ("Benches", tag: "bench", box: false));
		Touch ("Coin");
		Touch ("Bench");
		Assert.Equal ("20", Engine.objects.FindLast (g => g.name == "ScorePopup(Clone)").GetComponent<TextMesh> ().text);
	}

	[Fact]
	public void TheAwardEventReachesAListenerWithTheCollidedObject () {
		GameObject collided = null;
		Action<GameObject> listener = g => collided = g;
		CatCollisionScript.GoatCollisionWithObjectType_ += listener;
		Touch ("Vase");
		CatCollisionScript.GoatCollisionWithObjectType_ -= listener;
		Assert.Same (GameObject.Find ("Vase"), collided);
		Assert.Equal ("Untagged", collided.tag);
	}

	[Fact]
	public void ACatOrDogContactKillsThePlayerAndLoadsGameOverHalfAScaledSecondLater () {
		// LookAt makes the dog's forward the offset to the goat: (0, 0.6, 0) − (40, 30, 0) has x
		// −40.
		Touch ("cu_cat4");
		Touch ("Dachschund2");
		Assert.Equal ("death", goat.GetComponent<Animation> ().playing);
		Assert.Equal ("A_jump_all", Get<Animation> ("cu_cat4").playing);
		Assert.Equal (1, Get<AudioSource> ("cu_cat4").played);
		Assert.Equal ("Attack", Get<Animation> ("Dachschund2").playing);
		Assert.True (GameObject.Find ("Dachschund2").transform.forward.x < 0);
		// Engine.Load runs at the end of the frame that asks for it, so the switch falls between
		// 24 and 26 frames after contact.
		Frames (24);
		Assert.Equal ("GamePlay", Engine.level);
		Frames (2);
		Assert.Equal ("Game Over", Engine.level);
		Assert.Equal ("over", PlayerPrefs.GetString ("GameOver"));
	}

	[Fact]
	public void ACatThatLetsGoWalksItsWaypointsAgain () {
		// cu_cat3 starts at (60, 30) and moves 0.04 a frame (speed 2 × 0.02 s). After 250 frames
		// it reaches CatPoint1 at (60, 40), and the last 50 frames take it 2 units toward
		// CatPoint2 at (40, 40), to x 58.
		Touch ("cu_cat3", "OnCollisionExit");
		Assert.True (Get<Way_Points> ("cu_cat3").enabled);
		Frames (300);
		Assert.Equal (58f, GameObject.Find ("cu_cat3").transform.position.x, 3);
	}

	[Fact]
	public void AnEnabledChaserHeadsForItsDestinationEveryFrame () {
		// Only Dachschund1 is switched on, so only its agent gets the goat's x of 7, and
		// Dachschund2's keeps the default 0.
		Get<navigation> ("Dachschund1").enabled = true;
		goat.transform.position = new Vector3 (7, 0.6f, 0);
		Engine.Frame ();
		Assert.Equal (7f, Get<NavMeshAgent> ("Dachschund1").destination.x);
		Assert.Equal (0f, Get<NavMeshAgent> ("Dachschund2").destination.x);
	}

	[Fact]
	public void TheAnimationCompleteEventPlaysOneOfTheRandomClips () {
		goat.SendMessage ("onAnimationCompleteEvent");
		Assert.Contains (goat.GetComponent<Animation> ().playing, new[] { "idle2", "eat" });
	}

	[Fact]
	public void TheTimeBarShrinksOverTheDurationAndFreezesWhilePaused () {
		GameTimer timer = Get<GameTimer> ("Timer");
		timer.SetTimeDuration (4);
		timer.StartTime ();
		// 60 frames make 1.2 s at scale 1, and the bar shows the remaining share of 200: 200 × (4
		// − 1.2) / 4 = 140.
		Frames (60);
		Assert.Equal (140f, GUI.drawn[1].width, 0);
		Assert.Equal (1, timer.GetElapsedTime ());
		timer.Pause ();
		// While paused, neither the bar nor Toggle changes.
		Frames (50);
		Assert.Equal (140f, GUI.drawn[1].width, 0);
		Assert.False (timer.Toggle ());
		timer.Resume ();
		// 25 frames add 0.5 s, making 1.7 s: 200 × (4 − 1.7) / 4 = 115.
		Frames (25);
		Assert.Equal (115f, GUI.drawn[1].width, 0);
		timer.Increment (1);
		Assert.Equal (0, timer.GetElapsedTime ());
		timer.Decrement (0.8f);
		Assert.Equal (1, timer.GetElapsedTime ());
		Frames (130);
		// Once time has run out, Toggle returns true a single time, then false.
		Assert.True (timer.Toggle ());
		Assert.False (timer.Toggle ());
	}

	[Fact]
	public void ACrashScreenShowsTheRoundAndAddsTheEarningOnce () {
		PlayerPrefs.SetInt ("Level", 2);
		PlayerPrefs.SetInt ("Time", 40);
		PlayerPrefs.SetInt ("Earning", 30);
		PlayerPrefs.SetInt ("TotalEarning", 100);
		PlayerPrefs.SetInt ("scoreValue", 75);
		// Ten frames let Update run repeatedly, so a second addition of the earning would show:
		// 100 + 30 = 130 means it was added once.
		Screen ("Crash");
		Frames (10);
		Assert.True (Shown ("crash"));
		Assert.False (Shown ("next") || Shown ("LevelComplete") || Shown ("timeUp"));
		// Levels puts restart at x 200, so on a crash, with next hidden, the screen has moved it
		// to 600.
		Assert.Equal (600f, GameObject.Find ("restart").transform.position.x);
		Assert.Equal ("2", Get<TextMesh> ("levelTxt").text);
		Assert.Equal (" 40 Sec", Get<TextMesh> ("timeTxt").text);
		Assert.Equal (" 30", Get<TextMesh> ("earningTxt").text);
		Assert.Equal (" 130", Get<TextMesh> ("totalEarningTxt").text);
		Assert.Equal ("75", Get<TextMesh> ("scoreFinal_total").text);
	}

	[Fact]
	public void TimeUpAndLevelCompleteScreensUnlockTheNextLevelOnlyWhenItIsTheHighest () {
		PlayerPrefs.SetInt ("Level", 4);
		// Level equals UnlockedLevel, so completing it raises UnlockedLevel to 5. The second time,
		// level 4 is below 5 and nothing changes.
		PlayerPrefs.SetInt ("UnlockedLevel", 4);
		Screen ("TimeUp");
		Assert.True (Shown ("timeUp") && !Shown ("next") && !Shown ("LevelComplete"));
		Screen ("LevelComplete");
		Assert.True (Shown ("LevelComplete") && Shown ("next") && !Shown ("timeUp"));
		Assert.Equal (5, PlayerPrefs.GetInt ("UnlockedLevel"));
		Screen ("LevelComplete");
		Assert.Equal (5, PlayerPrefs.GetInt ("UnlockedLevel"));
	}

	[Fact]
	public void LevelFifteenHasNoNextAndNextDoesNothingThere () {
		PlayerPrefs.SetInt ("Level", 15);
		Screen ("LevelComplete");
		Assert.False (Shown ("next"));
		GameObject.Find ("GameOverScreen").GetComponent<GameOverScript> ().nextButton.SetActive (true);
		// With next hidden, restart may share next's point, as on the crash screen. Switching
		// restart off leaves next as the only box the click can hit.
		GameObject.Find ("restart").SetActive (false);
		Click ("next");
		Assert.Equal ("Game Over", Engine.level);
		Assert.Equal (15, PlayerPrefs.GetInt ("Level"));
	}

	[Fact]
	public void AdsAreAskedForUnlessRemovedAndTheRemoveButtonHidesWhenShowAdsIsSet () {
		// The ad stub's Debug.Log lines are captured to see which ad units were asked for.
		string asked = Output (() => Screen ("over"));
		Assert.Contains (MoPubAds._interstitialOnGpEndId, asked);
		Assert.Contains (MoPubAds._bannerAdUnitId, asked);
		Assert.True (Shown ("removeads"));
		PlayerPrefs.SetInt (MoPubAds._RemoveAdPrefs, 1);
		PlayerPrefs.SetInt ("showAds", 1);
		Assert.DoesNotContain ("MoPubAds", Output (() => Screen ("over")));
		Assert.False (Shown ("removeads"));
	}

	[Fact]
	public void TheRatePromptShowsOnTheThirdScreenAndEveryTwoAfterUntilRated () {
		bool[] shown = new bool[5];
		for (int i = 0; i < 5; i++) {
			Screen ("LevelComplete");
			shown[i] = Shown ("dialog");
		}
		Assert.Equal (new[] { false, false, true, false, true }, shown);
		Click ("yes");
		Assert.Equal (1, PlayerPrefs.GetInt ("RateUs"));
		Screen ("LevelComplete");
		Screen ("LevelComplete");
		Assert.False (Shown ("dialog"));
		PlayerPrefs.SetInt ("RateUs", 0);
		// With RateUs back at 0, a rateUs string of rated still keeps the dialog away.
		PlayerPrefs.SetString ("rateUs", "rated");
		Screen ("LevelComplete");
		Screen ("LevelComplete");
		Assert.False (Shown ("dialog"));
	}

	[Fact]
	public void RestartMainMenuAndNextLoadTheirLevels () {
		Screen ("over");
		Click ("restart");
		Assert.Equal ("GamePlay", Engine.level);
		Screen ("over");
		Click ("mainMenu");
		Assert.Equal ("MainMenu", Engine.level);
		PlayerPrefs.SetInt ("Level", 14);
		Screen ("LevelComplete");
		Click ("next");
		Assert.Equal ("GamePlay", Engine.level);
		Assert.Equal (15, PlayerPrefs.GetInt ("Level"));
	}

	[Fact]
	public void TheDialogButtonsOpenTheirLinksAndCloseTheDialog () {
		// Setting gameCount to 2 before each load makes that screen show the dialog, as the third
		// screen does in the rate prompt test.
		PlayerPrefs.SetInt ("gameCount", 2);
		Screen ("LevelComplete");
		// Feedback and yes open their links through the stub's logging OpenURL. No opens nothing
		// and leaves RateUs at 0.
		Assert.Contains ("OpenURL mailto:feedback@example.com", Output (() => Click ("feedback")));
		Assert.True (Shown ("restart") && Shown ("next") && !Shown ("dialog"));
		PlayerPrefs.SetInt ("gameCount", 2);
		Screen ("LevelComplete");
		Assert.DoesNotContain ("OpenURL", Output (() => Click ("no")));
		Assert.True (Shown ("next") && !Shown ("dialog"));
		Assert.Equal (0, PlayerPrefs.GetInt ("RateUs"));
		PlayerPrefs.SetInt ("gameCount", 2);
		Screen ("LevelComplete");
		Assert.Contains ("OpenURL https://play.google.com/store/apps/details?id=com.example.petgame", Output (() => Click ("yes")));
		Assert.False (Shown ("dialog"));
	}
}
