/*
 * Subscribes in Awake to the Spine animation state's Complete event and destroys its GameObject
 * the first time any track completes.
 */
using UnityEngine;
using Spine;

[RequireComponent(typeof(SkeletonAnimation))]
public class AutodestructSpineAnim : MonoBehaviour {

	// Use this for initialization
	public void Awake () {
		GetComponent<SkeletonAnimation>().state.Complete += AnimationCompleted;
	}
	
	void AnimationCompleted (Spine.AnimationState state, int trackIndex, int loopCount) {
		Destroy(this.gameObject);
	}
}
