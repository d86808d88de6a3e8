using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// The dice button and the rolled values.
public class DiceUI : MonoBehaviour {

    public GameObject diceButton;
    public Text valuesText;

    public void ShowDiceAnimated() {
        diceButton.SetActive(true);
        diceButton.transform.localScale = Vector3.zero;
        diceButton.transform.DOScale(Vector3.one, 0.3f);
    }

    public void ClickDice() {
        // Paused (a tutorial, the board pan): only a tutorial waiting for the dice lets it roll.
        if (GM.paused && !TutorialUI.CheckWaitFor("clickdice")) {
            return;
        }
        MapManager.I.ClickDice();
        if ((MapManager.States)MapManager.I.StateMachine.GetState() == MapManager.States.Roll) {
            diceButton.SetActive(false);
        }
    }

    public void HideDice() {
        diceButton.SetActive(false);
        valuesText.gameObject.SetActive(false);
    }
}
