using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A card's UI: its name and text; a click on a selectable card plays it.
public class MapCardUI : MonoBehaviour, IPointerClickHandler {

    public MapCard card;
    private bool _selectable;

    public bool Selectable {
        get { return _selectable; }
        set {
            _selectable = value;
            Text text = GetComponent<Text>();
            text.text = (value ? "* " : "") + GM.L._(card.spec.cardName) + ": " + GM.L._(card.spec.cardName + ".Desc");
            text.color = value ? new Color(1f, 0.9f, 0.2f) : Color.white;
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (_selectable) {
            MapManager.I.UseCard(card);
        }
    }

    // Fades out and removes itself; moved out of the hand first so hiding the hand cannot stop it.
    public void Fade() {
        _selectable = false;
        name = "FadingCard";
        transform.SetParent(MapManager.I.mapUI.transform, true);
        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeOut() {
        Text text = GetComponent<Text>();
        for (float a = 1f; a > 0f; a -= Time.deltaTime * 4f) {
            Color c = text.color;
            c.a = a;
            text.color = c;
            yield return null;
        }
        Destroy(gameObject);
    }
}
