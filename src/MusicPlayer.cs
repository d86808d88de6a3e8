using UnityEngine;

// Loops a music and an ambient clip at MusicVolume.
public class MusicPlayer : MonoBehaviour {
    public AudioClip music;
    public AudioClip ambient;

    // Start, not Awake: the creator sets the clips after AddComponent.
    void Start() {
        Loop(music);
        Loop(ambient);
    }

    void Loop(AudioClip clip) {
        if (clip == null || SoundManager.MusicVolume <= 0f) return;
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = true;
        source.volume = SoundManager.MusicVolume;
        source.Play();
    }
}
