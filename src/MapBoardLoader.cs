using UnityEngine;

// Sets up the board of GM.SG.mapBoard on the MapManager beside it, before MapManager.Start.
public class MapBoardLoader : MonoBehaviour {

    public static System.Random random;             // MapNode types are drawn from it.

    public void Awake() {
        MapManager map = GetComponent<MapManager>();
        map.mapBoard = Resources.Load<MapBoardSpec>("Boards/" + GM.BOARDS[GM.SG.mapBoard]);
        map.path = gameObject.AddComponent<MapPath>();
        // A copy: MapManager changes the nodes in place and the loaded spec is shared.
        map.path.nodes = (Vector3[])map.mapBoard.nodes.Clone();
        map.newBoard = GM.SG.mapSeed == 0;
        if (map.newBoard) {
            GM.SG.mapSeed = new System.Random().Next(1, int.MaxValue);
        }
        random = new System.Random(GM.SG.mapSeed);
    }
}
