/*
 * Every half second it checks whether the attached particle system and its children are still
 * alive, and once none are it deactivates or destroys its GameObject.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class AutodestructParticleSystem : MonoBehaviour
{
	public bool OnlyDeactivate;
	
	void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}
	
	IEnumerator CheckIfAlive ()
	{
		while(true) {
			yield return new WaitForSeconds(0.5f);
			if(!this.particleSystem.IsAlive(true)) {
				if(OnlyDeactivate) {
					this.gameObject.SetActive(false);
				} else {
					Destroy(this.gameObject);
				}
				break;
			}
		}
	}
}
