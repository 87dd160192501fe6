/*
 * Runs the end-of-round screen from values stored in PlayerPrefs. In Start, it reads the
 * "GameOver" outcome ("TimeUp", "Crash"/"over" or "LevelComplete") and shows the matching banner
 * and sound. Start also updates the play counter, unlocked level and total earnings, and fills the
 * result text meshes. Each frame, Update raycasts from the mouse through the main camera. On a
 * left-button release over a collider, it passes the hit to buttonFunctions, which compares the
 * hit object with each button field to load a scene or close the rating dialog.
 */
using UnityEngine;

public class GameOverScript : MonoBehaviour {

	
	public GameObject removeads;
	public GameObject crash;
	public GameObject timeUp;
	public GameObject levelComplete;
	
	public GameObject buttons;
	public GameObject restartButton;
	public GameObject mainMenuButton;
	public GameObject nextButton;
	
	public GameObject loading;
	public GameObject earningTxt;
	public GameObject totalEarningTxt;
	public GameObject timeTxt;
	public GameObject levelTxt;
	public GameObject dialog;
	public GameObject dialogYesButton;
	public GameObject dialogNoButton;
	public GameObject dialogFeedbackButton;
	public GameObject camera;
	
	public AudioClip levelCompleteClip;
	public AudioClip gameOverClip;
	private AudioSource mAudioSource1;
	private AudioSource mAudioSource2;
	public AudioClip clciksound;
	
	public int totalEarning;
	
	private RaycastHit hit;
	private Ray myRay;
	
	public GameObject LevelCompleteObject;

	public TextMesh scoreFinal;

	public TextMesh scoreFinal_total;


	public int gamePlayCount = 0;
	// Use this for initialization
	void Start () {
		
		
		if(PlayerPrefs.GetInt("showAds")==1)
		{
			removeads.SetActive(false);
		}
		
		// Ads are requested only while this pref is not 1; a missing key reads as 0, so ads show
		// by default.
		if(PlayerPrefs.GetInt(MoPubAds._RemoveAdPrefs)!=1)
		{
			MoPubAds.showAd(MoPubAds._interstitialOnGpEndId);
			MoPubAds.showBanner(MoPubAds._bannerAdUnitId);
		}
		
		// The stored count, defaulting to the field's 0, is incremented and saved at once, so each
		// visit adds one; e.g. stored 2 becomes 3.
		gamePlayCount = PlayerPrefs.GetInt("gameCount", gamePlayCount);
		gamePlayCount = gamePlayCount + 1;
		PlayerPrefs.SetInt("gameCount", gamePlayCount);
		PlayerPrefs.Save();
		Debug.Log("count" + gamePlayCount);
		
		// "RateUs" (int) and "rateUs" (string) are separate prefs, since keys are case-sensitive;
		// the prompt needs "RateUs" 0 and "rateUs" not "rated".
		if(PlayerPrefs.GetInt("RateUs")==0)
		{
			if(PlayerPrefs.GetString("rateUs")=="rated")
			{
				dialog.SetActive(false);
			}
			else
			{
				// After the prompt shows, the counter drops to 1, so the next visits store 2 and
				// then 3, and the prompt reappears every second visit.
				if(gamePlayCount==3)// set value 3
				{
					dialog.SetActive(true);
					gamePlayCount =1;
					PlayerPrefs.SetInt ("gameCount",gamePlayCount);
					PlayerPrefs.Save();
				}
			}
		}
		// GameObject.Find returns only active objects, and the branches below call SetActive on
		// this one, so an active object with this name must exist when Start runs.
		LevelCompleteObject = GameObject.Find("LevelComplete");
		
		
		// Time-up hides the rating dialog even if it was just opened above, and moves restart into
		// the next button's place because no next level is offered.
		if(PlayerPrefs.GetString("GameOver") =="TimeUp"){
			
			
			dialog.SetActive(false);
			mAudioSource1 = gameObject.AddComponent<AudioSource>();
			mAudioSource1.clip = gameOverClip;
			mAudioSource1.Play();
			timeUp.SetActive(true);
			nextButton.SetActive(false);
			restartButton.transform.position = nextButton.transform.position;

			LevelCompleteObject.SetActive(false);
		}
		
		// Crash and "over" are handled identically, each on a newly added AudioSource.
		if(PlayerPrefs.GetString("GameOver") =="Crash" || PlayerPrefs.GetString("GameOver") =="over"){

			
			levelComplete.SetActive(false);
			crash.SetActive(true);
			dialog.SetActive(false);
			mAudioSource1 = gameObject.AddComponent<AudioSource>();
			mAudioSource1.clip = gameOverClip;
			mAudioSource1.Play();
			nextButton.SetActive(false);
			restartButton.transform.position = nextButton.transform.position;			

			LevelCompleteObject.SetActive(false);
			crash.SetActive(true);
			timeUp.SetActive(false);
		}
		
		if(PlayerPrefs.GetString("GameOver") =="LevelComplete"){
			
			timeUp.SetActive(false);
			
			//if new level is completed, increment the unlocked Value
			if(PlayerPrefs.GetInt("UnlockedLevel") == PlayerPrefs.GetInt("Level"))
			{
				// The unlock is raised only on the highest unlocked level; e.g. UnlockedLevel 4
				// with Level 4 becomes 5, while Level 2 leaves it at 4.
				PlayerPrefs.SetInt("UnlockedLevel",(PlayerPrefs.GetInt("UnlockedLevel")+1));
			}
			
			
			mAudioSource2 = gameObject.AddComponent<AudioSource>();
			mAudioSource2.clip = levelCompleteClip;
			mAudioSource2.Play();
			
			
			if(PlayerPrefs.GetInt("Level") < 15){
				levelComplete.SetActive(true);
			}

			// Level 15 is the last: the banner shows but next is hidden and restart takes its
			// position. A level above 15 matches neither check.
			if(PlayerPrefs.GetInt("Level") == 15){
				levelComplete.SetActive(true);
				nextButton.SetActive(false);
				restartButton.transform.position = nextButton.transform.position;
			}
			LevelCompleteObject.SetActive(true);

			
		}
		
		
		
		// The round's Earning is added to the saved total on each Start; e.g. total 100 and
		// earning 25 store 125.
		totalEarning = PlayerPrefs.GetInt("TotalEarning") + PlayerPrefs.GetInt("Earning");
	
		PlayerPrefs.SetInt("TotalEarning", totalEarning);
		
		levelTxt.transform.GetComponent<TextMesh>().text = "" + PlayerPrefs.GetInt("Level");
		timeTxt.transform.GetComponent<TextMesh>().text = " " + PlayerPrefs.GetInt("Time") + " Sec";
		earningTxt.transform.GetComponent<TextMesh>().text = " " + PlayerPrefs.GetInt("Earning") + "";
		totalEarningTxt.transform.GetComponent<TextMesh>().text = " " + PlayerPrefs.GetInt("TotalEarning");

		scoreFinal.text = PlayerPrefs.GetInt ("scoreValue").ToString();
		
		scoreFinal_total.text = PlayerPrefs.GetInt ("scoreValue").ToString();
		
		// Save flushes the UnlockedLevel and TotalEarning writes made above.
		PlayerPrefs.Save();
	}
	
	// Update is called once per frame
	void Update () {
		myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Any collider under the pointer reaches buttonFunctions, which ignores objects that match
		// no button field.
		if (Physics.Raycast(myRay, out hit) && Input.GetMouseButtonUp(0)) {
			buttonFunctions(hit);
		}
		
	}
	
	/// <summary>
	/// The checks are separate ifs rather than else-if, so every field is compared against the hit
	/// object.
	/// </summary>
	private void buttonFunctions(RaycastHit mhit)
	{
		if(mhit.collider.gameObject==restartButton.gameObject)
		{
			
			crash.SetActive(false);
			loading.SetActive(true);
			Application.LoadLevel("GamePlay");
		}
		
		if(mhit.collider.gameObject==mainMenuButton.gameObject)
		{
			Camera.main.GetComponent<AudioSource>().PlayOneShot(clciksound);
			Application.LoadLevel("MainMenu");
		}
		
		if(mhit.collider.gameObject==nextButton.gameObject)
		{
			// Next raises the Level pref by one and reloads gameplay; at level 15 or above it does
			// nothing.
			if(PlayerPrefs.GetInt("Level") < 15)
			{
				Camera.main.GetComponent<AudioSource>().PlayOneShot(clciksound);
				crash.SetActive(false);
				loading.SetActive(true);
				PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level")+1);
				Application.LoadLevel("GamePlay");
			}
		}
		
		if(mhit.collider.gameObject==dialogYesButton.gameObject)
		{
			Camera.main.GetComponent<AudioSource>().PlayOneShot(clciksound);
			mainMenuButton.SetActive(true);
			restartButton.SetActive(true);
			// Yes brings back the result buttons, showing next only below 15. It sets RateUs to 1,
			// so Start's check no longer opens the prompt.
			nextButton.SetActive(PlayerPrefs.GetInt("Level") < 15);
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.petgame");
			
			PlayerPrefs.SetInt("RateUs",1);
			PlayerPrefs.Save();
			dialog.SetActive(false);
			
			
		}
		
		if(mhit.collider.gameObject==dialogFeedbackButton.gameObject)
		{
			Camera.main.GetComponent<AudioSource>().PlayOneShot(clciksound);
			mainMenuButton.SetActive(true);
			restartButton.SetActive(true);
			nextButton.SetActive(PlayerPrefs.GetInt("Level") < 15);
			// Feedback restores the buttons the same way but leaves RateUs at 0, so the prompt can
			// return on a later third count.
			SendFeedbackMail();
			dialog.SetActive(false);
		}
		if(mhit.collider.gameObject==dialogNoButton.gameObject)
		{
			Camera.main.GetComponent<AudioSource>().PlayOneShot(clciksound);
			mainMenuButton.SetActive(true);
			restartButton.SetActive(true);
			dialog.SetActive(false);
			
			// At level 15, No hides next and moves restart into its place. After a completed lower
			// level it shows next; after a loss, next stays as Start left it.
			if(PlayerPrefs.GetInt("Level")==15)
			{
				nextButton.SetActive(false);
				restartButton.transform.position = nextButton.transform.position;
				
			}
			else if(PlayerPrefs.GetString("GameOver") == "LevelComplete")
			{
				nextButton.SetActive(true);
			}
			

		}
	}

	public void SendFeedbackMail()
	{
		Application.OpenURL("mailto:feedback@example.com?subject=Pet%20Game%20Feedback");
	}
}
