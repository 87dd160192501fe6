using UnityEngine;

/// <summary>
/// The goat's (player's) script. cam1 is the player camera whose field of view the tunnel and
/// terrain checks set.
/// </summary>
public class Lion : MonoBehaviour {
	public Camera cam1;
}
