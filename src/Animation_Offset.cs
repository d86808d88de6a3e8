/*
 * Randomizes the Wave clip's start time and speed so that instances play out of step.
 */
using UnityEngine;

public class Animation_Offset : MonoBehaviour {

	// Use this for initialization
	void Start () {
		animation["Wave"].time = Random.Range(0f, animation["Wave"].length);
		animation["Wave"].speed = Random.Range(0.8f, 1.4f);
	}

}
