/*
 * Moves and turns the ship and shakes it when it takes damage.
 */
using System.Collections;
using UnityEngine;

// The player's ship on the map.
public class MapShip : MonoBehaviour {

    private Vector3 _facing = Vector3.right;

    public Vector3 Position {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Vector3 FacingDirection {
        get { return _facing; }
        set {
            // A zero vector has no direction, so the last facing is kept; otherwise e.g. (0,1)
            // turns the ship to 90 degrees about z.
            if (value == Vector3.zero) {
                return;
            }
            _facing = value;
            transform.eulerAngles = new Vector3(0f, 0f, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg);
        }
    }

    public void Damage() {
        StartCoroutine(Shake());
    }

    private IEnumerator Shake() {
        Vector3 p = Position;
        // Eight frames of offsets of plus or minus 0.2 from the saved spot, then back to it.
        for (int i = 0; i < 8; i++) {
            Position = p + Vector3.right * (i % 2 == 0 ? 0.2f : -0.2f);
            yield return null;
        }
        Position = p;
    }
}
