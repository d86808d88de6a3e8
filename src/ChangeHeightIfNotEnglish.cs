/*
 * For any language other than EN, it sets the RectTransform height to newHeight times the
 * localized font-size factor.
 */
using UnityEngine;

public class ChangeHeightIfNotEnglish : MonoBehaviour
{
	public float newHeight;
	// Use this for initialization
	public void Start () {
		if(GM.L.Language != "EN") {
			var rect = GetComponent<RectTransform>();
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, newHeight * GM.L.localizedFontSettings.fontSize);
		}
	}
}
