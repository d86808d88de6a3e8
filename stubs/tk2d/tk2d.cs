// Stand-in for 2D Toolkit's animator: plays a clip once (frames / fps s), then raises AnimationCompleted.
using UnityEngine;

public class tk2dSpriteAnimationClip {
    public string name;
    public float fps = 30;
    public int frames = 1;
}

public class tk2dSpriteAnimator : MonoBehaviour {
    public tk2dSpriteAnimationClip DefaultClip, CurrentClip;
    public bool playAutomatically;
    public System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    float _time;

    public void Play(tk2dSpriteAnimationClip clip) {
        CurrentClip = clip;
        _time = 0;
    }
    void Start() { if (playAutomatically) Play(DefaultClip); }
    void Update() {
        var c = CurrentClip;
        // Every clip completes once here; 2D Toolkit keeps looping clips whose wrap mode is Loop.
        if (c == null || (_time += Time.deltaTime) < c.frames / c.fps) return;
        CurrentClip = null;
        if (AnimationCompleted != null) AnimationCompleted(this, c);
    }
}
