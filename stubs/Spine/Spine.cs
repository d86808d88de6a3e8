// Stand-in for the Spine runtime: plays a named animation for a set time, then raises state.Complete.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour {
    public string AnimationName;
    public float duration = 1;
    public Spine.AnimationState state;

    void Awake() { state = new Spine.AnimationState(); }
    void Start() { if (AnimationName != null) state.SetAnimation(0, AnimationName, false, duration); }
    void Update() { state.Update(Time.deltaTime); }
}

namespace Spine {
    public class AnimationState {
        public event System.Action<AnimationState, int, int> Complete;
        string _name;
        bool _loop;
        int _track, _loops;
        float _time, _length;

        /// <summary>
        /// The length is passed in and nothing is returned; Spine reads the length from skeleton
        /// data and returns a track entry.
        /// </summary>
        public void SetAnimation(int trackIndex, string name, bool loop, float duration) {
            _name = name;
            _track = trackIndex;
            _loop = loop;
            _length = duration;
            _time = _loops = 0;
        }
        public void Update(float delta) {
            if (_name == null || (_time += delta) < _length) return;
            _time -= _length;
            if (!_loop) _name = null;
            if (Complete != null) Complete(this, _track, ++_loops);
        }
    }
}
