using UnityEngine;

// A map board's data, loaded from Resources/Boards/<Board>. A positive z in nodes marks a land node.
public class MapBoardSpec : ScriptableObject {

    public AudioClip mapMusic;
    public AudioClip mapAmbience;
    public MapCardDeckSpec battleCardsDeck;
    public Vector3[] nodes;
}
