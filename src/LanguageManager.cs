/*
 * Loads a tab-separated table where the first cell of each row is a key and each further column is
 * one language; the "Key" row lists language codes and the "LanguageName" row their names, and
 * both rows must exist. Setting Language picks the column, saves it to PlayerPrefs and reloads the
 * font settings, and _ returns the cell for a key in that column.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// Texts and font settings per language, from the tab-separated Resources/Localization.
public class LanguageManager {
    public class FontSettings {
        public Font font;
        public float fontSize = 1f;
        public float lineSpacing = 1f;
        public bool needsReset;
    }

    public List<string> Languages;
    public List<string> LanguageNames;
    public FontSettings localizedFontSettings;

    Dictionary<string, string[]> _rows = new Dictionary<string, string[]>();
    string _language;
    int _column;

    public LanguageManager() {
        foreach (string line in Resources.Load<TextAsset>("Localization").text.Split('\n')) {
            string[] cells = line.TrimEnd('\r').Replace("\\n", "\n").Split('\t');
            // Lines with an empty first cell are skipped, and a repeated key keeps its last row;
            // literal backslash-n pairs become line breaks.
            if (cells[0] != "") _rows[cells[0]] = cells;
        }
        Languages = new List<string>(_rows["Key"]);
        LanguageNames = new List<string>(_rows["LanguageName"]);
        Language = PlayerPrefs.GetString("Language", "EN");
    }

    public string Language {
        get { return _language; }
        set {
            _language = value;
            // An unknown code gives IndexOf -1, so column 1 is used; column 0 holds the keys
            // themselves.
            _column = Mathf.Max(1, Languages.IndexOf(value));
            PlayerPrefs.SetString("Language", value);
            PlayerPrefs.Save();
            localizedFontSettings = LoadLocalizedFontSettings(value);
        }
    }

    public string _(string key) {
        return Cell(key, _column);
    }

    public FontSettings LoadLocalizedFontSettings(string language) {
        int c = Languages.IndexOf(language);
        string font = Cell("Font.Name", c);
        return new FontSettings {
            font = font == "" ? null : Resources.Load<Font>(font),
            fontSize = Factor("Font.Size", c),
            lineSpacing = Factor("Font.LineSpacing", c),
            needsReset = Cell("Font.NeedsReset", c) == "1"
        };
    }

    float Factor(string key, int c) {
        string s = Cell(key, c);
        // Blank cells mean a factor of 1; others parse with the invariant culture, so "1.25" reads
        // the same on any device.
        return s == "" ? 1f : float.Parse(s, CultureInfo.InvariantCulture);
    }

    string Cell(string key, int c) {
        string[] row;
        // Returns an empty string for an unknown key, a column at or below 0, or a row too short
        // for the column.
        return _rows.TryGetValue(key, out row) && c > 0 && c < row.Length ? row[c] : "";
    }
}
