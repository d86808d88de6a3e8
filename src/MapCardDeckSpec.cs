using System.Collections.Generic;
using UnityEngine;

// A deck of card specs, loaded from Resources/Decks/<Name>.
public class MapCardDeckSpec : ScriptableObject {

    public List<MapCardSpec> cards;

    public MapCardSpec PickRandom() {
        return cards.PickRandom();
    }

    public MapCardSpec PickRandom(System.Predicate<MapCardSpec> filter) {
        return cards.FindAll(filter).PickRandom();
    }
}
