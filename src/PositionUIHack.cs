/*
 * Moves its transform to the world origin in Awake.
 */
using UnityEngine;

public class PositionUIHack : MonoBehaviour {

	public void Awake () {
		transform.position = Vector3.zero;
	}
}
