using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Hull, gold and the crew's xp on the map.
public class StatusUI : MonoBehaviour {

    public static StatusUI I;

    public Text hullText;
    public Text goldText;
    public GameObject characterPanel;
    public Text xpText;

    private int _gold;

    public void Awake() {
        I = this;
    }

    public void Start() {
        UpdateStatus();
        UpdateGold(false);
    }

    public void UpdateStatus() {
        hullText.text = string.Format(GM.L._("Map.Status.Hull"), GM.SG.GetSkillItem("Hull"), GM.ITEM_MAX["Hull"]);
    }

    public void UpdateGold(bool animate) {
        if (animate) {
            StartCoroutine(CountGold());
        } else {
            _gold = GM.SG.gold;
            ShowGold();
        }
    }

    private IEnumerator CountGold() {
        while (_gold != GM.SG.gold) {
            // Moves at most 5 per frame: going from 0 to 12 shows 5, 10, then 12.
            _gold += (int)Mathf.Clamp(GM.SG.gold - _gold, -5f, 5f);
            ShowGold();
            yield return null;
        }
    }

    private void ShowGold() {
        goldText.text = string.Format(GM.L._("Map.Status.Gold"), _gold);
    }

    public IEnumerator ShowCharacterStatus() {
        characterPanel.SetActive(true);
        xpText.text = string.Empty;
        yield return new WaitForSeconds(0.3f);
    }

    public IEnumerator UpdateXP(SaveGame.Character character, int oldXP) {
        // Finds the crew member's name by matching the Character object; First throws if it is not
        // in GM.SG.characters.
        xpText.text = string.Format(GM.L._("Map.Status.XP"), GM.SG.characters.First(c => c.Value == character).Key, oldXP, character.xp);
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator HideCharacterStatus() {
        yield return new WaitForSeconds(0.3f);
        characterPanel.SetActive(false);
    }
}
