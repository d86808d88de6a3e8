using UnityEngine;

// The board's path: the node positions the ship sails along.
public class MapPath : MonoBehaviour {

    public Vector3[] nodes;

    // The point at t along the segment from node index to index + 1; t past 1 runs on into the
    // next segments, clamped at the path's ends.
    public Vector3 GetPoint(int index, float t) {
        while (t > 1f && index < nodes.Length - 2) {
            t -= 1f;
            index++;
        }
        return Vector3.Lerp(nodes[index], nodes[index + 1], t);
    }
}
