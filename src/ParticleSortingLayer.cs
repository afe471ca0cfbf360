using UnityEngine;

public class ParticleSortingLayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Order 0 puts this particle below the explosion particles at 3 and 4.
		particleSystem.renderer.sortingLayerName = "CottonParticle";
		particleSystem.renderer.sortingOrder = 0;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
