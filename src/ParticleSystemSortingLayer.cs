/*
 * In Awake it applies the inspector's sorting layer name and order to the particle system's
 * renderer.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemSortingLayer : MonoBehaviour {
	
	public string sortingLayerName;
	public int sortingOrder;
	
	public void Awake () {
		particleSystem.renderer.sortingLayerName = sortingLayerName;
		particleSystem.renderer.sortingOrder = sortingOrder;
	}
}
