// Stand-in for the engine's UI package (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events):
// the widgets keep their values, and Text and Image show as lines on the host's text screen.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        internal List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
}

namespace UnityEngine.EventSystems {
    public class UIBehaviour : MonoBehaviour {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IPointerClickHandler {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData { }

    public class EventSystem {
        /// <summary>
        /// Always set here. Unity's current is null when no EventSystem is in the scene.
        /// </summary>
        public static EventSystem current = new EventSystem();
        // True when this frame's press was a click on a UI object.
        public bool IsPointerOverGameObject(int pointerId = -1) { return Input.overUI; }
    }
}

namespace UnityEngine.UI {
    public class Graphic : UIBehaviour {
        public Color color = Color.white;
        /// <summary>
        /// Does nothing here. In Unity it marks the graphic's mesh to be rebuilt.
        /// </summary>
        public void SetVerticesDirty() { }
    }

    // No glyphs are drawn, so every text fits at its largest size.
    public class TextGenerator {
        internal Text text;
        public int fontSizeUsedForBestFit { get { return text.resizeTextForBestFit ? text.resizeTextMaxSize : text.fontSize; } }
    }

    public class Text : Graphic, IScreenLine {
        public string text = string.Empty;
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public float lineSpacing = 1f;
        public bool supportRichText = true, resizeTextForBestFit;
        public int resizeTextMaxSize = 40;
        public TextGenerator cachedTextGenerator { get { return new TextGenerator { text = this }; } }
        public void FontTextureChanged() { }
        public string ScreenLine { get { return name + ": " + (text ?? string.Empty).Replace("\n", " / "); } }
    }

    public class Image : Graphic, IScreenLine {
        public Sprite sprite;
        public string ScreenLine { get { return name + " [" + (sprite != null ? sprite.name : string.Empty) + "]"; } }
    }

    public class Button : UIBehaviour {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    public class ScrollRect : UIBehaviour {
        public Vector2 velocity;
    }

    public class HorizontalLayoutGroup : UIBehaviour {
        public float spacing;
    }

    public abstract class BaseVertexEffect : UIBehaviour {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }
        protected override void OnEnable() {
            if (graphic != null) graphic.SetVerticesDirty();
        }
        public abstract void ModifyVertices(List<UIVertex> verts);
    }
}
