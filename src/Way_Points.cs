using UnityEngine;

/// <summary>
/// Walks a cat through its waypoints in turn, back to the first after the last.
/// </summary>
public class Way_Points : MonoBehaviour {
	public Transform[] waypoints;
	public float speed = 2f;
	private int current = 0;

	void Update () {
		transform.position = Vector3.MoveTowards (transform.position, waypoints[current].position, speed * Time.deltaTime);
		if (Vector3.Distance (transform.position, waypoints[current].position) < 0.01f) {
			current = (current + 1) % waypoints.Length;
		}
	}
}
