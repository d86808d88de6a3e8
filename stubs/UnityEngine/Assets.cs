// Stand-in for the engine's assets and plain devices: art, fonts and sounds are named objects,
// an AudioSource prints the clips it starts, particles live for a set time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class TextAsset : Object {
        public string text;
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public struct CharacterInfo { }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Font : Object {
        public CharacterInfo[] characterInfo;
        /// <summary>
        /// Empty here, so no glyphs are rendered and characterInfo stays unset, unlike Unity.
        /// </summary>
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
    }

    public class Texture2D : Object {
        Color[] _pixels;
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }
        public void SetPixels(Color[] colors) { _pixels = (Color[])colors.Clone(); }
        public Color GetPixel(int x, int y) { return _pixels[y * width + x]; }
        public void Apply() { }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even after the point where a non-looping clip would
        /// have ended in Unity.
        /// </summary>
        public void Play() {
            isPlaying = clip != null;
            if (clip != null) Player.Print("sound: " + clip.name);
        }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) Player.Print("sound: " + c.name); }
    }

    public class AnimationState {
        public float time, length, speed = 1f;
    }

    public class Animation : Behaviour {
        Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        /// <summary>
        /// An unknown name gets a new state here; Unity returns null.
        /// </summary>
        public AnimationState this[string name] {
            get {
                AnimationState s;
                if (!_states.TryGetValue(name, out s)) _states[name] = s = new AnimationState();
                return s;
            }
        }
    }

    public class Renderer : Component {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    // Emits from the moment it is enabled and has live particles for lifetime seconds.
    [RequireComponent(typeof(Renderer))]
    public class ParticleSystem : Behaviour {
        public float lifetime = 1f;
        float _start;
        void OnEnable() { _start = Time.time; }
        public bool IsAlive(bool withChildren = true) {
            return Time.time - _start < lifetime || withChildren && GetComponentsInChildren<ParticleSystem>().Any(p => p != this && p.IsAlive(false));
        }
    }

    public class CanvasGroup : Behaviour {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public struct UIVertex {
        public Vector3 position;
        public Color32 color;
    }
}
