// Stand-in for the iTween tweening library, written from the score popup's calls: each call adds a tween
// that takes its object's scale x/y, position x/y or renderer alpha to the given values over "time"
// seconds of frames, with the named easing (linear where none is named).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { linear, easeOutBack }

	string kind;
	Vector3 from, to;
	float time, elapsed;
	EaseType ease;

	public static Hashtable Hash (params object[] args) {
		Hashtable hash = new Hashtable ();
		for (int i = 0; i < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ScaleTo (GameObject target, Hashtable args) { Add (target, args, "scale"); }
	public static void MoveTo (GameObject target, Hashtable args) { Add (target, args, "position"); }
	public static void FadeTo (GameObject target, Hashtable args) { Add (target, args, "alpha"); }

	static void Add (GameObject target, Hashtable args, string kind) {
		iTween t = target.AddComponent<iTween> ();
		t.kind = kind;
		t.from = t.Value ();
		t.to = kind == "alpha" ? new Vector3 (Get (args, "alpha", 1), 0, 0) : new Vector3 (Get (args, "x", t.from.x), Get (args, "y", t.from.y), t.from.z);
		t.time = Get (args, "time", 1);
		t.ease = args.ContainsKey ("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
	}

	static float Get (Hashtable args, string key, float value) => args.ContainsKey (key) ? Convert.ToSingle (args[key]) : value;

	Vector3 Value () => kind == "scale" ? transform.localScale : kind == "position" ? transform.position : new Vector3 (GetComponent<Renderer> ().alpha, 0, 0);

	void Update () {
		elapsed += Time.deltaTime;
		float p = Math.Min (elapsed / time, 1) - 1;
		Vector3 v = from + (to - from) * (ease == EaseType.easeOutBack ? p * p * (2.70158f * p + 1.70158f) + 1 : p + 1);
		if (kind == "scale")
			transform.localScale = v;
		else if (kind == "position")
			transform.position = v;
		else
			GetComponent<Renderer> ().alpha = v.x;
		enabled = p < 0;
	}
}
