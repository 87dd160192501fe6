/*
 * Plays a random clip from RandomAnimationNames on the Animation component each time
 * onAnimationCompleteEvent runs.
 */
using UnityEngine;
public class GoatAnimationSwitcher : MonoBehaviour {
    public AnimationClip [] RandomAnimationNames;
    private Lion goatScript;
    void Start()
    {
      
        goatScript=gameObject.transform.GetComponent<Lion>();
    }
    public void  onAnimationCompleteEvent() {
        // Int Random.Range excludes its upper bound, so every index is valid; an empty array makes
        // the lookup below throw.
        int index = Random.Range (0, RandomAnimationNames.Length);
       Debug.Log("OnAnimationCompleteEvent "+ RandomAnimationNames[index].name);
        this.GetComponent<Animation>().Play(RandomAnimationNames[index].name);
    }
}
