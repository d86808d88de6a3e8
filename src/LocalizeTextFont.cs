/*
 * In Awake it applies the current language's font settings to every Text beneath it, inactive ones
 * included. It skips LanguageButtonText on the Title scene and then removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeTextFont : MonoBehaviour
{
	// Use this for initialization
	public void Awake () {
		bool isTitle = Application.loadedLevelName == "Title";
		
		if(GM.L.localizedFontSettings.font != null) { // if font isnt set we dont do anything
			foreach(var txt in GetComponentsInChildren<Text>(true)) {
				if(isTitle && txt.name == "LanguageButtonText") {
					continue;
				}
				Localize(txt, GM.L.localizedFontSettings, false);
			}
		}
		
		Destroy(this);
	}
	
	public static void Localize (Text txt, LanguageManager.FontSettings settings, bool force)
	{
		// Without force, texts already using the target font are skipped, so repeated calls don't
		// compound the size scaling.
		if(force || txt.font != settings.font) {
			if(settings.font != null) {
				txt.font = settings.font;
			}
			txt.fontStyle = FontStyle.Normal;
			// Rich-text labels get an extra 10% instead of line-spacing scaling. For example, size
			// 20 with factor 1.2 and rich text gives round(26.4) = 26.
			txt.fontSize = Mathf.RoundToInt(txt.fontSize * settings.fontSize * (txt.supportRichText ? 1.1f : 1f));
			if(!txt.supportRichText) {
				txt.lineSpacing *= settings.lineSpacing;
			}
			txt.text = txt.text;
		}
	}
}
