/*
 * Clears GM's paused flag in Awake, then loads SN_Intro on the first left-click release.
 */
using UnityEngine;

public class CN_Intro : MonoBehaviour {
	void Awake() {
		GM.paused = false;
	}

	void Update () {
		if (Input.GetMouseButtonUp (0)) {
			Application.LoadLevel ("SN_Intro");
		}
	}
}
