using UnityEngine;

// What the map hands to the battle scene.
public class BattleParams {
    public int boardId;
    public string levelId = "";
    public string enemySetId = "";
    public bool isExplore;
    public Level.Type levelType;
    public string mapCardBonus = "";
    public int mapCardBonusParam;
    public AudioClip mapCardBonusSound;
}

// The battle scene's manager; only the map hand-off and the tutorial's hooks (the battle is not part of this project).
public class BattleManager : MonoBehaviour {

    public static BattleParams battleParams = new BattleParams();
    public static BattleManager I;

    public void Awake() {
        I = this;
    }

    public static void ClearMapCardBonuses() {
        battleParams.mapCardBonus = "";
        battleParams.mapCardBonusParam = 0;
        battleParams.mapCardBonusSound = null;
    }

    // Shows the moves panel of that character: the child named <name>_Moves.
    public void ShowCharMoves(string charName) {
        transform.Find(charName + "_Moves").gameObject.SetActive(true);
    }
}
