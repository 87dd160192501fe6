/*
 * Every frame, steers this object's NavMeshAgent toward the destination's current position, so it
 * follows a moving target.
 */
using UnityEngine;
using UnityEngine.AI;


public class navigation : MonoBehaviour {
    public AudioClip dogSound;
    public Transform destination;
    private NavMeshAgent agent;
    private bool chk = true;

    void Start() {
    }

    void Update() {
        movement();
    }
    void movement()
    {
        agent = gameObject.GetComponent<NavMeshAgent>();
        // Needs a NavMeshAgent on this object and an assigned destination.
        agent.SetDestination(destination.position);
    }
   
}
