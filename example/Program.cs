/*
 * Drives the game with no engine behind it: registers the level builders, loads GamePlay, then
 * moves the goat or sends it collision and trigger messages and steps frames, printing what the
 * scripts changed after each step. It goes on through the score popups, the countdown bar and a
 * fatal contact that loads Game Over. Then it sets the saved values that screen reads and walks it
 * through its states and buttons. The helpers look objects up by name in the loaded level, so each
 * one must run while the level holding that object is loaded.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The start: does the engine's part. Loads GamePlay, plays one round, then the
/// Game Over screen and its buttons, printing what the scripts did at each step.
/// </summary>
public static class Program {
	/// <summary>
	/// Set once after GamePlay loads and read only while that level stays loaded, since Engine.Load
	/// clears every object.
	/// </summary>
	static GameObject goat;

	/// <summary>
	/// Each frame advances time by 0.02 s times Time.timeScale.
	/// </summary>
	static void Frames (int count) {
		for (int i = 0; i < count; i++)
			Engine.Frame ();
	}

	static T Get<T> (string name) => GameObject.Find (name).GetComponent<T> ();

	static string Camera () => $"camera {Get<Camera> ("Camera").clearFlags}, {goat.GetComponent<Lion> ().cam1.fieldOfView} degrees";

	static string Chaser (string name) => $"{name} navigation {Get<navigation> (name).enabled}, agent {Get<NavMeshAgent> (name).enabled}, animation {Get<Animation> (name).playing}";

	/// <summary>
	/// Puts the goat over the ground's x at standing height, then runs one frame so the scripts'
	/// Update sees the new spot before the line is printed.
	/// </summary>
	static void Stand (string ground) {
		goat.transform.position = new Vector3 (GameObject.Find (ground).transform.position.x, 0.6f, 0);
		Engine.Frame ();
		Console.WriteLine ($"stand on {ground}: {Camera ()}; {Chaser ("Dachschund1")}; {Chaser ("cu_cat3")}; bark sounds {Get<AudioSource> ("barkSound").played}, cat sounds {Get<AudioSource> ("catSound").played}");
	}

	static void Touch (string name, bool exit = false) {
		// The Collision wraps the named object's collider, which the goat's scripts read from the
		// message argument.
		goat.SendMessage (exit ? "OnCollisionExit" : "OnCollisionEnter", new Collision (Get<Collider> (name)));
	}

	static void Hit (string name) {
		// Instantiate appends its copy to Engine.objects, so an object at the old count is the
		// popup made by this hit. A hit that makes no popup, such as the second Dustbin, prints
		// nothing new.
		int objects = Engine.objects.Count;
		Touch (name);
		string shown = Engine.objects.Count > objects ? Engine.objects[objects].GetComponent<TextMesh> ().text : "nothing new";
		// This search has no active check, and it prints empty once the object has been removed.
		Console.WriteLine ($"hit {name}: goat {goat.GetComponent<Animation> ().playing}, award shown {shown}, time scale {Time.timeScale}, tag now {Engine.objects.Find (g => g.name == name)?.tag}");
	}

	static void Click (string name) {
		GameObject button = GameObject.Find (name);
		// Screen pixels are world units here, so the button's own x and y serve as the click
		// point.
		Engine.Click (button.transform.position.x, button.transform.position.y);
		Console.WriteLine ($"click {name}: level {Engine.level}, Level {PlayerPrefs.GetInt ("Level")}, RateUs {PlayerPrefs.GetInt ("RateUs")}, dialog {GameObject.Find ("dialog") != null}");
	}

	static void GameOverScreen (string state) {
		PlayerPrefs.SetString ("GameOver", state);
		Engine.Load ("Game Over");
		// One frame runs the new screen's Start, which reads the GameOver value set just before.
		Engine.Frame ();
		Screen ();
	}

	static void Screen () {
		string shown = "";
		foreach (string name in new[] { "crash", "timeUp", "LevelComplete", "restart", "mainMenu", "next", "dialog", "removeads" })
			shown += GameObject.Find (name) != null ? name + " " : "";
		Console.WriteLine ($"Game Over screen ({PlayerPrefs.GetString ("GameOver")}): shows {shown}; level {Get<TextMesh> ("levelTxt").text}, time{Get<TextMesh> ("timeTxt").text}, earning{Get<TextMesh> ("earningTxt").text}, total{Get<TextMesh> ("totalEarningTxt").text}, score {Get<TextMesh> ("scoreFinal").text}, gameCount {PlayerPrefs.GetInt ("gameCount")}, UnlockedLevel {PlayerPrefs.GetInt ("UnlockedLevel")}");
	}

	public static void Main () {
		Levels.Register ();
		Engine.Load ("GamePlay");
		goat = GameObject.Find ("Goat");
		Engine.Frame ();
		Console.WriteLine ("GamePlay loaded");

		// Standing, as the downward raycast finds the ground.
		Stand ("Terrain");
		Stand ("Plane1");
		Stand ("Plane3");
		Frames (5);
		Console.WriteLine ($"Dachschund1 agent heads for {Get<NavMeshAgent> ("Dachschund1").destination}, goat at {goat.transform.position}");
		Stand ("tunnelCheck");
		Stand ("Terrain");
		Stand ("Plane3");

		// Chaser planes by collision.
		Touch ("Plane4");
		Console.WriteLine ($"touch Plane4: {Chaser ("cu_cat4")}");
		Touch ("Plane4", true);
		Console.WriteLine ($"leave Plane4: {Chaser ("cu_cat4")}");
		Touch ("Plane2");
		Console.WriteLine ($"touch Plane2: {Chaser ("Dachschund2")}");

		// Tunnel camera.
		Touch ("Tunnel");
		Console.WriteLine ($"touch Tunnel: {Camera ()}");
		goat.SendMessage ("OnTriggerEnter", Get<Collider> ("Terrain"));
		Console.WriteLine ($"trigger Terrain: {Camera ()}");
		goat.SendMessage ("OnTriggerEnter", Get<Collider> ("tunnelCheck"));
		Console.WriteLine ($"trigger tunnelCheck: {Camera ()}");

		// Obstacle awards, with a listener on the award event.
		CatCollisionScript.GoatCollisionWithObjectType_ += hit => Console.WriteLine ("award event for " + hit.name);
		Hit ("Dustbin");
		Hit ("Dustbin");
		Hit ("Coin");
		Hit ("Carrot_01");
		Hit ("Vase");
		GameObject popup = Engine.objects.FindLast (g => g.name == "ScorePopup(Clone)");
		// The hits leave Time.timeScale at 0.5, so 100 frames of 0.02 s make 1 scaled second.
		Frames (100);
		Console.WriteLine ($"popup after 1 s: scale {popup.transform.localScale}, position {popup.transform.position}, alpha {popup.GetComponent<Renderer> ().alpha:0.##}; Coin left {GameObject.Find ("Coin") != null}");
		// 110 more frames bring the total to 2.1 scaled seconds since the hits.
		Frames (110);
		Console.WriteLine ($"popups after 2 s: {Engine.objects.FindAll (g => g.name == "ScorePopup(Clone)").Count}");

		// The animation-complete event.
		goat.SendMessage ("onAnimationCompleteEvent");
		Console.WriteLine ($"animation event: goat plays {goat.GetComponent<Animation> ().playing}");

		// The countdown bar.
		GameTimer timer = Get<GameTimer> ("Timer");
		timer.SetTimeDuration (4);
		timer.StartTime ();
		Frames (200);
		// GUI.drawn is cleared each frame before OnGUI, so index 1 is the second rectangle drawn
		// in the last frame.
		Console.WriteLine ($"timer after {timer.GetElapsedTime ()} s of 4: bar width {GUI.drawn[1].width:0} of 200");
		timer.Pause ();
		Frames (100);
		Console.WriteLine ($"paused 1 s: elapsed {timer.GetElapsedTime ()}, bar width {GUI.drawn[1].width:0}");
		timer.Resume ();
		timer.Increment (1);
		Frames (1);
		Console.WriteLine ($"resumed, 1 s given back: elapsed {timer.GetElapsedTime ()}, bar width {GUI.drawn[1].width:0}");
		int toggles = 0;
		// Counts how many of 1000 Toggle calls, one per frame, return true.
		for (int i = 0; i < 1000; i++) {
			Engine.Frame ();
			toggles += timer.Toggle () ? 1 : 0;
		}
		Console.WriteLine ($"10 s more: elapsed {timer.GetElapsedTime ()}, toggles {toggles}");

		// A cat lets go, then a dog ends the round.
		Touch ("cu_cat3", true);
		Frames (50);
		Console.WriteLine ($"cu_cat3 lets go: Way_Points {Get<Way_Points> ("cu_cat3").enabled}, cat walks to {GameObject.Find ("cu_cat3").transform.position}");
		Touch ("Dachschund5");
		Console.WriteLine ($"dog contact: goat {goat.GetComponent<Animation> ().playing}, Dachschund5 {Get<Animation> ("Dachschund5").playing} facing {GameObject.Find ("Dachschund5").transform.forward}");
		int frames = 0;
		// Runs frames until the load scheduled by the contact happens, since Engine.Load runs at
		// the end of the frame that set pending.
		for (; Engine.level == "GamePlay"; frames++)
			Engine.Frame ();
		Console.WriteLine ($"{frames * Engine.step * Time.timeScale:0.##} scaled s later: GameOver = {PlayerPrefs.GetString ("GameOver")}, level {Engine.level} loaded");

		// The Game Over screen.
		PlayerPrefs.SetInt ("Level", 3);
		PlayerPrefs.SetInt ("UnlockedLevel", 3);
		PlayerPrefs.SetInt ("Time", 42);
		PlayerPrefs.SetInt ("Earning", 120);
		PlayerPrefs.SetInt ("scoreValue", 85);
		Engine.Frame ();
		Screen ();
		Click ("restart");
		GameOverScreen ("TimeUp");
		Click ("mainMenu");
		GameOverScreen ("LevelComplete");
		Click ("feedback");
		Click ("next");
		// With both set, the following screens ask for no ads and hide the remove-ads button.
		PlayerPrefs.SetInt ("showAds", 1);
		PlayerPrefs.SetInt (MoPubAds._RemoveAdPrefs, 1);
		GameOverScreen ("Crash");
		GameOverScreen ("LevelComplete");
		Click ("no");
		GameOverScreen ("LevelComplete");
		GameOverScreen ("LevelComplete");
		Click ("yes");
		GameOverScreen ("LevelComplete");
		GameOverScreen ("LevelComplete");
		// At level 15 the screen shows no next button.
		PlayerPrefs.SetInt ("Level", 15);
		PlayerPrefs.SetInt ("UnlockedLevel", 15);
		GameOverScreen ("LevelComplete");
		Click ("restart");
	}
}
