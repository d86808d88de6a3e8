using System.Collections;
using UnityEngine;

// Plays effects and voice-over; the sound settings live in PlayerPrefs.
public class SoundManager : MonoBehaviour {
    public static float MusicVolume {
        get { return PlayerPrefs.GetFloat("MusicVolume", 1f); }
        set { PlayerPrefs.SetFloat("MusicVolume", value); PlayerPrefs.Save(); }
    }

    public static float EffectVolume {
        get { return PlayerPrefs.GetFloat("EffectVolume", 1f); }
        set { PlayerPrefs.SetFloat("EffectVolume", value); PlayerPrefs.Save(); }
    }

    public static bool VOEnabled {
        get { return PlayerPrefs.GetInt("VOEnabled", 1) == 1; }
        set { PlayerPrefs.SetInt("VOEnabled", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    AudioSource _source;
    AudioClip _click;

    void Awake() {
        _source = gameObject.AddComponent<AudioSource>();
        _click = Resources.Load<AudioClip>("Effects/UI_click");
    }

    // Kept across scenes, so it goes after the scene's objects when the game closes: the save then
    // holds what their OnDestroy put in it.
    void OnDestroy() {
        GM.SG.SaveToDisk();
    }

    public void PlayClick() {
        PlayEffectOnce(_click);
    }

    public void PlayEffectOnce(AudioClip clip, float volume = 1f) {
        if (clip != null && EffectVolume > 0f) _source.PlayOneShot(clip, volume * EffectVolume);
    }

    public void PlayEffectOnce(AudioClip[] clips) {
        PlayEffectOnce(clips.PickRandom());
    }

    public IEnumerator PlayDelayedEffectOnce(AudioClip[] clips, float delay, bool isVO, float volume) {
        yield return new WaitForSeconds(delay);
        if (!isVO || VOEnabled) PlayEffectOnce(clips.PickRandom(), volume);
    }
}
