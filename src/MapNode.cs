using DG.Tweening;
using UnityEngine;

// A node of the board; its look is the child named after its type.
public class MapNode : MonoBehaviour {

    public enum Type {
        Normal,
        Battle,
        Treasure,
        Shark,
        Repair,
        Shop,
        Boss
    }

    public Type type;
    public bool onLand;
    public int passCount;

    public void Awake() {
        // Drawn from the board's seeded generator, so a resumed board gets the same nodes.
        int r = MapBoardLoader.random.Next(100);
        AssignType(r < 40 ? Type.Normal : r < 62 ? Type.Battle : r < 80 ? Type.Treasure : r < 92 ? Type.Shark : Type.Repair);
    }

    public void AssignType(Type t) {
        type = t;
        for (int i = 0; i < transform.childCount; i++) {
            GameObject look = transform.GetChild(i).gameObject;
            look.SetActive(look.name == t.ToString());
        }
    }

    public void ShipPassedThrough() {
        passCount++;
        transform.localScale = Vector3.one * 1.3f;
        transform.DOScale(Vector3.one, 0.3f);
    }
}
