/*
 * Shows the latest logged message in the Text of the DebugText that awoke last. Log calls made
 * before any Awake are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugText : MonoBehaviour
{
	private static DebugText I;
	[HideInInspector]
	public Text t;
	
	void Awake () {
		I = this;
		t = GetComponent<Text>();
	}
	
	public static void Log (object message) {
		if(I != null) {
			I.t.text = message.ToString();
		}
	}
	
	public static void Log (string message) {
		if(I != null) {
			I.t.text = message;
		}
	}
}
