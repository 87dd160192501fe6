/*
 * Measures level time from Time.timeSinceLevelLoad, minus paused time, and draws a shrinking time
 * bar in OnGUI. StartTime calls reset and marks the timer started. Pause records when a pause
 * began, and Resume adds its length to paused_seconds, which the bar, GetElapsedTime and Toggle
 * all subtract. SetTimeDuration sets the interval for Toggle and the bar's shrink rate; until it
 * runs, offsetx is 0 and the bar stays full.
 */
using System;
using UnityEngine;
public class GameTimer : MonoBehaviour
{
	private bool isStarted = false;
	public bool isPaused = false;
	
	private double start = -1f;	
	private double startTime = -1f;
	private double seconds = -1f;
	private double start_paused_seconds = -1f;
	private double paused_seconds = -1f;
	
	public Texture2D texture_gameplay_timebar_clock;
	public Texture2D texture_gameplay_timebar;
	public Texture2D texture_gameplay_timerbar_back;
	
	private float timeDelay;
	private float offsetx;
	
	private Rect timebar_rect;
	
	private void Awake ()
	{
		texture_gameplay_timebar_clock = (Texture2D)Resources.Load ("GamePlay/timebar_clock", typeof(Texture2D));
		texture_gameplay_timebar = (Texture2D)Resources.Load ("GamePlay/timebar", typeof(Texture2D));
		texture_gameplay_timerbar_back = (Texture2D)Resources.Load ("GamePlay/timebar_back", typeof(Texture2D));
		// The textures are loaded from Resources here, replacing any inspector assignments to
		// these fields.
		timebar_rect = new Rect (Utils.getX (525), Utils.getY (25), Utils.getX (texture_gameplay_timebar.width), Utils.getX (texture_gameplay_timebar.height));
	}
	
	public void ResetTime ()
	{
		timebar_rect.width = Utils.getX (texture_gameplay_timebar.width);
		start = Time.timeSinceLevelLoad;
	}
	
	private void OnGUI ()
	{
		GUI.depth = 2;
		
		DrawBackground (520, 20, texture_gameplay_timerbar_back, -5, -5);
		DrawTimeBar (525, 25, texture_gameplay_timebar, -5, -5);
		
		DrawBackground (445, 0, texture_gameplay_timebar_clock, -10, -10);
	}
	
	private void DrawBackground (float x, float y, Texture2D texture_, float offsetX, float offsetY)
	{
		offsetX = texture_.width * (offsetX / 100);
		offsetY = texture_.height * (offsetY / 100);
		GUI.DrawTexture (new Rect (Utils.getX (x), Utils.getY (y), Utils.getX (texture_.width), Utils.getY (texture_.height+offsetY)), texture_);
	}
	
	private void DrawTimeBar (float x, float y, Texture2D texture_, float offsetX, float offsetY)
	{
		offsetX = Utils.getX (texture_.width) * (offsetX / 100);
		offsetY = Utils.getY (texture_.height) * (offsetY / 100);
		
		if(!isPaused && isStarted)
		{
			// The bar loses offsetx per unpaused second; e.g. width 200 and duration 40 give
			// offsetx 5, so after 10 s the width is the full width minus Utils.getX(5)*10. While
			// paused or stopped, the width stays as last set.
			timebar_rect.width = Utils.getX(texture_gameplay_timebar.width)- Utils.getX(offsetx) * (float)(Time.timeSinceLevelLoad - start - paused_seconds);
		}
		
		GUI.DrawTexture (timebar_rect, texture_);
	}
	
	public void reset ()
	{
		ResetTime ();
		isStarted = false;
		isPaused = false;
		start_paused_seconds = 0f;
		paused_seconds = 0f;
		start = Time.timeSinceLevelLoad;
		startTime = 0;
	}
	
	public void StartTime ()
	{
		reset ();
		startTime = 0;
		start = Time.timeSinceLevelLoad;
		isStarted = true;
	}
	
	public void Pause ()
	{
		start_paused_seconds = Time.timeSinceLevelLoad;
		isPaused = true;
	}
	
	public void Resume ()
	{
		isPaused = false;
		// Each pause adds its length; e.g. paused at 12 s and resumed at 15 s adds 3.
		paused_seconds += (Time.timeSinceLevelLoad - start_paused_seconds);
	}
	
	public void SetTimeDuration (float t)
	{
		timeDelay = t;	
		offsetx = texture_gameplay_timebar.width / timeDelay;
	}
	
	public void Increment (float t)
	{
		// Moving start later subtracts t from elapsed time; if start passes now, the timer is
		// reset, which also clears isStarted.
		start += t;
		
		if (start > Time.timeSinceLevelLoad) {
			reset ();
		}
	}
	
	public void Decrement (float t)
	{
		start -= t;
		
		// Moving start earlier adds t to elapsed time; a start below 0 triggers reset.
		if (start < 0) {
			reset ();
		}
	}
	
	public int GetElapsedTime ()
	{
		if (!isPaused) {
			seconds = (Time.timeSinceLevelLoad - start) - paused_seconds;
			return (int)seconds;
		}
		// While paused, this returns the value last computed by this method or Toggle.
		return (int)seconds;
	}
	
	public Boolean Toggle ()
	{
		if (!isPaused) {
			seconds = (Time.timeSinceLevelLoad - start) - paused_seconds;
			// Returns true once per timeDelay seconds; with 5, calls at 4.9, 5.1 and 9.0 give
			// false, true, false, and the next true comes at 10.1 or later.
			if ((seconds - startTime) >= timeDelay) {
				startTime = seconds;
				return true;
			}
			
			return false;
		}
		return false;
	}
}
