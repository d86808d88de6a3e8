/*
 * Waits one frame and plays movFilename full screen, cancellable by input, then loads SN_Intro
 * after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class Movie_Controller : MonoBehaviour
{
	public string movFilename = string.Empty;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(PlayStreamAndLoad());
	}
	
	IEnumerator PlayStreamAndLoad()
	{
		 yield return 0;
		 Handheld.PlayFullScreenMovie(movFilename, Color.black, FullScreenMovieControlMode.CancelOnInput);
		 yield return new WaitForSeconds(0.2f);
		 Application.LoadLevel("SN_Intro");
	}
}
