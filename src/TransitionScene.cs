/*
 * Shows the loading UI, unloads unused assets, runs garbage collection and waits a frame. It then
 * loads SceneToLoad, or Title when SceneToLoad is empty.
 */
using UnityEngine;
using System.Collections;

public class TransitionScene : MonoBehaviour
{
	public static string SceneToLoad = string.Empty;
	
	public void Start () {
		LoadingUI.Show();
		StartCoroutine(LoadNext());
	}
	
	private IEnumerator LoadNext () {
		var asyncunload = Resources.UnloadUnusedAssets();
		
		yield return asyncunload;
		
		System.GC.Collect();
		
		yield return 0;
		
		var scene = SceneToLoad != string.Empty ? SceneToLoad : "Title";
		// Clearing it here makes the next transition default to Title unless a scene is set again.
		SceneToLoad = string.Empty;
		Application.LoadLevel(scene);
	}
}
