/*
 * Caches the tk2d sprite animator in Awake and subscribes to its AnimationCompleted event, so its
 * GameObject is destroyed as soon as any clip completes.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSpriteAnimator))]
public class AutodestructTK2DAnim : MonoBehaviour {

	private tk2dSpriteAnimator anim;

	// Use this for initialization
	public void Awake () {
		anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted += AnimationCompleted;
	}
	
	void AnimationCompleted (tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip) {
		Destroy(this.gameObject);
	}
}
