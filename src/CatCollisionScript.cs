/*
 * Reacts to what the player character touches. Stepping onto one of the named planes starts the
 * GameObject tied to that plane moving by enabling its navigation and NavMeshAgent and
 * cross-fading to a run clip, and leaving the plane stops it again. Tunnel and Terrain contacts
 * switch the camera between skybox and depth clearing and set the field of view. Hurdle and Enemy
 * hits halve the time scale, pick a score from the parent's tag and spawn a floating score text.
 * Cat or dog contact plays death, then ends the game through gmOverroutine. Update repeats the
 * plane and ground checks with a short downward raycast, sharing the chk flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CatCollisionScript : MonoBehaviour
{

    /// <summary>
    /// Holds the last value chosen by goatCollidedWithObjectType, not a running total. It starts at
    /// 0, and a tag with no case keeps the previous value, which DisplayTextOnCollision then shows.
    /// </summary>
    int score;

    public GameObject scoreObject;

    /// <summary>
    /// Blocks re-scoring while the same collider keeps producing contacts. Only the latest object
    /// is remembered, so hitting A, then B, then A again scores three times.
    /// </summary>
    GameObject lastHitObject;
    /// <summary>
    /// Its cam1 receives every field-of-view change, so a Lion must be found by Start before any
    /// tunnel or Terrain contact.
    /// </summary>
    Lion goatScript;
    public static int col_chek;
    /// <summary>
    /// Reused by every Update raycast. It is valid only when Physics.Raycast returned true.
    /// </summary>
    RaycastHit hit;
    /// <summary>
    /// Lets the bark or cat sound play once per approach. It is cleared after a sound starts and
    /// set again only when the downward ray hits Terrain.
    /// </summary>
    bool chk = true;

    /// <summary>
    /// Raised with the collided object once per new Hurdle or Enemy hit, after scoring and the
    /// score text.
    /// </summary>
    public static event System.Action<GameObject> GoatCollisionWithObjectType_;
    // Use this for initialization
    void Start()
    {
        // GetComponentInParent also searches this GameObject itself before its ancestors.
        goatScript = transform.GetComponentInParent<Lion>();
    }

    IEnumerator Blood_Creator()
    {
        yield return new WaitForSeconds(0.07f);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Each plane block looks its target up by name every time, so the named objects must exist
        // with navigation, NavMeshAgent and Animation components.
        if (collision.collider.name == "Plane1") {
			GameObject.Find ("Dachschund1").GetComponent<navigation> ().enabled = true;
			GameObject.Find ("Dachschund1").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
			GameObject.Find ("Dachschund1").GetComponent<Animation> ().CrossFade ("Run");
		}
		if (collision.collider.name == "Plane2") {
			GameObject.Find ("Dachschund2").GetComponent<navigation> ().enabled = true;
			GameObject.Find ("Dachschund2").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
			GameObject.Find ("Dachschund2").GetComponent<Animation> ().CrossFade ("Run");
		}
		if (collision.collider.name == "Plane3") {
			GameObject.Find ("cu_cat3").GetComponent<navigation> ().enabled = true;
			GameObject.Find ("cu_cat3").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
			GameObject.Find ("cu_cat3").GetComponent<Animation> ().CrossFade ("A_run");
		}
		if (collision.collider.name == "Plane4") {
			GameObject.Find ("cu_cat4").GetComponent<navigation> ().enabled = true;
			GameObject.Find ("cu_cat4").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
			GameObject.Find ("cu_cat4").GetComponent<Animation> ().CrossFade ("A_run");
		}
		if (collision.collider.name == "Plane5") {
			GameObject.Find ("Dachschund5").GetComponent<navigation> ().enabled = true;
			GameObject.Find ("Dachschund5").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
			GameObject.Find ("Dachschund5").GetComponent<Animation> ().CrossFade ("Run");
		}

        // Sets the same camera state as a hit on tunnelCheck: skybox clearing and a field of view
        // of 30. Terrain restores depth clearing and 60.
        if (collision.collider.tag == "tunnel")
        {
            GameObject.Find("Camera").GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
            goatScript.cam1.fieldOfView = 30;
        }

        // Both tags share the scoring path, but only Enemy is retagged at the end.
        if (collision.collider.tag == ("Hurdle") || collision.collider.tag == "Enemy")
        {
            gameObject.GetComponent<Animation>().Play("idle1");
            // Coin and Carrot_01 are destroyed only when their collider also carries the Hurdle or
            // Enemy tag.
            if (collision.collider.name.Equals("Coin"))
            {
                Destroy(collision.gameObject);
            }
            if (collision.collider.name.Equals("Carrot_01"))
            {
                Destroy(collision.gameObject);
            }
            // The collided object must have a parent, because both this log and the score lookup
            // read it.
            Debug.Log("ParentOfCollionedOnbject :" + collision.transform.parent.name);
            if (collision.collider.gameObject != this.lastHitObject)
            {
                this.lastHitObject = collision.collider.gameObject;
                // Scoring uses the parent's tag, not the collider's own tag.
                this.goatCollidedWithObjectType(collision.gameObject.transform.parent.tag);
                DisplayTextOnCollision();
                GoatCollisionWithObjectType_?.Invoke(collision.gameObject);
            }

            // Applied on every Hurdle or Enemy contact. Nothing in this component sets the time
            // scale back.
            Time.timeScale = 0.5f;

            if(collision.collider.tag == "Enemy"){
                // After retagging, later contacts with this enemy skip this whole branch and score
                // nothing more.
                collision.gameObject.tag = "Untagged";
            }

        }

        // The other object needs Animation and AudioSource components. LookAt turns it to face
        // this character before its clip plays.
        if (collision.collider.tag == ("cat"))
        {
            gameObject.GetComponent<Animation>().Play("death");
            collision.collider.gameObject.transform.LookAt(gameObject.transform);
            collision.collider.gameObject.GetComponent<Animation>().Play("A_jump_all");
            collision.collider.gameObject.GetComponent<AudioSource>().Play();

            StartCoroutine(gmOverroutine());
        }


        // Follows the same path as the cat branch, but plays Attack and no sound.
        if (collision.collider.tag == ("dog"))
        {
            gameObject.GetComponent<Animation>().Play("death");
            collision.collider.gameObject.transform.LookAt(gameObject.transform);
            collision.collider.gameObject.GetComponent<Animation>().Play("Attack");
            StartCoroutine(gmOverroutine());
        }
    }
    /// <summary>
    /// Gives the same camera switches as the collision and raycast paths, for trigger colliders
    /// named Terrain or tunnelCheck.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Collider>().name == "Terrain")
        {
             GameObject.Find("Camera").GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
            goatScript.cam1.fieldOfView = 60;
             
        }

        if (other.GetComponent<Collider>().name == "tunnelCheck")
        {
            GameObject.Find("Camera").GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
            goatScript.cam1.fieldOfView = 30;

        }
    }

    /// <summary>
    /// A cat gets its Way_Points component re-enabled once contact ends. Plane exits disable the
    /// tied object's movement and cross-fade it to an idle or eat clip.
    /// </summary>
    void OnCollisionExit(Collision collision)
    {
        if (collision.collider.tag == ("cat"))
        {
            collision.collider.gameObject.GetComponent<Way_Points>().enabled = true;
        }

		if (collision.collider.name == "Plane1") 
		{
			GameObject.Find ("Dachschund1").GetComponent<navigation> ().enabled = false;
			GameObject.Find ("Dachschund1").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
			GameObject.Find ("Dachschund1").GetComponent<Animation> ().CrossFade ("Idle");
		}

		if (collision.collider.name == "Plane2") 
		{
			GameObject.Find ("Dachschund2").GetComponent<navigation> ().enabled = false;
			GameObject.Find ("Dachschund2").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
			GameObject.Find ("Dachschund2").GetComponent<Animation> ().CrossFade ("Idle");
		}
		if (collision.collider.name == "Plane3") 
		{
			GameObject.Find ("cu_cat3").GetComponent<navigation> ().enabled = false;
			GameObject.Find ("cu_cat3").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
			GameObject.Find ("cu_cat3").GetComponent<Animation> ().CrossFade ("A_eat");
		}
		if (collision.collider.name == "Plane4") 
		{
			GameObject.Find ("cu_cat4").GetComponent<navigation> ().enabled = false;
			GameObject.Find ("cu_cat4").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
			GameObject.Find ("cu_cat4").GetComponent<Animation> ().CrossFade ("A_eat");
		}
		if (collision.collider.name == "Plane5") 
		{
			GameObject.Find ("Dachschund5").GetComponent<navigation> ().enabled = false;
			GameObject.Find ("Dachschund5").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
			GameObject.Find ("Dachschund5").GetComponent<Animation> ().CrossFade ("Idle");
		}
    }

    /// <summary>
    /// Clones scoreObject at its own position and rotation and shows the current score on it. The
    /// clone scales to 0.4, moves up 1 unit and right by Random.Range(1,9)/10 over one second, and
    /// fades out. For example, a draw of 5 moves it 0.5 right. The clone is destroyed after 2
    /// seconds.
    /// </summary>
    void DisplayTextOnCollision()
    {
        GameObject clone = (GameObject)Instantiate(scoreObject, scoreObject.transform.position, scoreObject.transform.rotation);
        clone.GetComponent<Renderer>().enabled = true;
        TextMesh text = clone.GetComponent<TextMesh>();
        text.text = score.ToString();
        iTween.ScaleTo(clone, iTween.Hash("x", .4f, "y", .4f, "time", .3f, "easetype", iTween.EaseType.easeOutBack));
        iTween.MoveTo(clone, iTween.Hash("x", clone.transform.position.x + (Random.Range(1f, 9f) / 10f), "y", clone.transform.position.y + 1f, "time", 1f, "easetype", iTween.EaseType.easeOutBack));
        iTween.FadeTo(clone, iTween.Hash("alpha", 0, "time", 1f));
        Destroy(clone, 2);
    }

    /// <summary>
    /// Maps a tag to points, for example "lamp" gives 30 and "boks" gives 5. Unmatched tags leave
    /// score unchanged.
    /// </summary>
    public void goatCollidedWithObjectType(string tag)
    {

		switch (tag) 
		{
		case "dustbin":
			score = 10;
			break;
		case "boks":
			score = 5;
			break;
		case "coins":
			score = 20;
			break;
		case "carrot":
			score = 25;
			break;
		case "lamp":
			score = 30;
			break;
		case "person":
			score = 25;
			break;
		case "oven":
			score = 15;
			break;
		case "utensils":
			score = 10;
			break;
		case "botles":
			score = 5;
			break;
		case "decoItem":
			score = 30;
			break;
            
		}
    }

    /// <summary>
    /// Casts 1 unit along the object's local down direction, so the probe tilts with the
    /// character's rotation.
    /// </summary>
    void Update()
    {
        Vector3 fwd = transform.TransformDirection(Vector3.down);
        if(Physics.Raycast(transform.position,fwd,out hit,1f))
        {
            // Runs on every frame while the ray touches the plane. Re-enabling the components is
            // repeated each frame, but chk keeps the sound from restarting.
            if (hit.transform.name == "Plane1") {
				if (chk) {
					GameObject.Find ("barkSound").GetComponent<AudioSource> ().Play (); 
					chk = false;
				}
				GameObject.Find ("Dachschund1").GetComponent<navigation> ().enabled = true;
				GameObject.Find ("Dachschund1").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
				GameObject.Find ("Dachschund1").GetComponent<Animation> ().CrossFade ("Run");
			}

            if(hit.transform.name == "Plane2"){
                if (chk)
				{
					GameObject.Find ("barkSound").GetComponent<AudioSource> ().Play (); 
					chk = false;
				}
				GameObject.Find ("Dachschund2").GetComponent<navigation> ().enabled = true;
				GameObject.Find ("Dachschund2").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
				GameObject.Find ("Dachschund2").GetComponent<Animation> ().CrossFade ("Run");
			}
			if (hit.transform.name == "Plane3") 
			{
				if (chk) {
					GameObject.Find ("catSound").GetComponent<AudioSource> ().Play ();
					chk = false;
				}
				GameObject.Find ("cu_cat3").GetComponent<navigation> ().enabled = true;
				GameObject.Find ("cu_cat3").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
				GameObject.Find ("cu_cat3").GetComponent<Animation> ().CrossFade ("A_run");
			}
			if (hit.transform.name == "Plane4") 
			{
				if(chk)
				{
					GameObject.Find ("catSound").GetComponent<AudioSource> ().Play ();
					chk = false;
				}
				GameObject.Find ("cu_cat4").GetComponent<navigation> ().enabled = true;
				GameObject.Find ("cu_cat4").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
				GameObject.Find ("cu_cat4").GetComponent<Animation> ().CrossFade ("A_run");
			}
			if (hit.transform.name == "Plane5") 
			{
                if (chk) {
					GameObject.Find ("barkSound").GetComponent<AudioSource> ().Play (); 
					chk = false;
				}
				GameObject.Find ("Dachschund5").GetComponent<navigation> ().enabled = true;
				GameObject.Find ("Dachschund5").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = true;
				GameObject.Find ("Dachschund5").GetComponent<Animation> ().CrossFade ("Run");
			}
			// Terrain is checked twice. This block resets the camera, and the later block resets
			// chk and stops every tied object.
			if (hit.transform.name == "Terrain")
            {
                GameObject.Find("Camera").GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
                goatScript.cam1.fieldOfView = 60;
            }
            if (hit.transform.name == "tunnelCheck")
            {
                GameObject.Find("Camera").GetComponent<Camera>().clearFlags = CameraClearFlags.Skybox;
                goatScript.cam1.fieldOfView = 30;

            }
			// Stops all five objects at once regardless of which plane started them. Dachshund
			// objects cross-fade to Scratching, and cu_cat objects to A_eat.
			if (hit.transform.name == "Terrain") {
				chk = true;
				GameObject.Find ("Dachschund1").GetComponent<navigation> ().enabled = false;
				GameObject.Find ("Dachschund1").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
				GameObject.Find ("Dachschund1").GetComponent<Animation> ().CrossFade ("Scratching");
				GameObject.Find ("Dachschund2").GetComponent<navigation> ().enabled = false;
				GameObject.Find ("Dachschund2").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
				GameObject.Find ("Dachschund2").GetComponent<Animation> ().CrossFade ("Scratching");
				GameObject.Find ("cu_cat3").GetComponent<navigation> ().enabled = false;
				GameObject.Find ("cu_cat3").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
				GameObject.Find ("cu_cat3").GetComponent<Animation> ().CrossFade ("A_eat");
				GameObject.Find ("cu_cat4").GetComponent<navigation> ().enabled = false;
				GameObject.Find ("cu_cat4").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
				GameObject.Find ("cu_cat4").GetComponent<Animation> ().CrossFade ("A_eat");
				GameObject.Find ("Dachschund5").GetComponent<navigation> ().enabled = false;
				GameObject.Find ("Dachschund5").GetComponent<UnityEngine.AI.NavMeshAgent> ().enabled = false;
				GameObject.Find ("Dachschund5").GetComponent<Animation> ().CrossFade ("Scratching");
			}
		}
	}

     /// <summary>
     /// WaitForSeconds uses scaled time, so after a hurdle has set timeScale to 0.5 this half
     /// second lasts one real second. The GameOver key is saved before the "Game Over" scene loads.
     /// </summary>
     IEnumerator gmOverroutine()
    {
        yield return new WaitForSeconds(.5f);
        PlayerPrefs.SetString("GameOver", "over");
        PlayerPrefs.Save();
	   Application.LoadLevel("Game Over");
    }

}
