// A card in play: its spec and its UI in the hand or on the table.
public class MapCard {

    public enum Type {
        Movement,
        ResponseAny,
        ResponseBattle,
        ResponseSingle,
        Event,
        Battle,
        Explore
    }

    public MapCardSpec spec;
    public MapCardUI ui;

    public MapCard(MapCardSpec spec) {
        this.spec = spec;
    }
}
