using UnityEngine;

// A card's data, loaded from Resources/Cards/<Name>; cardName is its localisation key.
public class MapCardSpec : ScriptableObject {

    public string cardName;
    public MapCard.Type type;
    public string stringParam = "";
    public int intParam;
    public string boardIdParam = "";
    public AudioClip sound;
    public string path;                             // Own Resources path, stored in the save.

    // Action cards are the ones a player keeps in hand: movement and responses.
    public bool IsActionCard {
        get {
            return type == MapCard.Type.Movement || type == MapCard.Type.ResponseAny ||
                type == MapCard.Type.ResponseBattle || type == MapCard.Type.ResponseSingle;
        }
    }
}
