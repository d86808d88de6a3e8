using System;
using System.Collections;
using UnityEngine.UI;

// Rolls the two map dice: they tumble for a moment, then the faces go to the callback.
public class DiceManager : UnityEngine.MonoBehaviour {

    public static int[] MAP_DICE_VALUE_MAP = { 1, 1, 2, 2, 3, 3 };  // Face index to move value.

    public Text diceText;

    public void StartRoll(Action<int, int> callback, bool mapDice) {
        StartCoroutine(Roll(callback, mapDice));
    }

    private IEnumerator Roll(Action<int, int> callback, bool mapDice) {
        diceText.gameObject.SetActive(true);
        int d1 = 0, d2 = 0;
        for (float t = 0f; t < 0.8f; t += UnityEngine.Time.deltaTime) {
            d1 = UnityEngine.Random.Range(0, 6);
            d2 = UnityEngine.Random.Range(0, 6);
            diceText.text = Face(d1, mapDice) + "  " + Face(d2, mapDice);
            yield return null;
        }
        yield return new UnityEngine.WaitForSeconds(0.4f);
        callback(d1, d2);
    }

    private static int Face(int d, bool mapDice) {
        return mapDice ? MAP_DICE_VALUE_MAP[d] : d + 1;
    }

    public void HideDice() {
        diceText.gameObject.SetActive(false);
    }
}
